/*
 * Shows a two-tab reward window, one tab for VIP levels and one for single recharges, with up to
 * twelve left-hand entries and three item icons for the selected entry. OpenWindow shows the VIP
 * tab from the board info cached on UIManager, or asks the server for it if none is cached.
 * DisplayWindow styles the two top tabs, sets the NPC line and hands off to DisplayVipLevel.
 * DisplayVipLevel fills the buttons, the description and the icons from the board's mVips or
 * mSingles list. OnGetChildrenMessage routes clicks by child name, and mIsOpenFirst keeps entry
 * clicks on the current tab. Awake must run first, because it fills the mLeftBtns and mIcons lists
 * that DisplayVipLevel indexes.
 */
using System;
using System.Collections.Generic;
using ObneTra;
using UnityEngine;

public class MobActionUI:UiBase
{
    public UILabel mNpcDesc;

    public GameObject mTopBtn0;

    public GameObject mTopBtn1;

    public GameObject mLeftBtn0;

    public GameObject mLeftBtn1;

    public GameObject mLeftBtn2;

    public GameObject mLeftBtn3;

    public GameObject mLeftBtn4;

    public GameObject mLeftBtn5;

    public GameObject mLeftBtn6;

    public GameObject mLeftBtn7;

    public GameObject mLeftBtn8;

    public GameObject mLeftBtn9;

    public GameObject mLeftBtn10;

    public GameObject mLeftBtn11;

    public UILabel mInfoLabel;

    public GameObject mIcon0;

    public GameObject mIcon1;

    public GameObject mIcon2;

    /// <summary>
    /// True while the VIP tab is showing and false on the single-recharge tab, so a click on a left
    /// entry redraws the same tab at the new page.
    /// </summary>
    private bool mIsOpenFirst=false;

    /// <summary>
    /// Filled in Awake in index order, so entry N of the board's list is drawn on mLeftBtns[N], and
    /// DisplayVipLevel can address at most 12.
    /// </summary>
    private List<GameObject> mLeftBtns=new List<GameObject>();

    private List<GameObject> mIcons=new List<GameObject>();

    /// <summary>
    /// The selected tab sprite is 68 high at y 0, and an unselected one is 48 high and moved up 5,
    /// so the selected tab looks taller.
    /// </summary>
    private Vector3 mSelPos=new Vector3(0,0,-1);

    private Vector3 mSelScale=new Vector3(184,68,1);

    private Vector3 mUnSelPos=new Vector3(0,5,-1);

    private Vector3 mUnSelScale=new Vector3(184,48,1);

    string text0="[ffd130]充值到特定VIP等级，还能获得VIP专属礼包[-][cd1926]（礼包可叠加）[-]：[-]\n"+
    "[ffd130]VIP1：[-][cd1926]只需要充值10元宝即可立刻升级到VIP1[-]，额外获得400元宝和VIP经验，50万银币，10万阅历，碎雪配方，疾风配方，珈蓝配方。\n"+
    "[ffd130]VIP2：[-][cd1926]只需充值100元宝，获得vip1叠加奖励，即可升级到VIP2[-]，额外获得50元宝，100万银币，2000声望，雷霆万钧，只手遮天，无为通虚。\n"+
    "[ffd130]VIP3：[-]额外获得100元宝，120万银币，5000声望，逆命战天，幽天星精10个。\n"+
    "[ffd130]VIP4：[-]额外获得200元宝，150万银币，10000声望，不灭金身，幽天星精20个。\n"+
    "[ffd130]VIP5：[-]额外获得500元宝，180万银币，15000声望，九天仙曲图纸，仙曲指环图纸，无妄灵5个。\n"+
    "[ffd130]VIP6：[-]额外获得1000元宝，200万银币，20000声望，武破虚空，朱天星核10个\n"+
    "[ffd130]VIP7：[-]额外获得2000元宝，300万银币，30000声望，龙飞九五，羽化登仙，朱天星核20个。\n"+
    "[ffd130]VIP8：[-]额外获得5000元宝，400万银币，40000声望，众仙之怒2个，朱天星核25个。\n"+
    "[ffd130]VIP9：[-]额外获得10000元宝，500万银币，50000声望。\n"+
    "[ffd130]VIP10：[-]额外送20000元宝，600万银币，60000声望。\n"+
    "[ffd130]VIP11：[-]额外送50000元宝，800万银币，80000声望。\n"+
    "[ffd130]VIP12：[-]额外送100000元宝，1000万银币，100000声望。";

    string text1= "[ffd130]单次充值固定金额，还能额外获得单充礼包：[-]\n"+
    "单次充值[ff7f32]1000元宝[-]以上：额外获得100元宝，50万银币，幽天星精6个\n"+
    "单次充值[ff7f32]2000元宝[-]以上：额外获得200元宝，100万银币，幽天星精8个\n"+
    "单次充值[ff7f32]5000元宝[-]以上：额外获得500元宝，150万银币，朱天星核6个\n"+
    "单次充值[ff7f32]10000元宝[-]以上：额外获得1000元宝，200万银币，朱天星核8个\n"+
    "单次充值[ff7f32]20000元宝[-]以上：额外获得2000元宝，300万银币，朱天星核10个";

    string[] texts=new string[]{
        "第一次只需充值10元宝，即可瞬间成为VIP1。\n\n同时赠送：\n\n额外400元宝\n额外400VIP经验\n500000银币\n100000阅历",
        "获得VIP1礼包赠送400VIP经验后，只需再充90元宝，即累积充值100元宝，即可瞬间成为VIP2。\n\n同时赠送：\n\n额外50元宝\n1000000银币\n2000声望",
        "充值成为VIP3之后，可以获得：\n\n额外100元宝\n1200000银币\n5000声望",
        "充值成为VIP4之后，可以获得：\n\n额外200元宝\n1500000银币\n10000声望",
        "充值成为VIP5之后，可以获得：\n\n额外500元宝\n1800000银币\n15000声望",
        "充值成为VIP6之后，可以获得：\n\n额外1000元宝\n2000000银币\n20000声望",
        "充值成为VIP7之后，可以获得：\n\n额外2000元宝\n3000000银币\n30000声望",
        "充值成为VIP8之后，可以获得：\n\n额外5000元宝\n4000000银币\n40000声望",
        "充值成为VIP9之后，可以获得：\n\n额外10000元宝\n5000000银币\n50000声望",
        "充值成为VIP10之后，可以获得：\n\n额外20000元宝\n6000000银币\n60000声望",
        "充值成为VIP11之后，可以获得：\n\n额外50000元宝\n8000000银币\n80000声望",
        "充值成为VIP12之后，可以获得：\n\n额外100000元宝\n10000000银币\n100000声望"
    };

    string[] singletexts=new string[]{
        "单次充值1000元宝以上，还能获得：\n\n额外100元宝\n500000银币",
        "单次充值2000元宝以上，还能获得：\n\n额外200元宝\n1000000银币",
        "单次充值5000元宝以上，还能获得：\n\n额外500元宝\n1500000银币",
        "单次充值10000元宝以上，还能获得：\n\n额外1000元宝\n2000000银币",
        "单次充值20000元宝以上，还能获得：\n\n额外2000元宝\n3000000银币"
    };

    string[] singletitles=new string[]{
        "1000元宝","2000元宝","5000元宝","10000元宝","20000元宝"
    };

    /// <summary>
    /// Read by InitStruct three ints at a time, as type, id and count, so its length must stay a
    /// multiple of three or the last read runs past the end.
    /// </summary>
    private int[] vippiclist1=new int[]{11,102021,1,
                                        11,103021,1,
                                        11,104021,1,
                                        7,30101,1,7,30201,1,7,30301,1,7,40701,1,7,31001,10,-1,-1,-1,
                                        7,40901,1,    7,31001,20,-1,-1,-1,
                                        11,151041,1,
                                        11,141041,1,
                                        12,304101,5,
                                        7,40201,1,7,41001,10,-1,-1,-1,
                                        7,40101,1,7,40301,1,7,41001,20,7,40801,2,7,41001,25,-1,-1,-1};

    /// <summary>
    /// One reward entry, built from a triple of the flat int tables.
    /// </summary>
    public struct iteminfo{
        public int nType;
        public int nId;
        public int nNum;
    }

    private int[] singlepiclist1=new int[]{
        7,31001,6,
        7,31001,8,
        7,41001,6,
        7,41001,8,
        7,41001,10
    };

    List<iteminfo> vippiclist=new List<iteminfo>();

    List<iteminfo> singlepiclist=new List<iteminfo>();

    /// <summary>
    /// Runs before any display call and sets up the button and icon lists that DisplayVipLevel
    /// depends on.
    /// </summary>
    void Awake()
    {
        mFont=UIManager.Instance.MyFont;

        // GetComponentsInChildren without the includeInactive flag returns only active labels, so
        // labels under inactive children keep their own font.
        UILabel[] labels=gameObject.GetComponentsInChildren<UILabel>();
        foreach(UILabel it in labels)
        {
            it.font=mFont;
        }

        mLeftBtns.Add(mLeftBtn0);
        mLeftBtns.Add(mLeftBtn1);
        mLeftBtns.Add(mLeftBtn2);
        mLeftBtns.Add(mLeftBtn3);
        mLeftBtns.Add(mLeftBtn4);
        mLeftBtns.Add(mLeftBtn5);
        mLeftBtns.Add(mLeftBtn6);
        mLeftBtns.Add(mLeftBtn7);
        mLeftBtns.Add(mLeftBtn8);
        mLeftBtns.Add(mLeftBtn9);
        mLeftBtns.Add(mLeftBtn10);
        mLeftBtns.Add(mLeftBtn11);

        mIcons.Add(mIcon0);
        mIcons.Add(mIcon1);
        mIcons.Add(mIcon2);

        InitStruct();
    }

    /// <summary>
    /// Turns each flat table into a list of iteminfo, one entry per triple; for example the triple
    /// 11,102021,1 becomes type 11, id 102021 and count 1.
    /// </summary>
    private void InitStruct()
    {
        for(int i=0;i<vippiclist1.Length;i+=3)
        {
            iteminfo info=new iteminfo();
            info.nType=vippiclist1[i];
            info.nId=vippiclist1[i+1];
            info.nNum=vippiclist1[i+2];
            vippiclist.Add(info);
        }

        for(int i=0;i<singlepiclist1.Length;i+=3)
        {
            iteminfo info=new iteminfo();
            info.nType=singlepiclist1[i];
            info.nId=singlepiclist1[i+1];
            info.nNum=singlepiclist1[i+2];
            singlepiclist.Add(info);
        }
    }

    /// <summary>
    /// Shows page 0 of the VIP tab at once when board info is cached; otherwise this method only
    /// sends the request and draws nothing.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();

        if(ObneTra.UIManager.Instance.mVipBoardInfo!=null)
        {
            DisplayWindow(true,0);
        }
        else
        {
            ObneTra.GameClient.Instance.getServerInfo(ObneTra.ServerInfoType.SIT_Vip);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    /// <summary>
    /// Draws one tab: num is the selected entry index, and distype 1 picks mVips while any other
    /// value picks mSingles. mVipBoardInfo must not be null here.
    /// </summary>
    public void DisplayVipLevel(int num,int distype)
    {
        int count=0;
        List<ObneTra.VipInfo> infos=null;
        if(distype==1)
        {
            infos=ObneTra.UIManager.Instance.mVipBoardInfo.mVips;
        }
        else
        {
            infos=ObneTra.UIManager.Instance.mVipBoardInfo.mSingles;
        }
        // The list should hold no more than 12 entries, because a thirteenth entry would index
        // past the end of mLeftBtns and throw.
        foreach(ObneTra.VipInfo info in infos)
        {
            mLeftBtns[count].SetActiveRecursively(true);
            mLeftBtns[count].GetComponentInChildren<UILabel>().text=info.mTitle;
            // Only the entry whose index equals num is greyed and fills the description and icons.
            // If num matches no entry, all buttons are white and the description and icons keep
            // their last content.
            if(count==num)
            {
                mLeftBtns[count].GetComponentInChildren<UISprite>().color=Color.gray;
                mInfoLabel.text=info.mDescription;

                // Icon slot i shows the entry's i-th item; slots past the item count are hidden,
                // and so are items that ItemTable cannot find.
                for(int i=0;i<3;i++)
                {
                    if(i<info.mItems.Count)
                    {
                        int type=(int)info.mItems[i].mType;
                        int id=info.mItems[i].mID;
                        int num1=info.mItems[i].mNum;
                        TItem item=ObneTra.ItemTable.Instance.getItemInfo(type,id);
                        if(item!=null)
                        {
                            mIcons[i].SetActiveRecursively(true);
                        }
                        else
                        {
                            mIcons[i].SetActiveRecursively(false);
                            continue;
                        }
                        
                        UILabel label=mIcons[i].GetComponentInChildren<UILabel>();
                        // The label shows the item name and, on the next line, the count with its
                        // unit, for example a count of 5 gives the name followed by "5个".
                        label.text=item.mName+"\n"+num1.ToString()+"个";
                        UISprite[] sprites=mIcons[i].GetComponentsInChildren<UISprite>();
                        foreach(UISprite it in sprites)
                        {
                            // Children are told apart by name: the "color" sprite takes a frame
                            // named from the item quality, such as Mob_Color3 for quality 3, and
                            // the "pic" sprite is passed to its DungeonIcon.
                            if(it.name=="color")
                            {
                                it.spriteName="Mob_Color"+item.mQuality.ToString();
                            }
                            else if(it.name=="pic")
                            {
                                DungeonIcon dungeon=it.GetComponent<DungeonIcon>();
                                dungeon.icon=it;
                                // The key is the type, id and type again joined by underscores, so
                                // type 7 and id 30101 give "7_30101_7".
                                dungeon.TableID=item.mType.ToString()+"_"+item.mID.ToString()+"_"+item.mType.ToString();
                                dungeon.TableType=DungeonIcon.enTableType.ett_item;
                            }
                        }
                    }
                    else
                    {
                        mIcons[i].SetActiveRecursively(false);
                    }
                }
            }
            else
            {
                mLeftBtns[count].GetComponentInChildren<UISprite>().color=Color.white;
            }
            count++;
        }

        // Hides the buttons left over after the last entry, so a list of 5 hides buttons 5 to 11.
        for(;count<12;count++)
        {
            mLeftBtns[count].SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// isFirst true selects the VIP tab and top button 0; false selects the single-recharge tab and
    /// top button 1. page is passed on to DisplayVipLevel as the selected entry.
    /// </summary>
    public void DisplayWindow(bool isFirst,int page)
    {
        // Saved before drawing so that later left-entry clicks redraw the same tab.
        mIsOpenFirst=isFirst;
        if(isFirst)
        {
            UISprite sprite0=mTopBtn0.GetComponentInChildren<UISprite>();
            UISprite sprite1=mTopBtn1.GetComponentInChildren<UISprite>();

            sprite0.spriteName="Mob_Chat_Tag_Sel";
            sprite0.transform.localScale=mSelScale;
            sprite0.transform.localPosition=mSelPos;

            sprite1.spriteName="Mob_Chat_Tag_UnSel";
            sprite1.transform.localScale=mUnSelScale;
            sprite1.transform.localPosition=mUnSelPos;

            mNpcDesc.text="亲们，现在充值VIP就有大礼包相送哦，各等级VIP礼包可以叠加领取。";

            DisplayVipLevel(page,1);
        }
        else
        {
            UISprite sprite0=mTopBtn0.GetComponentInChildren<UISprite>();
            UISprite sprite1=mTopBtn1.GetComponentInChildren<UISprite>();

            sprite1.spriteName="Mob_Chat_Tag_Sel";
            sprite1.transform.localScale=mSelScale;
            sprite1.transform.localPosition=mSelPos;

            sprite0.spriteName="Mob_Chat_Tag_UnSel";
            sprite0.transform.localScale=mUnSelScale;
            sprite0.transform.localPosition=mUnSelPos;

            mNpcDesc.text="亲们，单次充值达到一定额度，还能额外领取对应的单充礼包噢。";

            DisplayVipLevel(page,2);
        }
    }

    /// <summary>
    /// Handles clicks reported by child objects, chosen by the clicked object's name.
    /// </summary>
    public void OnGetChildrenMessage(GameObject childObj)
    {
        if(childObj.name=="closeBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(this.name);
            // Closing this window opens MobIapUI in its place.
            ObneTra.UIManager.Instance.OpenUi("MobIapUI",false);
        }
        else if(childObj.name=="btn0")
        {
            DisplayWindow(true,0);
        }
        else if(childObj.name=="btn1")
        {
            DisplayWindow(false,0);
        }
        else if(childObj.name.Contains("left"))
        {
            // The entry index comes from the object's name: "left3" becomes "3", which selects
            // page 3. A name whose remainder is not an integer makes int.Parse throw.
            int num=int.Parse(childObj.name.Replace("left",string.Empty));
            DisplayWindow(mIsOpenFirst,num);
        }
    }
}
