using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Stone inlay screen: one page per role with its equipment; a chosen piece shows the stones set
/// in it (mCurEquipInfo) and the stones of the bag that can go in. Combine and recast are its
/// sibling screens.
/// </summary>
public class MobStoneUI : UiBase
{
    public UILabel mRoleLabel;
    public UILabel mEquipLabel;
    public UILabel mStoneLabel;
    public UILabel mBagLabel;

    public List<Role> mRoles = new List<Role>();
    public int mCurRolePage = 0;
    public EquipStoneInfo mCurEquipInfo = null;

    /// <summary>
    /// Stones of the bag in the order they are listed, so "stone_N" finds its item.
    /// </summary>
    private List<Item> mBagStones = new List<Item>();

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        mRoles = GameClient.Instance.MyPlayer.mRoles;
        mCurRolePage = 0;
        ShowRolePage();
        GameClient.Instance.getBagData(0);
    }

    void ShowRolePage()
    {
        mCurEquipInfo = null;
        mStoneLabel.text = string.Empty;
        mBagLabel.text = string.Empty;
        DisplayRole();
        if (mCurRolePage < mRoles.Count)
        {
            GameClient.Instance.getRoleDetailInfo(mRoles[mCurRolePage].mRoleIndex, true);
        }
    }

    public void UpdateSingleRole(Role role)
    {
        if (mCurRolePage < mRoles.Count && mRoles[mCurRolePage].mRoleIndex == role.mRoleIndex)
        {
            DisplayRole();
        }
    }

    void DisplayRole()
    {
        if (mCurRolePage >= mRoles.Count)
        {
            return;
        }
        Role role = mRoles[mCurRolePage];
        mRoleLabel.text = "[ffd130]" + GameClient.Instance.getRoleNameByRoleID(role.mRoleID) + "[-] Lv" + role.mLevel
            + "  (" + (mCurRolePage + 1) + "/" + mRoles.Count + ")";
        string text = string.Empty;
        for (int i = 0; role.mEquipments != null && i < role.mEquipments.Count; i++)
        {
            RoleEquipment equip = role.mEquipments[i];
            TItem info = ItemTable.Instance.getItemInfo(equip.mType, equip.mID);
            text += i + ". " + (info != null ? UIManager.Instance.mColorDict[info.mQuality] + info.mName + "[-]" : string.Empty)
                + "  仙石 " + equip.mSubItems.Count + "\n";
        }
        mEquipLabel.text = text;
    }

    /// <summary>
    /// Shows the stones of mCurEquipInfo, slot by slot, and the bag's stones.
    /// </summary>
    public void DisplayCurEquip()
    {
        string text = string.Empty;
        for (int i = 0; i < mCurEquipInfo.mSubItems.Count; i++)
        {
            text += i + ". " + GetStoneName(mCurEquipInfo.mSubItems[i].mItemType, mCurEquipInfo.mSubItems[i].mItemID) + "\n";
        }
        mStoneLabel.text = text;

        mBagStones.Clear();
        text = string.Empty;
        Bag bag = ItemManager.Instance.MyBag;
        if (bag != null)
        {
            foreach (Item item in bag.mItems.Values)
            {
                if (item.mItemIndex != -1 && item.mType == (int)ItemType.IT_Stone)
                {
                    text += mBagStones.Count + ". " + GetStoneName(item.mType, item.mID) + "\n";
                    mBagStones.Add(item);
                }
            }
        }
        mBagLabel.text = text;
    }

    string GetStoneName(int type, int id)
    {
        TItem info = ItemTable.Instance.getItemInfo(type, id);
        return info != null ? UIManager.Instance.mStoneColorDict[info.mQuality] + info.mName + "[-]" : id.ToString();
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btn == "stoneCombineBtn")
        {
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobStoneCombineUI", true);
        }
        else if (btn == "stoneRecastBtn")
        {
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobStoneRecastUI", true);
        }
        else if (btn == "nextPage" || btn == "prePage")
        {
            int page = mCurRolePage + (btn == "nextPage" ? 1 : -1);
            if (page >= 0 && page < mRoles.Count)
            {
                mCurRolePage = page;
                ShowRolePage();
            }
        }
        else if (btn.StartsWith("equip_") && mCurRolePage < mRoles.Count)
        {
            // "equip_N" shows the stones of piece N of the role's equipment.
            int index = int.Parse(btn.Substring("equip_".Length));
            List<RoleEquipment> equips = mRoles[mCurRolePage].mEquipments;
            if (equips != null && index < equips.Count)
            {
                GameClient.Instance.getEquipStoneInfo(equips[index].mItemIndex);
            }
        }
        else if (mCurEquipInfo == null)
        {
            return;
        }
        else if (btn.StartsWith("stone_"))
        {
            // "stone_N" sets stone N of the bag list into the next free slot. The bag is fetched
            // again so the list is current when the stone info comes back.
            int index = int.Parse(btn.Substring("stone_".Length));
            if (index < mBagStones.Count)
            {
                GameClient.Instance.equipStone(mCurEquipInfo.mItemIndex, mBagStones[index].mItemIndex, (short)mCurEquipInfo.mSubItems.Count);
                GameClient.Instance.getBagData(0);
            }
        }
        else if (btn.StartsWith("slot_"))
        {
            // "slot_N" takes the stone out of slot N.
            int slot = int.Parse(btn.Substring("slot_".Length));
            if (slot < mCurEquipInfo.mSubItems.Count)
            {
                GameClient.Instance.unequipStone(mCurEquipInfo.mItemIndex, (short)slot);
                GameClient.Instance.getBagData(0);
            }
        }
    }
}
