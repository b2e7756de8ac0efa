/*
 * Shows the player's destiny items as pages of 15 slots and lets the player destroy every item of
 * one quality at once. Opening the window requests bag data from GameClient. DisplaySpaces
 * rebuilds all page objects from mItems, and UpdateOneSpaceChanged and UpdateChangedSpace trim
 * mItems and then call it again. Slot buttons send their clicks back to OnGetChildrenMessage,
 * which sends bulk-destroy requests, records the chosen option for UpdateChangedSpace and opens
 * item tooltips. mCanChange allows one destroy request per opening of the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobChangeDestinyUI : UiBase
{
    public GameObject mSpacePrefab;
    public GameObject mSpaces;
    public UILabel mInfoLabel;

    /// <summary>
    /// Slots on each page; DisplaySpaces maps a slot to an item with page * mMaxPerPage + slot.
    /// </summary>
    private int mMaxPerPage = 15;
    private float mSpaceBeginPosX = -340;
    private float mSpacePosY = -160;
    /// <summary>
    /// Horizontal distance between pages, used both to place each page and as the drag component's
    /// page length.
    /// </summary>
    private int mSpaceWidth = 700;

    public List<ObneTra.Item> mItems;
    /// <summary>
    /// For each page index, that page's slot objects keyed by the number parsed from the slot's
    /// name; rebuilt on every DisplaySpaces call.
    /// </summary>
    private Dictionary<int, Dictionary<int, GameObject>> mGameObjDict;
    /// <summary>
    /// Remembers the last bulk-destroy option so UpdateChangedSpace knows which quality to drop
    /// from the list.
    /// </summary>
    public ObneTra.DestoryDestinyOption mCurDestoryOption;

    /// <summary>
    /// Cleared when a destroy request is sent and set again only in OpenWindow, so each opening
    /// allows one bulk destroy.
    /// </summary>
    public bool mCanChange = true;

    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.font = mFont;
        }

        // Starts empty, so DisplaySpaces can run before any items are added and then shows one
        // blank page.
        mItems = new List<ObneTra.Item>();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        ObneTra.GameClient.Instance.getDestinyBagData(0);
        // Re-enables the destroy buttons that an earlier request locked.
        mCanChange = true;
    }

    public override void CloseWindow()
    {
        // Hides every sprite and label in the pages so stale icons and counts are not shown when
        // the window opens again before the next rebuild.
        UISprite[] icons = mSpaces.GetComponentsInChildren<UISprite>();
        foreach (var icon in icons)
        {
            icon.enabled = false;
        }

        UILabel[] lables = mSpaces.GetComponentsInChildren<UILabel>();
        foreach (var label in lables)
        {
            label.enabled = false;
        }
        base.CloseWindow();
    }

    public void UpdateDestinyNum()
    {
        // The square-bracket hex codes are NGUI color tags, and [-] ends the current color.
        mInfoLabel.text = "[e5f3f2]星力：[-][ffd130]" + ObneTra.GameClient.Instance.MyAccount.mDestinyFragmentNum.ToString() + "[-]";
        mInfoLabel.MakePixelPerfect();
    }

    public void DisplaySpaces()
    {
        UpdateDestinyNum();
        
        mGameObjDict = new Dictionary<int, Dictionary<int, GameObject>>();
        // Integer division gives the last page index, and one page more than that is built: 0 or
        // 14 items give 1 page, 15 items give 2 pages with the second empty, and 31 items give 3.
        int page = mItems.Count / mMaxPerPage;
        var drag = mSpaces.transform.parent.gameObject.GetComponent<MobUIDrag>();
        // The drag limit is the left edge of the last page: with page = 2 it is 2 * -700 = -1400.
        drag.mLeftPosx = page * -1 * mSpaceWidth;
        drag.mPageLength = mSpaceWidth;

        drag.mPageNum = page + 1;
        drag.UpdateCurSlot(page + 1);
        drag.ChangeDots(1);

        // GetComponentsInChildren includes mSpaces itself, so it is skipped to keep the container
        // while all old pages and their descendants are destroyed.
        Transform[] childTrans = mSpaces.GetComponentsInChildren<Transform>();
        foreach (var childTran in childTrans)
        {
            if (childTran.gameObject != mSpaces)
            {
                Destroy(childTran.gameObject);
            }
        }

        for (int i = 0; i <= page; i++)
        {
            Vector3 position = new Vector3((mSpaceBeginPosX + i * mSpaceWidth),mSpacePosY, 0);
            GameObject spaceGameObj = Instantiate(mSpacePrefab, position, Quaternion.identity) as GameObject;
            Transform spaceTran = spaceGameObj.transform;
            // Reparenting keeps the world position, so scale and localPosition are set again
            // afterwards to place the page relative to mSpaces.
            spaceTran.parent = mSpaces.transform;
            spaceTran.localScale = new Vector3(1, 1, 1);

            spaceTran.localPosition = position;

            spaceGameObj.layer = 8;
            spaceGameObj.name = "space" + i.ToString();

            Dictionary<int, GameObject> nDict = new Dictionary<int, GameObject>();
            MobUIClickButton[] buttons = spaceGameObj.GetComponentsInChildren<MobUIClickButton>();

            foreach (var button in buttons)
            {
                // Each button's parent is a slot with a name such as "space3", and stripping
                // "space" gives the key 3. A slot name that is not a number makes int.Parse throw.
                // Clicks are sent on to this window's OnGetChildrenMessage.
                nDict[int.Parse(button.transform.parent.name.Replace("space", string.Empty))] = button.transform.parent.gameObject;
                button.mSendMessageObj = base.gameObject;
            }

            mGameObjDict[i] = nDict;
            
        }

        for (int i = 0; i < mGameObjDict.Count; i++)
        {
            // j counts up from 0 to the slot count, so slot keys must run without gaps from 0 or
            // the dictionary lookup throws.
            for (int j = 0; j < mGameObjDict[i].Count; j++)
            {
                // Index into mItems: page 1, slot 4 gives 1 * 15 + 4 = 19.
                int k = i * mMaxPerPage + j;
                var icons = mGameObjDict[i][j].GetComponentsInChildren<UISprite>();
                var labels = mGameObjDict[i][j].GetComponentsInChildren<UILabel>();
              
                if (k < mItems.Count)
                {
                    ObneTra.TItem tItem = ObneTra.ItemTable.Instance.getItemInfo(mItems[k].mType, mItems[k].mID);

                    foreach (var icon in icons)
                    {
                        if (icon.name == "pic")
                        {
                            DungeonIcon dicon = icon.gameObject.GetComponent<DungeonIcon>();
                            if (dicon == null)
                            {
                                dicon = icon.gameObject.AddComponent<DungeonIcon>();
                            }

                            dicon.icon = icon;
                            // The tooltip id packs the item's type, table id and bag index as
                            // "type_id_index", and a click on the icon reads it back.
                            dicon.TableID = mItems[k].mType.ToString() + "_" + mItems[k].mID.ToString() + "_" + mItems[k].mItemIndex.ToString();
                            dicon.TableType = DungeonIcon.enTableType.ett_item;
                        }
                        else if (icon.name == "numbg")
                        {
                            // The count badge is shown only for stacks of more than one.
                            if (mItems[k].mItemNum > 1)
                            {
                                icon.enabled = true;
                            }
                            else
                            {
                                icon.enabled = false;
                            }
                        }
                        else if (icon.name == "effet")
                        {
                            icon.enabled = true;
                        }
                    }

                    foreach (var lb in labels)
                    {
                        lb.font = mFont;
                        if (lb.name == "name")
                        {
                            // The name is wrapped in the color tag for the item's quality, taken
                            // from UIManager's color table.
                            lb.text = ObneTra.UIManager.Instance.mColorDict[tItem.mQuality] + tItem.mName + "[-]";
                            lb.enabled = true;
                            lb.MakePixelPerfect();
                        }

                        if (lb.name == "num")
                        {
                            if (mItems[k].mItemNum > 1)
                            {
                                lb.text = "[daeaee]" + mItems[k].mItemNum.ToString() + "[-]";
                                lb.enabled = true;
                                lb.MakePixelPerfect();
                            }
                            else
                            {
                                lb.enabled = false;
                            }
                        }
                    }
                }
                else
                {
                    // Slots past the last item are cleared: the picture loses its atlas, the count
                    // badge is hidden and all labels are disabled.
                    foreach (var icon in icons)
                    {
                        if (icon.name == "pic")
                        {
                            icon.atlas = null;
                        }
                        else if(icon.name == "numbg")
                        {
                            icon.enabled = false;
                        }
                        else if(icon.name == "effect")
                        {
                            icon.enabled = false;
                        }
                    }
                    foreach (var lb in labels)
                    {
                        lb.enabled = false;
                    }
                }
            }
        }

        drag.CheckCollider();
    }
 
    public void UpdateOneSpaceChanged(int idx)
    {
        // Removes only the first item whose bag index equals idx. If none matches, the list is
        // unchanged but the view is still rebuilt.
        for (int i = 0; i < mItems.Count; i++)
        {
            if (mItems[i].mItemIndex == idx)
            {
                mItems.RemoveAt(i);
                break;
            }
        }
        DisplaySpaces();
    }

    public void UpdateChangedSpace()
    {
        List<ObneTra.Item> tItems = new List<ObneTra.Item>();
        for (int i = 0; i < mItems.Count; i++)
        {
            ObneTra.TItem tItem = ObneTra.ItemTable.Instance.getItemInfo(mItems[i].mType, mItems[i].mID);
            if (tItem != null)
            {
                // Drops items whose quality equals the stored option's integer value plus one;
                // with an option value of 2, quality 3 items go. Items with no table entry are
                // dropped as well, because only found items are copied.
                if ((int)mCurDestoryOption + 1 != tItem.mQuality)
                {
                    tItems.Add(mItems[i]);
                }
            }
        }
        mItems = tItems;

        DisplaySpaces();
    }

    public void OnGetChildrenMessage(GameObject childObj)
    {
        if (childObj == null)
            return;

        if (childObj.name == "closeBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(base.name);
        }
        else if (childObj.name == "returnBtn")
        {
            // Closes this window and reopens the destiny bag window.
            ObneTra.UIManager.Instance.CloseUi(base.name);
            ObneTra.UIManager.Instance.OpenUi("MobDestinyBagUI", true);
        }
        else if (childObj.name == "changepurpleBtn")
        {
            if (mCanChange)
            {
                // The flag is cleared before sending, so further clicks send nothing until the
                // window is reopened. The stored option is later read by UpdateChangedSpace.
                mCanChange = false;
                ObneTra.GameClient.Instance.destroyDestiny(-1, ObneTra.DestoryDestinyOption.DDO_Purple);
                mCurDestoryOption = ObneTra.DestoryDestinyOption.DDO_Purple;
            }
        }
        else if (childObj.name == "changeblueBtn")
        {
            if (mCanChange)
            {
                mCanChange = false;
                ObneTra.GameClient.Instance.destroyDestiny(-1, ObneTra.DestoryDestinyOption.DDO_Blue);
                mCurDestoryOption = ObneTra.DestoryDestinyOption.DDO_Blue;
            }
        }
        else if (childObj.name == "changegreenBtn")
        {
            if (mCanChange)
            {
                mCanChange = false;
                ObneTra.GameClient.Instance.destroyDestiny(-1, ObneTra.DestoryDestinyOption.DDO_Green);
                mCurDestoryOption = ObneTra.DestoryDestinyOption.DDO_Green;

            }
        }
        else if (childObj.name == "pic")
        {
            UiBase uibase = ObneTra.UIManager.Instance.getwindowui("MobTipsUI");
            // A tooltip opens only if the tips window exists and the clicked picture has a
            // DungeonIcon, which DisplaySpaces adds only to filled slots.
            if (uibase != null && childObj.GetComponent<DungeonIcon>() != null)
            {
                MobTipsUI mobuibase = uibase as MobTipsUI;
                mobuibase.TipType = MobTipsUI.enToolTipType.enTT_DESTINY_CHANGE;
                // Passes the packed "type_id_index" string built in DisplaySpaces.
                mobuibase.TipId = childObj.GetComponent<DungeonIcon>().TableID;

                mobuibase.mTipItemRoom = MobTipsUI.ItemRoom.IR_DEST_CHANGE;
                ObneTra.UIManager.Instance.OpenUi("MobTipsUI", true);
            }
        }
    }
}
