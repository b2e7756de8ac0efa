/*
 * Builds and shows a tooltip popup for items, destiny items, skills, role descriptions, gifts and
 * plain text, with a strip of action buttons chosen by where the item sits. Changing TipType or
 * TipId rebuilds the text through UpdateTips, which dispatches to a per-type constructor, appends
 * mExtendDesc, then sizes the background and buttons in UpdateSize and keeps it on screen with
 * AdjustPos. OpenWindow places the popup at the mouse and calls SetItemFrom to pick buttons. The
 * item text reads mTipItemRoom, mSubItems, mElements and mItemNumber, so these need setting before
 * TipId or TipType changes. Clicks reach OnGetChildrenMessage, which sends GameClient requests
 * using ids parsed from TipId into mUniversalID, fires mBtnCallBack once and closes the popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ObneTra;

public class MobTipsUI : UiBase
{
	/// <summary>
	/// Selects which constructor UpdateTips runs; enTT_None, or any value without a case, makes
	/// UpdateTips return without touching the label.
	/// </summary>
	public enum enToolTipType
	{
		enTT_None,
    	enTT_Item,
		enTT_PASSIVE_SKILL,
		enTT_ROLE_SKILL,
		enTT_DESTINY_CHANGE,
		enTT_Role_Desc,
		enTT_Gift,
		enTT_CommonDesc,
	}
	
	/// <summary>
	/// Its children are the buttons. SetItemFrom looks them up by names such as "0equip", while
	/// OnGetChildrenMessage compares clicked object names such as "0equipbtn".
	/// </summary>
	public UIGrid btnGroups;
	/// <summary>
	/// UpdateSize scales this sprite to frame the label and buttons, and AdjustPos reads its scale
	/// as the popup size.
	/// </summary>
	public UISlicedSprite mBg;
	/// <summary>
	/// UpdateTips resets its lineWidth to 230 before each rebuild; the item tip widens it to 320
	/// when a set bonus is shown.
	/// </summary>
	public UILabel mLabel;
	
	private enToolTipType mTipType = enToolTipType.enTT_None;
	/// <summary>
	/// The setter rebuilds only when the value changes, so assigning the current type again does
	/// nothing.
	/// </summary>
	public enToolTipType TipType
	{
		get
		{
			return mTipType;
		}
		set
		{
			if (value != mTipType)
			{
				mTipType = value;
				UpdateTips();
			}
		}
	}
	
	private string mTipId = null;
	/// <summary>
	/// Parsed per type: "type_id[_universalId...]" for item and destiny tips, "skillId_requirement"
	/// for passive skills, a single number for role skills and role descriptions, and raw text for
	/// common descriptions. While it is null, UpdateTips does nothing.
	/// </summary>
	public string TipId
	{
		get
		{
			return mTipId;
		}
		set
		{
			if (value != mTipId)
			{
				mTipId = value;
				UpdateTips();
			}
		}
	}
	/// <summary>
	/// Multiplied by the unit sell price in the item tip; a value below 1 is raised to 1 in place.
	/// </summary>
	public int mItemNumber = 1;
	/// <summary>
	/// First TipId field of the last item or destiny tip built; the unequip button sends it as the
	/// slot.
	/// </summary>
	private int mType;
	/// <summary>
	/// Filled from the third and later TipId fields. Most button handlers use element 0, and the
	/// upgrade button uses element 1.
	/// </summary>
	private List<int> mUniversalID = new List<int>();					//仙石的universalid列表
	
	/// <summary>
	/// Drives which buttons SetItemFrom shows and which price, stone and set sections the item tip
	/// appends.
	/// </summary>
	public enum ItemRoom 
	{
		IR_NONE = 0,
		IR_EQUIPED,              // 身上已经装备的物品
		IR_EQUIPEDCANLVUP,       // 身上已经装备的能升级的物品
		IR_BAGCANLVUP,           // 包里面可以升级的物品
		IR_BAG,                  // 包里面的物品
		IR_SHOP, 				 // 商店里面的物品
		IR_SHOPBAG,				 // 卖出的物品
		IR_DEST_EQUIPED,		 // 身上已穿上的星缘
		IR_DEST_UNEQUIPED,		 // 背包中没穿的星缘
		IR_DEST_UNGET,			 // 星缘升级未获得星缘时
		IR_DEST_CHANGE,			 // 付印所内可变化的星源
		IR_BAG_CANUSE,			 // 能在包里面使用的道具
		IR_SHOPBAG_NOSELL,			 // 卖出的物品
		IR_BAG_NOSELL,			 // 仙石碎片不能卖
		IR_MAGIC_SHOP,
	}
	public ItemRoom mTipItemRoom = ItemRoom.IR_NONE;
	
	/// <summary>
	/// Listed under a stones heading for equipment in IR_BAG, IR_EQUIPED or IR_EQUIPEDCANLVUP; its
	/// Count is read in those rooms.
	/// </summary>
	public List<SubItem> mSubItems;
	
		// 装备的仙石元素
	public Dictionary<ItemElementType, int> mElements;
	
	public override bool canPostOpenEvent()
	{
		return false;
	}
	
	// Use this for initialization
	void Awake()
	{
		// Gives every child label, button labels included, the shared UI font before any size
		// calculation reads mLabel.font.
		mFont = UIManager.Instance.MyFont;
		UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{
			label.font = mFont;
		}
		//增大提示文字宽度
		mLabel.lineWidth = 230;
	}
	
	// 根据tytle的类型修改按钮状态
	public void SetItemFrom()
	{
		// Only item and destiny-change tips get buttons. Each listed room maps to at most two
		// button names, kept apart by dictionary keys 0 and 1. Rooms not listed, such as IR_SHOP,
		// leave every button hidden.
		ItemRoom itemroom = mTipItemRoom;
		
		if (mTipId == null)
			return;
		
		if (mTipType != enToolTipType.enTT_Item && mTipType != enToolTipType.enTT_DESTINY_CHANGE)
			return;
		
		// Needs at least two underscore-separated numeric fields; int.Parse throws on anything
		// else.
		string[] types = mTipId.Split(new char[1] { '_' });
		int type = int.Parse(types[0]);
		int id = int.Parse(types[1]);
		TItem item = ItemTable.Instance.getItemInfo(type, id);
		
		Dictionary<int, string> btnString = new Dictionary<int, string>();
		
		bool canequiped = false;
		// Item types 0 to 5 count as equippable, which only matters for the equip button in the
		// bag.
		if (item.mType >= 0 && item.mType < 6)
		{
			canequiped = true;
		}
		
		if (itemroom == ItemRoom.IR_BAG)
		{
			// 包裹里的装备物品都可以装备
			if (canequiped)
				btnString[0] = "0equip";
			
			btnString[1] = "5sell";
		}
		else if (itemroom == ItemRoom.IR_SHOPBAG)
		{
			btnString[0] = "5sell";
		}
		else if (itemroom == ItemRoom.IR_EQUIPED)
		{
			btnString[0] = "1unequip";
		}
		else if (itemroom == ItemRoom.IR_EQUIPEDCANLVUP)
		{
			btnString[0] = "1unequip";
			btnString[1] = "3combine";
		}
		else if (itemroom == ItemRoom.IR_BAGCANLVUP)
		{
			btnString[0] = "3combine";
			btnString[1] = "5sell";
		}
		else if (itemroom == ItemRoom.IR_DEST_EQUIPED)
		{
			btnString[0] = "1unequip";
			btnString[1] = "2upgrade";
		}
		else if (itemroom == ItemRoom.IR_DEST_UNEQUIPED)
		{
			btnString[0] = "0equip";
			btnString[1] = "4change";			
		}
		else if (itemroom == ItemRoom.IR_DEST_CHANGE)
		{
			btnString[0] = "4change";
		}
		else if (itemroom == ItemRoom.IR_MAGIC_SHOP)
		{
			btnString[0] = "10buy";
			btnString[1] = "7cancel";
		}
		
		// Hiding everything first keeps buttons from a previous tip from lingering. Names with no
		// matching child are skipped.
		HideBtnGroup();
		
		foreach (int index in btnString.Keys)
		{
			Transform btnTransform = btnGroups.transform.FindChild(btnString[index]);
			if (btnTransform != null)
			{
				btnTransform.gameObject.SetActiveRecursively(true);
			}
		}
		// Buttons must be active before UpdateSize, because it counts the active children to size
		// the popup.
		btnGroups.Reposition();
		UpdateSize();
		
		PostOpenEvent();
		// Rebuilds the text, which runs UpdateSize again against the new text.
		UpdateTips();
	}
	
	private void HideBtnGroup()
	{
		// Deactivates every child of the button grid, recursively.
		for (int i = 0; i < btnGroups.transform.childCount; i++)
		{
			GameObject btnTransform = btnGroups.transform.GetChild(i).gameObject;
			btnTransform.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Receives the clicked button's object name, or null when the window closes. It is cleared
	/// after one call, so it fires at most once per assignment.
	/// </summary>
	public delegate void ProcessTipCallBack(string btnName);
	public ProcessTipCallBack mBtnCallBack = null;	//提示窗口的按钮添加后返回消息
	
	/// <summary>
	/// Example without zoom, font size 20: space 10 and spaceHeight 20. Text height 60 gives
	/// tipHeight 80. Three active buttons with maxPerLine 2 and cellHeight 40 give btnHeight 40+40
	/// = 80, so tipHeight becomes 180. The grid y is then 80-90-10 = -20 and the label y is
	/// (180-60)/2-10 = 50.
	/// </summary>
	private void UpdateSize()
	{
		int btnCount = 0;
		for (int i = 0; i < btnGroups.transform.childCount; i++)
		{
			if (btnGroups.transform.GetChild(i).gameObject.active)
				btnCount++;
		}
		
		float space = 0.0f;
		int spaceHeight = 0;
		if (Global.IsAndroidZoom)
		{
			space = mLabel.font.size * Global.ZoomVal / 2;
			spaceHeight = (int)(mLabel.font.size * Global.ZoomVal);
		}
		else
		{
			space = mLabel.font.size / 2;
			spaceHeight = mLabel.font.size;
		}
		int height = GetTipsHeight();
		
		
		float tipHeight = height + space * 2;
		
		float btnHeight = 0;
		if (btnCount > 0)
		{
			// Integer division counts full rows; a partial row adds one more cellHeight.
			btnHeight = (btnCount / btnGroups.maxPerLine) * btnGroups.cellHeight;
			if (btnCount > 0 && btnCount % btnGroups.maxPerLine != 0)
			{
				btnHeight += btnGroups.cellHeight;
			}
			
			tipHeight += btnHeight + spaceHeight;
			btnGroups.transform.localPosition = new Vector3(btnGroups.transform.localPosition.x,
				btnHeight - tipHeight / 2 - space, btnGroups.transform.localPosition.z);
		}
		
		mLabel.pivot = UIWidget.Pivot.Left;
		mLabel.transform.localPosition = new Vector3(mLabel.transform.localPosition.x,
			(tipHeight - height) / 2 - space, mLabel.transform.localPosition.z);
		// Width is lineWidth plus 20. The x shift is half of the width beyond 230; for example,
		// lineWidth 320 shifts it right by 45, half the extra 90.
		mBg.transform.localScale = new Vector3(mLabel.lineWidth + 20,
				tipHeight,
			mBg.transform.localScale.z);
		mBg.transform.localPosition = new Vector3((mLabel.lineWidth - 230) / 2, 
			mBg.transform.localPosition.y, mBg.transform.localPosition.z);
		
		AdjustPos();
	}
	
	/// <summary>
	/// Estimates characters per line as lineWidth divided by character width, wraps the text, then
	/// multiplies the line count by line height. Example without zoom: 230/(20+0) = 11 characters;
	/// 3 lines with vertical spacing 4 give 3*24 = 72.
	/// </summary>
	private int GetTipsHeight()
	{
		if (Global.IsAndroidZoom)
		{
			string wrappedtext = mLabel.font.WrapText(mLabel.text, 
				mLabel.lineWidth / (mLabel.font.size * Global.ZoomVal + mLabel.font.horizontalSpacing), 
				true, true);
			string[] lines = wrappedtext.Split(new char[1]{'\n'});	
			// With zoom, the line height is cast to int before multiplying by the line count.
			return lines.Length * (int)(mLabel.font.verticalSpacing + mLabel.font.size * Global.ZoomVal);
		}
		else
		{
			string wrappedtext = mLabel.font.WrapText(mLabel.text, 
				mLabel.lineWidth / (mLabel.font.size + mLabel.font.horizontalSpacing), 
				true, true);
			string[] lines = wrappedtext.Split(new char[1]{'\n'});	
			return lines.Length * (mLabel.font.verticalSpacing + mLabel.font.size);
		}
	}
	
	// 通过传入的类型构造提示
	private void _ConstructItemTip()
	{
		// Bracketed hex codes open a label colour and [-] closes it. The text is built as name,
		// star line, attributes, socketed stones, set bonus, job restriction and price, in that
		// order.
		string sLabel = string.Empty;
		
		// With an empty id, it logs and returns, leaving the label text unchanged.
		if (mTipId == null || mTipId == string.Empty)
		{
			Global.DebugLogError("没有赋值tipId");
			return;
		}
		
		string[] types = mTipId.Split(new char[1] { '_' });
		int type = int.Parse(types[0]);
		mType = type;
		int id = int.Parse(types[1]);
		
		// Money gets empty text.
		if (type == (int)EntityType.ENTITY_MONEY)
		{
			sLabel = string.Empty;
		}
		else
		{
			mUniversalID = new List<int>();
			// Adds types[2] through the last field; for example, "3_105_77_78" gives [77, 78], and
			// a two-field id leaves the list empty.
			if (types.Length >= 3)
			{
				for (int i = 3; i <= types.Length; i++)
				{
					mUniversalID.Add(int.Parse(types[i-1]));
				}
			}
			
			TItem item = ItemTable.Instance.getItemInfo(type, id);
			// This colour stays open until the [-] at the end of the star line.
			sLabel += UIManager.Instance.mColorDict[item.mQuality] + item.mName + "\n";
			if (mType == (int)EntityType.ENTITY_STONE)
			{
				// stone
				if (item.mStrengthenTime >= 11)
					sLabel += "极星[-]\n";
				else
					sLabel += item.mStrengthenTime + "星[-]\n";
			}
			else if (mType >= (int)EntityType.ENTITY_WEAPON && mType <= (int)EntityType.ENTITY_MEDAL)
			{
				// equip
				int stage = 0;
				// Stage and star from the strengthen count: 0 gives stage 0, star 10; 15 gives
				// stage 1, star 5; 20 gives stage 1, star 10. Without a stage name in the
				// dictionary, the raw count is shown.
				if (item.mStrengthenTime > 0)
					stage = (item.mStrengthenTime - 1) / 10;
				int star = item.mStrengthenTime % 10;
				if (star == 0)
					star = 10;
				if (UIManager.Instance.mStrengthIntToStrDict.ContainsKey(stage))
					sLabel += UIManager.Instance.mStrengthIntToStrDict[stage] + star.ToString() + "星[-]\n";
				else
					sLabel += item.mStrengthenTime + "星[-]\n";
			}
			
			// Stones list description then sub-attributes; other items list main attributes, or
			// only the description when there are none. Attributes whose converted name is empty
			// are skipped.
			if (mType == (int)EntityType.ENTITY_STONE)
			{
				// 描述转化
				sLabel += "\n" + item.mDescription + "\n";
				
				{
					// 属性队列
					if (item.mSubAttributes.Count > 0)
					{
						foreach (int att in item.mSubAttributes.Keys)
						{
							string att_string = MagicAttributeConverter.convertex(att);
							if (att_string != string.Empty)
							{
								sLabel += "\n[ffcf00]" + att_string + "[-] [15f158]+" + MagicAttributeConverter.getAttrNum(att, item.mSubAttributes[att]) + "[-]";
							}
						}
					}
					
				}
			}
			else
			{
				// 属性队列
				if (item.mAttributes.Count > 0)
				{
					foreach (int att in item.mAttributes.Keys)
					{
						string att_string = MagicAttributeConverter.convertex(att);
						if (att_string != string.Empty)
						{
							sLabel += "\n[ffcf00]" + att_string + "[-] [15f158]+" + MagicAttributeConverter.getAttrNum(att, item.mAttributes[att]) + "[-]";
						}
					}
				}
				else
				{
					sLabel += "\n" + item.mDescription;
				}
			}
			
			// 职业限制
			RoleJob job = RoleJob.RJ_Unknown;
			// job comes from the role on the current page of a visible MobRoleUI; otherwise it
			// stays RJ_Unknown, which later colours every allowed job white.
			UiBase ui = UIManager.Instance.getwindowui("MobRoleUI");
			if (ui && ui.visible)
			{
				MobRoleUI mobRoleUi = (MobRoleUI)ui;
				Role role = mobRoleUi.GetRoleByCurPage();
				if (role != null)
					job = (RoleJob)role.mJob;
			}
			
			// Socketed stones and set bonuses apply only to types up to ENTITY_MEDAL.
			if (mType <= (int)EntityType.ENTITY_MEDAL)
			{
				if (mTipItemRoom == ItemRoom.IR_BAG
					|| mTipItemRoom == ItemRoom.IR_EQUIPED
					|| mTipItemRoom == ItemRoom.IR_EQUIPEDCANLVUP)
				{
					// 包裹以及雇员装备已经镶嵌的装备属性
					if (mSubItems.Count > 0)
					{
						sLabel += "\n\n仙石";
						foreach (SubItem subItem in mSubItems)
						{
							TItem sublingziItem = ItemTable.Instance.getItemInfo(subItem.mItemType, subItem.mItemID);
							sLabel += "\n" + UIManager.Instance.mStoneColorDict[sublingziItem.mQuality] + sublingziItem.mName + "[-]";
							foreach (int att in sublingziItem.mAttributes.Keys)
							{
								string att_string = MagicAttributeConverter.convertex(att);
								if (att_string != string.Empty)
								{
									sLabel += "\n" + att_string + " +" + MagicAttributeConverter.getAttrNum(att, sublingziItem.mAttributes[att]);
									
									// A positive extra value from the socketed item is appended in
									// green after the base value.
									int nextraNum = subItem.getExtraMagicAttribute(att);
									if (nextraNum > 0)
									{
										sLabel += " [15f158]+" + MagicAttributeConverter.getAttrNum(att, nextraNum) + "[-]";
									}
								}
							}
						}
					}
				}
				
				// un counts equipped stones of the current job's element. 2 selects index 0, 3
				// selects index 1, and 4 or more selects index 2; that index picks the name suffix
				// and mStoneBuffNum percent. The label is widened to 320 to fit this line.
				if (mTipItemRoom == ItemRoom.IR_EQUIPEDCANLVUP
					|| mTipItemRoom == ItemRoom.IR_EQUIPED)
				{
					// 雇员装备套装部分
					string[] id_dict = new string[3] {"之怒", "祝福", "传承"};
					
					ItemElementType jobtype = ItemElementType.IET_Unknown;
					// If the job has no entry, TryGetValue overwrites jobtype with the enum's
					// default value.
					MobStoneManager.Instance.mJobToTypeDict.TryGetValue((int)job, out jobtype);
					
					if (mElements.ContainsKey(jobtype))
					{
						int un = mElements[jobtype];
						if (un >= 2)
						{
							// 套装加成高度
							mLabel.lineWidth = 320;
							
							int buffIndex = 2;
							string itemTypeStr = MobStoneManager.Instance.mBuffNameDict[(int)job];
							
							string tmpString = "\n\n";
							
							// id
							if (un < 3)
								buffIndex = 0;
							else if (un < 4)
								buffIndex = 1;
							
							string attr_len = (2 + buffIndex * 2).ToString();
							
							tmpString += MobStoneManager.Instance.mJobColorDict[(int)job];
							tmpString += itemTypeStr + id_dict[buffIndex] + "仙石效果+" +
								MobStoneManager.Instance.mStoneBuffNum[buffIndex].ToString() +
								"% " + un + "/" + un + "[-]\n";
							
							sLabel += tmpString;
						}
					}
				}
			}
			
			// job描述
			uint alljob = 0;
			// ORs every job's flag into one mask, so the job line appears only for a nonzero
			// limitation that excludes some job. Allowed jobs show white when they match the
			// current role or no role is known, and red otherwise.
			for (RoleJob j = RoleJob.RJ_Frigate; j < RoleJob.RJ_COUNT; j++)
			{
				alljob |= (uint)RoleJobLimitationChecker.convert(j);
			}
			
			if (item.mJobLimitation > 0 && item.mJobLimitation != alljob)
			{
				sLabel += "\n职业 ";
				for (RoleJob j = RoleJob.RJ_Frigate; j < RoleJob.RJ_COUNT; j++)
				{
					if (RoleJobLimitationChecker.check(j, item.mJobLimitation))
					{
						if (job == RoleJob.RJ_Unknown || job == j)
						{
							sLabel += "[ffffff]";
						}
						else
						{
							sLabel += "[ff0000]";
						}
						sLabel += LoadData.Instance.m_sShipTypeName[(int)j] + "[-] ";
					}
				}
			}
			
			// Stones show the upgrade cost from mBuyPrice. Others show the total sale value in the
			// bag rooms, for example 3 items at 50 gives 150. The shop shows a buy price, charged
			// in the gold currency for ENTITY_PLATE.
			if (mType == (int)EntityType.ENTITY_STONE)
			{
				// 升级花费
				if (item.mBuyPrice > 0)
				{
					sLabel += "\n\n升级消耗" + item.mBuyPrice + "星力";
				}
			}
			else
			{
				if (mTipItemRoom == ItemRoom.IR_SHOPBAG || mTipItemRoom == ItemRoom.IR_BAG)
				{
					// 卖出价格
					if (mItemNumber < 1)
						mItemNumber = 1;
					sLabel += "\n\n售价 " + mItemNumber * item.mSellPrice + "银币";
				}
				else if (mTipItemRoom == ItemRoom.IR_SHOP)
				{
					//买入价格
					if (item.mType == (int)EntityType.ENTITY_PLATE)
						sLabel += "\n\n价格 " + item.mBuyGoldPrice + "元宝";
					else
						sLabel += "\n\n价格 " + item.mBuyPrice + "银币";
				}
			}
		}
		
		mLabel.text = sLabel;
	}
	
	private void _ConstructCommonDesc()
	{
		// Shows TipId verbatim as the text.
		mLabel.text = mTipId;
	}
	
	// 构造被动技能的描述
	private void _ConstructPassiveSkillTip()
	{
		// Throws if the id has fewer than two numeric fields or if the skill id is not in the
		// table.
		string[] str = mTipId.Split(new char[1]{'_'});
		int leve_limit = int.Parse(str[1]);
		int passiveSkillID = int.Parse(str[0]);
		
		TPassiveSkill passiveSkill = PassiveSkillTable.Instance.mPassiveSkills[passiveSkillID];
		string s = string.Empty;
		// level
		s = "[ffdd8b]" + passiveSkill.mName + "（" + passiveSkill.mLevel + "级）[-]\n\n";
		
		// turn
		foreach (MagicAttribute att in passiveSkill.mAttributes.Keys)
		{
			// 翻译
			string att_zh = MagicAttributeConverter.convertex((int)att);
			if (att_zh != string.Empty)
			{
				s += "[00ff00]提升" + passiveSkill.mAttributes[att].ToString() + "点" + att_zh + "[-]\n\n";
			}
			// Leaves after the first attribute, so at most one bonus line appears.
			break;
		}
		// 升级需求
		s += "[ffdd8b]升级需求\n";
		
		// 等级
		if (GameClient.Instance.MyMainRole.mLevel >= passiveSkill.mLevelLimitation)
		{
			// Yellow when the requirement is met, red otherwise; the experience line below follows
			// the same rule.
			s += "[ffff00]人物等级" + passiveSkill.mLevelLimitation + "级[-]\n";
		}
		else
		{
			s += "[e60011]人物等级" + passiveSkill.mLevelLimitation + "级[-]\n";
		}
		
		// 阅历
		if (GameClient.Instance.MyAccount.mSophisticate >= leve_limit)
		{
			s += "[ffff00]阅历 " + leve_limit + "[-]";
		}
		else
		{
			s += "[e60011]阅历 " + leve_limit + "[-]";
		}
		
		mLabel.text = s;
	}
	
	// 构造技能的描述
	private void _ConstructRoleSkillTip()
	{
		
		// The upgrade requirements come from the shared UIManager.mRoleSkillInfo, which is not
		// looked up by roleSkillID here. An mNextSkillID of -1 shows the max-level line instead.
		int roleSkillID = int.Parse(mTipId);
		int skill_lvl = SkillEffectTable.Instance.GetSkillLvl(roleSkillID);
		string skill_name = SkillEffectTable.Instance.GetSkillName(roleSkillID);
		string skill_des = SkillEffectTable.Instance.GetSkillDes(roleSkillID);
		
		
		if (UIManager.Instance.mRoleSkillInfo != null)
		{
			RoleSkillInfo roleskillinfo = UIManager.Instance.mRoleSkillInfo;
			if( roleskillinfo.mNextSkillID != -1 )
			{
				skill_des += "\n[ffdd8b]升级需求\n";
				
				//等级
				if (GameClient.Instance.MyMainRole.mLevel >= roleskillinfo.mLevelLimitation)
				{
					skill_des = skill_des + "[ffff00]人物等级" + roleskillinfo.mLevelLimitation + "级[-]\n";
				}
				else 
				{
					skill_des = skill_des + "[e60011]人物等级" + roleskillinfo.mLevelLimitation + "级[-]\n";
				}
				
				// 阅历
				if (GameClient.Instance.MyAccount.mSophisticate >= roleskillinfo.mSophisticateLimitation)
				{
					skill_des = skill_des + "[ffff00]阅历 " + roleskillinfo.mSophisticateLimitation + "[-]";
				}
				else
				{
					skill_des = skill_des + "[e60011]阅历 " + roleskillinfo.mSophisticateLimitation + "[-]";
				}
			}
			else
			{
				skill_des += "\n\n[ffff00]已满级";
			}
		}
		
		// The name line is assigned first and the description appended, so requirements end up
		// below the name.
		mLabel.text = "[ffdd8b]" + skill_name + "（" + skill_lvl + "级）[-]\n\n";
		mLabel.text += skill_des;
	}
	
	// 构造星缘变化的描述
	private void _ConstructDestinyChangeTip()
	{
		string sLabel = string.Empty;
		
		if (mTipId == null || mTipId == string.Empty)
		{
			Global.DebugLogError("没有赋值tipId");
			return;
		}
		
		string[] types = mTipId.Split(new char[1] { '_' });
		int type = int.Parse(types[0]);
		mType = type;
		int id = int.Parse(types[1]);
		
		// Same universal-id parsing as the item tip; the text shows the star line and mSellPrice
		// as the conversion value.
		mUniversalID = new List<int>();
		if (types.Length >= 3)
		{
			for (int i = 3; i <= types.Length; i++)
			{
				mUniversalID.Add(int.Parse(types[i-1]));
			}
		}
		
		TItem item = ItemTable.Instance.getItemInfo(type, id);
		sLabel += UIManager.Instance.mColorDict[item.mQuality] + item.mName + "\n";
		if (item.mStrengthenTime >= 11)
			sLabel += "极星[-]\n";
		else
			sLabel += item.mStrengthenTime + "星[-]\n";
		sLabel += "可转化为" + item.mSellPrice + "点星力";
		
		mLabel.text = sLabel;
	}
	
	// 构造转盘类物品的描述
	private void _ConstructGiftTip()
	{
		// Only records the first id field in mUniversalID for the use button; the label text is
		// written by UpdateGiftTips.
		if (mTipId == null || mTipId == string.Empty)
		{
			Global.DebugLogError("没有赋值tipId");
			return;
		}
		
		string[] types = mTipId.Split(new char[1] { '_' });
		int id = int.Parse(types[0]);
		
		mUniversalID = new List<int>();
		mUniversalID.Add(id);
	}
	
	public void UpdateGiftTips(string name, string description, int levelLimitation)
	{
		// Takes the name colour from the quality of money item 1.
		TItem item = ItemTable.Instance.getItemInfo((int)EntityType.ENTITY_MONEY, 1);
		mLabel.text = UIManager.Instance.mColorDict[item.mQuality] 
			+ name + "[-]\n\n" + description + "\n\n";
		
		// Red when the main role's level is below the requirement, green otherwise.
		if (GameClient.Instance.MyMainRole.mLevel < levelLimitation)
		{
			mLabel.text += "等级需求：[ff0000]" + levelLimitation + "[-]";
		}
		else
		{
			mLabel.text += "等级需求：[00ff00]" + levelLimitation + "[-]";
		}
		
		HideBtnGroup();
		// The use button is shown except in IR_SHOPBAG_NOSELL.
		if (mTipItemRoom != ItemRoom.IR_SHOPBAG_NOSELL)
		{
			Transform btnTransform = btnGroups.transform.FindChild("8use");
			if (btnTransform != null)
			{
				btnTransform.gameObject.SetActiveRecursively(true);
			}
		}
		btnGroups.Reposition();
		
		UpdateSize();
		
		PostOpenEvent();
		// For a gift tip, UpdateTips keeps the text written above, appends mExtendDesc and resizes
		// again.
		UpdateTips();
	}
	
	private void UpdateTips()
	{
		if (mTipId == null)
			return;
		
		// Resetting the width here stops a 320 set-bonus width from carrying over to the next tip.
		mLabel.lineWidth = 230;
		
		switch(mTipType)
		{
		// Passive, common and role-skill tips hide all buttons; item and destiny tips keep those
		// SetItemFrom chose.
		case enToolTipType.enTT_Item:
			_ConstructItemTip();
			break;
		case enToolTipType.enTT_PASSIVE_SKILL:
			_ConstructPassiveSkillTip();
			HideBtnGroup();
			break;
		case enToolTipType.enTT_CommonDesc:
			_ConstructCommonDesc();
			HideBtnGroup();
			break;
		case enToolTipType.enTT_ROLE_SKILL:
			_ConstructRoleSkillTip();
			HideBtnGroup();
			break;
		case enToolTipType.enTT_DESTINY_CHANGE:
			_ConstructDestinyChangeTip();
			break;
		case enToolTipType.enTT_Role_Desc:
		{
			// An unknown role index or an empty description closes the tip and returns before
			// mExtendDesc is used or cleared.
			int role_index = int.Parse(mTipId);
			if (RoleTable.Instance.mRoleInfo.ContainsKey(role_index))
			{
				mLabel.text = RoleTable.Instance.mRoleInfo[role_index].mRoleDesc;
				if (mLabel.text.Length == 0)
				{
					UIManager.Instance.CloseUi(name);
					return;
				}
			}
			else
			{
				UIManager.Instance.CloseUi(name);
				return;				
			}
		}
			break;
		case enToolTipType.enTT_Gift:
			_ConstructGiftTip();
			break;
		default:
			// Unlisted types return before mExtendDesc is appended or cleared.
			return;
		}
		
		// mExtendDesc is appended once and then cleared, so it has to be set again before each
		// rebuild.
		mLabel.text += mExtendDesc;
		
		UpdateSize();
		
		mExtendDesc = string.Empty;
	}
	
	public string mExtendDesc = string.Empty;
	
	/// <summary>
	/// Clamps the transform of ui so the background fits the screen around a centred origin.
	/// Example: screen width 960 and width 250 allow x from -355 to 355, so x 400 becomes 355.
	/// </summary>
	private void AdjustPos()
	{
		float width = mBg.transform.localScale.x;
		float height = mBg.transform.localScale.y;
		
		float x = ui.transform.localPosition.x;
		float y = ui.transform.localPosition.y;
		
		if (ui.transform.localPosition.x < (width - Global.screenWidth) / 2)
		{
			x = (width - Global.screenWidth) / 2;
		}
		else if (ui.transform.localPosition.x > (Global.screenWidth - width) / 2)
		{
			x = (Global.screenWidth - width) / 2;
		}
		
		if (ui.transform.localPosition.y < (height - Global.screenHeight) / 2)
		{
			y = (height - Global.screenHeight) / 2;
		}
		else if (ui.transform.localPosition.y > (Global.screenHeight - height) / 2)
		{
			y = (Global.screenHeight - height) / 2;
		}
		
		ui.transform.localPosition = new Vector3(x,
			y, ui.transform.localPosition.z);
	}
	
	override public void OpenWindow()
	{
		// set state
		base.OpenWindow();
		HideBtnGroup();
		
		// 调整位置		
		Vector3 pos = UIManager.Instance.GetOpenUIPosition(name);
		
		// Scales the mouse position by the camera's orthographic size, then subtracts half the
		// screen so the screen centre maps to 0. The z value becomes pos.z.
		Vector3 mousePos =  Input.mousePosition;
		mousePos.x *= UIManager.Instance.UICamera.orthographicSize;
		mousePos.y *= UIManager.Instance.UICamera.orthographicSize;
		
		ui.transform.localPosition = mousePos -
			new Vector3(Global.screenWidth / 2f, Global.screenHeight / 2f, -pos.z);
		
		// SetItemFrom returns early for non-item tips without resizing, so AdjustPos runs here
		// again.
		SetItemFrom();
		
		AdjustPos();
	}
	
	override public void CloseWindow()
	{
		// update state
		base.CloseWindow();
		
		// call it
		if (mBtnCallBack != null)
		{
			// Tells the owner the popup closed without a click. The fields are then cleared
			// directly, bypassing the setters, so no rebuild happens.
			mBtnCallBack(null);
			mBtnCallBack = null;
		}
		
		mTipId = null;
		mTipType = enToolTipType.enTT_None;
	}
	
	public void OnGetChildrenMessage(GameObject childObj)
	{
		// Equip needs a non-negative first universal id. A visible role screen equips to that
		// role; otherwise a visible destiny bag equips the destiny.
		if (childObj.name == "0equipbtn")
		{
			if (mUniversalID[0] >= 0)
			{
				if (UIManager.Instance.isVisible("MobRoleUI"))
				{
					MobRoleUI roleui = (MobRoleUI)UIManager.Instance.getwindowui("MobRoleUI");
					Role role = roleui.GetRoleByCurPage();
					if (role != null)
					{
						GameClient.Instance.equipItem(mUniversalID[0], role.mRoleIndex);					
					}
				}
				else if (UIManager.Instance.isVisible("MobDestinyBagUI"))
				{
					MobDestinyBagUI destbagui = (MobDestinyBagUI)UIManager.Instance.getwindowui("MobDestinyBagUI");
					RoleDestinyDetail destdetail = destbagui.GetRoleByCurPage();
					if (destdetail != null)
					{
						GameClient.Instance.equipDestiny(destdetail.mRoleIndex, mUniversalID[0], -1);
					}
				}
			}
		}
		else if (childObj.name == "1unequipbtn")
		{
			if (mUniversalID[0] >= 0)
			{
				if (UIManager.Instance.isVisible("MobRoleUI"))
				{
					// On the role screen, accounts below level 5 get a message and the click goes
					// no further. The two screen checks are independent, so both requests are sent
					// if both screens are visible.
					if (GameClient.Instance.MyAccount.mLevel < 5)
					{
						MessageBoxManager.Instance.MessageLabel("等级不足4级，无法卸下装备");
						return;
					}
					
					MobRoleUI roleui = (MobRoleUI)UIManager.Instance.getwindowui("MobRoleUI");
					Role role = roleui.GetRoleByCurPage();
					if (role != null)
					{
						GameClient.Instance.unequipItem(role.mRoleIndex, mType);
					}
				}
				
				if (UIManager.Instance.isVisible("MobDestinyBagUI"))
				{					
					MobDestinyBagUI destbagui = (MobDestinyBagUI)UIManager.Instance.getwindowui("MobDestinyBagUI");
					RoleDestinyDetail destdetail = destbagui.GetRoleByCurPage();
					if (destdetail != null)
					{
						GameClient.Instance.unequipDestiny(destdetail.mRoleIndex, mUniversalID[0]);
					}
				}
			}
		}
		else if (childObj.name == "3combinebtn")
		{
			// Combining is refused in a dungeon or on maps with id 100 or more, and below the
			// item's level limit. Otherwise the role screen closes and the combine screen opens.
			if (GameClient.Instance.MyDungeon.IsDungeon)
			{
				MessageBoxManager.Instance.MessageLabel("副本中......");
				return;
			}
			else if (GameClient.Instance.MyAccount.mMapID >= 100)
			{
				MessageBoxManager.Instance.MessageLabel("Boss活动中...");
				return;
			}
			
			string[] types = mTipId.Split(new char[1] { '_' });
			int type = int.Parse(types[0]);
			int id = int.Parse(types[1]);
			
			TItem item = ItemTable.Instance.getItemInfo(type, id);
			if (item.mLevelLimitation > GameClient.Instance.MyAccount.mLevel)
			{
				MessageBoxManager.Instance.MessageLabel("等级不足" + item.mLevelLimitation + "级，无法使用");
				return;
			}
			
			if (UIManager.Instance.isVisible("MobRoleUI"))
			{
				UIManager.Instance.CloseUi("MobRoleUI");
			}
			
			UIManager.Instance.OpenUi("MobCombineUI", true);
		}
		else if (childObj.name == "2upgradebtn")
		{
			if (UIManager.Instance.isVisible("MobDestinyBagUI"))
			{
				// Upgrade uses the second universal id from TipId.
				GameClient.Instance.upgradeDestiny(mUniversalID[1]);
			}
		}
		else if (childObj.name == "4changebtn")
		{
			if (mUniversalID[0] >= 0)
			{
				// 消耗资源
				string[] types = mTipId.Split(new char[1] { '_' });
				int type = int.Parse(types[0]);
				int id = int.Parse(types[1]);
				TItem item = ItemTable.Instance.getItemInfo(type, id);
				if (UIManager.Instance.isVisible("MobDestinyBagUI"))
				{	
					// Quality 4 or higher asks for confirmation through ProcessBoxChangeDestiny;
					// lower quality converts at once.
					if (item.mQuality >= 4)
					{
						sMessageBoxInfo info = new sMessageBoxInfo();
						info.btnText = string.Empty;
						info.anotherBtnText = "取消";
						info.text = "您确定要将" + UIManager.Instance.mColorDict[item.mQuality] 
							+ item.mName + "[-]转化为星力？";
						info.type = MessageBoxType.MB_BothWithoutSel;
						info.callback = ProcessBoxChangeDestiny;
						
						MessageBoxManager.Instance.MessageBox(info);
					}
					else
					{
						GameClient.Instance.destroyDestiny(mUniversalID[0],
							DestoryDestinyOption.DDO_Green);
					}
				}
			}
		}
		else if (childObj.name == "5sellbtn")
		{
			Global.DebugLog(mUniversalID[0] + "<=========enTT_DESTINY_CHANGE");
			// The sale itself happens in ProcessBoxCallBack once the confirmation box is answered.
			if (mUniversalID[0] >= 0)
			{
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.btnText = string.Empty;
				info.anotherBtnText = "取消";
				info.text = "您确定要出售此物品？";
				info.type = MessageBoxType.MB_BothWithoutSel;
				info.callback = ProcessBoxCallBack;
				
				MessageBoxManager.Instance.MessageBox(info);
			}
		}
		else if (childObj.name == "8usebtn")
		{
			GameClient.Instance.useItem(mUniversalID[0]);
		}
		
		// Runs for every click, including names no branch above matched, and the popup then
		// closes.
		if (mBtnCallBack != null)
		{
			mBtnCallBack(childObj.name);
			mBtnCallBack = null;
		}
		
		UIManager.Instance.CloseUi(name);
	}
	
	/// <summary>
	/// Reads mUniversalID[0] at the time the confirmation is answered, not when the box was opened.
	/// </summary>
	private void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
	{
		if (IsClickOk)
		{
			GameClient.Instance.sellItem(mUniversalID[0]);
		}
	}
	
	private void ProcessBoxChangeDestiny(bool IsClickOk, bool isSelect)
	{
		if (IsClickOk)
		{
			GameClient.Instance.destroyDestiny(mUniversalID[0],
				DestoryDestinyOption.DDO_Green);			
		}
	}

}
