namespace ObneTra
{
    /// <summary>
    /// Where a skill's defender-side effect plays (EffectInfo.m_eDEffectPos).
    /// </summary>
    public enum eDEffectPos
    {
    }
}
