namespace ObneTra
{
    /// <summary>
    /// Sent as one byte with C2S_RecastingStone.
    /// </summary>
    public enum StoneRecastingOption
    {
        SRO_Normal,
        SRO_LockElement,
        SRO_LockMagicAttribute,
    };
}
