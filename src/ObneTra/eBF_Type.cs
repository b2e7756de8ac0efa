namespace ObneTra
{
    /// <summary>
    /// Boss fight of the daily event or of a guild.
    /// </summary>
    public enum eBF_Type
    {
        bf_boss,
        bf_family,
    }
}
