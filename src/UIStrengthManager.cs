using ObneTra;

/// <summary>
/// Strengthen state kept for the PC strengthen window: the item info, the cooldown and the role
/// whose equipment is shown (an index into the player's roles).
/// </summary>
public class UIStrengthManager
{
    public StrengthenItemInfo mItemInfo;
    public int mCDTime;
    public int mSelectTipNum = 0;

    private static UIStrengthManager m_self = null;

    public static UIStrengthManager Instance
    {
        get
        {
            if (m_self == null)
            {
                m_self = new UIStrengthManager();
            }
            return m_self;
        }
    }
}
