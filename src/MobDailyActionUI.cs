/*
 * Shows three daily activity entries, fills in their schedule texts and lets the player sign up
 * for the second entry. OpenWindow asks GameClient for the boss and heroes-fight times and then
 * writes the fixed texts. OpenHeroesFight and UpdateDefendBossLabel write the time descriptions
 * into elements 1 and 0. Clicks from child buttons arrive in OnGetChildrenMessage.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobDailyActionUI : UiBase
{
    public MobUITauch mTauch;
    public UIGrid mGrid;

    public MobDailyActionElement mElement0;
    
    public MobDailyActionElement mElement1;

    public MobDailyActionElement mElement2;

    private void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] labels = base.gameObject.GetComponentsInChildren<UILabel>();
        foreach (var label in labels)
        {
            label.font = mFont;
        }

        // Elements are matched by GameObject name "0", "1" and "2", and the third gets a wider
        // description line.
        MobDailyActionElement[] actions = base.gameObject.GetComponentsInChildren<MobDailyActionElement>();
        foreach (var action in actions)
        {
            if (action.name == "0")
            {
                mElement0 = action;
                action.mDescLabel.lineWidth = 530;
                continue;
            }
            if (action.name == "1")
            {
                mElement1 = action;
                action.mDescLabel.lineWidth = 530;
                continue;
            }
            if (action.name == "2")
            {
                mElement2 = action;
                action.mDescLabel.lineWidth = 630;
                continue;
            }
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        ObneTra.GameClient.Instance.ShowBossFightTime();
        ObneTra.GameClient.Instance.checkHeroesFight();

        DisplayUI();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public void DisplayUI()
    {
        // Only element 1 keeps its buttons, and its button is labeled for sign-up.
        mElement0.mBtns.SetActiveRecursively(false);
        mElement2.mBtns.SetActiveRecursively(false);

         mElement1.mBtnName.text = "报名";
         mElement0.mNameLabel.text = "巨魔现世三界危机，三藏圣佛降灵伏魔。";
         mElement1.mNameLabel.text = "群英荟萃尽展风采，全民混战不败不休。";
         mElement2.mNameLabel.text = "酒足饭饱";
         mElement2.mDescLabel.text = "每日在[ffd130]12:00-13:00[-]和[ffd130]18:00-19:00[-]时间段内上线，可以尽情享受系统提供的盛宴，角色的体力值恢复[ffd130]60[-]点。";
    }
    
    public void OpenHeroesFight(int bHour,int bMin,int eHour,int eMin)
    {
        // Hours are not padded, but minutes always get two digits: arguments 9, 5, 10, 30 give
        // "9:05-10:30". A negative minute value shows as "00".
        string text = "[e5f3f2]每日[-][ffd130]" + bHour.ToString() + ":";
        if (bMin <= 0)
        {
            text += "00";
        }
        else if (bMin < 10)
        {
            text += "0" + bMin.ToString();
        }
        else
        {
            text += bMin.ToString();
        }

        text += "-" + eHour.ToString() + ":";

         if (eMin <= 0)
        {
            text += "00";
        }
        else if (eMin < 10)
        {
            text += "0" + eMin.ToString();
        }
        else
        {
            text += eMin.ToString();
        }

        text += "[-]旌旗招展，战鼓喧天。谁是不败神话？谁是冷面杀手？一切悬念尽在群英之战！";
        mElement1.mDescLabel.text = text;
    }

    public void UpdateDefendBossLabel(List<ObneTra.BossActInfo> lists)
    {
        string text = "[e5f3f2]每日[-][ffd130]";

        // Lists the start time of each boss, separated by commas: starts of 12:00 and 20:30 give
        // "12:00,20:30". An empty list leaves only the opening and closing text.
        for (int i = 0; i < lists.Count; i++)
        {
            ObneTra.BossActInfo boss = lists[i];
            text += boss.nBeginHour.ToString();

            if (boss.nBeginMin <= 0)
            {
                text += ":00";
            }
            else if(boss.nBeginMin < 10)
            {
                text += ":0" + boss.nBeginMin.ToString();
            }
            else if (boss.nBeginMin >= 10)
            {
                text += ":" + boss.nBeginMin.ToString();
            }
            if (i != lists.Count - 1)
            {
                text += ",";
            }
        }

        text += "[-][e5f3f2]世界BOSS来袭，看谁人染指屠龙大奖！";

        mElement0.mDescLabel.text = text;
    }

    void OnGetChildrenMessage(GameObject childobj0)
    {
        string name = childobj0.name;

        if (name == "closeBtn")
        {
            ObneTra.UIManager.Instance.CloseUi(base.name);
        }
        else if (name == "actionBtn")
        {
            // The action button sits two levels below its element, so the grandparent's name tells
            // which entry was clicked. Only element "1" sends a join request.
            GameObject childobj = childobj0.transform.parent.transform.parent.gameObject;


            if (childobj.name == "1")
            {
                ObneTra.GameClient.Instance.joinHeroesFight();
            }
        }
    }
}
