/*
 * Holds one shared, lazily created instance whose only state is the ID of the currently selected
 * formation.
 */
namespace ObneTra
{
    /// <summary>
    /// Formation chosen in the formation window.
    /// </summary>
    public class FormationManager
    {
        private static FormationManager m_self = null;
        public static FormationManager Instance
        {
            get
            {
                // The instance is built on the first read and then reused for all later reads.
                if (m_self == null)
                {
                    m_self = new FormationManager();
                }
                return m_self;
            }
        }

        public int m_CurSelFormationID;
    }
}
