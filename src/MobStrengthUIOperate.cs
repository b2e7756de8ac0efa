/*
 * Handles input for the strengthening window by routing clicks from child objects, by object name,
 * to strengthen requests, window switches, role paging or slot selection. Role paging by arrows
 * and by swipe both reset the selected slot to -1 and call UpdateSelectInfo. Update keeps the role
 * index in step with the swipe page every frame. Strengthen requests disable both buttons and the
 * manager's strengthen flag before reaching the game client.
 */
using UnityEngine;
using ObneTra;

public partial class MobStrengthUI : UiBase
{
    /// <summary>
    /// The selection highlight currently lit; UpdateUI and slot clicks switch off the previous one
    /// when they move it.
    /// </summary>
    UISprite mSelectSprite;
    public MobUIClickButton mUpgradeScript;
    //强化界面Y按钮
    public MobUIClickButton mUpgradeScriptEx;
    public UILabel mLabel_StrengthCostDescExDesc; //提示进阶强化到几星的标签

    #region 【响应函数】
    /// <summary>
    /// 响应UI界面子对象消息
    /// </summary>
    /// <param name="childObj"></param>
    private void OnGetChildrenMessage(GameObject childObj)
    {
        string childName = childObj.name;
        if (childName == "btn_qianghua")
        {
            // The plain button's script is cached on its first click so later code can disable and
            // re-enable it.
            if (mUpgradeScript == null)
            {
                mUpgradeScript = childObj.GetComponent<MobUIClickButton>();
            }

            DoStrengthItem();
        }
        //强化界面Y按钮 点击进阶强化按钮
        else if (childName == "btn_qianghuaex")
        {
            // VIP is checked again here, in addition to hiding the button in OpenWindow, so with
            // VIP level 0 this click sends nothing.
            if (GameClient.Instance.MyAccount.mVipLevel > 0)
            {
                DoStrengthItem(true);
            }
        }
        else if (childName == "destinyBtn")
        {
            // Navigation buttons close this window before opening the target one.
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobDestinyBagUI", true);
        }
        else if (childName == "trainBtn")
        {
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobPeiYangUI", true);
        }
        else if (childName == "roleBtn")
        {
            UIManager.Instance.CloseUi(this.name);
            UIManager.Instance.OpenUi("MobRoleUI", true);
        }
        else if (childName == "btn_close")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (childName == "arrow_left")
        {
            // The arrows move the role index first. The page step is +1 going left and -1 going
            // right because pages are negated role indices.
            if (m_CurRoleIndex > 0)
            {
                m_CurRoleIndex--;
                m_CurSelEquipIndex = -1;
                mTouch.SwitchToNextPage(1, true);
                UpdateSelectInfo();
            }
        }
        else if (childName == "arrow_right")
        {
            if (m_CurRoleIndex < GameClient.Instance.MyPlayer.mRoleNum - 1)
            {
                m_CurRoleIndex++;
                m_CurSelEquipIndex = -1;
                mTouch.SwitchToNextPage(-1, true);
                UpdateSelectInfo();
            }
        }
        else if (childName == "pic")
        {
            if (mUpgradeScript != null)
            {
                mUpgradeScript.clickEnabled = true;
            }

            // The highlight is the sibling of pic named sel.
            UISprite tSelUI = childObj.transform.parent.transform.FindChild("sel").GetComponent<UISprite>();
            if (mSelectSprite != null && mSelectSprite != tSelUI)
            {
                mSelectSprite.enabled = false;
            }
            mSelectSprite = tSelUI;
            tSelUI.enabled = true;
            
            // TableID has the form type_ID, set in UpdateUI and UpdateSelectInfo, and its type
            // part becomes the selected index; for example, "2_305" selects 2. int.Parse throws if
            // that part is not a number.
            string sID = childObj.GetComponent<DungeonIcon>().TableID;
            if (sID != null)
            {
                string[] IdList = sID.Split('_');
                if (IdList.Length < 2)
                {
                    return;
                }
                m_CurSelEquipIndex = int.Parse(IdList[0]);
                UpdateSelectInfo();
            }
        }
    }
    
    public void OnCritical()
    {
        
        // Plays the Shake clip when an Animation component is present; otherwise nothing happens.
        Animation tAnim = ui.gameObject.GetComponent<Animation>();
        if ( tAnim != null)
        {
            tAnim.Play("Shake");
        }
        
    }
    #endregion

    #region 【辅助函数】
    private void DoStrengthItem()
    {
        DoStrengthItem(false);
    }

    /// <summary>
    /// Sends the request for the first equipment whose mPosition equals the selected index,
    /// switching off both buttons and mCanStrengthItem first. When no piece matches, nothing is
    /// sent or disabled.
    /// </summary>
    private void DoStrengthItem(bool strengthenEx)
    {
        if (m_CurRoleIndex < 0 || m_CurRoleIndex >= GameClient.Instance.MyPlayer.mRoleNum)
        {
            return;
        }

        for (int i = 0, iEnd = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mEquipmentNum; i < iEnd; i++)
        {
            RoleEquipment tEquipment = GameClient.Instance.MyPlayer.mRoles[m_CurRoleIndex].mEquipments[i];
            if (m_CurSelEquipIndex == tEquipment.mPosition)
            {
                if (mUpgradeScript != null)
                {
                    mUpgradeScript.clickEnabled = false;
                }

                //强化界面Y按钮
                if (mUpgradeScriptEx != null)
                {
                    mUpgradeScriptEx.clickEnabled = false;
                }

                UIManager.Instance.mCanStrengthItem = false;
                GameClient.Instance.strengthenItem(tEquipment.mItemIndex, false, strengthenEx);
                break;
            }
        }
    }

    public void Update()
    {
        // Mathf.Abs turns the negated page back into a role index. A change caused by swiping
        // resets the selection and refreshes the panel.
        int tCurPage = Mathf.Abs(mTouch.CurPage);
        if (m_CurRoleIndex != tCurPage)
        {
            Global.DebugLog("nTouchCurPage ----------->" + tCurPage);
            m_CurRoleIndex = tCurPage;
            m_CurSelEquipIndex = -1;
            UpdateSelectInfo();
        }
    }

    #endregion
}
