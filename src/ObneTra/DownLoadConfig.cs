namespace ObneTra
{
    /// <summary>
    /// Download presets: the start-up resources and single resources fetched on demand.
    /// </summary>
    public static class DownLoadConfig
    {
        /// <summary>
        /// Progress weight of one job.
        /// </summary>
        public const int Default_Size = 1;

        /// <summary>
        /// Queues the settings tables and atlases LoadData lists, then the tech icon atlas, and
        /// starts the queue; jobs queued later (the login map) finish after them.
        /// </summary>
        public static void LoadInitRes()
        {
            foreach (sDownloadInfo info in LoadData.Instance.LoadDataFromServer())
            {
                DownloadManager.Instance.AddDownObjToLst(info, false, Default_Size);
            }
            DownloadManager.Instance.StartDownload();
            LoadData.Instance.LoadSingleDataFromServer("atlas/techiconatlas.unity3D", "techiconatlas", eDownloadResType.T_GameObject);
        }

        public static void LoadDelayedRes(sDownloadInfo info)
        {
            DownloadManager.Instance.AddDownObjToLst(info, false, Default_Size);
            DownloadManager.Instance.StartDownload();
        }
    }
}
