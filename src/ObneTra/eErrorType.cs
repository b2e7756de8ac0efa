namespace ObneTra
{
    /// <summary>
    /// Kinds of start-up download errors reported through ErrorMgr.
    /// </summary>
    public enum eErrorType
    {
        e_sd_save,
        e_local_save,
        e_getip,
        e_save_path,
        e_ip_return,
        e_down_www,
        e_edt_www,
        e_wait
    }
}
