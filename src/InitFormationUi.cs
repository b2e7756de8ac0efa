/*
 * Draws the formation picked in FormationManager as text. OpenWindow copies its id,
 * UpdateFormationData finds that id in the player's current formation, and UpdateFormation and
 * ShowOrders then write the slot grid and attack order from what was found, so the lookup must run
 * before either draw call.
 */
using ObneTra;
using UnityEngine;

/// <summary>
/// Older formation window "FormationUI": the nine slots and the attack order of the formation
/// mCurSelFormationId, redrawn after a formation upgrade.
/// </summary>
public class InitFormationUi : UiBase
{
    public UILabel mFormationLabel;
    public UILabel mOrderLabel;

    public int mCurSelFormationId = -1;

    private FormationInfo mCurFormationInfo = null;

    public override void OpenWindow()
    {
        base.OpenWindow();
        mCurSelFormationId = FormationManager.Instance.m_CurSelFormationID;
        UpdateFormationData();
        UpdateFormation();
        ShowOrders();
    }

    public void UpdateFormationData()
    {
        // Reset first: an id that is not in the list, or no current formation, leaves nothing
        // found, and both draw methods then return without touching their labels.
        mCurFormationInfo = null;
        Formation formation = GameClient.Instance.MyPlayer.CurFormation;
        if (formation == null)
        {
            return;
        }
        foreach (FormationInfo info in formation.mFormations)
        {
            // There is no break, so if two entries share the id, the last one wins.
            if (info.mFormationID == mCurSelFormationId)
            {
                mCurFormationInfo = info;
            }
        }
    }

    public void UpdateFormation()
    {
        if (mCurFormationInfo == null)
        {
            return;
        }
        string text = string.Empty;
        if (FormationTable.Instance.mFormations.ContainsKey(mCurFormationInfo.mFormationID))
        {
            text = FormationTable.Instance.mFormations[mCurFormationInfo.mFormationID].mName;
        }
        text += " Lv" + mCurFormationInfo.mFormationLevel + "\n";
        for (int i = 0; i < FormationInfo.ROLE_IN_FORMATION_SIZE; i++)
        {
            // Locked is checked before the role, so a locked slot shows x even if it holds a role;
            // -1 marks an empty slot.
            text += mCurFormationInfo.mLocked[i] ? "x " : (mCurFormationInfo.mRoles[i] != -1 ? "o " : "- ");
            // Slots 2, 5 and 8 end a row, giving rows of three.
            if (i % 3 == 2)
            {
                text += "\n";
            }
        }
        mFormationLabel.text = text;
    }

    public void ShowOrders()
    {
        if (mCurFormationInfo == null)
        {
            return;
        }
        string text = string.Empty;
        for (int i = 0; i < FormationInfo.ROLE_IN_FORMATION_SIZE; i++)
        {
            if (mCurFormationInfo.mRoles[i] != -1)
            {
                // Only occupied slots are listed, as slot:order; a role in slot 4 with order 2
                // gives "4:2 ".
                text += i + ":" + mCurFormationInfo.mOrder[i] + " ";
            }
        }
        mOrderLabel.text = text;
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(gameObject.name);
        }
    }
}
