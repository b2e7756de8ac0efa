namespace ObneTra
{
    /// <summary>
    /// Item type numbers as the tips window names them; they coincide with ItemType: weapon to
    /// medal are the six equipment slots (0..5), money is read from the consumable table (the
    /// gift tips take the colour of its entry 1), plate is the gift type sold for gold, stone is 14.
    /// </summary>
    public enum EntityType
    {
        ENTITY_WEAPON = 0,
        ENTITY_MEDAL = 5,
        ENTITY_MONEY = 6,
        ENTITY_PLATE = 13,
        ENTITY_STONE = 14,
    }
}
