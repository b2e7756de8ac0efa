using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// Pushed fight replay; mCallback names a registered show-fight-result callback.
    /// </summary>
    public class ShowFightResult
    {
        public int mMapID;
        public string mCallback;
        public FightResult mFightResult;
        /// <summary>
        /// Layout: mMapID:i32; mCallback:name64; mFightResult:<FightResult>.
        /// </summary>
        public ShowFightResult(byte[] data, ref int offset)
        {
            this.mMapID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            this.mCallback = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mFightResult = new FightResult(data, ref offset);
        }
    }
}
