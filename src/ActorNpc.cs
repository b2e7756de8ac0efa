/*
 * Handles a 3D dialog NPC. Start recovers the NPC id from the object name AddActor gave it and
 * loads that NPC's name and message from TalkNpcTable. Hovering swaps the cursor and brightens or
 * dims the renderer materials, and pressing stops the player's movement. Releasing, or an NGUI
 * click, stores the NPC data in NpcMenuInfo and then either walks the player next to the NPC or
 * opens the menu at once.
 */
using System;
using ObneTra;
using UnityEngine;

public class ActorNpc : Actor
{
	TTalkNpc mNpcInfo;
	int mNpcID;
	string mNpcName;
	string mNpcTalk;
	
	public override void Start() 
	{
		base.Start();
		ActorInfo info = this.gameObject.GetComponent<ActorInfo>();
		// Removes the type name from the object name, so "E_DialogNpc7" becomes 7; a name not in
		// this form makes int.Parse throw.
		mNpcID = int.Parse(this.gameObject.name.Replace(info.etype.ToString(), string.Empty));
		
		if (TalkNpcTable.Instance.mTalkNpc.ContainsKey(mNpcID))
		{
			mNpcInfo	= TalkNpcTable.Instance.mTalkNpc[mNpcID];
			mNpcName	= mNpcInfo.mName;
			mNpcTalk	= mNpcInfo.mMessage;
		}
		else
		{
			// An unknown id leaves an empty name and message, which are still passed on to the
			// menu.
			mNpcInfo	= null;
			mNpcName	= string.Empty;
			mNpcTalk	= string.Empty;
		}
	}
	
	void OnMouseEnter()
    {
		UICursor.Instance.ShowCursor("Npc");
		
		// 变成亮色
		Renderer[] rendererObj = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer org in rendererObj) {
			// Only exact MeshRenderer or SkinnedMeshRenderer types are recoloured, and reading
			// material gives each renderer its own material instance.
			if (org.GetType() == typeof(MeshRenderer)) {
				MeshRenderer mr = org as MeshRenderer;
				mr.material.color = Color.white;
			}
			else if (org.GetType() == typeof(SkinnedMeshRenderer))
			{
				SkinnedMeshRenderer smr = org as SkinnedMeshRenderer;
				smr.material.color = Color.white;
			}
		}
	}
	
	void OnMouseExit()
	{
		UICursor.Instance.ShowCursor("Normal");
		
		//变成暗色
		Renderer[] rendererObj = this.gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer org in rendererObj) {
			if (org.GetType() == typeof(MeshRenderer)) {
				MeshRenderer mr = org as MeshRenderer;
				mr.material.color = Color.gray;
			}
			else if (org.GetType() == typeof(SkinnedMeshRenderer))
			{
				SkinnedMeshRenderer smr = org as SkinnedMeshRenderer;
				smr.material.color = Color.gray;
			}
		}
	}
	
	void OnMouseDown()
	{
		GameObject player = GameClient.Instance.PlayerObject;
		if (player != null)
		{
			Actor av = player.GetComponentInChildren<Actor>();
			if (av != null )
			{
				av.CanMove(false);
			}
		}
	}
	
	public void OnNGUIClick()
	{
		OnMouseUp();
	}
	
	void OnMouseUp() 
	{
		GameObject player = GameClient.Instance.PlayerObject;
		if (player != null)
		{
			// The offset points from the NPC to the player.
			Vector3 offset = player.transform.position - this.transform.position;
			
			Actor av = player.GetComponentInChildren<Actor>();
			
			NpcMenuInfo.Instance.m_nNpcId = mNpcID;
			NpcMenuInfo.Instance.m_szName = mNpcName;
			NpcMenuInfo.Instance.m_szTalk = mNpcTalk;
			
			if (av != null)
			{
				av.ClearFlags();
				av.CanMove(false);
				
				// Beyond 2 units the player walks to one unit from the NPC on its own side and
				// remembers openNpcMenuID; otherwise the menu opens now and the id is set to -1.
				if (offset.magnitude > 2f)
				{
					Vector3 offsetNormalize = offset.normalized;
					av.MoveTo(this.transform.position + offsetNormalize);
					av.openNpcMenuID = mNpcID;
				}
				else
				{
					av.openNpcMenuID = -1;
					GameClient.Instance.getMenu(mNpcID);
				}
			}
		}
	}
}
