namespace ObneTra
{
    /// <summary>
    /// Boot steps run by InitGame.FixedUpdate, held in Global.InitState.
    /// </summary>
    public enum eInitState
    {
        None,
        Init_Net,
        Init_HttpLogin,
        Init_GameLogin,
        Init_Over,
    }
}
