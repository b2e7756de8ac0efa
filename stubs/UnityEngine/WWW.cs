// Stand-in for the Unity engine (headless): WWW, a real GET (http:// through HttpClient, file:// from disk).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private static HttpClient s_http = new HttpClient();
        private string m_url;
        private Task m_task;
        private byte[] m_bytes;
        private string m_error;
        private AssetBundle m_bundle;

        public WWW(string url)
        {
            m_url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                m_task = Fetch(url);
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                ReadFile(url);
            else
                m_error = "unsupported URL: " + url;
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage r = await s_http.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!r.IsSuccessStatusCode)
                        m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    m_bytes = body;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        private void ReadFile(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring(7));
            int q = path.IndexOf('?');
            if (q >= 0)
                path = path.Substring(0, q);
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_error = "Couldn't open file " + path + ": " + e.Message;
            }
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get { return m_task == null || m_task.IsCompleted; }
        }

        public float progress
        {
            // Jumps from 0 to 1 only when the request ends, where Unity's progress rises during
            // the download.
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get
            {
                Wait();
                return m_error;
            }
        }

        public byte[] bytes
        {
            get
            {
                Wait();
                return m_bytes ?? new byte[0];
            }
        }

        public string text
        {
            get { return TextAsset.Decode(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                Wait();
                if (m_error != null)
                    return null;
                if ((object)m_bundle == null)
                {
                    string file = m_url;
                    int q = file.IndexOf('?');
                    if (q >= 0)
                        file = file.Substring(0, q);
                    m_bundle = new AssetBundle(Path.GetFileNameWithoutExtension(file), m_bytes);
                }
                return m_bundle;
            }
        }

        private void Wait()
        {
            if (m_task != null)
                m_task.Wait();
        }

        /// <summary>
        /// Does nothing here, so a running request still finishes, whereas Unity's Dispose aborts
        /// the download.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
