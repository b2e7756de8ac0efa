namespace ObneTra
{
    /// <summary>
    /// Job kinds as keys of LoadData.m_sShipTypeName; callers index that table with (int)RoleJob,
    /// so the values run 0..5 in the order of RoleJob.
    /// </summary>
    public enum eRoleLimit
    {
        TR_Unknow,
        TR_Defense,
        TR_Gold,
        TR_Rainy,
        TR_Fire,
        TR_Soil
    }
}
