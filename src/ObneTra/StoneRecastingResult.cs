/*
 * Recast result codes follow declaration order, from SRR_Unknown 0 to SRR_CanNotEquip 6.
 */
namespace ObneTra
{
    public enum StoneRecastingResult
    {
        SRR_Unknown,
        SRR_Ok,
        SRR_NotOwner,
        SRR_NotEnoughMoney,
        SRR_NotEnoughGoldMoney,
        SRR_VipLimitation,
        SRR_CanNotEquip,
    };
}
