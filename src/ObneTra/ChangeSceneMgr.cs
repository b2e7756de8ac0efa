using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The loading screen (window "ChangeScene"): its texture and tips label, which the window
    /// hands over when it wakes, and the tips of the "loadingtips" table.
    /// </summary>
    public class ChangeSceneMgr
    {
        private static ChangeSceneMgr m_self = null;
        public static ChangeSceneMgr Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ChangeSceneMgr();
                }
                return m_self;
            }
        }

        public const string WINDOW_NAME = "ChangeScene";

        public UITexture m_loadingtex;
        public UILabel m_loadingtips;

        private List<string> mTips = new List<string>();

        /// <summary>
        /// Rows of the "loadingtips" table: the tip is the last cell of a row.
        /// </summary>
        public bool loadLoadingTipsTable(string szText)
        {
            string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string[] blocks = lines[i].Split('\t');
                string tip = blocks[blocks.Length - 1];
                if (tip != string.Empty)
                {
                    mTips.Add(tip);
                }
            }
            return true;
        }

        /// <summary>
        /// Empty until the table has arrived.
        /// </summary>
        public string GetRandomTips()
        {
            if (mTips.Count == 0)
            {
                return string.Empty;
            }
            return mTips[Random.Range(0, mTips.Count)];
        }

        /// <summary>
        /// Shows the loading screen until the next map has loaded (SceneManager closes it). A
        /// non-empty text replaces the random tip.
        /// </summary>
        public void StartNewScene(string text)
        {
            UIManager.Instance.OpenUi(WINDOW_NAME, true);
            if (text != string.Empty && m_loadingtips != null)
            {
                m_loadingtips.text = text;
            }
        }
    }
}
