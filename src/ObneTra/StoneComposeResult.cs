/*
 * Compose result codes: SCR_Unknown is 0, SCR_Ok 1, following declaration order.
 */
namespace ObneTra
{
    public enum StoneComposeResult
    {
        SCR_Unknown,
        SCR_Ok,
        SCR_NotEnoughMoney,
        SCR_HasMaxLevelStone,
    };
}
