using System.Collections.Generic;
using UnityEngine;
using ObneTra;

/// <summary>
/// Picture of a table entry on a sprite (icon): set the id (DungeonID or TableID, by type), then
/// TableType, which looks the entry up and puts its atlas and sprite on icon. Item icons also carry
/// the item's stones and elements for the tips window, and TableID is the tip id
/// ("type_id[_more]").
/// </summary>
public class DungeonIcon : MonoBehaviour
{
    /// <summary>
    /// Numbered from 1: a number of 0 means a plain sprite to callers that store the type as a
    /// number (MobLimitUI).
    /// </summary>
    public enum enTableType
    {
        ett_item = 1,
        ett_formationheadicon,
        ett_stoneitem,
        ett_uitask,
        ett_tec,
        ett_MainRoleHeadIcon,
        ett_talknpc,
        ett_normalnpc,
        ett_dungeon,
        eet_role_ex2d,
        eet_url_job_headicon,
    }

    public UISprite icon;
    public string TableID = string.Empty;
    public int mDungeonID;
    /// <summary>
    /// Sizes the sprite to its picture; off for slots of a fixed size.
    /// </summary>
    public bool mAdjustSize = true;
    public Color mColor = Color.white;
    /// <summary>
    /// The picture is dropped when the icon is disabled (the task button's changing NPC head).
    /// </summary>
    public bool mUnLoadAssertWhenDisable = false;
    public Dictionary<ItemElementType, int> mElements;
    public List<SubItem> mSubItems;

    private enTableType mTableType;

    public int DungeonID
    {
        get { return mDungeonID; }
        set { mDungeonID = value; }
    }

    public enTableType TableType
    {
        get { return mTableType; }
        set
        {
            mTableType = value;
            ShowIcon();
        }
    }

    void OnDisable()
    {
        if (mUnLoadAssertWhenDisable && icon != null)
        {
            icon.atlas = null;
            icon.spriteName = string.Empty;
        }
    }

    private void ShowIcon()
    {
        if (icon == null)
        {
            icon = GetComponent<UISprite>();
        }
        string atlasName = null;
        string spriteName = null;
        string[] ids = TableID.Split('_');
        switch (mTableType)
        {
            case enTableType.ett_item:
            case enTableType.ett_stoneitem:
            {
                TItem item = ItemTable.Instance.getItemInfo(int.Parse(ids[0]), int.Parse(ids[1]));
                if (item != null)
                {
                    atlasName = item.mPicAtlas;
                    spriteName = item.mPicName;
                }
                break;
            }
            case enTableType.ett_formationheadicon:
            case enTableType.ett_MainRoleHeadIcon:
            {
                int roleID = mDungeonID;
                if (mTableType == enTableType.ett_MainRoleHeadIcon)
                {
                    // The main role is known once the player's roles have arrived.
                    Role mainRole = GameClient.Instance.MyMainRole;
                    roleID = mainRole != null ? mainRole.mRoleID : -1;
                }
                if (RoleTable.Instance.mRoleInfo.ContainsKey(roleID))
                {
                    atlasName = RoleTable.Instance.mRoleInfo[roleID].mRoleAtlasName;
                    spriteName = RoleTable.Instance.mRoleInfo[roleID].mRoleSpriteName;
                }
                break;
            }
            case enTableType.ett_talknpc:
                if (TalkNpcTable.Instance.mTalkNpc.ContainsKey(mDungeonID))
                {
                    atlasName = TalkNpcTable.Instance.mTalkNpc[mDungeonID].mAtlas;
                    spriteName = TalkNpcTable.Instance.mTalkNpc[mDungeonID].mSpriteName;
                }
                break;
            case enTableType.ett_dungeon:
                if (DungeonTable.Instance.mDungeons.ContainsKey(mDungeonID))
                {
                    atlasName = DungeonTable.Instance.mDungeons[mDungeonID].mIconAtlasUrl;
                    spriteName = DungeonTable.Instance.mDungeons[mDungeonID].mIconName;
                }
                break;
            case enTableType.ett_tec:
                // Skill pictures are named by skill id in the tech icon atlas.
                atlasName = "techiconatlas";
                spriteName = mDungeonID.ToString();
                break;
            case enTableType.ett_uitask:
                // A task that opens a window shows that window's button picture.
                atlasName = "mainuiatlas";
                spriteName = TableID;
                break;
            case enTableType.ett_normalnpc:
            case enTableType.eet_url_job_headicon:
                // TableID is "job_gender": the hero heads are named the same way.
                atlasName = "heroatlas";
                spriteName = TableID;
                break;
        }
        if (icon == null || spriteName == null)
        {
            return;
        }
        UIAtlas atlas = LoadData.Instance.GetAtlasByName(atlasName);
        if (atlas != null)
        {
            icon.atlas = atlas;
        }
        icon.spriteName = spriteName;
        icon.color = mColor;
        if (mAdjustSize)
        {
            icon.MakePixelPerfect();
        }
    }
}
