/*
 * Shows a hint window when the player's level is too low, listing activities to try instead. Awake
 * fills four ElementCfg entries, each with an icon source, a target window, a button label and a
 * description. InitChoose then clones one grid row per entry. Each row's name is its index, which
 * the click handler parses to open the matching window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An icontype of 0 means spriteName is a sprite in the panel's atlas. Any other value is cast to
/// DungeonIcon.enTableType, and spriteName is parsed as the icon's ID.
/// </summary>
internal class ElementCfg
{
    public int icontype;
    public string atlasPath; 
    public string spriteName;
    public string OpenUIName;
    public string btnLabel;
    public string desc;
    public ElementCfg(int ictp, string atlaspath, string sprite, string uiname, string lbl, string ds)
    {
        icontype = ictp;
        atlasPath = atlaspath;
        spriteName = sprite;
        OpenUIName = uiname;
        btnLabel = lbl;
        desc = ds;
    }
}
public class MobLimitUI : UiBase
{
    public GameObject mTemplate;
    public UIGrid mGridItem;
    public UILabel mTiliTip;
    public UILabel mTip;
    public UIAtlas mAtlas;
    public UILabel mTitle;
    List<ElementCfg> mEle = new List<ElementCfg>();
    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel lbl in labels)
        {
            lbl.font = mFont;
        }

        mEle.Add(new ElementCfg(9, string.Empty, "1011", "MobDungeonBoardUI", "前往", "扫荡副本获取经验，同时还能获得阅历和装备合成材料"));
        mEle.Add(new ElementCfg(0, string.Empty, "日常", "MobDailyUI", "前往", "进入日常面板，看看今天还有那些事情没有完成"));
        mEle.Add(new ElementCfg(0, string.Empty, "好友", "MobFriendUI", "前往", "看看好友们在不在线，和他们聊聊天，看看他们在做什么"));
        mEle.Add(new ElementCfg(0, string.Empty, "sit", "MobXiuXingUI", "前往", "今天到此为止吧，下线休息，离线修炼还能恢复体力"));
        mTip.text = "当前等级不足，无法接取任务。你可以试试：";
        mTiliTip.text = "体力每15分钟恢复5点，每日12:00-13:00,18:00-19:00上线可以额外获得60点体力";
        mTitle.text = "提示界面";
        mTip.MakePixelPerfect();
        mTiliTip.MakePixelPerfect();
        mTitle.MakePixelPerfect();
        // Borrows the atlas of the first child sprite for the icontype 0 entries.
        mAtlas = gameObject.GetComponentInChildren<UISprite>().atlas;       
        InitChoose();
    }
    void InitChoose()
    {
        // Rows are named "0" to "3" from i, matching the indexes in mEle.
        for (int i=0;i!=mEle.Count;++i)
        {
            GameObject effectObj = mGridItem.AddChildFromTemplate(mTemplate, i.ToString(),true);
            effectObj.transform.FindChild("content").GetComponent<UILabel>().text = mEle[i].desc;
            effectObj.transform.FindChild("content").GetComponent<UILabel>().MakePixelPerfect();
            effectObj.transform.FindChild("comein").GetComponent<UILabel>().text = mEle[i].btnLabel;
            effectObj.transform.FindChild("comein").GetComponent<UILabel>().MakePixelPerfect();

            DungeonIcon iconobj = effectObj.transform.FindChild("icon").GetComponent<DungeonIcon>();
            if (mEle[i].icontype == 0)
            {
                // An entry with a non-empty atlasPath leaves the icon as the template set it.
                if (string.IsNullOrEmpty(mEle[i].atlasPath))
                {
                    UISprite sprite = iconobj.GetComponent<UISprite>();
                    sprite.atlas = mAtlas;
                    sprite.spriteName = mEle[i].spriteName;
                    sprite.depth = 3;//Ui层级低于副本图标,像素精简调整图标大小
                    sprite.MakePixelPerfect();
                }
            }
            else
            {
                // int.Parse expects spriteName to be numeric here, as "1011" is for the first
                // entry.
                iconobj.DungeonID = int.Parse(mEle[i].spriteName);
                iconobj.mAdjustSize = false;
                iconobj.TableType = (DungeonIcon.enTableType)mEle[i].icontype;
                UISprite sprite = iconobj.GetComponent<UISprite>();
                sprite.transform.localScale = new Vector3(84, 84, 1);                
            }         
        }
        mGridItem.Reposition();

    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        // The rows were already cloned in Awake, so opening the window only hides the template.
        mTemplate.SetActiveRecursively(false);        
    }
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "close")
        {
            ObneTra.UIManager.Instance.CloseUi(name);
        }else if(obj.name=="btn")
        {
            // The button's parent is its row, whose name is the index into mEle.
            int index = int.Parse(obj.transform.parent.name);
            ObneTra.GameClientAssist.OpenUIByName(mEle[index].OpenUIName);
        }
    }
}
