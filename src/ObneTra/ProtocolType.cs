namespace ObneTra
{
    /// <summary>
    /// The code of a text-protocol message: C2SProtocol.C2S_TextProtocol.
    /// </summary>
    public enum ProtocolType
    {
        T_TEXTPROTOCOL = (int)C2SProtocol.C2S_TextProtocol,
    };
}
