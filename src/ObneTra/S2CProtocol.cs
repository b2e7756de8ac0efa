namespace ObneTra
{
    /// <summary>
    /// Codes of the messages the server sends unasked (a reply carries its request's C2SProtocol
    /// code instead). They follow C2S_Count, so both share byte 0 of a message; only append.
    /// </summary>
    public enum S2CProtocol
    {
        S2C_Ping = (int)C2SProtocol.C2S_Count + 1,  // 119
        S2C_AccountInfo,                            // 120
        S2C_Chat,                                   // 121
        S2C_OpenMenu,                               // 122
        S2C_TaskNotify,                             // 123
        S2C_NotifyTaskCanAccept,                    // 124
        S2C_NotifyTaskCanAcceptButLevel,            // 125
        S2C_NotifyTaskAccepted,                     // 126
        S2C_NotifyTaskCancel,                       // 127
        S2C_NotifyTaskCompleted,                    // 128
        S2C_NotifyTaskOver,                         // 129
        S2C_PlayerMoveIn,                           // 130
        S2C_PlayerMoveOut,                          // 131
        S2C_PlayerMoveTo,                           // 132
        S2C_NotifyModified,                         // 133
        S2C_DungeonAction,                          // 134
        S2C_IAPCanMakePayments,                     // 135
        S2C_BossFight,                              // 136
        S2C_NotifyAddItem,                          // 137
        S2C_FamilyNotice,                           // 138
        S2C_SkyTempleFight,                         // 139
        S2C_ShowFightResult,                        // 140
    }
}
