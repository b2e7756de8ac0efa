namespace ObneTra
{
    /// <summary>
    /// One download job: the full URL, the asset name, what the callback gets, and the callback.
    /// </summary>
    public class sDownloadInfo
    {
        public string path;
        public string name;
        public eDownloadResType type;
        public ProcessBarCallBack callback;
    }
}
