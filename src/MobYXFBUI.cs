using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Hero dungeon board: the hero dungeons the server lists, stamina and its purchase, and the
/// gold reset of the day's challenges.
/// </summary>
public class MobYXFBUI : UiBase
{
    public UILabel mDungeonLabel;
    public UILabel mTiliLabel;
    public UILabel mBuyTiliLabel;
    public UILabel mResetLabel;

    /// <summary>
    /// Resets left today and the gold one costs, from the UGMT_ResetHeroDungeon info reply.
    /// </summary>
    public int mLeftResetTime = 0;
    public int mResetIBNum = 0;

    private List<HeroDungeonInfo> mDungeons = new List<HeroDungeonInfo>();

    void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in labels)
        {
            label.font = mFont;
        }
    }

    /// <summary>
    /// Also called by GameClient after a reset, to fetch the list again.
    /// </summary>
    public override void OpenWindow()
    {
        base.OpenWindow();
        GameClient.Instance.GetHeroDungeonList();
        GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
        GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_ResetHeroDungeon, 0, 0);
        UIManager.Instance.mCanBuyVitality = true;
        UI_VitalityChanged(string.Empty);
    }

    public override void CloseWindow()
    {
        // The material link's target dungeon is marked for one opening only.
        UIManager.Instance.m_nYXDungeonNum = -1;
        base.CloseWindow();
    }

    public void UI_VitalityChanged(string newval)
    {
        mTiliLabel.text = "[e5f3f2]体力：[-][ffd130]" + GameClient.Instance.MyAccount.mVitality + "/200[-]";
    }

    public void UpdateHeroDungeonInfo(List<HeroDungeonInfo> dungeonList)
    {
        mDungeons = dungeonList;
        string text = string.Empty;
        for (int i = 0; i < mDungeons.Count; i++)
        {
            HeroDungeonInfo info = mDungeons[i];
            string name = info.mDungeonID.ToString();
            if (DungeonTable.Instance.mDungeons.ContainsKey(info.mDungeonID))
            {
                name = DungeonTable.Instance.mDungeons[info.mDungeonID].mName;
            }
            // The dungeon the combine screen linked to is shown in orange.
            string color = info.mDungeonID == UIManager.Instance.m_nYXDungeonNum ? "[ff7200]" : "[ffdd8b]";
            text += i + ". " + color + name + "[-] " + (info.mOk ? "[15f158]可挑战[-]" : "[cd1926]已挑战[-]") + "\n";
        }
        mDungeonLabel.text = text;
    }

    public void UpdateIBTili(int nTime, int nMoney)
    {
        if (nTime <= 0)
        {
            mBuyTiliLabel.text = "[e5f3f2]剩余购买次数 0次";
            return;
        }
        mBuyTiliLabel.text = "[e5f3f2]消耗[-][ff7f32]" + nMoney + "元宝[-][e5f3f2]购买40点体力\n剩余购买次数 [-][ffd130]" + nTime + "次";
    }

    public void UpdateResetDungeonLabel()
    {
        mResetLabel.text = "[e5f3f2]重置消耗[-][ff7f32]" + mResetIBNum + "元宝[-][e5f3f2]  剩余重置次数 [-][ffd130]" + mLeftResetTime + "次";
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (btn == "addBtn")
        {
            if (UIManager.Instance.mCanBuyVitality)
            {
                UIManager.Instance.mCanBuyVitality = false;
                GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyVitality, 0, 0);
            }
        }
        else if (btn == "resetBtn")
        {
            GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_ResetHeroDungeon, 0, 0);
        }
        else if (btn.StartsWith("dungeon_"))
        {
            // "dungeon_N" enters entry N of the list.
            int index = int.Parse(btn.Substring("dungeon_".Length));
            if (index >= mDungeons.Count)
            {
                return;
            }
            if (!mDungeons[index].mOk)
            {
                MessageBoxManager.Instance.MessageLabel("今天已挑战过该英雄副本，请重置后再来");
                return;
            }
            // As on the dungeon board, no stamina offers a purchase instead.
            if (GameClient.Instance.MyAccount.mVitality <= 0)
            {
                if (GameClient.Instance.MyAccount.mBuyVitalityNum > 0)
                {
                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality, GameClient.Instance.mGoldMoneyUsed);
                }
                else
                {
                    GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality_num, 0);
                }
                return;
            }
            GameClient.Instance.MyDungeon.ApplyEnterDungeon(mDungeons[index].mDungeonID);
            UIManager.Instance.CloseUi(this.name);
        }
    }
}
