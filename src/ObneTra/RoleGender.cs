namespace ObneTra
{
    /// <summary>
    /// Gender byte sent with a new role; 0 is male, as the create-role windows default to.
    /// </summary>
    public enum RoleGender
    {
        RG_MALE = 0,
    }
}
