namespace ObneTra
{
    /// <summary>
    /// Equipment slot compared with RoleEquipment.mPosition; the cloth is slot 1, the one
    /// getRoleClothLevel reads for the model look.
    /// </summary>
    public enum EquipType
    {
        E_Cloth = 1,
    }
}
