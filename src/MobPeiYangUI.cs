/*
 * Drives a role training screen. OpenWindow requests train data, and DisplayTrainInfo labels the
 * cost buttons and builds one grid row and page per role. Pressing a cost button sends a train
 * request and remembers that button. A successful DisplayTrainResult then previews the new
 * attribute values with signed deltas and puts an ok/cancel pair where the button was. Ok applies
 * the result, cancel redraws the stored values, and DisplayTrainApplyResult copies accepted values
 * into the stored role data. UIManager.Instance.mCanTrain allows only one train request at a time.
 */
using UnityEngine;
using System.Collections.Generic;

using ObneTra;

public class MobPeiYangUI : UiBase
{
	public UILabel mLabelYueLi;
	public UILabel mLabelGold;
	public UILabel mLabelRoleName;
	public UILabel mLabelLv;
	public UISprite mRoleHead;
	public GameObject mDownBtns;
	public GameObject mObj0;
	public GameObject mObj1;
	public GameObject mObj2;
	public UILabel mAttr0;
	public UILabel mAttr1;
	public UILabel mAttr2;
	public UILabel mAttrAdd0;
	public UILabel mAttrAdd1;
	public MobUIClickButton mBtnLeft;
	public MobUIClickButton mBtnRight;
	public MobUITauch mTauch;
	public GameObject mElement;
	public UIGrid mGrid;
	public GameObject mDestinyTip;
	public UISprite mClipBoard;

	/// <summary>
	/// Cost buttons keyed by the number after "btn" in their object name; key 0 is the silver
	/// option and key k above 0 maps to gold option k-1.
	/// </summary>
	Dictionary<int, GameObject> mBtnDict = new Dictionary<int, GameObject>();
	List<GameObject> mObjsList = new List<GameObject>();

	/// <summary>
	/// Shared parent of the ok and cancel buttons, moved and shown as one unit in place of the
	/// clicked cost button.
	/// </summary>
	GameObject mOkBtns;
	/// <summary>
	/// Cost button that a preview hides behind the ok/cancel group; DisableOkBtn and OpenWindow
	/// show it again and clear this reference.
	/// </summary>
	GameObject mLastClickBtn;
	int m_curRoleIndex;
	int mCurSelPage;

	ObneTra.CTrainInfo mTrainInfo;

	void Awake()
	{
		mFont = UIManager.Instance.MyFont;
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel t in labels)
		{
			t.font = mFont;
		}

		// Each sprite's parent decides its role: parents named btnok or btncancel give the shared
		// ok/cancel group, and any other parent must be named "btn" plus an integer, or int.Parse
		// throws.
		UISprite[] btns = mDownBtns.GetComponentsInChildren<UISprite>();
		foreach (UISprite t in btns)
		{
			if (t.transform.parent.name == "btncancel" || t.transform.parent.name == "btnok")
				mOkBtns = t.transform.parent.transform.parent.gameObject;
			else
			{
				int num = int.Parse(t.transform.parent.name.Replace("btn", string.Empty));
				mBtnDict[num] = t.transform.parent.gameObject;
			}
		}
		mGrid.arrangement = UIGrid.Arrangement.Vertical;

		mCurSelPage = 0;
		mObjsList.Add(mObj0);
		mObjsList.Add(mObj1);
		mObjsList.Add(mObj2);
	}

	public void UpdateLabelText()
	{
		mLabelYueLi.text = "[e5f3f2]银币[-] [ffd130]" + GameClient.Instance.MyAccount.mMoney.ToString();
		mLabelGold.text = "[ff7f32]" + AttributeName.g_AttributeName[2] + " [-][ff7f32]" + GameClient.Instance.MyAccount.mGoldMoney.ToString();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();

		// Clears any block left from an earlier train request; the clip board stays enabled until
		// DisplayTrainInfo disables it.
		UIManager.Instance.mCanTrain = true;
		mClipBoard.enabled = true;
		mElement.SetActiveRecursively(false);

		if (mLastClickBtn != null)
		{
			mLastClickBtn.SetActiveRecursively(true);
			mLastClickBtn = null;
		}

		CheckTipsShow();
		
		mOkBtns.SetActiveRecursively(false);
		GameClient.Instance.getCTrainInfo(-1);

		UpdateLabelText();
	}

	public void CheckTipsShow()
	{
		// Hides the destiny tip only when the guide-step table has an entry for the current step
		// that lacks the "0Destiny" key; otherwise the tip's state is left unchanged.
		int step = GameClient.Instance.MyAccount.mGuideStep;
		Dictionary<int, Dictionary<string, int>> dic = GuideStepTable.Instance.mGuideStepUILimited;
		if (dic != null && dic.ContainsKey(step) && !dic[step].ContainsKey("0Destiny"))
		{
			mDestinyTip.SetActiveRecursively(false); 
		}
	}

	void OnGetChildrenMessage(GameObject obj)
	{
		// Dispatches on the clicked child's object name; the first three cases close this window
		// and open another one.
		switch (obj.name)
		{
		case "strengthBtn":
			{
				UIManager.Instance.CloseUi(name);
				UIManager.Instance.OpenUi("MobStrengthUI");
			}
			break;
		case "roleBtn":
			{
                UIManager.Instance.CloseUi(name);
				UIManager.Instance.OpenUi("MobRoleUI");
			}
			break;
		case "destinyBtn":
			{
                UIManager.Instance.CloseUi(name);
				UIManager.Instance.OpenUi("MobDestinyBagUI");
			}
			break;
		case "btnok":
			{
				GameClient.Instance.applyCTrainResult();
				DisableOkBtn();
			}
			break;
		case "btncancel":
			{
				DisableOkBtn();
				DisplayCurRoleInfo();
			}
			break;
		case "close":
			{
                UIManager.Instance.CloseUi(name);
			}
			break;
		case "btn":
			{
				// mCanTrain blocks a second request until the train reply comes back, which sets it
				// back to true.
				if (UIManager.Instance.mCanTrain)
				{
					UIManager.Instance.mCanTrain = false;
					// The number comes from the parent's name: btn0 sends (false, -1) for silver,
					// btn2 sends (true, 1) for the second gold option.
					int index = int.Parse(obj.transform.parent.name.Replace("btn", string.Empty));
					GameClient.Instance.cTrain(mTrainInfo.mCTrainInfo[mCurSelPage].mRoleServerIndex, index > 0, index - 1);
					mLastClickBtn = obj.transform.parent.gameObject;
				}
			}
			break;
		case "left":
			{
				if (mCurSelPage > 0)
				{
					mCurSelPage--;
					// MobUITauch counts pages with negative numbers, so moving left passes +1 and
					// moving right -1, and OnPageChanged takes the absolute value.
					mTauch.SwitchToNextPage(1, true);
					DisableOkBtn();
					DisplayCurRoleInfo();
				}
				mBtnLeft.clickEnabled = mCurSelPage > 0;
				mBtnRight.clickEnabled = mCurSelPage < mTrainInfo.mCTrainInfo.Count - 1;
			}
			break;
		case "right":
			{
				if (mCurSelPage < mTrainInfo.mCTrainInfo.Count - 1)
				{
					mCurSelPage++;
					mTauch.SwitchToNextPage(-1, true);
					DisableOkBtn();
					DisplayCurRoleInfo();
				}
				mBtnLeft.clickEnabled = mCurSelPage > 0;
				mBtnRight.clickEnabled = mCurSelPage < mTrainInfo.mCTrainInfo.Count - 1;
			}
			break;
		}
	}

	/// <summary>
	/// Ends a pending preview: hides the ok/cancel group and shows the cost button it replaced, if
	/// one is remembered.
	/// </summary>
	void DisableOkBtn()
	{
		mOkBtns.SetActiveRecursively(false);
		if (mLastClickBtn != null)
		{
			mLastClickBtn.SetActiveRecursively(true);
			mLastClickBtn = null;
		}
	}

	/// <summary>
	/// Walks the role list counting positions until it reaches m_curRoleIndex, then fills the head
	/// icon and name, and does so only if the head sprite has a DungeonIcon component.
	/// </summary>
	void ShowCurRoleHead()
	{
		int roleNum = 0;
		foreach (RoleCTrainInfo info in mTrainInfo.mCTrainInfo)
		{
			if (roleNum++ == m_curRoleIndex)
			{
				DungeonIcon icon = mRoleHead.gameObject.GetComponent<DungeonIcon>();
				if (icon != null)
				{
					icon.mAdjustSize = false;
					// A role ID of 0 is the player's main role: its name comes from MyPlayer and
					// its icon from the main-role table with ID 1; other IDs take the name from
					// RoleTable, or "error" if absent.
					if (info.mRoleID == 0)
					{
						// main role.
						mLabelRoleName.text = GameClient.Instance.MyPlayer.mName;
						icon.DungeonID = 1;
						icon.TableType = DungeonIcon.enTableType.ett_MainRoleHeadIcon;
					}
					else
					{
						icon.DungeonID = info.mRoleID;
						icon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
						Dictionary<int, TRole> dic = RoleTable.Instance.mRoleInfo;
						if (dic.ContainsKey(info.mRoleID))
						{
							mLabelRoleName.text = dic[info.mRoleID].mName;
						}
						else
						{
							mLabelRoleName.text = "error";
						}
					}
				}
				break;
			}
		}
	}

	public void OnPageChanged(GameObject childObj)
	{
		MobUITauch tauch = childObj.GetComponent<MobUITauch>();
		mCurSelPage = Mathf.Abs(tauch.CurPage);
		DisableOkBtn();
		DisplayCurRoleInfo();
	}

	/// <summary>
	/// Stores the train data and rebuilds everything from it: cost button labels, one grid row per
	/// role named "0grid", "1grid" and so on, the pager reset to page 0, and the detail panels for
	/// that page.
	/// </summary>
	public void DisplayTrainInfo(CTrainInfo info)
	{
		mTrainInfo = info;

		// mainui train btn label.
		foreach (int keyIndex in mBtnDict.Keys)
		{
			UILabel[] labels = mBtnDict[keyIndex].GetComponentsInChildren<UILabel>();
			UILabel btnLabel = null;
			UILabel needLabel = null;
			foreach (UILabel t in labels)
			{
				if (t.name == "btnname")
				{
					btnLabel = t;
				}
				else if (t.name == "costlabel")
				{
					needLabel = t;
				}
			}
			
			btnLabel.text = AttributeName.g_MoneyGradeName[keyIndex];
			if (keyIndex == 0)
			{
				// The silver cost is read from the first role's entry, so mCTrainInfo must not be
				// empty.
				needLabel.text = "[ffd130]" + info.mCTrainInfo[0].mNeedMoney.ToString() + "[-][e5f3f2]银币";
			}
			else
			{
				// Key k needs gold option k-1: with two options, btn1 and btn2 are labelled and
				// btn3 is hidden.
				if (info.mGoldMoneyOption.Count < keyIndex)
					mBtnDict[keyIndex].SetActiveRecursively(false);
				else
				{
					RoleCTrainOption option = info.mGoldMoneyOption[keyIndex - 1];
					needLabel.text = "[ff7f32]VIP" + option.mNeedVipLevel + "[-] [e5f3f2]" + option.mNeedGoldMoney.ToString() + AttributeName.g_AttributeName[2];
				}
			}
		}

		mClipBoard.enabled = false;

		// Old rows are cleared before adding; row names must match the "<index>grid" lookup in
		// DisplayCurRoleInfo.
		mGrid.ClearActivedChild();
		int num = 0;
		foreach (RoleCTrainInfo roleInfo in mTrainInfo.mCTrainInfo)
		{
			GameObject obj = mGrid.AddChildFromTemplate(mElement, num.ToString() + "grid", true);

			UISprite[] sprites = obj.GetComponentsInChildren<UISprite>();
			UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
			foreach (UISprite t in sprites)
			{
				if (t.name == "HeadImg")
				{
					DungeonIcon icon = t.gameObject.GetComponent<DungeonIcon>();
					if (icon == null)
						icon = t.gameObject.AddComponent<DungeonIcon>();

					icon.icon = t;
					icon.mDungeonID = roleInfo.mRoleID;
					icon.TableID = roleInfo.mRoleID.ToString();
					icon.mAdjustSize = false;
					icon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
				}
			}
			foreach (UILabel t in labels)
			{
				if (t.name == "Name")
				{
					t.text = "[e5f3f2]";
					if (roleInfo.mRoleID == 0)
					{
						t.text += GameClient.Instance.MyPlayer.mName;
					}
					else
					{
						TRole role = RoleTable.Instance.mRoleInfo[roleInfo.mRoleID];
						t.text += role.mName;
					}
				}
				else if (t.name == "Lv")
				{
					t.text = "[ffd130]" + GameClient.Instance.MyMainRole.mLevel.ToString() + "级";
				}
				else if (t.name == "left0label")
				{
					t.text = "[e5f3f2]神力 [-][ffd130]" + (roleInfo.mBaseValue[0] + roleInfo.mPrePlusValue[0]).ToString();

				}
				else if (t.name == "left1label")
				{
					t.text = "[e5f3f2]根骨 [-][ffd130]" + (roleInfo.mBaseValue[1] + roleInfo.mPrePlusValue[1]).ToString();

				}
				else if (t.name == "left2label")
				{
					t.text = "[e5f3f2]灵慧 [-][ffd130]" + (roleInfo.mBaseValue[2] + roleInfo.mPrePlusValue[2]).ToString();

				}
				else if (t.name == "right0label")
				{
					// Integer percentage of the current bonus over its maximum: 37 of 120 gives
					// 3700/120 = 30; each mMaxPlusValue entry must be non-zero.
					t.text = "[ffd130]" + (roleInfo.mPrePlusValue[0] * 100 / roleInfo.mMaxPlusValue[0]).ToString() + "%";

				}
				else if (t.name == "right1label")
				{
					t.text = "[ffd130]" + (roleInfo.mPrePlusValue[1] * 100 / roleInfo.mMaxPlusValue[1]).ToString() + "%";

				}
				else if (t.name == "right2label")
				{
					t.text = "[ffd130]" + (roleInfo.mPrePlusValue[2] * 100 / roleInfo.mMaxPlusValue[2]).ToString() + "%";

				}
			}
			num++;
		}
		mGrid.Reposition();

		mTauch.PageCount = mTrainInfo.mCTrainInfo.Count;
		mTauch.CurPage = 0;
		mCurSelPage = 0;
		mTauch.SwitchToNextPage(0,false);

		mBtnLeft.clickEnabled = true;
		mBtnRight.clickEnabled = true;

		if (mTrainInfo != null)
		{
			// On page 0 the left arrow is off; the right arrow is also off when there is one role
			// or none.
			if (mCurSelPage >= mTrainInfo.mCTrainInfo.Count - 1)
			{
				mBtnRight.clickEnabled = false;
			}
			if (mCurSelPage <= 0)
			{
				mBtnLeft.clickEnabled = false;
			}
		}
		DisplayCurRoleInfo();

		GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, name, this.gameObject);
	}

	void DisplayCurRoleInfo()
	{
		DisplayCurRoleInfo(mTrainInfo.mCTrainInfo[mCurSelPage].mRoleServerIndex, mTrainInfo.mCTrainInfo[mCurSelPage].mPrePlusValue, false);
	}

	/// <summary>
	/// Finds the role whose server index matches, not the selected page, and redraws its three
	/// panels and its grid row. With bTempDisplay, newvalue is shown as a preview next to the
	/// stored values, which stay unchanged.
	/// </summary>
	public void DisplayCurRoleInfo(int ServerIndex, int[] newvalue, bool bTempDisplay)
	{
		// Every redraw re-enables training, so a preview returned for a request ends the block set
		// on click.
		UIManager.Instance.mCanTrain = true;

		int roleNum = 0;
		foreach (RoleCTrainInfo info in mTrainInfo.mCTrainInfo)
		{
			if (info.mRoleServerIndex == ServerIndex)
			{
				// The ok/cancel group replaces the clicked cost button at the same local position;
				// without a remembered button no preview buttons appear, though the values are
				// still shown.
				if (bTempDisplay && mLastClickBtn != null)
				{
					Vector3 pos = mLastClickBtn.transform.localPosition;
					mLastClickBtn.SetActiveRecursively(false);
					mOkBtns.transform.localPosition = pos;
					mOkBtns.SetActiveRecursively(true);
                    GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.peiyang_okbtnshowed, name, this.gameObject);
				}

				for (int i = 0; i < 3; i++)
				{
					UIFilledSprite fs = mObjsList[i].GetComponentInChildren<UIFilledSprite>();
					UILabel[] labels = mObjsList[i].GetComponentsInChildren<UILabel>();
					foreach (UILabel t in labels)
					{
						if (t.name == "name")
						{
							t.text = "[e5f3f2]";
							if (i == 0)
							{
								t.text += "神力";
							}
							else if (i == 1)
							{
								t.text += "根骨";
							}
							else
							{
								t.text += "灵慧";
							}
						}
						else if (t.name == "beginnum")
						{
							t.text = "[ffd130]" + info.mBaseValue[i].ToString();
						}
						else if (t.name == "curnum")
						{
							t.text = "[ffd130]" + (info.mBaseValue[i] + info.mPrePlusValue[i]).ToString();

							if (bTempDisplay)
							{
								// Delta is preview minus stored bonus: stored 10 and new 14 shows
								// +4 in one colour, new 7 shows -3 from the number's own sign in
								// another, and equal values add nothing.
								int addvalue = newvalue[i] - info.mPrePlusValue[i];
								if (addvalue > 0)
								{
									t.text += "[-]  [15f158]+" + addvalue;
								}
								else if (addvalue < 0)
								{
									t.text += "[-]  [f3390d]" + addvalue;
								}
							}

						}
						else if (t.name == "endnum")
						{
							t.text = "[ffd130]" + (info.mMaxPlusValue[i] + info.mBaseValue[i]).ToString();
						}
					}
					// Bar fill is the stored bonus over its maximum as a float, so 30 of 120 fills
					// 0.25.
					float value = info.mPrePlusValue[i] * 1.0f / info.mMaxPlusValue[i];
					fs.fillAmount = value;
				}

				// current role info.
				Transform t1 = mGrid.transform.FindChild(roleNum.ToString() + "grid");
				if (t1)
				{
					GameObject obj = t1.gameObject;
					UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
					foreach (UILabel t in labels)
					{
						if (t.name == "Name")
						{
							t.text = "[e5f3f2]";
							if (info.mRoleID == 0)
							{
								t.text += GameClient.Instance.MyPlayer.mName;
							}
							else
							{
								TRole role = RoleTable.Instance.mRoleInfo[info.mRoleID];
								t.text += role.mName;
							}
						}
						else if (t.name == "Lv")
						{
							t.text = "[ffd130]" + GameClient.Instance.MyMainRole.mLevel.ToString() + "级";
						}
						else if (t.name == "left0label")
						{
							t.text = "[e5f3f2]神力 [-][ffd130]" + (info.mBaseValue[0] + info.mPrePlusValue[0]).ToString();

						}
						else if (t.name == "left1label")
						{
							t.text = "[e5f3f2]根骨 [-][ffd130]" + (info.mBaseValue[1] + info.mPrePlusValue[1]).ToString();

						}
						else if (t.name == "left2label")
						{
							t.text = "[e5f3f2]灵慧 [-][ffd130]" + (info.mBaseValue[2] + info.mPrePlusValue[2]).ToString();

						}
						else if (t.name == "right0label")
						{
							t.text = "[ffd130]" + (info.mPrePlusValue[0] * 100 / info.mMaxPlusValue[0]).ToString() + "%";

						}
						else if (t.name == "right1label")
						{
							t.text = "[ffd130]" + (info.mPrePlusValue[1] * 100 / info.mMaxPlusValue[1]).ToString() + "%";

						}
						else if (t.name == "right2label")
						{
							t.text = "[ffd130]" + (info.mPrePlusValue[2] * 100 / info.mMaxPlusValue[2]).ToString() + "%";

						}
					}
				}
			}
			roleNum++;
		}
	}

	public void DisplayTrainApplyResult(CTrainApplyResult info)
	{
		foreach (RoleCTrainInfo trainInfo in mTrainInfo.mCTrainInfo)
		{
			if (trainInfo.mRoleServerIndex == info.mRoleServerIndex)
			{
				// Accepted values overwrite the stored bonus in place, so later redraws and
				// percentages use them; mNewPlusValue must fit in mPrePlusValue.
				info.mNewPlusValue.CopyTo(trainInfo.mPrePlusValue, 0);
				for (int i = 0; i < 3; i++)
				{
					trainInfo.mLastPlusValue[i] = -1;
				}
				DisplayCurRoleInfo();
				break;
			}
		}
	}

	public void DisplayTrainResult(CTrainResult info)
	{
		// Training is re-enabled for every result, also a refusal that redraws nothing.
		UIManager.Instance.mCanTrain = true;
		switch (info.mResult)
		{
		case RoleCTrainResult.RCTR_NotEnoughSophisticate:
			// On refusals the remembered button is forgotten; it was never hidden, so nothing has
			// to be restored.
			mLastClickBtn = null;
			MessageBoxManager.Instance.MessageLabel("没有足够的银币");
			break;
		case RoleCTrainResult.RCTR_NotEnoughGoldMoney:
			mLastClickBtn = null;
			GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_goldmoney,0);		// 跳转指定页面
			break;
		case RoleCTrainResult.RCTR_Max:
			{
				mLastClickBtn = null;
				MessageBoxManager.Instance.MessageLabel("已经最高");
			}
			break;
		default:
			{
				// Success previews the new values and swaps in the ok/cancel group, and the
				// currency labels are refreshed.
				DisplayCurRoleInfo(info.mRoleServerIndex, info.mNewPlusValue, true);
				UpdateLabelText();
			}
			break;
		}
	}
}
