/*
 * Makes a scene object clickable: it is highlighted while the cursor is over it, and a click
 * either walks the player next to it or opens the NPC menu with one entry and a message taken from
 * ObjectTable. Start looks up that entry using the index of a child ActorInfo. OnMouseDown stops
 * player click movement, and OnMouseUp fills NpcMenuInfo and registers OnMenuClick as the menu
 * callback. Picking a menu entry applies the dungeon action, sends OnObjectClicked and sets
 * mClicked, after which every handler here does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class ActorObject : Actor
{
	string mMessage;
	List<string> mMenuItems;
	int mObjectID;
	bool mClicked;
	
	public override void Start ()
	{ 
		base.Start ();

		mClicked = false;
		ActorInfo info = gameObject.GetComponentInChildren<ActorInfo>();

		mObjectID = info.index;

		mMenuItems = new List<string>();

		Dictionary<int,TObject> mObjects = ObjectTable.Instance.mObjects;
		// If the table has no entry, mMenuItems stays empty and mMessage stays null, and OnMouseUp
		// still hands both to the menu.
		if(mObjects.ContainsKey(mObjectID))
		{
			TObject obj = mObjects[mObjectID];
			mMenuItems.Add(obj.mMenuContent);
			mMessage = obj.mMessage;
		}
	}
	
	void OnMouseEnter()
	{
		if(!mClicked)
		{
			UICursor.Instance.ShowCursor("Npc");
				
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in renders)
			{
				// The exact type check skips subclasses of either renderer. White on enter and
				// gray on exit form the hover highlight.
				if(r.GetType () == typeof(MeshRenderer))
				{
					MeshRenderer mr = r as MeshRenderer;
					mr.material.color = Color.white;
				}else if(r.GetType () == typeof(SkinnedMeshRenderer)){
					SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
					smr.material.color = Color.white;
				}
			}
		}
	}

	void OnMouseExit()
	{
		if(!mClicked)
		{
			UICursor.Instance.ShowCursor("Normal");
				
			Renderer[] renders = gameObject.GetComponentsInChildren<Renderer>();
			foreach(Renderer r in renders)
			{
				if(r.GetType () == typeof(MeshRenderer))
				{
					MeshRenderer mr = r as MeshRenderer;
					mr.material.color = Color.gray;
				}else if(r.GetType () == typeof(SkinnedMeshRenderer)){
					SkinnedMeshRenderer smr = r as SkinnedMeshRenderer;
					smr.material.color = Color.gray;
				}
			}
		}
	}

	void OnMouseDown()
	{
		if(!mClicked)
		{
			GameObject playerObj = GameClient.Instance.PlayerObject;
			if(playerObj != null)
			{
				Actor playerActor = playerObj.GetComponentInChildren<Actor>();
				if(playerActor!=null)
				{
					playerActor.CanMove(false);
				}
			}
		}
	}

	void OnMouseUp()
	{
		if(!mClicked)
		{
			GameObject playerObj = GameClient.Instance.PlayerObject;
			if(playerObj != null)
			{
				Vector3 subPos = playerObj.transform.position - gameObject.transform.position;
	            
				Actor playerActor = playerObj.GetComponentInChildren<Actor>();
	            
				NpcMenuInfo.Instance.m_szName = string.Empty;
				NpcMenuInfo.Instance.m_szTalk = mMessage;
				NpcMenuInfo.Instance.m_MenuList = mMenuItems;
	            
				NpcMenuInfo.m_Callback = OnMenuClick;
	            
				if(playerActor!=null)
				{
				playerActor.CanMove(false);
	            
	            
				// Beyond 2 units the player walks to a point 1 unit from the object on the
				// player's side and justShowNpcMenu is set. For example, a player at (5,0,0) and
				// an object at the origin give a target of (1,0,0). Within 2 units the menu opens
				// at once.
				if(subPos.magnitude > 2f)
				{
					Vector3 dir = subPos.normalized;
					playerActor.MoveTo(gameObject.transform.position+dir);
					playerActor.justShowNpcMenu = true;
				}else{
					UIManager.Instance.OpenUi("NpcMenuUI",true);
					playerActor.justShowNpcMenu = false;
				}
				}
			}
		}
	}
	void OnMenuClick(int index)
	{
		if(!mClicked)
		{
			GameClient.Instance.MyDungeon.ApplyDungeonAction();
			gameObject.SendMessage("OnObjectClicked");
			mClicked = true;
		}
	}
}
