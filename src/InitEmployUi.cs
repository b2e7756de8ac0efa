using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Older tavern window "EmployUI": the heroes of EmployManager.mTavernInfo, each with how many
/// roles of the same job the party already has.
/// </summary>
public class InitEmployUi : UiBase
{
    public UILabel mEmployLabel;

    private Dictionary<int, int> mJobNum = new Dictionary<int, int>();

    public override void OpenWindow()
    {
        base.OpenWindow();
        GameClient.Instance.getTavernInfo();
    }

    public void GetCharacterNumByJob()
    {
        mJobNum.Clear();
        foreach (Role role in GameClient.Instance.MyPlayer.mRoles)
        {
            int job = (int)role.mJob;
            mJobNum[job] = mJobNum.ContainsKey(job) ? mJobNum[job] + 1 : 1;
        }
    }

    public void DisplayEmploy()
    {
        Tavern info = EmployManager.Instance.mTavernInfo;
        string text = "[302208]声望：" + info.mCredit + "\n";
        foreach (TavernRole tr in info.mTavernRoles)
        {
            int job = (int)tr.mJob;
            text += GameClient.Instance.getRoleNameByRoleID(tr.mRoleID) + "  " + LoadData.Instance.m_sShipTypeName[job]
                + "(" + (mJobNum.ContainsKey(job) ? mJobNum[job] : 0) + ")  银币" + tr.mMoney + "  声望" + tr.mCredit + "\n";
        }
        mEmployLabel.text = text;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(gameObject.name);
        }
        else if (obj.name.StartsWith("Ok_"))
        {
            // "Ok_<roleId>" recruits that hero, as on the mobile tavern.
            GameClient.Instance.recruitRole(int.Parse(obj.name.Substring(3)), 0);
        }
    }
}
