/// <summary>
/// Internal login-flow states numbered 0 to 3; a default value is LS_Unknown.
/// </summary>
internal enum LoginStatus
{
    LS_Unknown,
    LS_NewGame,
    LS_ContinueGame,
    LS_SwitchAccount,
}
