/*
 * Shows a world-map window whose parts are found by child-name prefix in Awake. OpenWindow hides
 * every map button and calls getMapList(1). InitInfo then shows the buttons for the listed map
 * IDs, puts the head marker above the account's current map and scrolls the map so the marker sits
 * in view. Clicking a button sets mApplyMapID, mTarPos and mIsMoving in AutoMoveToMap. Update then
 * walks the marker there and calls enterMap. CloseWindow hides the buttons again and stops any
 * walk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InitMobWorldMap : UiBase 
{
	/// <summary>
	/// Map ID to its button object, filled in Awake; InitInfo and AutoMoveToMap only animate IDs
	/// present here.
	/// </summary>
	Dictionary<int,GameObject> mDicPos = new Dictionary<int, GameObject>();
	const int mMapWidth = 1920;
	const int mMapHeight = 1280;
	bool mIsMoving = false;
	Vector3 mTarPos = Vector3.zero;
	Transform mMapPos;
	GameObject mHead;
	int mApplyMapID;

	void Awake()
	{
		Transform[] list = gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform child in list)
		{
			// A child's role is the text before its first underscore; a btn child must be named
			// btn_<id>, or the indexing or int.Parse throws.
			string[] name = child.name.Split('_');
			if (name[0] == "map")
			{
				mMapPos = child;
			}
			else if (name[0] == "btn")
			{
				int id = int.Parse(name[1]);
				mDicPos[id] = child.gameObject;
				child.gameObject.SetActiveRecursively(false);
			}
			else if (name[0] == "Head")
			{
				mHead = child.gameObject;
			}
			else if (name[0] == "title")
			{
				// Pins the title 30 units below the top edge and the exit button 30 units in from
				// the top-right corner, at z -1 so both draw in front of the map.
				child.localPosition = new Vector3(0.0f, ObneTra.Global.screenHeight/2 - 30.0f, -1.0f);
			}
			else if (name[0] == "exit")
			{
				child.localPosition = new Vector3(ObneTra.Global.screenWidth/2 - 30.0f, ObneTra.Global.screenHeight/2 - 30.0f, -1.0f);
			}
		}
	}
	
	// Use this for initialization
	public override void OpenWindow()
	{
		base.OpenWindow();
		if (mHead != null && ObneTra.GameClient.Instance.MyAccount != null)
		{
			DungeonIcon DI = mHead.GetComponentInChildren<DungeonIcon>();

			if (DI != null)
			{
				DI.DungeonID = 1;
				DI.mAdjustSize = false;
				DI.TableType = DungeonIcon.enTableType.ett_MainRoleHeadIcon;
				DI.transform.localScale = new Vector3(82.0f, 82.0f, 1.0f);
				DI.transform.localPosition -= Vector3.forward;
			}
		}
		foreach (int id in mDicPos.Keys)
		{
			mDicPos[id].SetActiveRecursively(false);
		}
		ObneTra.GameClient.Instance.getMapList(1);
	}

	void ClearData()
	{
		foreach (int id in mDicPos.Keys)
		{
			mDicPos[id].SetActiveRecursively(false);
		}
	}

    public void InitInfo(List<int> mapLst)
    {
		foreach (int id in mapLst)
		{
			if (mDicPos.ContainsKey(id))
			{
				mDicPos[id].SetActiveRecursively(true);
			}
		}
		int targetID = ObneTra.GameClient.Instance.MyAccount.mMapID;

		if (mDicPos.ContainsKey(targetID))
		{
			Vector3 convert = mDicPos[targetID].transform.localPosition;
			// The marker sits half the button's Y scale plus 100 above its centre. Moving the map
			// by the marker's negated position brings the marker to the view centre.
			mHead.transform.localPosition = new Vector3(convert.x, convert.y + mDicPos[targetID].transform.localScale.y/2 + 100, 0.0f);
			float deltX = -mHead.transform.localPosition.x;
			float deltY = -mHead.transform.localPosition.y;
			float width = ObneTra.Global.screenWidth;
			float height = ObneTra.Global.screenHeight;

			// Keeps the screen inside the map with a 10-unit margin. With a 960-wide screen, deltX
			// stays within [-470, 470], so a marker at x 800 gives -800, which is clamped to -470.
			if (deltX < -mMapWidth/2 + width/2 + 10.0f) deltX = -mMapWidth/2 + width/2 + 10.0f;
			if (deltX > mMapWidth/2 - width/2 - 10.0f) deltX = mMapWidth/2 - width/2 + -10.0f;
			if(deltY > mMapHeight/2 - height/2 - 10.0f) deltY = mMapHeight/2 - height/2 - 10.0f;
			if(deltY < -mMapHeight/2 + height/2 + 10.0f) deltY = -mMapHeight/2 + height/2 + 10.0f;

			mMapPos.localPosition = new Vector3(deltX, deltY, 0.0f);
		}
    }

	public override void CloseWindow()
	{
		ClearData();
		base.CloseWindow();
		mIsMoving = false;
	}

	public void OnEnterMap()
	{
        if (ObneTra.GameClient.Instance.MyAccount != null)
        {
            ObneTra.SceneManager.Instance.StartLoadMap(ObneTra.GameClient.Instance.MyAccount.mMapID,
                ObneTra.eInitMapType.City,null);
        }
        else
        {
            ObneTra.SceneManager.Instance.StartLoadMap(ObneTra.GameClient.Instance.m_ApplyMapID,
                ObneTra.eInitMapType.City, null);
        }
        ObneTra.UIManager.Instance.CloseUi("MobWorldMap");
	}

	void OnGetChildrenMessage(GameObject childObj)
	{
        if (childObj == null)
        {
            return;
        }
		string[] parm = childObj.name.Split('_');
		switch (parm[0])
		{
		case "exit":
			ObneTra.UIManager.Instance.CloseUi(gameObject.name);
			break;
		case "btn":
			int id = int.Parse(parm[1]);
			// Choosing the map the account is already on only closes the window.
			if (id == ObneTra.GameClient.Instance.MyAccount.mMapID)
			{
				ObneTra.UIManager.Instance.CloseUi(gameObject.name);
				return ;
			}
			AutoMoveToMap(id);
			break;
		}
	}

	void Update()
	{
		if (mIsMoving)
		{
			// MoveTowards moves 15 units a frame and returns the exact target once it is within
			// reach, so this equality ends the walk.
			if (mHead.transform.localPosition.Equals(mTarPos))
			{
				mIsMoving = false;
				ObneTra.GameClient.Instance.enterMap(mApplyMapID);
				return;
			}
			mHead.transform.localPosition = Vector3.MoveTowards(mHead.transform.localPosition, mTarPos, 15.0f);
		}
	}

	public void AutoMoveToMap(int aimMapID)
	{
        ObneTra.Global.DebugLogWarning("ID " + aimMapID);

		// IDs without a button skip the walk and enter the map at once.
		if (!mDicPos.ContainsKey(aimMapID))
		{
			ObneTra.GameClient.Instance.enterMap(aimMapID);
			return ;
		}

		Vector3 convert = mDicPos[aimMapID].transform.localPosition;
		mApplyMapID = aimMapID;
		// The target uses the same offset above the button as InitInfo, with z -2 so the marker
		// draws in front while moving.
		mTarPos = new Vector3(convert.x, convert.y + mDicPos[mApplyMapID].transform.localScale.y/2 + 100, -2.0f);
		mIsMoving = true;
	}
}
