/*
 * Gives the names their senders use to a set of C2SProtocol request codes. Each member's value is
 * cast from its C2SProtocol code, so converting between the two enums keeps the same number.
 */
namespace ObneTra
{
    /// <summary>
    /// Request codes of the friend, destiny, manor and bag-sorting messages: the codes of
    /// C2SProtocol under the
    /// names their senders use.
    /// </summary>
    public enum GameProtocol
    {
        /// <summary>
        /// Members are listed alphabetically, so their order says nothing about their values.
        /// Adding a request means casting the matching C2SProtocol code.
        /// </summary>
        CL_ADD_FRIEND = (int)C2SProtocol.C2S_AddFriend,
        CL_COMPOSE_DESTINY = (int)C2SProtocol.C2S_ComposeDestiny,
        CL_DESTROY_DESTINY = (int)C2SProtocol.C2S_DestroyDestiny,
        CL_GET_COMPOSE_INFO = (int)C2SProtocol.C2S_GetComposeInfo,
        CL_GET_FRIEND = (int)C2SProtocol.C2S_GetFriendList,
        CL_GET_MANOR_INFO = (int)C2SProtocol.C2S_GetManorInfo,
        CL_GET_ROLE_DESTINY_DETAIL = (int)C2SProtocol.C2S_GetRoleDestinyDetail,
        CL_GET_UPGRADE_DESTINY_INFO = (int)C2SProtocol.C2S_GetUpgradeDestinyInfo,
        CL_MANOR_TRADE = (int)C2SProtocol.C2S_ManorTrade,
        CL_PICKUP_DESTINY = (int)C2SProtocol.C2S_PickupDestiny,
        CL_PICKUP_MANOR_PRODUCTIVITY = (int)C2SProtocol.C2S_PickupManorProductivity,
        CL_REMOVE_FRIEND = (int)C2SProtocol.C2S_RemoveFriend,
        CL_SORT_BAG = (int)C2SProtocol.C2S_SortBag,
        CL_UNEQUIP_DESTINY = (int)C2SProtocol.C2S_UnequipDestiny,
        CL_UPGRADE_DESTINY = (int)C2SProtocol.C2S_UpgradeDestiny,
        CL_UPGRADE_MANOR = (int)C2SProtocol.C2S_UpgradeManor,
        CL_UPGRADE_MANOR_TRADING = (int)C2SProtocol.C2S_UpgradeManorTrading,
        /// <summary>
        /// PING is the only member outside the friend, destiny, manor and bag-sorting requests.
        /// </summary>
        PING = (int)C2SProtocol.C2S_Ping,
    };
}
