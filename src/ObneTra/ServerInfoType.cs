namespace ObneTra
{
    /// <summary>
    /// Pushed as an int with the text request C2S_GetServerInfo and given back with the reply.
    /// </summary>
    public enum ServerInfoType
    {
        SIT_Unknown,
        SIT_Announcement,
        SIT_Activity,
        SIT_Vip,
    };
}
