using System.Collections.Generic;
using ObneTra;

/// <summary>
/// Shop state kept for the shop windows: the open shop, the buy-back list and the tab to show.
/// </summary>
public class UIShopManager
{
    public Shop mShopInfo;
    public List<RepurchaseItem> items;
    /// <summary>
    /// The buy-back list changed since the window last showed it.
    /// </summary>
    public bool mNeedUpdateRepurchase;
    /// <summary>
    /// Name of the tab button to select ("repoBtn" after a sale).
    /// </summary>
    public string mCurSelLabelName = string.Empty;

    private static UIShopManager m_self = null;

    public static UIShopManager Instance
    {
        get
        {
            if (m_self == null)
            {
                m_self = new UIShopManager();
            }
            return m_self;
        }
    }
}
