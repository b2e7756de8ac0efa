namespace ObneTra
{
    /// <summary>
    /// What gold money is spent on; sent as an int16 with C2S_UseGoldMoney and
    /// C2S_GetUseGoldMoneyInfo.
    /// </summary>
    public enum UseGoldMoneyTarget
    {
        UGMT_Unknown,
        UGMT_BuyVitality,
        UGMT_BuyMoney,
        UGMT_BuyPractice,
        UGMT_BuyBagNum,
        UGMT_UpgradeDestinyStep,
        UGMT_ResetHeroDungeon,
        UGMT_ClearArenaColddown,
        UGMT_BuyArenaPoint,
    };
}
