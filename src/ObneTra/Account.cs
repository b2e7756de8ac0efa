/*
 * Reads one account record from a byte buffer starting at offset and advances offset past it. The
 * fields are read in a fixed order: a one-byte valid flag, a 64-byte UTF-8 name with NUL
 * characters removed, one byte each for gender and job, a 2-byte level, and then nineteen 4-byte
 * integers and floats. That makes 145 bytes in all, so inserting or resizing any field shifts
 * every field after it.
 */
using System;
using System.Text;
using ObneTra;

namespace ObneTra
{
	public class Account
	{
		public bool mValid;
		public string mMainRoleName;
		public int mGender;
		public RoleJob mJob;
		public Int16 mLevel;
		public int mPlayerIndex;
		public int mMoney;
		public int mGoldMoney;
		public int mSophisticate;
		public int mVitality;
		public int mMapID;
		public float mMapX;
		public float mMapY;
		public int mBattlePoint;
		
		public int mGuideStep;

		public int mWrapId;
		public int mWrapTime;

		public int mVipLevel;
		public int mBuyVitalityNum;
		public int mBuyMoneyNum;
		public int mArenaPoint;
		public int mDestinyFragmentNum;
		public int mGoldMoneyPurchased;
		public int mGoldMoneyNeedPurchased;
			
		
		public Account(byte[] data, ref int offset)
		{
			// Only a byte equal to exactly 1 reads as valid; any other value reads as false.
			mValid = data[offset] == 1;
			offset += 1;
			mMainRoleName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
			offset += 64;
			mGender = data[offset];
			offset += 1;
			mJob = (RoleJob)(data[offset]);
			offset += 1;
			
			// A job byte of 0 is only logged, along with the byte now at offset, which is the
			// first byte of the level. Parsing then continues.
			if(((int)mJob) == 0)
			{
				Global.DebugLogError("Account data[offset]-->"+ data[offset]);
				Global.DebugLogError("Account mJob-->"+ mJob);
			}
			
			// BitConverter reads multi-byte values in the running machine's byte order.
			mLevel = BitConverter.ToInt16(data, offset);
			offset += 2;
			mPlayerIndex = BitConverter.ToInt32(data, offset);
			offset += 4;
			mMoney = BitConverter.ToInt32(data, offset);
			offset += 4;
			mGoldMoney = BitConverter.ToInt32(data, offset);
			offset += 4;
			mSophisticate = BitConverter.ToInt32(data, offset);
			offset += 4;
			mVitality = BitConverter.ToInt32(data, offset);
			offset += 4;
			mMapID = BitConverter.ToInt32(data, offset);
			offset += 4;
			mMapX = BitConverter.ToSingle(data, offset);
			offset += 4;
			mMapY = BitConverter.ToSingle(data, offset);
			offset += 4;
			mBattlePoint = BitConverter.ToInt32(data, offset);
			offset += 4;
			mGuideStep = BitConverter.ToInt32(data, offset);
			offset += 4;
			mWrapId = BitConverter.ToInt32(data, offset);
			offset += 4;
			mWrapTime = BitConverter.ToInt32(data, offset);
			offset += 4;
			mVipLevel = BitConverter.ToInt32(data, offset);
			offset += 4;
			mBuyVitalityNum = BitConverter.ToInt32(data, offset);
			offset += 4;
			mBuyMoneyNum = BitConverter.ToInt32(data, offset);
			offset += 4;
			mArenaPoint = BitConverter.ToInt32(data, offset);
			offset += 4;
			mDestinyFragmentNum = BitConverter.ToInt32(data, offset);
			offset += 4;
			mGoldMoneyPurchased = BitConverter.ToInt32(data, offset);
			offset += 4;
			mGoldMoneyNeedPurchased = BitConverter.ToInt32(data, offset);
			offset += 4;
		}		
	}

}
