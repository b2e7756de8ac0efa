/*
 * Shows a tavern window that lists recruitable roles in a horizontal paged grid and sends recruit
 * requests. Awake binds the credit and money labels and places the grid at a fixed left edge.
 * OpenWindow reruns Awake and asks the client for tavern data. InitInfo then fills one grid cell
 * per role from a hidden template, renaming each cell's action button so OnGetChildrenMessage can
 * read the action and role id back from the clicked object's name.
 */
using UnityEngine;
using System.Collections.Generic;
using ObneTra;

public class InitMobEmployUI : UiBase 
{
	private List<GameObject> m_lstEmploys = new List<GameObject>();
	
	/// <summary>
	/// The grid's starting x and its cell width; cells sit side by side, one per column.
	/// </summary>
	private const float m_fLeft = -334.5f;
	private const int m_nDis = 223;
	
	private UILabel mCredit;
	private UILabel mMoney;
	
	private GameObject mMoveObj;
	private UIGrid mMoveObjGrid;
	private GameObject mOneRoleInfo;
	
	private MobUITauch mCurTouch;
	
	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel child in labels)
		{
			child.font = mFont;
			switch(child.name)
			{
			case "shengwang":
				mCredit = child;
				mCredit.text = string.Empty;
				break;
			case "money":
				mMoney = child;
				mMoney.text = string.Empty;
				break;
			}
			child.MakePixelPerfect();
		}
		
		foreach(Transform child in this.gameObject.GetComponentsInChildren<Transform>())
		{
			switch(child.name)
			{
			case "OneRoleInfo":
				mOneRoleInfo = child.gameObject;
				break;
			case "MoveObj":
				mMoveObj = child.gameObject;
                // The grid is moved back to the left edge each time Awake runs.
                mMoveObj.transform.localPosition = new Vector3(m_fLeft, mMoveObj.transform.localPosition.y, mMoveObj.transform.localPosition.z);
				
				mMoveObjGrid = mMoveObj.GetComponent<UIGrid>();
				if(null == mMoveObjGrid)
					mMoveObjGrid = mMoveObj.AddComponent<UIGrid>() as UIGrid;
				mMoveObjGrid.maxPerColumn = 1;
				mMoveObjGrid.cellWidth = m_nDis;
				break;
				
			}
		}
		// The template stays hidden; only the copies made in InitInfo are shown.
		if(null != mOneRoleInfo)
			mOneRoleInfo.SetActiveRecursively(false);
	}
	
	public void UpdateMoney()
	{
		mMoney.text = "[e5f3f2]银币 [-][ffd130]" + GameClient.Instance.MyAccount.mMoney;
	}
	
	public void InitInfo(Tavern info)
	{
		// Touch setup happens on the first call only.
		if(null == mCurTouch)
		{
			mCurTouch = GetComponentInChildren<MobUITauch>() as MobUITauch;
			mCurTouch.AutoHideUnVisible = true;
			mMoveObjGrid.AutoHideUnVisible = true;
		}
		
		mCredit.text = "[e5f3f2]声望 [-][ffd130]" + info.mCredit;
		UpdateMoney();
		
		ClearData();
		
		if( info.mTavernRoleNum > 0 && null != mOneRoleInfo && null != mMoveObj)
		{
			if(null != mCurTouch)
				mCurTouch.PageCount = (info.mTavernRoleNum + 3) / 4;
			int nCount = 0;
			
			foreach(TavernRole tr in info.mTavernRoles)
			{
				// Cells are named by index 0, 1, 2 and so on, so a later call can find and remove
				// them by name.
				GameObject child = mMoveObjGrid.AddChildFromTemplate(mOneRoleInfo, nCount.ToString(), false);
				child.layer = mMoveObj.layer;
				m_lstEmploys.Add(child);
				
				// bCredit is true when the player's credit is below the role's requirement, which
				// turns the button into a Hand action.
				bool bCredit = true;
				if(info.mCredit >= tr.mCredit)
					bCredit = false;
				
				foreach(Transform childChild in child.GetComponentsInChildren<Transform>())
				{
					childChild.gameObject.layer = 8;
					UILabel lab = childChild.GetComponentInChildren<UILabel>();
					if(null != lab)
					{
						lab.font = mFont;
					}
					
					// Buttons renamed earlier start with Ok_ or Hand_, so a reused cell still
					// finds them; the new name carries the role id for OnGetChildrenMessage.
					if((childChild.name.StartsWith("Ok") && childChild.name != "OkBtn") || childChild.name.StartsWith("Hand_"))
					{
						if(bCredit)
						{
							childChild.transform.parent.GetComponentInChildren<UILabel>().text = "上 缴";
							childChild.name = "Hand_" + tr.mRoleID;
						}
						else
						{
							childChild.transform.parent.GetComponentInChildren<UILabel>().text = "招 募";
							childChild.name = "Ok_" + tr.mRoleID;
						}
					}
					else
					{
						switch(childChild.name)
						{
						case "joblabel":
							lab.text = "[e5f3f2]职业 ";
							break;
						case "likelabel":
							lab.text = "[e5f3f2]喜好品 ";
							break;
						case "shengwanglabel":
							lab.text = "[e5f3f2]声望 ";
							break;
						case "sliverlabel":
							lab.text = "[e5f3f2]银币 ";
							break;
						case "zhaomutiaojianlabel":
							lab.text = "[e5f3f2]招募条件 ";
							break;
						
						case "Tui":
							if(!tr.mIsRecommended)
							{
								childChild.gameObject.SetActiveRecursively(false);
							}
							break;
                            
						case "Name":
							TRole tRole = RoleTable.Instance.mRoleInfo[tr.mRoleID];
							lab.text = "[ffd130]" + tRole.mName;
							lab.MakePixelPerfect();
							break;
						case "Job" :
							lab.text = "[ffd130]" + LoadData.Instance.m_sShipTypeName[(int)tr.mJob];
							lab.MakePixelPerfect();
							break;
						case "sMoney" :
							lab.text = string.Empty;
							// The cost turns red when the player's money or credit falls short.
							if(GameClient.Instance.MyAccount.mMoney >= tr.mMoney)
								lab.text += "[ffd130]";
							else
								lab.text += "[DC143C]";
							lab.text += tr.mMoney;
							lab.MakePixelPerfect();
							break;
						case "sSheng":
							lab.text = string.Empty;
							if(info.mCredit >= tr.mCredit)
								lab.text += "[ffd130]";
							else
								lab.text += "[DC143C]";
							lab.text += tr.mCredit;
							lab.MakePixelPerfect();
							break;
							
						case "LoveName":
							TItem tItem = ItemTable.Instance.getItemInfo((int)tr.mItemType, tr.mItemID);
							if(null == tItem)							
								break;
							lab.text = "[ffd130]" + tItem.mName;
							lab.MakePixelPerfect();
							break;
							
						case "LoveNumber":
							// Counts the items needed to cover the missing credit, rounded up:
							// missing 25 with 10 credit per item gives 2 plus 1 = 3. Nothing is
							// written when credit already suffices.
							int nNum = tr.mCredit - info.mCredit;
							if(nNum > 0)
							{
								int nNeed = nNum / tr.mItemCredit;
								if(nNum % tr.mItemCredit > 0)
									nNeed ++;
								
								if(tr.mItemOwned >= nNeed)
									lab.text = "[e5f3f2]需求[-][ffd130]" + tr.mItemOwned + "/" + nNeed + "[-][e5f3f2]个";
								else
									lab.text = "[e5f3f2]需求[-][DC143C]" + tr.mItemOwned + "/" + nNeed + "[-][e5f3f2]个";
								lab.MakePixelPerfect();
							}
							break;
						}
					}
				}
				++nCount;

                DungeonIcon tempIcon = child.GetComponentInChildren<DungeonIcon>();
                if(null != tempIcon)
                {
                    tempIcon.DungeonID = tr.mRoleID;
                    tempIcon.TableID = tr.mRoleID.ToString();
                    tempIcon.mAdjustSize = false;
                    tempIcon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
                    tempIcon.transform.localScale = new Vector3(82.0f, 82.0f, 1.0f);
                    tempIcon.transform.localPosition += Vector3.forward * -3.2f;
                }
			}
			
			// Removes cells left from an earlier, longer list, deleting names from nCount upward
			// until one is not found.
			while(mMoveObjGrid.DelChildrenWithName(nCount.ToString()))
				++nCount;
			
			mMoveObjGrid.UpdateVisibleGameObject(mCurTouch.GetComponent<UIPanel>());
			mMoveObjGrid.Reposition();
		}
		else
		{
			// With no roles, every numbered cell from 0 upward is removed.
			int nCount = 0;
			while(mMoveObjGrid.DelChildrenWithName(nCount.ToString()))
				++nCount;
		}
		
		PostOpenEvent();
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();
		// Rerunning Awake rebinds the labels and moves the grid back to its left edge before new
		// data arrives.
		Awake();
		GameClient.Instance.getTavernInfo();
	}
	
	private void ClearData()
	{
		m_lstEmploys.Clear();
	}
	
	public override void CloseWindow()
	{
		ClearData();
		base.CloseWindow();
	}
	/// <summary>
	/// InitInfo calls PostOpenEvent itself after filling the list.
	/// </summary>
	public override bool canPostOpenEvent()
	{
		return false;
	}
	
	void OnGetChildrenMessage(GameObject childObj)
	{
		if(null == childObj)
			return;
		
		string[] sInfo = childObj.name.Split('_');
		switch(sInfo[0])
		{
		case "exit":
			UIManager.Instance.CloseUi(this.gameObject.name);
			break;
		// Hand_ buttons send the recruit request with 10000 as the second argument and Ok_ buttons
		// with 0; the number after the underscore is the role id.
		case "Hand":
			{
				int nIndex = int.Parse(sInfo[1]);
				GameClient.Instance.recruitRole(nIndex, 10000);
			}
			break;
		case "Ok":
			{
				int nIndex = int.Parse(sInfo[1]);
				GameClient.Instance.recruitRole(nIndex, 0);
			}
			break;
		// Role tips open only if the tips window exists and the clicked object holds a
		// DungeonIcon, whose DungeonID InitInfo set to the role id.
		case "Tou":
			{
                UiBase tempBase = UIManager.Instance.getwindowui("MobTipsUI");
                if( null != tempBase )
                {
                    DungeonIcon icon = childObj.GetComponentInChildren<DungeonIcon>();
                    if (icon != null)
                    {
                        MobTipsUI ToolTips = tempBase as MobTipsUI;
                        UIManager.Instance.OpenUi("MobTipsUI", true);
                        ToolTips.TipType = MobTipsUI.enToolTipType.enTT_Role_Desc;
                        ToolTips.TipId = icon.DungeonID.ToString();
                    }
                }
			}
			break;
		}
	}
}
