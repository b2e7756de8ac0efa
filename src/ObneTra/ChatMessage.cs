/*
 * A lazily created singleton shared by the chat input and chat window scripts. It holds the typed
 * chat text and the chat layout, and Init must create the layout before anything uses chatLayout.
 */
using UnityEngine;

namespace ObneTra
{
    public class ChatMessage
    {
        private static ChatMessage m_self = null;
        public static ChatMessage Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ChatMessage();
                }
                return m_self;
            }
        }

        public NGUILayout chatLayout;
        public string m_szInputText = string.Empty;

        public void Init(GameObject panel, Rect winRect)
        {
            chatLayout = new NGUILayout(panel, winRect);
        }

        public void HitEnter()
        {
            // Only carriage returns and newlines at the ends are removed. The text is then sent as
            // chat type 0 and cleared.
            char[] trimchars = new char[] { '\r', '\n' };
            m_szInputText = m_szInputText.Trim(trimchars);
            int type = 0;
            GameClient.Instance.chat(type, m_szInputText);
            //clear text field
            m_szInputText = string.Empty;
        }
    }
}
