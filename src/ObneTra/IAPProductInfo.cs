/*
 * Reads one in-app purchase product record from a byte buffer. The layout is a 1-byte system type,
 * a 4-byte product-ID length, 4-byte gold amount and 4-byte price, then the product ID as UTF-8 of
 * that length. The offset advances by 13 plus the ID length, so a 10-byte ID uses 23 bytes.
 */
using System;
using System.Text;

namespace ObneTra
{
    public class IAPProductInfo
    {
        public IAPSystemType mIAPSystemType;
        public int mPrice;
        public int mGoldMoney;
        public string mProductID;
        public IAPProductInfo(byte[] data, ref int offset)
        {
            this.mIAPSystemType = (IAPSystemType)data[offset];
            offset++;
            // num is the byte length of the product ID, which comes after gold and price.
            int num = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mGoldMoney = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mPrice = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mProductID = Encoding.UTF8.GetString(data, offset, num);
            offset += num;
        }
        /// <summary>
        /// The product ID is used as the text form.
        /// </summary>
        public override string ToString()
        {
            return this.mProductID;
        }
    }
}
