using ObneTra;
using UnityEngine;

/// <summary>
/// NPC menu: the name, talk and menu items held in NpcMenuInfo. A chosen item goes to the
/// menu callback a dungeon prop set, or else to the server through GameClient.clickMenu.
/// </summary>
public class MobNpcMenuUI : UiBase
{
    public UILabel mNameLabel;
    public UILabel mTalkLabel;
    public UILabel mMenuLabel;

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
        NpcMenuInfo info = NpcMenuInfo.Instance;
        mNameLabel.text = info.m_szName;
        mTalkLabel.text = info.m_szTalk;
        string text = string.Empty;
        if (info.m_MenuList != null)
        {
            for (int i = 0; i < info.m_MenuList.Count; i++)
            {
                text += i + ". [ffdd8b]" + info.m_MenuList[i] + "[-]\n";
            }
        }
        mMenuLabel.text = text;
    }

    public override void CloseWindow()
    {
        // A prop's callback belongs to the menu it opened, so an NPC menu opened later talks to
        // the server again.
        NpcMenuInfo.m_Callback = null;
        base.CloseWindow();
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        if (obj.name == "closeBtn")
        {
            UIManager.Instance.CloseUi(this.name);
        }
        else if (obj.name.StartsWith("menu_"))
        {
            // "menu_N" chooses item N of the menu list.
            int index = int.Parse(obj.name.Substring("menu_".Length));
            NpcMenuInfo.MenuCallback callback = NpcMenuInfo.m_Callback;
            UIManager.Instance.CloseUi(this.name);
            if (callback != null)
            {
                callback(index);
            }
            else
            {
                GameClient.Instance.clickMenu(index);
            }
        }
    }
}
