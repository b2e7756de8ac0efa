/*
 * Sort-bag result codes: SBR_Unknown is 0, SBR_Ok 1, SBR_StillColddown 2.
 */
namespace ObneTra
{
    public enum SortBagResult
    {
        SBR_Unknown,
        SBR_Ok,
        SBR_StillColddown,
    };
}
