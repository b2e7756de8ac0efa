namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_UpgradeSkill, sent as one byte; same order as PassiveSkillUpgradeResult.
    /// </summary>
    public enum SkillUpgradeResult
    {
        SUR_Failed,
        SUR_Ok,
        SUR_NotEnoughSophisticate,
        SUR_NotOwner,
        SUR_LevelLimitation,
        SUR_Cannot,
    };
}
