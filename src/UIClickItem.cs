using UnityEngine;

/// <summary>
/// One slot ("item&lt;n&gt;") of the PC bag or store: which bag it belongs to (0 bag, 1 store), its
/// slot number and the item in it.
/// </summary>
public class UIClickItem : MonoBehaviour
{
    public int m_nSpaceId = -1;
    public int m_nItemID = -1;
    public int m_nItemIndex = -1;
    public int m_nItemType = -1;

    private int m_nBagId;
    // 1 holds an item, 0 open but empty, -1 locked.
    private int m_nItemState;

    public void SetBagId(int bagId)
    {
        m_nBagId = bagId;
    }

    public void SetItemState(int state)
    {
        m_nItemState = state;
    }
}
