/*
 * Reads one 10-byte attribute-change record: a 2-byte ModifiedAttributeType, then the 4-byte
 * mValue and the 4-byte mAbsValue. The offset advances by 10.
 */
using System;

namespace ObneTra
{
    public class NotifyModified
    {
        public ModifiedAttributeType mModitiedAttribute;
        public int mValue;
        public int mAbsValue;
        public NotifyModified(byte[] data, ref int offset)
        {
            this.mModitiedAttribute = (ModifiedAttributeType)BitConverter.ToInt16(data, offset);
            offset += 2;
            this.mValue = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mAbsValue = BitConverter.ToInt32(data, offset);
            offset += 4;
        }
    }
}
