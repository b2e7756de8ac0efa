using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The download queue. Jobs are fetched one at a time in queue order with WWW, so a job queued
    /// after the settings tables is finished after them. Each loaded bundle is kept under its URL
    /// until UnloadRes, and a job for a kept URL is answered from it without a new download. The
    /// queue moves on in Update, which NoDestory calls every frame.
    /// </summary>
    public class DownloadManager
    {
        private static DownloadManager m_self = null;
        public static DownloadManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new DownloadManager();
                }
                return m_self;
            }
        }

        /// <summary>
        /// Set while the game tears down for a reconnect; the queue then does nothing.
        /// </summary>
        public bool IsStop = false;

        public bool m_bLoadingGameResOK = false;

        private List<KeyValuePair<sDownloadInfo, int>> m_lstDown = new List<KeyValuePair<sDownloadInfo, int>>();
        private Dictionary<string, AssetBundle> m_dicBundle = new Dictionary<string, AssetBundle>();
        private List<AssetBundle> m_lstOther = new List<AssetBundle>();

        private bool m_bStart = false;
        private WWW m_curWWW = null;
        private KeyValuePair<sDownloadInfo, int> m_curJob;

        // Sizes of the jobs queued since the queue was last empty, and of those finished; their
        // ratio is the progress handed to each callback.
        private int m_nTotalSize = 0;
        private int m_nDoneSize = 0;

        /// <summary>
        /// Queues a job; bFront puts it before the waiting ones. nSize weighs it in the progress.
        /// </summary>
        public void AddDownObjToLst(sDownloadInfo info, bool bFront, int nSize)
        {
            KeyValuePair<sDownloadInfo, int> job = new KeyValuePair<sDownloadInfo, int>(info, nSize);
            if (bFront)
            {
                m_lstDown.Insert(0, job);
            }
            else
            {
                m_lstDown.Add(job);
            }
            m_nTotalSize += nSize;
        }

        public void StartDownload()
        {
            m_bStart = true;
        }

        /// <summary>
        /// Keeps a bundle that was loaded outside the queue.
        /// </summary>
        public void AddOtherLst(AssetBundle bundle)
        {
            m_lstOther.Add(bundle);
        }

        /// <summary>
        /// Unloads the kept bundle whose URL ends with szPath (a path under the resource root);
        /// objects already made from it stay.
        /// </summary>
        public void UnloadRes(string szPath)
        {
            foreach (string url in new List<string>(m_dicBundle.Keys))
            {
                if (url.EndsWith(szPath))
                {
                    m_dicBundle[url].Unload(false);
                    m_dicBundle.Remove(url);
                }
            }
        }

        public void Update()
        {
            if (IsStop)
            {
                return;
            }

            if (m_curWWW != null)
            {
                if (!m_curWWW.isDone)
                {
                    return;
                }

                AssetBundle bundle = null;
                if (m_curWWW.error == null)
                {
                    bundle = m_curWWW.assetBundle;
                    m_dicBundle[m_curJob.Key.path] = bundle;
                }
                else
                {
                    Global.DebugLogError("Download failed: " + m_curJob.Key.path + " " + m_curWWW.error);
                }
                m_curWWW = null;
                Finish(m_curJob, bundle);
            }

            while (m_bStart && m_curWWW == null && m_lstDown.Count > 0)
            {
                m_curJob = m_lstDown[0];
                m_lstDown.RemoveAt(0);
                if (m_dicBundle.ContainsKey(m_curJob.Key.path))
                {
                    Finish(m_curJob, m_dicBundle[m_curJob.Key.path]);
                }
                else
                {
                    m_curWWW = new WWW(m_curJob.Key.path);
                }
            }

            if (m_curWWW == null && m_lstDown.Count == 0)
            {
                m_bStart = false;
                m_nTotalSize = 0;
                m_nDoneSize = 0;
            }
        }

        /// <summary>
        /// Calls the job back with its asset: the bundle for a text asset, the bundle's main asset
        /// for a game object, null when the download failed.
        /// </summary>
        private void Finish(KeyValuePair<sDownloadInfo, int> job, AssetBundle bundle)
        {
            m_nDoneSize += job.Value;
            byte byProgress = (byte)(m_nTotalSize > 0 ? m_nDoneSize * 100 / m_nTotalSize : 100);

            Object asset = null;
            if (bundle != null)
            {
                asset = job.Key.type == eDownloadResType.T_TextAsset ? (Object)bundle : bundle.mainAsset;
            }
            if (job.Key.callback != null)
            {
                job.Key.callback(job.Key.name, asset, job.Key.type, byProgress);
            }
        }
    }
}
