/*
 * Gives the family and stone requests a second set of names whose numeric values are taken from
 * C2SProtocol. A member cast to int is therefore the same request code as its C2SProtocol
 * counterpart. No member has a value of its own, so reordering them changes nothing. Changing a
 * C2SProtocol code changes the matching member along with it.
 */
namespace ObneTra
{
    /// <summary>
    /// Request codes of the family and stone messages: the codes of C2SProtocol under the names
    /// their
    /// senders use.
    /// </summary>
    public enum ClientMessageType
    {
        /// <summary>
        /// Each value is copied from C2SProtocol, so casting a member to C2SProtocol and back keeps
        /// the number. Two members would share a value only if their C2SProtocol codes were equal.
        /// </summary>
        ApplyJoinFamily = (int)C2SProtocol.C2S_ApplyJoinFamily,
        ApprovalFamilyApplication = (int)C2SProtocol.C2S_ApprovalFamilyApplication,
        ChangeFamilyMaster = (int)C2SProtocol.C2S_ChangeFamilyMaster,
        ComposeStone = (int)C2SProtocol.C2S_ComposeStone,
        CreateFamily = (int)C2SProtocol.C2S_CreateFamily,
        DismissFamilyMember = (int)C2SProtocol.C2S_DismissFamilyMember,
        DonateFamily = (int)C2SProtocol.C2S_DonateFamily,
        EquipStone = (int)C2SProtocol.C2S_EquipStone,
        GetEquipStoneInfo = (int)C2SProtocol.C2S_GetEquipStoneInfo,
        GetFamilyActivityList = (int)C2SProtocol.C2S_GetFamilyActivityList,
        GetFamilyApplicationList = (int)C2SProtocol.C2S_GetFamilyApplicationList,
        GetFamilyConstructInfo = (int)C2SProtocol.C2S_GetFamilyConstructInfo,
        GetFamilyMemberList = (int)C2SProtocol.C2S_GetFamilyMemberList,
        GetFamilyMoney = (int)C2SProtocol.C2S_GetFamilyMoney,
        GetFamilyWarInfo = (int)C2SProtocol.C2S_GetFamilyWarInfo,
        GetStoneBagData = (int)C2SProtocol.C2S_GetStoneBagData,
        GetStoneComposeInfo = (int)C2SProtocol.C2S_GetStoneComposeInfo,
        GetStoneRecastingInfo = (int)C2SProtocol.C2S_GetStoneRecastingInfo,
        InviteJoinFamily = (int)C2SProtocol.C2S_InviteJoinFamily,
        ModifyFamilyAnnouncement = (int)C2SProtocol.C2S_ModifyFamilyAnnouncement,
        QuitFamily = (int)C2SProtocol.C2S_QuitFamily,
        RecastingStone = (int)C2SProtocol.C2S_RecastingStone,
        ReplyInviteJoinFamily = (int)C2SProtocol.C2S_ReplyInviteJoinFamily,
        UnequipStone = (int)C2SProtocol.C2S_UnequipStone,
    };
}
