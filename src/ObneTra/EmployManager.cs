namespace ObneTra
{
    /// <summary>
    /// Tavern data kept for the PC hire window (EmployUI).
    /// </summary>
    public class EmployManager
    {
        private static EmployManager m_self = null;
        public static EmployManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new EmployManager();
                }
                return m_self;
            }
        }

        public Tavern mTavernInfo;
    }
}
