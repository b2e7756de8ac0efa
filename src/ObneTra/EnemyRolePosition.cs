namespace ObneTra
{
    /// <summary>
    /// Formation slots of an enemy group; ERP_Limit is the number of slots in TEnemy.mRoles.
    /// </summary>
    public enum EnemyRolePosition
    {
        ERP_Limit = 9,
    }
}
