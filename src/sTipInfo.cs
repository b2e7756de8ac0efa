/// <summary>
/// Life and morale of a fighter, shown in its tooltip.
/// </summary>
public struct sTipInfo
{
    public int mHp;
    public int mMp;
}
