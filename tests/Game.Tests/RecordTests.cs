using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ObneTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The records' wire layouts (their constructor comments) read back from bytes written here.
    /// Each buffer starts with 3 junk bytes and ends with one, so offsets must start and stop exactly.
    /// </summary>
    [Collection("Game")]
    public class RecordTests
    {
        private MemoryStream mStream;
        private BinaryWriter W;

        private void Begin()
        {
            mStream = new MemoryStream();
            W = new BinaryWriter(mStream);
            W.Write(new byte[] { 9, 9, 9 });
        }

        // Returns the bytes with one trailing junk byte, and the offset where the junk starts.
        private byte[] End(out int end)
        {
            end = (int)mStream.Length;
            W.Write((byte)9);
            return mStream.ToArray();
        }

        private void Name(string s)
        {
            byte[] name = new byte[64];
            Encoding.UTF8.GetBytes(s).CopyTo(name, 0);
            W.Write(name);
        }

        private void SubItem(int type, int id, int attr, int value)
        {
            W.Write(type); W.Write(id); W.Write((byte)1); W.Write(attr); W.Write(value);
        }

        private void Item(int index, short pos, int id, bool withSub)
        {
            W.Write(index); W.Write(pos); W.Write(3); W.Write(id); W.Write(7);
            W.Write((byte)(withSub ? 1 : 0));
            if (withSub) SubItem(5, 501, 12, 40);
            W.Write((byte)1); W.Write((byte)ItemElementType.IET_Fire); W.Write((byte)6);
        }

        private static List<TextProtocolData> List(params object[] values)
        {
            List<TextProtocolData> list = new List<TextProtocolData>();
            foreach (object v in values) list.Add(new TextProtocolData(v));
            return list;
        }

        [Fact]
        public void PlayerRoleEquipmentItemSubItem()
        {
            Begin();
            Name("Hero"); W.Write((byte)1); Name("Clan"); W.Write(120); W.Write(4); W.Write((short)1);
            W.Write(0); W.Write(77); W.Write((byte)2);                     // role index, id, job
            for (int i = 1; i <= 26; ++i) W.Write(i * 10);                 // mLevel .. mKillRate
            W.Write((byte)1);
            Item(31, 2, 1001, true);
            byte[] data = End(out int end);
            int offset = 3;
            Player p = new Player(data, ref offset);
            Assert.Equal(end, offset);
            Assert.Equal(("Hero", 1, "Clan", 120, 4, 1), (p.mName, p.mGender, p.mFamilyName, p.mCredit, p.mRanking, p.mRoleNum));
            Role r = Assert.Single(p.mRoles);
            Assert.Equal((77, 2, 10, 260), (r.mRoleID, r.mJob, r.mLevel, r.mKillRate));
            RoleEquipment e = Assert.Single(r.mEquipments);
            Assert.Equal((31, 2, 3, 1001, 7), (e.mItemIndex, e.mPosition, e.mType, e.mID, e.mItemNum));
            Assert.Equal(6, e.mElements[ItemElementType.IET_Fire]);
            SubItem s = Assert.Single(e.mSubItems);
            Assert.Equal((5, 501, 40, 0), (s.mItemType, s.mItemID, s.getExtraMagicAttribute(12), s.getExtraMagicAttribute(13)));
        }

        [Fact]
        public void BagKeysItemsBySlotAndReadsAnEmptyBag()
        {
            Begin();
            W.Write((byte)1); W.Write((short)2);
            Item(-1, 5, 0, false);
            Item(40, 2, 2002, true);
            W.Write((byte)0); W.Write((short)0);                           // a second, empty bag
            byte[] data = End(out int end);
            int offset = 3;
            Bag bag = new Bag(data, ref offset);
            Assert.Equal((1, 2), (bag.mBagType, bag.mItemNum));
            Assert.Equal(-1, bag.mItems[5].mItemIndex);
            Assert.Equal(2002, bag.mItems[2].mID);
            Assert.Equal(40, bag.mItems[2].mSubItems[0].getExtraMagicAttribute(12));
            Bag empty = new Bag(data, ref offset);
            Assert.Empty(empty.mItems);
            Assert.Equal(end, offset);
        }

        [Fact]
        public void TaskListReadsCurrentOrAcceptableTasksByType()
        {
            Begin();
            W.Write((byte)ProcessServerMessage.CUR_TASK_LIST); W.Write((short)1);
            W.Write(100); W.Write((short)2); Name("Fi\0nd"); W.Write((byte)1); W.Write(8);
            W.Write((byte)ProcessServerMessage.CAN_ACCECPT_TASK_LIST); W.Write((short)1);
            W.Write(101); W.Write((short)3); Name("Go"); W.Write((short)15); W.Write(9);
            byte[] data = End(out int end);
            int offset = 3;
            TaskList cur = new TaskList(data, ref offset);
            Assert.Equal(3 + 3 + 75, offset);
            Assert.Empty(cur.mCanAcceptTasks);
            TaskInfo t = Assert.Single(cur.mTasks);
            Assert.Equal((100, 2, "Find", true, 8), (t.mTaskID, t.mTaskType, t.mName, t.mCompleted, t.mEndNpc));
            TaskList can = new TaskList(data, ref offset);
            Assert.Equal(end, offset);
            Assert.Empty(can.mTasks);
            TaskCanAcceptInfo c = Assert.Single(can.mCanAcceptTasks);
            Assert.Equal((101, 3, "Go", 15, 9), (c.mTaskID, c.mTaskType, c.mName, c.mLevelLimitation, c.mStartNpc));
        }

        [Fact]
        public void ArenaInfoWithLadderAndFightRecords()
        {
            Begin();
            foreach (int v in new[] { 5, 2, 11, 300, 60, 3600 }) W.Write(v);
            W.Write(0); W.Write(50); W.Write(1000);                        // self reward
            W.Write(1); W.Write(40); W.Write(800);                         // other reward
            W.Write((byte)1); W.Write(7); W.Write(0); Name("Top"); W.Write(30); W.Write((byte)2); W.Write((byte)1);
            W.Write((byte)0);                                              // no arena players
            W.Write((byte)1); W.Write(90); W.Write((byte)1); W.Write((byte)0); Name("Foe"); W.Write(-1);
            byte[] data = End(out int end);
            int offset = 3;
            ArenaInfo a = new ArenaInfo(data, ref offset);
            Assert.Equal(end, offset);
            Assert.Equal((5, 2, 11, 300, 60, 3600), (a.mRank, a.mMaxRank, a.mArenaWinNum, a.mArenaPoint, a.mColddownLeft, a.mGetRewardTime));
            Assert.Equal((50, 1000, 1, 800), (a.mSelfReward.mRewardCredit, a.mSelfReward.mRewardMoney, a.mOtherReward.mRank, a.mOtherReward.mRewardMoney));
            ArenaPlayerInfo top = Assert.Single(a.mTopArenaPlayer);
            Assert.Equal((7, 0, "Top", 30, 2, 1), (top.mIndex, top.mRank, top.mName, top.mLevel, top.mJob, top.mGender));
            Assert.Empty(a.mArenaPlayer);
            ArenaFightRecord f = Assert.Single(a.mLastArenaFightRecord);
            Assert.Equal((90, true, false, "Foe", -1), (f.mTime, f.mIsAttack, f.mIsWin, f.mOtherName, f.mRank));
        }

        [Fact]
        public void RaidsResultReadsRewardsOnlyWhenOk()
        {
            Begin();
            W.Write((byte)RaidsDungeonResult.RDR_Ok); W.Write((byte)2);
            W.Write(10); W.Write(1); W.Write(20); W.Write(0); W.Write((byte)1); W.Write(3); W.Write(301); W.Write(2);
            W.Write(11); W.Write(2); W.Write(21); W.Write(0); W.Write((byte)0);
            W.Write(50); W.Write(5); W.Write(99); W.Write(1); W.Write((byte)0);  // clear reward
            W.Write((byte)RaidsDungeonResult.RDR_NoMoreVitality);
            byte[] data = End(out int end);
            int offset = 3;
            RaidsResult ok = new RaidsResult(data, ref offset);
            Assert.Equal(2, ok.mRewardInfo.Count);
            DungeonRewardItem item = Assert.Single(ok.mRewardInfo[0].mItems);
            Assert.Equal((3, 301, 2), (item.mType, item.mID, item.mNum));
            Assert.Equal((11, 21), (ok.mRewardInfo[1].mRewardExperience, ok.mRewardInfo[1].mRewardMoney));
            Assert.Equal((50, 5, 99, 1), (ok.mDungeonResult.mRewardExperience, ok.mDungeonResult.mRewardSophisticate, ok.mDungeonResult.mRewardMoney, ok.mDungeonResult.mRewardGoldMoney));
            RaidsResult fail = new RaidsResult(data, ref offset);
            Assert.Equal(end, offset);
            Assert.Equal(RaidsDungeonResult.RDR_NoMoreVitality, fail.mResult);
            Assert.Empty(fail.mRewardInfo);
            Assert.Null(fail.mDungeonResult);
        }

        [Fact]
        public void DestinyAndStoneRecords()
        {
            Begin();
            W.Write(2); W.Write((byte)4); W.Write((byte)1); Item(60, 3, 4004, false);   // RoleDestinyDetail
            W.Write(60);                                                                  // UpgradeDestinyInfo
            W.Write(61); W.Write((byte)1); SubItem(6, 601, 14, 25);                       // EquipStoneInfo
            foreach (int v in new[] { 1, 200, 10, 20, 30 }) W.Write(v);                  // StoneRecastingInfo
            foreach (int v in new[] { 3, 500, 1, 70, 2, 30, 4, 8 }) W.Write(v);          // StoneComposeInfo
            W.Write((byte)1); W.Write((byte)0);
            byte[] data = End(out int end);
            int offset = 3;
            RoleDestinyDetail d = new RoleDestinyDetail(data, ref offset);
            Assert.Equal((2, 4, 3, 4004), (d.mRoleIndex, d.mDestinyOpened, d.mDestiny[0].mPosition, d.mDestiny[0].mID));
            Assert.Equal(60, new UpgradeDestinyInfo(data, ref offset).mItemIndex);
            EquipStoneInfo es = new EquipStoneInfo(data, ref offset);
            Assert.Equal((61, 601, 25), (es.mItemIndex, es.mSubItems[0].mItemID, es.mSubItems[0].getExtraMagicAttribute(14)));
            StoneRecastingInfo sr = new StoneRecastingInfo(data, ref offset);
            Assert.Equal((1, 200, 10, 20, 30), (sr.mFreeNumber, sr.mMoney, sr.mGoldMoney, sr.mLockEGoldMoney, sr.mLockMAGoldMoney));
            StoneComposeInfo sc = new StoneComposeInfo(data, ref offset);
            Assert.Equal((3, 500, 1, 70, 2, 30, 4, 8), (sc.mStoneNum, sc.mNeedMoney, sc.mLowLevel, sc.mLowPercent, sc.mHighLevel, sc.mHighPercent, sc.mBaseElement, sc.mBaseMagicAttribute));
            Assert.Equal((true, false), (sc.mRandomElement, sc.mRandomMagicAttribute));
            Assert.Equal(end, offset);
        }

        [Fact]
        public void TextRecordsReadFromTheirListOffset()
        {
            List<TextProtocolData> list = List(0, 0,                       // code and result, skipped by callers
                3, 2, 5, 4, 1, 2, 50, 1, 0, "Top", 9, 3,                   // SkyTempleInfo
                4, 1, 2, 3, 0, 10, 20, 30, 1, 2, -1, 0, 5, 4, "Next", 80,  // HeroesFightInfo ...
                2, 11, 12, 1, "Best", 6,                                   // ... souls, kill ranks
                40, 0, 1, 100, "Fruit", 1, "Jug", -2, 15,                  // FamilyWaterInfo
                7);
            int offset = 2;
            SkyTempleInfo s = new SkyTempleInfo(list, ref offset);
            Assert.Equal((3, 2, 5, 4, true, 2, 50), (s.mCurLayer, s.mCurTemple, s.mMaxLayer, s.mMaxTemple, s.mCanGetGift, s.mGoldMoneyTimes, s.mGoldMoney));
            Assert.Equal((1, 0, "Top", 9, 3), (s.mMysterious, s.mIsMysterPass, s.mTopPlayerName, s.mTopPlayerLayer, s.mTopPlayerTemple));
            HeroesFightInfo h = new HeroesFightInfo(list, ref offset);
            Assert.Equal((4, 1, 20, -1, 5, 4, "Next", 80), (h.mTotalWin, h.mTotalLose, h.mMoney, h.mCurSoul, h.mRoleNum, h.mSurvival, h.mNextFighter, h.mNextFighterLife));
            Assert.Equal(new List<int> { 11, 12 }, h.mSouls);
            Assert.Equal(("Best", 6), (h.mKillsRank[0].mName, h.mKillsRank[0].mRank));
            FamilyWaterInfo f = new FamilyWaterInfo(list, ref offset);
            Assert.Equal((40, false, 100, "Fruit"), (f.mWater, f.mHasWatered, f.mAwardInfo[0].mWaterNeed, f.mAwardInfo[0].mName));
            Assert.Equal(("Jug", -2, 15), (f.mWaterInfo[0].mName, f.mWaterInfo[0].mGoldMoneyNeed, f.mWaterInfo[0].mWaterProduced));
            Assert.Equal(list.Count - 1, offset);
        }

        [Fact]
        public void ShortOrMistypedInputThrows()
        {
            int offset = 0;
            Assert.ThrowsAny<ArgumentException>(() => new Player(new byte[40], ref offset));               // name cut short
            offset = 0;
            Assert.ThrowsAny<ArgumentException>(() => new Bag(new byte[] { 0, 1, 0, 1, 0 }, ref offset));  // one item promised, none sent
            offset = 0;
            Assert.Throws<IndexOutOfRangeException>(() => new RaidsResult(new byte[] { (byte)RaidsDungeonResult.RDR_Ok }, ref offset));
            offset = 0;
            Assert.Throws<ArgumentOutOfRangeException>(() => new FamilyWaterInfo(List(40, 1, 1, 100), ref offset));
            offset = 0;
            Assert.Throws<InvalidCastException>(() => new HeroesFightInfo(List(1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15), ref offset));
        }
    }
}
