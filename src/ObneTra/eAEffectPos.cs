namespace ObneTra
{
    /// <summary>
    /// Where a skill's attacker-side effect plays (EffectInfo.m_eAEffectPos).
    /// </summary>
    public enum eAEffectPos
    {
    }
}
