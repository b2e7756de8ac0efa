/*
 * Outcomes of spending gold money, numbered from zero.
 */
namespace ObneTra
{
    public enum UseGoldMoneyResult
    {
        /// <summary>
        /// Zero, the default value of an unset field.
        /// </summary>
        UGMR_Unknown,
        UGMR_Ok,
        UGMR_Critical,
        UGMR_NotEnoughGoldMoney,
        UGMR_UsedOver,
        UGMR_Invalid,
    };
}
