namespace ObneTra
{
    /// <summary>
    /// Item type numbers as the tips window names them; they coincide with ItemType: weapon to
    /// medal are the six equipment slots (0..5), plate is the gift type sold for gold, stone is 14.
    /// Money is no item type the bag holds: it takes the number after the last one (IT_Count).
    /// </summary>
    public enum EntityType
    {
        ENTITY_WEAPON = 0,
        ENTITY_MEDAL = 5,
        ENTITY_MONEY = 15,
        ENTITY_PLATE = 13,
        ENTITY_STONE = 14,
    }
}
