/*
 * Runs a bag window for destiny items: a paged grid of unequipped items, and a second pager with
 * one page per role showing that role's destiny slots. OpenWindow asks GameClient for bag and role
 * data. DisplaySpaces and DisplayRoleDetail then build or reuse page objects from prefabs, cache
 * them in dictionaries by page or role position, and fill each slot from mItems and mRolesDetail.
 * All child buttons send their clicks to this object, and OnGetChildrenMessage dispatches on the
 * child's name. The bulk conversion buttons share the UIManager flag mCanChangeDestiny and the
 * field mCurChangeType with the confirm-box callback ProcessBoxCallBack.
 */
using System.Collections.Generic;
using ObneTra;
using System;

public class MobDestinyBagUI : UiBase
{
    public UnityEngine.GameObject mEquipPrefab;
    public UnityEngine.GameObject mEquips;
    public UnityEngine.GameObject mSpacePrefab;
    public UnityEngine.GameObject mSpaces;
    public UnityEngine.GameObject mBtns;
    public UnityEngine.GameObject mGreenBtn;
    public UnityEngine.GameObject mBlueBtn;
    public UnityEngine.GameObject mPurpleBtn;
    public UnityEngine.GameObject mSoulBtn;

    public List<Item> mItems;
    public List<RoleDestinyDetail> mRolesDetail;
    /// <summary>
    /// Bag slots per page. DisplaySpaces maps page i, slot j to item i * 8 + j, so page 1 slot 3
    /// shows mItems[11].
    /// </summary>
    int mMaxPerPage = 8;
    /// <summary>
    /// Page i of the bag is placed at x = 75 + i * 430, so page 2 sits at 935.
    /// </summary>
    float mSpaceBeginPosX = 75f;
    float mSpacePosY = 10f;
    int mSpaceWidth = 430;
    /// <summary>
    /// Maps a page index to its instantiated page object. It outlives each refresh, so pages are
    /// reused, and only the extra ones are destroyed when the item count shrinks.
    /// </summary>
    private Dictionary<int, UnityEngine.GameObject> mSpaceObjDict = new Dictionary<int, UnityEngine.GameObject>();

    /// <summary>
    /// Role page i is placed at x = -388 + i * 485, so the second role (i = 1) sits at 97.
    /// </summary>
    float mEquipBeginPosX = -388f;
    float mEquipPosY = -220f;
    int mEquipWidth = 485;
    /// <summary>
    /// Maps a role's mRoleIndex to its page object. DisplayRoleDetail rebuilds it on every call,
    /// and DisplayCurSelRoleDetail relies on it.
    /// </summary>
    private Dictionary<int, UnityEngine.GameObject> mEquipObjDict;
    /// <summary>
    /// Maps a role's position in mRolesDetail to its page object, kept across refreshes just like
    /// mSpaceObjDict.
    /// </summary>
    private Dictionary<int, UnityEngine.GameObject> mRoleObjDict = new Dictionary<int, UnityEngine.GameObject>();

    /// <summary>
    /// Maps a bag page index to a dictionary of slot number to slot object. DisplaySpaces rebuilds
    /// it each time it runs.
    /// </summary>
    private Dictionary<int, Dictionary<int, UnityEngine.GameObject>> mGameObjDict;
    public int mCurSelPage;

    private MobUITauch mEquipTauch;

    private UIAtlas mAtlas;
    private UILabel mNumberLabel;

    /// <summary>
    /// Set just before a confirm box opens, so ProcessBoxCallBack knows which bulk conversion the
    /// user confirmed.
    /// </summary>
    public ChangeDestinyType mCurChangeType;

    public enum ChangeDestinyType
    {
        CDT_Unknown,
        CDT_GREEN_ALL,
        CDT_BLUE_ALL,
        CDT_PURPLE_ALL,
        CDT_NOUSE_ALL,   
        CDT_PURPLE_SINGLE,
        CDT_ORANGE_SINGLE,
    }

    /// <summary>
    /// Applies the shared font to every child label and keeps the one named numberLabel for
    /// UpdateDestinyNum. It takes the atlas from the first sprite named Background, which
    /// DisplayOneRoleDetail later uses for the empty-slot and lock images.
    /// </summary>
    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
            if (label.name == "numberLabel")
            {
                mNumberLabel = label;
            }
        }

        mItems = new List<Item>();
        mRolesDetail = new List<RoleDestinyDetail>();

        mEquipTauch = mEquips.transform.parent.gameObject.GetComponent<MobUITauch>();
        // Makes the role pager report its page events to this object.
        mEquipTauch.mSendMsgObj = gameObject;

        UISlicedSprite[] sps = gameObject.GetComponentsInChildren<UISlicedSprite>();
        foreach (UISlicedSprite sp in sps)
        {
            if (sp.name == "Background")
            {
                mAtlas = sp.atlas;
                break;
            }
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Asks for the bag contents and the role details, and resets the selected page to the
        // first one.
        GameClient.Instance.getDestinyBagData(0);
        GameClient.Instance.getRoleDestinyDetail(-1);
        mCurSelPage = 0;

        // Opens the lock that lets one bulk-conversion confirm box be shown.
        UIManager.Instance.mCanChangeDestiny = true;
    }

    public override void CloseWindow()
    {
        // Hides every sprite and label under the bag pages before the base close.
        UISprite[] sprites = mSpaces.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            sprite.enabled = false;
        }

        UILabel[] labels = mSpaces.GetComponentsInChildren<UILabel>();
        foreach (UILabel lable in labels)
        {
            lable.enabled = false;
        }
        base.CloseWindow();
    }

    /// <summary>
    /// Rebuilds the bag grid from mItems. pagecount is Count / 8 and the loop runs from 0 through
    /// pagecount, so 0 items still give one page and 9 items give two. Missing pages are
    /// instantiated, and each page's clickable slots are indexed by the number in their parent's
    /// name. Pages beyond the needed count are destroyed. Every slot is then filled or blanked, and
    /// the pager is told the page count.
    /// </summary>
    public void DisplaySpaces()
    {
        UpdateDestinyNum();
        mGameObjDict = new Dictionary<int, Dictionary<int, UnityEngine.GameObject>>();
        int pagecount = mItems.Count / mMaxPerPage;
        MobUITauch tauch = mSpaces.transform.parent.gameObject.GetComponent<MobUITauch>();

        int allspace = 0;
        for (int i = 0; i <= pagecount; i++)
        {
            allspace++;
            if (!mSpaceObjDict.ContainsKey(i))
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(mSpaceBeginPosX + i * mSpaceWidth, mSpacePosY, 0);
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(mSpacePrefab, pos, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                UnityEngine.Transform trans = go.transform;
                trans.parent = mSpaces.transform;

                trans.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
                trans.localPosition = pos;
                go.layer = 8;
                go.name = "space" + i.ToString();
                mSpaceObjDict[i] = go;
            }

            Dictionary<int, UnityEngine.GameObject> GameObjDict = new Dictionary<int, UnityEngine.GameObject>();
            // Each click button's parent is a slot named "spaceN"; N becomes the slot key, and the
            // button is wired to send clicks here.
            MobUIClickButton[] ts = mSpaceObjDict[i].GetComponentsInChildren<MobUIClickButton>();
            foreach (MobUIClickButton t in ts)
            {
                GameObjDict[int.Parse(t.transform.parent.name.Replace("space", string.Empty))] = t.transform.parent.gameObject;
                t.mSendMessageObj = gameObject;
            }

            mGameObjDict[i] = GameObjDict;
        }
        
        // Page keys run from 0 to Count - 1 because pages are created in order, so deleting from
        // the top down to allspace removes exactly the surplus pages.
        if (allspace < mSpaceObjDict.Count)
        {
            for (int i = mSpaceObjDict.Count - 1; i >= allspace ; --i)
            {
                UnityEngine.GameObject.Destroy(mSpaceObjDict[i]);
                mSpaceObjDict.Remove(i);
            }
        }

        // Slots are read by key 0 to Count - 1, so the slot names on each page must be numbered
        // from 0 without gaps.
        for (int i=0;i< mGameObjDict.Count;++i)
        {
            for (int j=0;j< mGameObjDict[i].Count;++j)
            {
                int with2 = i * mMaxPerPage + j;
                UISprite[] sps = mGameObjDict[i][j].GetComponentsInChildren<UISprite>();
                UILabel[] ls = mGameObjDict[i][j].GetComponentsInChildren<UILabel>();
                if (with2 < mItems.Count)
                {
                    // The item table is looked up by type and id; info feeds the quality-colored
                    // name below.
                    TItem info = ItemTable.Instance.getItemInfo(mItems[with2].mType, mItems[with2].mID);
                    foreach (UISprite sp in sps)
                    {
                        sp.enabled = true;
                        if (sp.name == "pic")
                        {
                            DungeonIcon icon = sp.gameObject.GetComponent<DungeonIcon>();
                            if (icon == null)
                            {
                                icon = sp.gameObject.AddComponent<DungeonIcon>();
                            }
                            icon.icon = sp;
                            // The tooltip id is "type_id_itemIndex"; equipped items in
                            // DisplayOneRoleDetail also carry the slot position.
                            icon.TableID = mItems[with2].mType.ToString() + "_" + mItems[with2].mID.ToString() + "_" + mItems[with2].mItemIndex;
                            icon.TableType = DungeonIcon.enTableType.ett_item;
                            // The collider is added if missing and switched on so the picture can
                            // be clicked to open a tooltip.
                            UnityEngine.BoxCollider box = sp.gameObject.GetComponent<UnityEngine.BoxCollider>();
                            if (box == null)
                            {
                                box = sp.gameObject.AddComponent<UnityEngine.BoxCollider>();
                            }
                            box.enabled = true;
                        }
                        else if (sp.name == "numbg")
                        {
                            // The count background, and the count label below, appear only for
                            // stacks larger than one.
                            if (mItems[with2].mItemNum > 1)
                            {
                                sp.enabled = true;
                            }
                            else
                            {
                                sp.enabled = false;
                            }
                        }
                        else if (sp.name == "effect")
                        {
                            sp.enabled = true;
                        }
                    }
                    foreach (UILabel l in ls)
                    {
                        l.font = mFont;
                        if (l.name == "name")
                        {
                            // The name is wrapped in the color markup that UIManager keeps for the
                            // item's quality.
                            l.text = UIManager.Instance.mColorDict[info.mQuality] + info.mName + "[-]";
                            l.enabled = true;
                            l.MakePixelPerfect();
                        }
                        if (l.name == "num")
                        {
                            if (mItems[with2].mItemNum > 1)
                            {
                                l.text = "[daeaee]" + mItems[with2].mItemNum.ToString() + "[-]";
                                l.enabled = true;
                                l.MakePixelPerfect();
                            }
                            else
                            {
                                l.enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    foreach (UISprite sp in sps)
                    {
                        sp.enabled = true;
                        if (sp.name == "pic")
                        {
                            // An empty slot clears its picture by dropping the atlas and turns off
                            // its collider, so it sends no tooltip click.
                            sp.atlas = null;
                            UnityEngine.BoxCollider box = sp.gameObject.GetComponent<UnityEngine.BoxCollider>();
                            if (box != null)
                            {
                                box.enabled = false;
                            }
                        }
                        else if (sp.name == "numbg")
                        {
                            sp.enabled = false;
                        }
                        else if (sp.name == "effect")
                        {
                            sp.enabled = false;
                        }
                    }
                    foreach (UILabel l in ls)
                    {
                        l.enabled = false;
                    }
                }
            }
        }

        // The page count matches the number of pages built above, pagecount + 1.
        tauch.PageCount = pagecount + 1;
        // CurPage is passed through Mathf.Abs, as in OnPageChanged, so only its size is used as a
        // page index.
        tauch.UpdateCurSlot(0, UnityEngine.Mathf.Abs(tauch.CurPage));
        GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, name, gameObject);
    }

    /// <summary>
    /// Records the page shown by whichever pager sent the event; GetRoleByCurPage and
    /// DisplayCurSelRoleDetail read it.
    /// </summary>
    public void OnPageChanged(UnityEngine.GameObject childObj)
    {
        MobUITauch tauch = childObj.GetComponent<MobUITauch>();
        mCurSelPage = UnityEngine.Mathf.Abs(tauch.CurPage);
    }

    /// <summary>
    /// Returns null when the selected page is past the end of mRolesDetail.
    /// </summary>
    public RoleDestinyDetail GetRoleByCurPage()
    {
        if (mCurSelPage < mRolesDetail.Count)
        {
            return mRolesDetail[mCurSelPage];
        }
        return null;
    }

    /// <summary>
    /// Reorders mRolesDetail so roles in the current formation come first and the rest follow, each
    /// group keeping its previous order. If no formation matches mCurFormationID, every role lands
    /// in the second group and the order is unchanged.
    /// </summary>
    public void SortRoles()
    {
        List<RoleDestinyDetail> havenum = new List<RoleDestinyDetail>();
        List<RoleDestinyDetail> emptynum = new List<RoleDestinyDetail>();
        List<RoleDestinyDetail> allnum = new List<RoleDestinyDetail>();

        FormationInfo mf = null;
        // If several formations share the current id, the last one found wins.
        foreach(var f in GameClient.Instance.MyPlayer.CurFormation.mFormations)
        {
            if(f.mFormationID==GameClient.Instance.MyPlayer.CurFormation.mCurFormationID)
            {
                mf = f;
            }
        }

        foreach (RoleDestinyDetail detail in mRolesDetail)
        {
            if(mf != null && mf.mRoleInFormation.ContainsKey(detail.mRoleIndex))
            {
                havenum.Add(detail);
            }
            else
            {
                emptynum.Add(detail);
            }
        }

        foreach(RoleDestinyDetail detail in havenum)
        {
            allnum.Add(detail);
        }
        foreach (RoleDestinyDetail detail in emptynum)
        {
            allnum.Add(detail);
        }
        mRolesDetail = allnum;
    }

    /// <summary>
    /// Builds one pager page per role, in mRolesDetail order, so SortRoles should run first if
    /// formation members are to lead. Page objects are reused by position and re-keyed by role
    /// index in mEquipObjDict. Surplus pages are destroyed from the top down, and the pager is
    /// reset to page 0.
    /// </summary>
    public void DisplayRoleDetail()
    {
        mEquipObjDict = new Dictionary<int, UnityEngine.GameObject>();
        int allspace = mRolesDetail.Count;

        int allcount = 0;
        for (int i = 0; i < allspace; i++)
        {
            allcount ++;
            if (!mRoleObjDict.ContainsKey(i))
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(mEquipBeginPosX + i * mEquipWidth, mEquipPosY, 0);
                UnityEngine.GameObject go = UnityEngine.Object.Instantiate(mEquipPrefab, pos, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
                UnityEngine.Transform trans = go.transform;
                trans.parent = mEquips.transform;

                trans.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
                trans.localPosition = pos;
                go.layer = 8;
                go.name = "space" + i.ToString();

                // Only newly created pages wire their buttons here; reused pages keep the wiring
                // from when they were made.
                MobUIClickButton[] ts = go.GetComponentsInChildren<MobUIClickButton>();
                foreach (MobUIClickButton t in ts)
                {
                    t.mSendMessageObj = gameObject;
                }
                mRoleObjDict[i] = go;
            }

            mEquipObjDict[mRolesDetail[i].mRoleIndex] = mRoleObjDict[i];

            DisplayOneRoleDetail(mRolesDetail[i], mRoleObjDict[i]);
        }

        if (allcount < mRoleObjDict.Count)
        {
            for (int i = mRoleObjDict.Count - 1; i >= allcount; --i)
            {
                UnityEngine.GameObject.Destroy(mRoleObjDict[i]);
                mRoleObjDict.Remove(i);
            }
        }

        mEquipTauch.PageCount = allspace;
        mEquipTauch.CurPage = 0;
        mEquipTauch.SwitchToNextPage(0);
        GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, mEquipTauch.name, mEquipTauch.gameObject);
    }

    /// <summary>
    /// Redraws only the role on the selected page. It needs mCurSelPage to be within mRolesDetail
    /// and DisplayRoleDetail to have filled mEquipObjDict.
    /// </summary>
    public void DisplayCurSelRoleDetail()
    {
        DisplayOneRoleDetail(mRolesDetail[mCurSelPage], mEquipObjDict[mRolesDetail[mCurSelPage].mRoleIndex]);
    }

    public void UpdateDestinyNum()
    {
        if(mNumberLabel != null)
        {
            // Shows the account's destiny fragment count with a colored prefix.
            mNumberLabel.text = "[ff7200]星力 " + GameClient.Instance.MyAccount.mDestinyFragmentNum.ToString() + "[-]";
            mNumberLabel.MakePixelPerfect();
        }
    }

    /// <summary>
    /// Fills one role page. It finds the player's Role with the matching mRoleIndex (the last match
    /// wins) and returns without changes if none exists. Each destiny slot is first reset to a
    /// blank, unclickable picture. Then each slot below mDestinyOpened shows its equipped item or
    /// an empty board, and slots at or past it show a lock. For example, with mDestinyOpened = 3,
    /// slots 0 to 2 are open and slot 3 onward is locked.
    /// </summary>
    public void DisplayOneRoleDetail(RoleDestinyDetail info,UnityEngine.GameObject obj)
    {
        Role r = null;
        foreach(Role role in GameClient.Instance.MyPlayer.mRoles)
        {
            if(role.mRoleIndex==info.mRoleIndex)
            {
                r = role;
            }
        }
        if (r == null)
        {
            return;
        }

        TRole role1 = RoleTable.Instance.mRoleInfo[r.mRoleID];

        UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
        UISprite[] sps = obj.GetComponentsInChildren<UISprite>();
        foreach (UILabel l in labels)
        {
            l.font = mFont;
            if (l.name == "rolename")
            {
                // Role id 0 is shown under the player's own name; other roles use the name from
                // the role table.
                if (r.mRoleID == 0)
                {
                    l.text = "[e5f3f2]" + GameClient.Instance.MyPlayer.mName + "[-]";
                }
                else
                {
                    l.text = "[e5f3f2]" + role1.mName + "[-]";
                }
                l.enabled = true;
                l.MakePixelPerfect();
            }
        }
        Dictionary<int,UnityEngine.GameObject> GameObjDict = new Dictionary<int,UnityEngine.GameObject>();
        foreach (UISprite s in sps)
        {
            if (s.name == "pic")
            {
                // Slot pictures are keyed by the number in their parent's "equipN" name. The loop
                // below reads keys 0 to Count - 1, so that numbering must have no gaps.
                GameObjDict[int.Parse(s.gameObject.transform.parent.name.Replace("equip", string.Empty))] = s.gameObject;
                s.atlas = null;
                s.transform.GetComponent<MobUIClickButton>().clickEnabled = false;
            }
            else if (s.name == "roleImg")
            {
                DungeonIcon icon = s.gameObject.GetComponent<DungeonIcon>();
                if (icon == null)
                {
                    icon = s.gameObject.AddComponent<DungeonIcon>();
                }
                icon.icon = s;
                icon.mDungeonID = r.mRoleID;
                icon.TableID = r.mRoleID.ToString();
                icon.mAdjustSize = false;
                icon.TableType = DungeonIcon.enTableType.ett_formationheadicon;
            }
        }

        // Equipped items are indexed by mPosition. If two share a position, the later one wins.
        Dictionary<int, Item> DestinyDict = new Dictionary<int,Item>();
        foreach (Item item in info.mDestiny)
        {
            DestinyDict[item.mPosition] = item;
        }

        for (int i = 0; i < GameObjDict.Count; ++i)
        {
            if (i < info.mDestinyOpened)
            {
                if (DestinyDict.ContainsKey(i))
                {
                    TItem destiny = ItemTable.Instance.getItemInfo(DestinyDict[i].mType, DestinyDict[i].mID);
                    // If the item table has no entry, the slot stays blank and unclickable from
                    // the reset above.
                    if (destiny != null)
                    {
                        MobUIClickButton button = GameObjDict[i].GetComponent<MobUIClickButton>();
                        button.mSendMessageObj = gameObject;
                        button.clickEnabled = true;

                        DungeonIcon icon = GameObjDict[i].GetComponent<DungeonIcon>();
                        if (icon == null)
                        {
                            icon = GameObjDict[i].AddComponent<DungeonIcon>();
                        }
                        icon.icon = GameObjDict[i].GetComponent<UISprite>();
                        // Tooltip ids for equipped items are "type_id_position_itemIndex", one
                        // field more than the bag ids.
                        icon.TableID = DestinyDict[i].mType.ToString() + "_" + DestinyDict[i].mID.ToString() + "_" + i + "_" + DestinyDict[i].mItemIndex;
                        icon.TableType = DungeonIcon.enTableType.ett_item;
                    }
                }
                else
                {
                    UISprite sp = GameObjDict[i].GetComponent<UISprite>();
                    sp.atlas = mAtlas;
                    sp.spriteName = "Mob_SpaceBoard";
                    sp.depth = 0;
                    sp.MakePixelPerfect();
                }
            }
            else
            {
                // Searches the slot object, the picture's parent, for its picture sprite and swaps
                // it to the lock image from the window atlas.
                UISprite[] ss = GameObjDict[i].transform.parent.gameObject.GetComponentsInChildren<UISprite>();
                foreach (UISprite s in ss)
                {
                    if (s.name == "pic")
                    {
                        s.atlas = mAtlas;
                        s.spriteName = "destinylock";
                        s.depth = 0;
                        s.MakePixelPerfect();
                    }
                }
            }
        }
    }


    /// <summary>
    /// Confirm-box callback. On OK it asks the server to destroy every destiny of the chosen
    /// category, passing -1 as the first argument. On cancel it reopens the lock so another
    /// conversion can be offered. On OK the lock stays closed here.
    /// </summary>
    void ProcessBoxCallBack(bool IsClickOk, bool isSelect)
    {
        if (IsClickOk)
        {
            if (mCurChangeType == ChangeDestinyType.CDT_GREEN_ALL)
            {
                GameClient.Instance.destroyDestiny(-1, DestoryDestinyOption.DDO_Green); 
            }
            else if (mCurChangeType == ChangeDestinyType.CDT_BLUE_ALL)
            {
                GameClient.Instance.destroyDestiny(-1, DestoryDestinyOption.DDO_Blue); 
            }
            else if (mCurChangeType == ChangeDestinyType.CDT_PURPLE_ALL)
            {
                GameClient.Instance.destroyDestiny(-1, DestoryDestinyOption.DDO_Purple); 
            }
            else if (mCurChangeType == ChangeDestinyType.CDT_NOUSE_ALL)
            {
                GameClient.Instance.destroyDestiny(-1, DestoryDestinyOption.DDO_NoUsage); 
            }
        }
        else
        {
            UIManager.Instance.mCanChangeDestiny = true;
        }
    }

    /// <summary>
    /// Bulk conversion is refused, with a message, only when the account has VIP level below 1 and
    /// level below 40 at once; either condition alone lets it through.
    /// </summary>
    bool checkCanChange()
    {
        if(GameClient.Instance.MyAccount.mVipLevel < 1 && GameClient.Instance.MyAccount.mLevel < 40)
        {
            MessageBoxManager.Instance.MessageLabel("一键转化需要VIP1或者40级以上才能使用");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Dispatches clicks from child buttons by object name. Navigation buttons close this window
    /// before opening the target one, and the page buttons move the role pager by -1 or +1.
    /// </summary>
    public void OnGetChildrenMessage(UnityEngine.GameObject childObj)
    {
        if(childObj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(name);
        }
        else if(childObj.name=="changegreenbtn")
        {
            if (!checkCanChange())
            {
                return;
            }
            // The shared flag lets only one confirm box open at a time. It is cleared once the box
            // is shown and set again on cancel or on the next OpenWindow.
            if (UIManager.Instance.mCanChangeDestiny)
            {
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "您确定要一键转化所有绿色星命？";
                info.btnText = string.Empty;
                info.anotherBtnText = "取消";
                info.type = MessageBoxType.MB_BothWithoutSel;
                info.callback = ProcessBoxCallBack;
                // The type must be set before the box opens, since ProcessBoxCallBack reads it
                // when the user answers.
                mCurChangeType = ChangeDestinyType.CDT_GREEN_ALL;
                MessageBoxManager.Instance.MessageBox(info);
                UIManager.Instance.mCanChangeDestiny = false;
            }
        }
        else if (childObj.name == "changebluebtn")
        {
            if (!checkCanChange())
            {
                return;
            }
            if (UIManager.Instance.mCanChangeDestiny)
            {
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "您确定要一键转化所有蓝色星命？";
                info.btnText = string.Empty;
                info.anotherBtnText = "取消";
                info.type = MessageBoxType.MB_BothWithoutSel;
                info.callback = ProcessBoxCallBack;
                mCurChangeType = ChangeDestinyType.CDT_BLUE_ALL;
                MessageBoxManager.Instance.MessageBox(info);
                UIManager.Instance.mCanChangeDestiny = false;
            }
        }
        else if (childObj.name == "changepurplebtn")
        {
            if (!checkCanChange())
            {
                return;
            }
            if (UIManager.Instance.mCanChangeDestiny)
            {
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "您确定要一键转化所有紫色星命？";
                info.btnText = string.Empty;
                info.anotherBtnText = "取消";
                info.type = MessageBoxType.MB_BothWithoutSel;
                info.callback = ProcessBoxCallBack;
                mCurChangeType = ChangeDestinyType.CDT_PURPLE_ALL;
                MessageBoxManager.Instance.MessageBox(info);
                UIManager.Instance.mCanChangeDestiny = false;
            }
        }
        else if (childObj.name == "changeexpbtn")
        {
            // Unlike the three color buttons, this conversion skips checkCanChange.
            if (UIManager.Instance.mCanChangeDestiny)
            {
                sMessageBoxInfo info = new sMessageBoxInfo();
                info.text = "您确定要一键转化所有星尘石？";
                info.btnText = string.Empty;
                info.anotherBtnText = "取消";
                info.type = MessageBoxType.MB_BothWithoutSel;
                info.callback = ProcessBoxCallBack;
                mCurChangeType = ChangeDestinyType.CDT_NOUSE_ALL;
                MessageBoxManager.Instance.MessageBox(info);
                UIManager.Instance.mCanChangeDestiny = false;
            }
        }
        else if(childObj.name=="getBtn")
        {
            // Opening the get-destiny window needs at least level 25; below that, only a message
            // is shown.
            if(GameClient.Instance.MyAccount.mLevel < 25)
            {
                MessageBoxManager.Instance.MessageLabel("等级不足25级，无法观星。");
                return;
            }
            UIManager.Instance.CloseUi(name);
            UIManager.Instance.OpenUi("MobGetDestinyUI",isRefresh:true);
        }
        else if(childObj.name=="trainBtn")
        {
            UIManager.Instance.CloseUi(name);
            UIManager.Instance.OpenUi("MobPeiYangUI",isRefresh:true);
        }
        else if(childObj.name=="strengthBtn")
        {
            UIManager.Instance.CloseUi(name);
            UIManager.Instance.OpenUi("MobStrengthUI",isRefresh:true);
        }
        else if(childObj.name=="nextPage")
        {
            mEquipTauch.SwitchToNextPage(-1, true);
        }
        else if(childObj.name=="prePage")
        {
            mEquipTauch.SwitchToNextPage(1, true);
        }
        else if(childObj.name=="roleBtn")
        {
            UIManager.Instance.CloseUi(name);
            UIManager.Instance.OpenUi("MobRoleUI",isRefresh:true);
        }
        else if (childObj.name == "pic")
        {
            UiBase info = UIManager.Instance.getwindowui("MobTipsUI");
            // A tooltip opens only when the tooltip window exists and the picture has a
            // DungeonIcon, that is, when it has shown an item.
            if (info != null && childObj.GetComponent<DungeonIcon>() != null)
            {
                MobTipsUI winfo = info as MobTipsUI;
                winfo.TipType = MobTipsUI.enToolTipType.enTT_Item;
                winfo.TipId = childObj.GetComponent<DungeonIcon>().TableID;
                // The parent's name tells the two cases apart: bag slots are "spaceN" and role
                // slots are "equipN".
                if(childObj.transform.parent.name.Contains("space"))
                {
                    winfo.mTipItemRoom = MobTipsUI.ItemRoom.IR_DEST_UNEQUIPED;
                }
                else if(childObj.transform.parent.name.Contains("equip"))
                {
                    winfo.mTipItemRoom = MobTipsUI.ItemRoom.IR_DEST_EQUIPED;
                }
                UIManager.Instance.OpenUi("MobTipsUI",isRefresh:true);
            }
        }
    }
}
