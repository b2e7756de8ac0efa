using System.Collections.Generic;

namespace ObneTra
{
    /// <summary>
    /// Notes, marquee lines and dialogs. A message box is the window "MobMessageboxUI" and the text
    /// input dialog is "MobTongUIAlterAnnounce"; both read the shown info from mInfo. Also holds the
    /// fight-result state that the dungeon-over screen reads.
    /// </summary>
    public class MessageBoxManager
    {
        public const string MESSAGEBOX_NAME = "MobMessageboxUI";
        public const string INPUTBOX_NAME = "MobTongUIAlterAnnounce";
        // How many notes and marquee lines are kept for display.
        private const int MAX_NOTES = 10;

        public sMessageBoxInfo mInfo;

        /// <summary>
        /// The latest short notes (MessageLabel), oldest first.
        /// </summary>
        public List<string> mNotes = new List<string>();
        /// <summary>
        /// The latest marquee lines (ShowHorseLamp), oldest first.
        /// </summary>
        public List<string> mHorseLamps = new List<string>();

        /// <summary>
        /// The last dungeon fight, set by the dungeon when a fight ends; InitMobDungeonOver shows it.
        /// </summary>
        public DungeonFightResult mDungeonFightResult;
        public bool mIsArenaFightState;
        public bool mIsSkyTempleFightState;
        public bool mIsLastFight;
        public bool mShowFightResult;
        public bool mShowedFightResult;

        private static MessageBoxManager m_self = null;

        public static MessageBoxManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new MessageBoxManager();
                }
                return m_self;
            }
        }

        /// <summary>
        /// A short note shown on screen for a moment.
        /// </summary>
        public void MessageLabel(string text)
        {
            Global.DebugLog("MessageLabel: " + text);
            AddLine(mNotes, text);
        }

        /// <summary>
        /// A marquee line across the top of the screen. The server's marquee channels differ only
        /// in the flag (channel 4 sends true, channel 6 false); the line shows the same either way.
        /// </summary>
        public void ShowHorseLamp(string text, bool bFlag = true)
        {
            Global.DebugLog("HorseLamp: " + text);
            AddLine(mHorseLamps, text);
        }

        /// <summary>
        /// Shows the box; a box already shown is replaced, so its callback is not called.
        /// </summary>
        public void MessageBox(sMessageBoxInfo info)
        {
            mInfo = info;
            UIManager.Instance.OpenUi(MESSAGEBOX_NAME, true);
        }

        /// <summary>
        /// Shows the text-input dialog; it writes the typed text into mInfo.text and calls the
        /// callback itself.
        /// </summary>
        public void MessageBoxInput(sMessageBoxInfo info)
        {
            mInfo = info;
            UIManager.Instance.OpenUi(INPUTBOX_NAME, true);
        }

        private void AddLine(List<string> lines, string text)
        {
            lines.Add(text);
            if (lines.Count > MAX_NOTES)
            {
                lines.RemoveAt(0);
            }
        }
    }
}
