/*
 * Handles a 2D dialog NPC with the same Start and hover handling as ActorNpc. A click picks a
 * random spot near the NPC, then walks the player there and places a mark, or opens the menu when
 * the player is already close. A direct mouse-up goes ahead only while UIManager's m_bSceneWhirl
 * is set, and a locked guide walker consumes it.
 */
using System;
using ObneTra;
using UnityEngine;

public class ActorNpc2D : Actor2D
{
	TTalkNpc mNpcInfo;
	int mNpcID;
	string mNpcName;
	string mNpcTalk;
	
	public override void Start() 
	{
		base.Start();
		ActorInfo info = this.gameObject.GetComponent<ActorInfo>();
		mNpcID = int.Parse(this.gameObject.name.Replace(info.etype.ToString(), string.Empty));
		
		if (TalkNpcTable.Instance.mTalkNpc.ContainsKey(mNpcID))
		{
			mNpcInfo	= TalkNpcTable.Instance.mTalkNpc[mNpcID];
			mNpcName	= mNpcInfo.mName;
			mNpcTalk	= mNpcInfo.mMessage;
		}
		else
		{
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
		OnNGUIMouseUp();
	}
	
	void OnNGUIMouseUp()
	{
		GameObject player = GameClient.Instance.PlayerObject;
		if (player != null)
		{

			// Serves both as the random scatter radius and as the walk threshold.
			float distance = 50f;
			Vector3 offset = player.transform.position - this.transform.position;
			
			// x is drawn from [-50, 50] and y from [-50, 0], so the spot is never above the NPC;
			// for example an offset of (20, -30) targets NPC + (20, -30, 0).
			Vector3 randomOffset = new Vector3(UnityEngine.Random.Range(-1f * distance, distance), UnityEngine.Random.Range(-1f * distance, 0f), 0f);
			//NPC带一个随机值
			Vector3 targetPos = this.transform.position + randomOffset;
			
			Vector3 offsetTarget = player.transform.position - targetPos;
			
			Actor av = player.GetComponentInChildren<Actor>();
			
			NpcMenuInfo.Instance.m_nNpcId = mNpcID;
			NpcMenuInfo.Instance.m_szName = mNpcName;
			NpcMenuInfo.Instance.m_szTalk = mNpcTalk;
			
			if (av != null)
			{
				av.ClearFlags();
				av.CanMove(false);
				
				// The player walks only when farther than 50 from both the random spot and the
				// NPC; otherwise the menu opens at once.
				if (offsetTarget.magnitude > distance && offset.magnitude > distance)
				{
					Vector3 offsetNormalize = offsetTarget.normalized;
					// The destination is one unit past the spot toward the player, while the mark
					// goes at the NPC position plus that same unit vector.
					av.MoveTo(targetPos + offsetNormalize);
					av.openNpcMenuID = mNpcID;
					av.OnPlaceMark(this.transform.position + offsetNormalize);
				}
				else
				{
					
					av.openNpcMenuID = -1;
					GameClient.Instance.getMenu(mNpcID);
				}
			}
		}
	}
	
	void OnMouseUp() 
	{
		// With m_bSceneWhirl unset, the mouse-up is ignored and only OnNGUIClick reaches the menu.
		// With it set and a "tagGuid" walker locked, the flag is cleared and the click is dropped;
		// otherwise the flag stays set and the click proceeds.
		if (UIManager.Instance.m_bSceneWhirl) {
			// 如果有引导 不能点击NPC
			GameObject g1 = GameObject.FindWithTag("tagGuid");
			if( g1 != null && g1.GetComponent<UiGuiderWalker>().IsLocked())
			{
				UIManager.Instance.m_bSceneWhirl = false;
				return;
			}
		}
		else {
			return;
		}
		
		OnNGUIMouseUp();
	}
}
