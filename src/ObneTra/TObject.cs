namespace ObneTra
{
    /// <summary>
    /// One clickable scene prop. Columns: ID, menu content (the one menu line), message.
    /// </summary>
    public class TObject
    {
        public int mID;
        public string mMenuContent;
        public string mMessage;

        public TObject(string[] blocks)
        {
            int idx = 0;
            mID = int.Parse(blocks[idx] == string.Empty ? "0" : blocks[idx]); idx++;
            mMenuContent = blocks[idx]; idx++;
            mMessage = blocks[idx]; idx++;
        }
    }
}
