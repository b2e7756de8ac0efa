/*
 * Decodes the manor section of a binary server message into plain field objects. Each constructor
 * reads its fields in declaration order from a shared byte array at a caller-owned offset passed
 * by ref, and moves that offset past every field so the next reader starts where the last one
 * stopped. ManorSystemInfo drives the pass. It reads a fixed header; only when its ok flag is set
 * does it read three ManorInfo records and one ManorTradingInfo; only for the player's own manor
 * does it then read a run of ManorFriendInfo records. Multi-byte integers come from BitConverter,
 * so they are taken in the machine's byte order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// One manor record: a type byte, a 16-bit level and twenty 32-bit integers. The integers are
    /// current values, next-level values, four prices and an upgrade cooldown requirement. If the
    /// Global byte, short and int sizes are 1, 2 and 4, one record spans 1 + 2 + 20 × 4 = 83 bytes.
    /// </summary>
    public class ManorInfo
    {
        public ManorType mType;
        public short mLevel;
        public int mProductivity;
        public int mProductivityLimitation;
        public int mProductivityPerTime;
        public int mProductivityTime;
        public int mCapacity;
        public int mCapacityLimitation;
        public int mUpgradeColddown;
        public int mUpgradeMoney;
        public int mUpgradeGoldMoney;
        public int mSellPrice;
        public int mTimeLeft;

        public int mNextProductivityLimitation;
        public int mNextProductivityPerTime;
        public int mNextProductivityTime;
        public int mNextCapacityLimitation;

        public int mPriceNormal;
        public int mPricePlayer;
        public int mPriceHot;
        public int mPriceVip;

        public int mUpgradeColddownNeed;

        /// <summary>
        /// Reads starting at offset and leaves offset just past the record. The order of the reads
        /// is the wire order, so moving or adding a field shifts every later field and every record
        /// after this one. No length check is made here, so a too-short array makes BitConverter or
        /// the array indexer throw.
        /// </summary>
        public ManorInfo(byte[] data, ref int offset)
        {
            mType = (ManorType)data[offset];
            offset += Global.SIZE_BYTE;

            mLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;

            mProductivity = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mProductivityLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mProductivityPerTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mProductivityTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mCapacity = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mCapacityLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeColddown = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mUpgradeGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mSellPrice = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mTimeLeft = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextProductivityLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextProductivityPerTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextProductivityTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextCapacityLimitation = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mPriceNormal = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mPricePlayer = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mPriceHot = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mPriceVip = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeColddownNeed = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }

    /// <summary>
    /// Trading record: a flag byte, a 16-bit level and eight 32-bit integers, which is 35 bytes if
    /// the Global sizes are 1, 2 and 4.
    /// </summary>
    public class ManorTradingInfo
    {
        public bool mCanTrade;
        public short mLevel;
        public int mTradingVolume;
        public int mTradingColddownNeed;
        public int mTradingColddown;
        public int mTradingNum;
        public int mTradingMaxNum;

        public int mUpgradeColddown;
        public int mUpgradeMoney;
        public int mUpgradeGoldMoney;

        public ManorTradingInfo(byte[] data, ref int offset)
        {
            // Only a byte equal to 1 counts as true; 0 and every other value give false.
            mCanTrade = data[offset] == 1;
            offset += Global.SIZE_BYTE;

            mLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;

            mTradingVolume = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mTradingColddownNeed = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mTradingColddown = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mTradingNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mTradingMaxNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeColddown = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mUpgradeGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }

    /// <summary>
    /// Friend entry: a 64-byte UTF-8 name slot, three single-byte values and a 32-bit player index.
    /// </summary>
    public class ManorFriendInfo
    {
        public string mName;
        public HotType mPlayerHotType;
        public bool mIsOnline;
        public bool mCanPickup;
        public int mPlayerIndex;

        public ManorFriendInfo(byte[] data, ref int offset)
        {
            // The name fills a fixed 64-byte slot. Decoding the whole slot and removing every NUL
            // character strips the zero fill, so offset always advances by 64 whatever the name
            // length.
            mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;

            mPlayerHotType = (HotType)data[offset];
            offset += Global.SIZE_BYTE;

            mIsOnline = data[offset] == 1;
            offset += Global.SIZE_BYTE;

            mCanPickup = data[offset] == 1;
            offset += Global.SIZE_BYTE;

            mPlayerIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }

        /// <summary>
        /// Builds the list label from the name, then a bracketed hot-sale suffix, then an online or
        /// offline marker. The suffix appears only for the iron, wood and material hot types; any
        /// other value adds nothing.
        /// </summary>
        public override string ToString()
        {
            string hotTypeDesc = string.Empty;
            switch(mPlayerHotType)
            {
            case HotType.HT_Iron:
                hotTypeDesc = "(热卖铁矿)";
                break;
            case HotType.HT_Wood:
                hotTypeDesc = "(热卖木材)";
                break;
            case HotType.HT_Material:
                hotTypeDesc = "(热卖杂材)";
                break;
            }
            return mName + hotTypeDesc + (mIsOnline ? "(在线)" : "(离线)");
        }
    }

    public class ManorSystemInfo
    {
        public bool mOk;
        public bool mIsSelf;
        public int mPlayerIndex;
        public short mPickupNumWithAward;
        public short mPickupMaxNumWithAward;
        public int mFriendNum;
        public int mFriendMaxNum;
        public int mOnlineFriendNum;
        public int mHelpNum;
        public Dictionary<ManorType, ManorInfo> mManors;
        public ManorTradingInfo mManorTrading;
        public List<ManorFriendInfo> mFriends;

        /// <summary>
        /// Header layout is two flag bytes, a 32-bit player index, two 16-bit pickup counters and
        /// four 32-bit counts. With 1-, 2- and 4-byte sizes that is 26 bytes before any nested
        /// record.
        /// </summary>
        public ManorSystemInfo(byte[] data, ref int offset)
        {
            mOk = data[offset] == 1;
            offset += Global.SIZE_BYTE;

            mIsSelf = data[offset] == 1;
            offset += Global.SIZE_BYTE;

            mPlayerIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mPickupNumWithAward = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;

            mPickupMaxNumWithAward = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;

            mFriendNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mFriendMaxNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mOnlineFriendNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mHelpNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            // Both collections are created before the flag check, so callers get empty, non-null
            // collections when mOk is false. In that case mManorTrading stays null and offset
            // stops right after the header.
            mManors = new Dictionary<ManorType, ManorInfo>();
            mFriends = new List<ManorFriendInfo>();
            if(mOk)
            {
                // The dictionary key is the loop index cast to ManorType (values 0, 1 and 2), not
                // the type byte each record stores in mType.
                for(int i = 0; i < 3; ++i)
                {
                    mManors[(ManorType)i] = new ManorInfo(data, ref offset);
                }

                mManorTrading = new ManorTradingInfo(data, ref offset);

                // Friend records follow only for the player's own manor. Their count is the
                // mFriendNum read in the header, and a zero or negative count reads none.
                if(mIsSelf)
                {
                    for(int i = 0; i < mFriendNum; ++i)
                    {
                        mFriends.Add(new ManorFriendInfo(data, ref offset));
                    }
                }
            }
            
        }
    }
}
