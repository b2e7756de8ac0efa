/*
 * Holds one lazily created shared record for an NPC menu: the NPC id, starting at -1, its name,
 * talk text and menu entries, plus a static callback that receives an index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public class NpcMenuInfo
    {
        #region Member

        public delegate void MenuCallback(int index);

        public static MenuCallback m_Callback;

        public int m_nNpcId = -1;

        public string m_szName = string.Empty;

        public string m_szTalk = string.Empty;

        public List<string> m_MenuList;

        #endregion

        private static NpcMenuInfo m_self = null;

        public static NpcMenuInfo Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new NpcMenuInfo();
                }
                return m_self;
            }
        }
    }
}
