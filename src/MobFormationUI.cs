using System.Collections.Generic;
using ObneTra;
using UnityEngine;

/// <summary>
/// Formation screen: the player's formations, the nine slots of the selected one and the roles
/// to place. The selected formation is FormationManager's m_CurSelFormationID, which an upgrade
/// reply moves to the upgraded ID.
/// </summary>
public class MobFormationUI : UiBase
{
    public UILabel mFormationLabel;
    public UILabel mSlotLabel;
    public UILabel mRoleLabel;

    private FormationInfo mCurFormationInfo = null;
    /// <summary>
    /// Role index picked for placing, -1 when none is picked.
    /// </summary>
    private int mSelRoleIndex = -1;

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
        mSelRoleIndex = -1;
        UIManager.Instance.mCanChangeFormation = true;
        Formation formation = GameClient.Instance.MyPlayer.CurFormation;
        if (formation != null)
        {
            FormationManager.Instance.m_CurSelFormationID = formation.mCurFormationID;
        }
        UpdateFormationData();
        UpdateFormation();
        GameClient.Instance.getFormation();
    }

    /// <summary>
    /// Picks the selected formation out of the player's formation list; the current one when the
    /// selection is not in the list.
    /// </summary>
    public void UpdateFormationData()
    {
        mCurFormationInfo = null;
        Formation formation = GameClient.Instance.MyPlayer.CurFormation;
        if (formation == null)
        {
            return;
        }
        foreach (FormationInfo info in formation.mFormations)
        {
            if (info.mFormationID == FormationManager.Instance.m_CurSelFormationID)
            {
                mCurFormationInfo = info;
            }
            else if (mCurFormationInfo == null && info.mFormationID == formation.mCurFormationID)
            {
                mCurFormationInfo = info;
            }
        }
        if (mCurFormationInfo != null)
        {
            FormationManager.Instance.m_CurSelFormationID = mCurFormationInfo.mFormationID;
        }
    }

    public void UpdateFormation()
    {
        Formation formation = GameClient.Instance.MyPlayer.CurFormation;
        if (formation == null || mCurFormationInfo == null)
        {
            return;
        }
        string text = string.Empty;
        for (int i = 0; i < formation.mFormations.Count; i++)
        {
            FormationInfo info = formation.mFormations[i];
            text += (info == mCurFormationInfo ? "[ffd130]" : "[e5f3f2]") + i + ". " + GetFormationName(info.mFormationID)
                + " Lv" + info.mFormationLevel + (info.mFormationID == formation.mCurFormationID ? " (使用中)" : string.Empty) + "[-]\n";
        }
        mFormationLabel.text = text;

        text = string.Empty;
        for (int i = 0; i < FormationInfo.ROLE_IN_FORMATION_SIZE; i++)
        {
            string slot = "空";
            if (mCurFormationInfo.mLocked[i])
            {
                slot = "[7f7f7f]未开放[-]";
            }
            else if (mCurFormationInfo.mRoles[i] != -1)
            {
                slot = GetRoleName(mCurFormationInfo.mRoles[i]) + " 出手" + mCurFormationInfo.mOrder[i];
            }
            text += i + ". " + slot + "\n";
        }
        mSlotLabel.text = text;

        text = string.Empty;
        List<Role> roles = GameClient.Instance.MyPlayer.mRoles;
        for (int i = 0; i < roles.Count; i++)
        {
            text += (roles[i].mRoleIndex == mSelRoleIndex ? "[15f158]" : "[e5f3f2]") + i + ". "
                + GameClient.Instance.getRoleNameByRoleID(roles[i].mRoleID)
                + (mCurFormationInfo.mRoleInFormation.ContainsKey(roles[i].mRoleIndex) ? " (上阵)" : string.Empty) + "[-]\n";
        }
        mRoleLabel.text = text;
    }

    /// <summary>
    /// A placement went through; the formation itself is fetched again by GameClient.
    /// </summary>
    public void ChangePlaceOk()
    {
        mSelRoleIndex = -1;
        UpdateFormation();
    }

    string GetFormationName(int formationID)
    {
        if (FormationTable.Instance.mFormations.ContainsKey(formationID))
        {
            return FormationTable.Instance.mFormations[formationID].mName;
        }
        return formationID.ToString();
    }

    string GetRoleName(int roleIndex)
    {
        foreach (Role role in GameClient.Instance.MyPlayer.mRoles)
        {
            if (role.mRoleIndex == roleIndex)
            {
                return GameClient.Instance.getRoleNameByRoleID(role.mRoleID);
            }
        }
        return string.Empty;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string btn = obj.name;
        Formation formation = GameClient.Instance.MyPlayer.CurFormation;
        if (btn == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (formation == null || mCurFormationInfo == null)
        {
            return;
        }
        else if (btn.StartsWith("formation_"))
        {
            // "formation_N" selects entry N of the formation list.
            int index = int.Parse(btn.Substring("formation_".Length));
            if (index < formation.mFormations.Count)
            {
                FormationManager.Instance.m_CurSelFormationID = formation.mFormations[index].mFormationID;
                UpdateFormationData();
                UpdateFormation();
            }
        }
        else if (btn == "useBtn")
        {
            if (UIManager.Instance.mCanChangeFormation && mCurFormationInfo.mFormationID != formation.mCurFormationID)
            {
                UIManager.Instance.mCanChangeFormation = false;
                GameClient.Instance.setCurFormation(mCurFormationInfo.mFormationID);
            }
        }
        else if (btn == "upgradeBtn")
        {
            // The upgrade's reply redraws only the PC window; the formation asked for after it
            // redraws this one.
            GameClient.Instance.upgradeFormation(mCurFormationInfo.mFormationID);
            GameClient.Instance.getFormation();
        }
        else if (btn.StartsWith("role_"))
        {
            // "role_N" picks role N of the party for the next slot click.
            int index = int.Parse(btn.Substring("role_".Length));
            if (index < GameClient.Instance.MyPlayer.mRoles.Count)
            {
                mSelRoleIndex = GameClient.Instance.MyPlayer.mRoles[index].mRoleIndex;
                UpdateFormation();
            }
        }
        else if (btn.StartsWith("slot_"))
        {
            // "slot_N" puts the picked role on slot N; with no role picked, it picks the role
            // standing there so the next slot click moves it.
            int slot = int.Parse(btn.Substring("slot_".Length));
            if (slot >= FormationInfo.ROLE_IN_FORMATION_SIZE || mCurFormationInfo.mLocked[slot])
            {
                return;
            }
            if (mSelRoleIndex >= 0)
            {
                GameClient.Instance.placeRoleInFormation(mSelRoleIndex, mCurFormationInfo.mFormationID, slot);
            }
            else if (mCurFormationInfo.mRoles[slot] != -1)
            {
                mSelRoleIndex = mCurFormationInfo.mRoles[slot];
                UpdateFormation();
            }
        }
    }
}
