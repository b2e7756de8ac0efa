namespace ObneTra
{
    /// <summary>
    /// The create-role result codes under the names MobCreateUI uses (same values as
    /// GameConst.HandShakeCode).
    /// </summary>
    public enum ECreatRoleErrorMessage
    {
        RE_FAIL = 0,
        RE_CRT_COMPLETE = 1,
        RE_ROLE_NAME_EXIST = 2,
        RE_ACCOUNT_NAME_EXIST = 3,
    }
}
