namespace ObneTra
{
    /// <summary>
    /// What a download job hands to its callback: T_GameObject gets the bundle's main asset,
    /// T_TextAsset gets the asset bundle itself, from which the caller loads the text by name.
    /// </summary>
    public enum eDownloadResType
    {
        T_GameObject,
        T_TextAsset
    }
}
