namespace ObneTra
{
    /// <summary>
    /// The property a C2S_Train request raises, sent as one byte.
    /// </summary>
    public enum TrainPropertyType
    {
        TPT_Unknown = -1,
        TPT_Command,
        TPT_Blood,
        TPT_Wise,
    };
}
