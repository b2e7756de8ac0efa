namespace ObneTra
{
    /// <summary>
    /// The player's bag and store as last sent by the server.
    /// </summary>
    public class ItemManager
    {
        private static ItemManager m_self = null;
        public static ItemManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new ItemManager();
                }
                return m_self;
            }
        }

        public Bag MyBag;
        public Bag MyStore;

        /// <summary>
        /// A move changes item positions, so after a successful one the bag is asked for again.
        /// </summary>
        public void MoveItemResult(ItemMoveInfo info)
        {
            if (info.mOk)
            {
                GameClient.Instance.getBagData(0);
            }
        }
    }
}
