namespace ObneTra
{
    /// <summary>
    /// "type" code of a chat message sent by the server.
    /// </summary>
    public enum ChatType
    {
        NORMAL,
        SYSTEM,
        MSG,
        HORSELAMP,
        PRIVATE,
        PRIVATESELF,
    }
}
