namespace ObneTra
{
    /// <summary>
    /// An item a role wears; mPosition is its EquipmentPosition slot.
    /// </summary>
    public class RoleEquipment : Item
    {
        /// <summary>
        /// Layout: as Item.
        /// </summary>
        public RoleEquipment(byte[] data, ref int offset)
            : base(data, ref offset)
        {
        }
    }
}
