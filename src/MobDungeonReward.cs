using ObneTra;
using UnityEngine;

/// <summary>
/// Dungeon-cleared screen, opened after the last fight of a dungeon: the dungeon's name and the
/// clear rewards its table row lists. The HUD ignores its buttons while this is shown.
/// </summary>
public class MobDungeonReward : UiBase
{
    public UILabel mTitleLabel;
    public UILabel mRewardLabel;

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
        mTitleLabel.text = string.Empty;
        mRewardLabel.text = string.Empty;
        int dungeonID = GameClient.Instance.MyDungeon.CurDungeonID;
        if (DungeonTable.Instance.mDungeons.ContainsKey(dungeonID))
        {
            TDungeon dungeon = DungeonTable.Instance.mDungeons[dungeonID];
            mTitleLabel.text = "[ffd130]" + dungeon.mName + "[-] 通关";
            mRewardLabel.text = "[e5f3f2]经验 [ffd130]" + dungeon.mExperience + "[-]  银币 [ffd130]" + dungeon.mMoney
                + "[-]  阅历 [ffd130]" + dungeon.mSophisticate + "[-]  声望 [ffd130]" + dungeon.mCredit + "[-]";
        }
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "okBtn" || obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
    }
}
