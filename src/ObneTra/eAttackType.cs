namespace ObneTra
{
    /// <summary>
    /// Kind of attack of a skill effect (EffectInfo.eAttackType).
    /// </summary>
    public enum eAttackType
    {
    }
}
