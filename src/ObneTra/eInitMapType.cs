namespace ObneTra
{
    /// <summary>
    /// What a loaded map is for; it decides the window SceneManager opens on it.
    /// </summary>
    public enum eInitMapType
    {
        City,
        CreatRole,
    }
}
