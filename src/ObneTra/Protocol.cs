/*
 * Decodes family, hero-dungeon, goal and daily-award messages and turns some of them into display
 * text. Binary readers take a byte array and a ref byte offset, read fields in wire order and
 * leave the offset past what they consumed. Nested readers such as FamilyList, FamilyInfo and
 * FamilyEventInfo therefore share one cursor. Goal and daily readers walk a List<TextProtocolData>
 * instead, where the ref offset counts list entries, one per value. The string helpers build
 * labels with [rrggbb]…[-] color markup, and PadLeftRight pads table columns using font widths
 * measured through UIManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

namespace ObneTra
{
    /// <summary>
    /// Hero dungeon entry: a 32-bit dungeon id, then a flag byte that is true only when it equals
    /// 1.
    /// </summary>
    public class HeroDungeonInfo
    {
        public int mDungeonID;
        public bool mOk;
        
        public HeroDungeonInfo(byte[] data, ref int offset)
        {
            mDungeonID = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mOk = data[offset] == 1;
            offset += Global.SIZE_BYTE;
        }

        /// <summary>
        /// Builds a bracketed prefix, then the id, then one of two availability phrases chosen by
        /// mOk.
        /// </summary>
        public override string ToString()
        {
            return "[英雄] " + mDungeonID + (mOk ? "可以打" : "不能打");
        }
    }
   
    public class FamilyEventName
    {
        public FamilyEventName()
        { }

        /// <summary>
        /// Maps a family event to one line of color-marked text, and each case picks its own
        /// fields. Most cases put the actor name mName first. The destiny case looks up an item by
        /// mParams[0] and mParams[1] and shows mParams[2] as the count, and the boss-rank case
        /// shows mParams[1]. The dismiss case puts mParamDescription first and mName second, the
        /// reverse of the master-change case. Event types with no case return an empty string.
        /// </summary>
        public static string getEventDesc(FamilyEventInfo eventinfo)
        {
            switch (eventinfo.mType)
            {
                case FamilyEventType.FET_GotDestinyQuality3:
                    {
                        TItem itemInfo = ItemTable.Instance.getItemInfo(eventinfo.mParams[0], eventinfo.mParams[1]);
                        return string.Format("[ffff00]{0}[-]获得橙色星命:[ff8000]{1}X{2}[-]",
                                        eventinfo.mName, itemInfo.mName, eventinfo.mParams[2]);
                    }
                case FamilyEventType.FET_ArenaRankUpgrade:
                    {
                        return string.Format("[ffff00]{0}[-]竞技场排名至:[ff8000]{1}[-]",
                                        eventinfo.mName, eventinfo.mParams[0]);
                    }
                case FamilyEventType.FET_BossFightLucky:
                    {
                        return string.Format("[ffff00]{0}[-]在三藏伏魔活动中获得幸运奖",
                                        eventinfo.mName);
                    }
                case FamilyEventType.FET_BossFightRank:
                    {
                        return string.Format("[ffff00]{0}[-]三藏伏魔排名：[ffff00]{1}[-]",
                                        eventinfo.mName, eventinfo.mParams[1]);
                    }
                case FamilyEventType.FET_PostUpgrade:
                    {
                        // mParams[0] is cast to a FamilyMemberPost and rendered through
                        // PostToName, which adds its own color prefix.
                        return string.Format("[ffff00]{0}[-]职位变更为：[ffff00]{1}[-]",
                                        eventinfo.mName,
                                        FamilyMemberInfo.PostToName((FamilyMemberPost)eventinfo.mParams[0]));
                    }
                case FamilyEventType.FET_Donate:
                    {
                        return string.Format("[ffff00]{0}[-]贡献了：[ffff00]{1}点[-]贡献度",
                                        eventinfo.mName, eventinfo.mParams[0]);
                    }
                case FamilyEventType.FET_FamilyLevelUpgrade:
                    {
                        return string.Format("公会等级提升到：[ffff00]{0}[-]级", eventinfo.mParams[0]);
                    }
                case FamilyEventType.FET_JoinFamily:
                    {
                        return string.Format("[ffff00]{0}[-]加入了公会", eventinfo.mName);
                    }
                case FamilyEventType.FET_QuitFamily:
                    {
                        return string.Format("[ffff00]{0}[-]离开了公会", eventinfo.mName);
                    }
                case FamilyEventType.FET_DismissFromFamily:
                    {
                        return string.Format("[ffff00]{0}[-]被[ffff00]{1}[-]请出了公会",
                                        eventinfo.mParamDescription, eventinfo.mName);
                    }
                case FamilyEventType.FET_ModifyAnnouncement:
                    {
                        return string.Format("[ffff00]{0}[-]修改了公会宣言", eventinfo.mName);
                    }
                case FamilyEventType.FET_ChangeMaster:
                    {
                        return string.Format("[ffff00]{0}[-]将会长职位移交给了[ffff00]{1}[-]",
                                        eventinfo.mName, eventinfo.mParamDescription);
                    }
                case FamilyEventType.FET_MemberTalk:
                    {
                        return string.Format("[ffff00]{0}[-]公会留言：[ffffff]{1}[-]",
                                        eventinfo.mName, eventinfo.mParamDescription);
                    }
                default:
                    return string.Empty;
            }
        }
    }

    public class FamilyPermissionConvertor
    {
        private const int Permission_Master = 255;
        private const int Permission_Elder = 222;
        private const int Permission_SubElder = 216;
        private const int Permission_Normal = 192;

        public FamilyPermissionConvertor()
        {}
        /// <summary>
        /// Returns the private constant matching each of the four posts, and 0 for any other post
        /// value.
        /// </summary>
        public static int permissionFromPost(FamilyMemberPost post)
        {
            switch (post)
            {
                case FamilyMemberPost.FMP_Master:       return Permission_Master;
                case FamilyMemberPost.FMP_Elder:        return Permission_Elder;
                case FamilyMemberPost.FMP_Normal:       return Permission_Normal;
                case FamilyMemberPost.FMP_SubElder:     return Permission_SubElder;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// Family list row: 32-bit rank and level, two 64-byte UTF-8 name slots, 32-bit member count
    /// and limit, and an applied flag byte.
    /// </summary>
    public class FamilyListInfo
    {
        public int mRank;
        public int mLevel;
        public string mFamilyName;
        public string mMasterName;
        public int mMemberNum;
        public int mMemberMaxNum;
        public bool mHasApplied;
        
        public FamilyListInfo(byte[] data, ref int offset)
        {
            mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            // Each name slot is decoded whole and every NUL is removed, so the offset always moves
            // a fixed 64 bytes.
            mFamilyName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            
            mMasterName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            
            mMemberNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mMemberMaxNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mHasApplied = data[offset] == 1;
            offset += Global.SIZE_BYTE;
        }
        
        /// <summary>
        /// Joins five padded columns: rank, family name, level, master name and members as
        /// current/max. Each column is centered in the width passed to PadLeftRight; for example,
        /// 12 members of 30 shows 12/30.
        /// </summary>
        public override string ToString()
        {
            string info = string.Empty;
            info += FamilyMemberInfo.PadLeftRight(mRank.ToString(), 92);
            info += FamilyMemberInfo.PadLeftRight(mFamilyName, 196);
            info += FamilyMemberInfo.PadLeftRight(mLevel.ToString(), 133);
            info += FamilyMemberInfo.PadLeftRight(mMasterName, 170);
            info += FamilyMemberInfo.PadLeftRight(mMemberNum.ToString() + "/" + mMemberMaxNum.ToString(), 120);
            return info;
        }
    }

    /// <summary>
    /// Family list page: creation costs and level limit, paging values, then mNum FamilyListInfo
    /// rows read back to back.
    /// </summary>
    public class FamilyList
    {
        public int mCreateMoney;
        public int mCreateGoldMoney;
        public int mCreateLevelLimitation;
        public int mBeginIndex;
        public int mMaxNum;
        public int mNum;
        public List<FamilyListInfo> mFamilies;
        
        public FamilyList(byte[] data, ref int offset)
        {
            mCreateMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mCreateGoldMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            // The level limit is read as a 16-bit value and the offset advances by the short size,
            // unlike the 32-bit fields around it, although the value is stored in an int.
            mCreateLevelLimitation = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;

            mBeginIndex = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mMaxNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mFamilies = new List<FamilyListInfo>();
            // Rows are read with the shared offset, so mNum must match the rows actually present.
            // mBeginIndex and mMaxNum are only stored.
            for (int a = 0; a < mNum; ++a)
                mFamilies.Add(new FamilyListInfo(data, ref offset));
        }
    }

    /// <summary>
    /// Family event: a 64-byte name slot, 16-bit level and VIP level, job and event type bytes,
    /// three 32-bit parameters, then a length-prefixed UTF-8 description.
    /// </summary>
    public class FamilyEventInfo
    {
        public string mName;
        public int mLevel;
        public int mVipLevel;
        public RoleJob mJob;
        public FamilyEventType mType;
        public int[] mParams;
        public string mParamDescription;
        
        public FamilyEventInfo(byte[] data, ref int offset)
        {
            mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;

            mLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            
            mVipLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            
            mJob = (RoleJob)data[offset];
            offset += Global.SIZE_BYTE;
            
            mType = (FamilyEventType)data[offset];
            offset += Global.SIZE_BYTE;
            
            // Exactly three parameters are read for every event type, even those that use fewer,
            // so indexes 0 to 2 always exist for getEventDesc.
            mParams = new int[3];
            for (int a = 0; a < 3; ++a)
            {
                mParams[a] = BitConverter.ToInt32(data, offset);
                offset += Global.SIZE_INT;
            }

            // The description is a 32-bit byte count followed by that many bytes, with no NUL
            // stripping. A count of 6 reads 6 bytes and moves offset by 6. A count of zero or less
            // yields an empty string and moves nothing past the count itself.
            int paramDescriptionSize = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            if (paramDescriptionSize > 0)
            {
                mParamDescription = Encoding.UTF8.GetString(data, offset, paramDescriptionSize);
                offset += paramDescriptionSize;
            }
            else
                mParamDescription = string.Empty;
        }
        
        public override string ToString()
        {
            return "公会动态：" + mName + " - " + mLevel + " - " + mVipLevel;
        }
    }
    
    /// <summary>
    /// Family overview: two 64-byte name slots, six 32-bit values and a can-get-money flag. Then
    /// come the announcement length and event count, the self post byte, the announcement bytes and
    /// finally eventNum FamilyEventInfo records.
    /// </summary>
    public class FamilyInfo
    {
        public string mFamilyName;
        public string mMasterName;
        public int mLevel;
        public int mExperience;
        public int mMaxExperience;
        public int mMemberNum;
        public int mMemberMaxNum;
        public int mFamilyMoney;
        public bool mCanGetMoney;
        public FamilyMemberPost mSelfPost;
        public string mAnnouncement;
        public List<FamilyEventInfo> mFamilyEvent;
        public FamilyInfo(byte[] data, ref int offset)
        {
            mFamilyName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            mMasterName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mMaxExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mMemberNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mMemberMaxNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mFamilyMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mCanGetMoney = data[offset] == 1;
            offset += Global.SIZE_BYTE;
            // The announcement length and event count are read here, before the post byte, but
            // used only after it. The announcement text and the events come last in the layout, so
            // these locals carry the values across.
            int announcementSize = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            int eventNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mSelfPost = (FamilyMemberPost)data[offset];
            offset += Global.SIZE_BYTE;
            // A length of 0 decodes to an empty string and leaves offset unchanged; the bytes are
            // not NUL-stripped.
            mAnnouncement = Encoding.UTF8.GetString(data, offset, announcementSize);
            offset += announcementSize;
            mFamilyEvent = new List<FamilyEventInfo>();
            for(int a = 0; a < eventNum; ++a)
            {
                mFamilyEvent.Add(new FamilyEventInfo(data, ref offset));
            }
        }
    }
    
    /// <summary>
    /// Member row: the post as a 32-bit value (a single byte in FamilyInfo), a 16-bit level, a job
    /// byte, 32-bit merit and a 64-byte name slot.
    /// </summary>
    public class FamilyMemberInfo
    {
        public FamilyMemberPost mPost;
        public int mLevel;
        public RoleJob mJob;
        public int mMeritorious;
        public string mPlayerName;

        public FamilyMemberInfo(byte[] data, ref int offset)
        {
            mPost = (FamilyMemberPost)BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            
            mJob = (RoleJob)data[offset];
            offset += Global.SIZE_BYTE;
            
            mMeritorious = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mPlayerName = Encoding.UTF8.GetString(data, offset, 64);
            offset += 64;
            // TrimEnd removes only trailing NULs, whereas the readers that use Replace remove
            // every NUL. A name with an embedded NUL keeps it here.
            mPlayerName = mPlayerName.TrimEnd('\0');
        }

        /// <summary>
        /// Centers text in a column whose width count is in the same units as the measured string.
        /// The printed widths of the text and of one space are scaled by the font size, multiplied
        /// again by Global.ZoomVal when Global.IsAndroidZoom is set. The gap is filled with whole
        /// spaces, truncating the quotient, and half of them, rounded down, go left and the rest
        /// right, so 7 spaces give 3 left and 4 right. Text already as wide as count or wider comes
        /// back unchanged. UIManager.Instance.MyFont must be loaded before this runs.
        /// </summary>
        public static string PadLeftRight(string st, int count)
        {
            Vector2 sizeStr = UIManager.Instance.MyFont.CalculatePrintedSize(st, true);
            Vector2 sizeSpace = UIManager.Instance.MyFont.CalculatePrintedSize(" ", false);
            float zoomval = 0.0f;
            if (Global.IsAndroidZoom)
                zoomval = UIManager.Instance.MyFont.size * Global.ZoomVal;
            else
                zoomval = UIManager.Instance.MyFont.size;
            sizeStr.x *= zoomval;
            sizeSpace.x *= zoomval;
            if(sizeStr.x < count)
            {
                // Example: count 120, text 60 px wide and spaces 6 px wide gives 10 spaces; with a
                // 3-character string, totalcount is 13, so it is padded left to 3+5=8 characters
                // and then right to 13.
                int spacecount = (int)((count - sizeStr.x) / sizeSpace.x ) ;
                
                int totalcount = spacecount + st.Length;
                string sttemp = st.PadLeft(st.Length + spacecount / 2);
                return sttemp.PadRight(totalcount);
            }
            return st;
        }

        /// <summary>
        /// Five columns: the colored post name, the player name, the level, the job name taken from
        /// LoadData.Instance.m_sShipTypeName at the job's integer value, and merit.
        /// </summary>
        public override string ToString()
        {
            string info = string.Empty;
            info += PadLeftRight(PostToName(mPost), 114);
            info += PadLeftRight(mPlayerName, 165);
            info += PadLeftRight(mLevel.ToString(), 70);
            info += PadLeftRight(LoadData.Instance.m_sShipTypeName[(int)mJob], 136);
            info += PadLeftRight(mMeritorious.ToString(), 207);
            return info;
        }

        /// <summary>
        /// Prefixes the label with the color entry from UIManager.Instance.mColorDict at the post's
        /// integer value and closes it with [-]. A post outside the four known values gives a bare
        /// "?" with no color.
        /// </summary>
        public static string PostToName(FamilyMemberPost post)
        {
            switch (post)
            {
                case FamilyMemberPost.FMP_Elder:       return UIManager.Instance.mColorDict[(int)post] + "长老[-]";
                case FamilyMemberPost.FMP_Master:   return UIManager.Instance.mColorDict[(int)post] + "会长[-]";
                case FamilyMemberPost.FMP_Normal:           return UIManager.Instance.mColorDict[(int)post] + "普通[-]";
                case FamilyMemberPost.FMP_SubElder:    return UIManager.Instance.mColorDict[(int)post] + "护法[-]";
                default: return "?";
            }
        }
    }
    
    /// <summary>
    /// Construction panel values: nine 32-bit fields and a can-get-money flag byte, then four
    /// 32-bit fields for the current and next member limits and level bonuses.
    /// </summary>
    public class FamilyConstructInfo
    {
        public int mLevel;
        public int mExperience;
        public int mMaxExperience;
        public int mSelfMeritorious;
        public int mBaseFamilyMoney;
        public int mFamilyLevelAddition;
        public int mSelfMeritoriousAddition;
        public int mRank;
        public int mMoneyToMeritorious;
        public bool mCanGetFamilyMoney;
        
        public int mCurMaxMemberNum;
        public int mCurFamilyLevelAddtion;
        public int mNextMaxMemberNum;
        public int mNextFamilyLevelAddtion;
        
        public FamilyConstructInfo(byte[] data, ref int offset)
        {
            mLevel = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mMaxExperience = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mSelfMeritorious = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mBaseFamilyMoney = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mFamilyLevelAddition = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mSelfMeritoriousAddition = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mRank = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mMoneyToMeritorious = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            
            mCanGetFamilyMoney = data[offset] == 1;
            offset += Global.SIZE_BYTE;
            
            mCurMaxMemberNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mCurFamilyLevelAddtion = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextMaxMemberNum = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;

            mNextFamilyLevelAddtion = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
        }
    }

    /// <summary>
    /// Join application: a trimmed 64-byte name slot, 16-bit level and VIP level, a job byte, a
    /// 32-bit apply time and a length-prefixed UTF-8 message.
    /// </summary>
    public class FamilyApplicationInfo
    {
        public string mName;
        public int mLevel;
        public int mVipLevel;
        public RoleJob mJob;
        public int mApplyTime;
        public string mMessage;

        public FamilyApplicationInfo(byte[] data, ref int offset)
        {
            mName = Encoding.UTF8.GetString(data, offset, 64);
            offset += 64;
            mName = mName.TrimEnd('\0');
            mLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            mVipLevel = BitConverter.ToInt16(data, offset);
            offset += Global.SIZE_SHORT;
            mJob = (RoleJob)data[offset];
            offset += Global.SIZE_BYTE;
            mApplyTime = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            // The message length prefix is used as read; a length of 0 gives an empty message and
            // no advance.
            int messageSize = BitConverter.ToInt32(data, offset);
            offset += Global.SIZE_INT;
            mMessage = Encoding.UTF8.GetString(data, offset, messageSize);
            offset += messageSize;
        }

        /// <summary>
        /// Only name, level and job appear in the row; VIP level, apply time and message are not
        /// part of it.
        /// </summary>
        public override string ToString()
        {
            string info = string.Empty;
            info += FamilyMemberInfo.PadLeftRight(mName, 164);
            info += FamilyMemberInfo.PadLeftRight(mLevel.ToString(), 106);
            info += FamilyMemberInfo.PadLeftRight(LoadData.Instance.m_sShipTypeName[(int)mJob], 167);
            return info;
        }
    }

    /// <summary>
    /// Family notice: a type byte and a trimmed 64-byte name, then a second 64-byte block whose
    /// meaning depends on the type.
    /// </summary>
    public class FamilyNotice
    {
        public FamilyNoticeType mFamilyNoticeType;
        public string mName;
        public string mTargetName;
        public bool mApprovalOk;

        public FamilyNotice(byte[] data, ref int offset)
        {
            mFamilyNoticeType = (FamilyNoticeType)data[offset];
            offset += Global.SIZE_BYTE;

            mName = Encoding.UTF8.GetString(data, offset, 64);
            offset += 64;
            mName = mName.TrimEnd('\0');

            switch (mFamilyNoticeType)
            {
                // For an approval notice, the block's first byte is the approval flag, offset
                // skips the whole 64 bytes, and the target name is set to mName. Every other type
                // reads the block as the target name.
                case FamilyNoticeType.FNT_ApprovalFamilyApplication:
                    {
                        mApprovalOk = data[offset] == 1;
                        offset += 64;
                        mTargetName = mName;
                        break;
                    }
                default:
                    {
                        mTargetName = Encoding.UTF8.GetString(data, offset, 64);
                        offset += 64;
                        mTargetName = mTargetName.TrimEnd('\0');
                        break;
                    }
            }
        }
    }
    
    public class GameGoalTarget
    {
        public GameGoalType mType;
        public int mCurValue;
        public int mMaxValue;
        public int[] mParams;
        /// <summary>
        /// Reads a goal target from consecutive list entries: type, current value, maximum, a
        /// parameter count, then that many parameters. Entries [2, 5, 10, 2, 7, 9] give current 5,
        /// maximum 10 and mParams {7, 9}, and move offset by 6. With a count of 0 or less, mParams
        /// stays null.
        /// </summary>
        public GameGoalTarget(List<TextProtocolData> dataList, ref int offset)
        {
            mType = (GameGoalType)(int)dataList[offset].mValue;
            offset += 1;

            mCurValue = (int)dataList[offset].mValue;
            offset += 1;

            mMaxValue = (int)dataList[offset].mValue;
            offset += 1;

            int paramNum = (int)dataList[offset].mValue;
            offset += 1;

            if (paramNum > 0)
            {
                mParams = new int[paramNum];
                for (int a = 0; a < paramNum; ++a)
                {
                    mParams[a] = (int)dataList[offset].mValue;
                    offset += 1;
                }
            }
        }
    }

    // 游戏目标奖励信息
    public class GameGoalAward
    {
        public GameGoalAwardType mType;
        public int[] mParams;
        /// <summary>
        /// Always consumes four entries: the award type, then exactly three parameters.
        /// </summary>
        public GameGoalAward(List<TextProtocolData> dataList, ref int offset)
        {
            mType = (GameGoalAwardType)(int)dataList[offset].mValue;
            offset += 1;

            mParams = new int[3];
            for (int a = 0; a < 3; ++a)
            {
                mParams[a] = (int)dataList[offset].mValue;
                offset += 1;
            }
        }
    }

    // 游戏目标信息
    public class GameGoal
    {
        public int mID;
        public string mTitle;
        public GameGoalAwardStatus mStatus;
        public List<GameGoalTarget> mTargets;
        public List<GameGoalAward> mAwards;
        /// <summary>
        /// Entry order is id, title string, target count and targets, award count and awards, and
        /// the status last. The status position therefore shifts with the number and size of the
        /// nested records. A goal with one two-parameter target and one award spans 1 + 1 + 1 + 6 +
        /// 1 + 4 + 1 = 15 entries.
        /// </summary>
        public GameGoal(List<TextProtocolData> dataList, ref int offset)
        {
            mID = (int)dataList[offset].mValue;
            offset += 1;
            
            mTitle = (string)dataList[offset].mValue;
            offset += 1;

            mTargets = new List<GameGoalTarget>();
            mAwards = new List<GameGoalAward>();
            
            int targetsNum = (int)dataList[offset].mValue;
            offset += 1;
            for (int a = 0; a < targetsNum; ++a)
                mTargets.Add(new GameGoalTarget(dataList, ref offset));

            int awardsNum = (int)dataList[offset].mValue;
            offset += 1;
            for (int a = 0; a < awardsNum; ++a)
                mAwards.Add(new GameGoalAward(dataList, ref offset));

            mStatus = (GameGoalAwardStatus)(int)dataList[offset].mValue;
            offset += 1;
        }
    }

    // 游戏目标集合
    public class GameGoalAwardInfo
    {
        public List<GameGoal> mGoals;
        /// <summary>
        /// A count entry comes before the goals, and each goal advances the shared offset by its
        /// own length.
        /// </summary>
        public GameGoalAwardInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mGoals = new List<GameGoal>();
            int num = (int)dataList[offset].mValue;
            offset += 1;
            for (int a = 0; a < num; ++a)
            {
                mGoals.Add(new GameGoal(dataList, ref offset));
            }
        }
    }
    
    // 每日活动奖励信息
    public class DailyAwardInfo
    {
        /// <summary>
        /// g_dailyname, g_dailyopenui, g_dailyLevelRequire and g_dailyActionNumber each hold 20
        /// entries aligned by activity index, the same index used for mCurValue and mMaxValue.
        /// Adding an activity means extending all four arrays and the count of 20 in the
        /// constructor.
        /// </summary>
        public static string []g_dailyname = {"每日登陆", "领取登陆礼包", "通关副本", "强化装备", "易筋", "升级仙术",
                                        "打竞技场", "加速修行", "参加三藏伏魔", "天降奇财", "通关伏魔录",
                                        "合成装备", "观星", "获得橙色星命", "庄园收获", "庄园贸易",
                                        "九九连环", "琅琊寰洞购买", "参加群英战", "通关九霄十殿"};
        public static string []g_dailyopenui = {string.Empty, "MobGiftUI", "MobDungeonBoardUI", "MobStrengthUI", "MobPeiYangUI", "MobKejiUI",
                                        "MobArenaUI", "MobXiuXingUI", "MobDailyActionUI", "MobBuyMoneyUI", "MobYXFBUI",
                                        "MobRoleUI", "MobGetDestinyUI", "MobGetDestinyUI", "MobGardenUI", "MobGardenUI",
                                        "MobNineTaskUI", "MobMagicShopUI", "MobDailyActionUI", "MobSkyTempleUI"};
        /// <summary>
        /// g_rewardRequire and g_rewardvalue each hold 10 entries, aligned with each other and with
        /// the mAwardGet slots.
        /// </summary>
        public static int[] g_rewardRequire = {20, 40, 60, 80, 100, 120, 140, 160, 180, 200};
        public static string[] g_rewardvalue = {"2000阅历", "50000银币", "25体力", "100声望", "20元宝", "5000阅历", "100000银币", "50体力", "300声望", "80元宝"};
        public static int[] g_dailyLevelRequire = {1, 1, 1, 5, 17, 5, 20, 20, 20, 21, 22, 20, 25, 25, 30, 30, 32, 35, 40, 50};
        public static int[] g_dailyActionNumber = {20, 20, 1, 2, 2, 2, 1, 5, 5, 2, 2, 5, 1, 5, 1, 1, 1, 1, 10, 2};
        public int mActivity;
        public bool []mAwardGet; // 奖励领取情况
        public int []mCurValue;  // 每日活动每完成一次的当前值
        public int []mMaxValue;  // 每日活动每完成一次的最大值
        /// <summary>
        /// Consumes 51 entries: the activity value, ten award flags (true only for 1), then twenty
        /// pairs with current and maximum interleaved. Relative to the start, activity k's current
        /// value is entry 11 + 2k and its maximum is entry 12 + 2k.
        /// </summary>
        public DailyAwardInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mActivity = (int)dataList[offset].mValue;
            offset += 1;
            mAwardGet = new bool[10];
            mCurValue = new int[20];
            mMaxValue = new int[20];
            
            for (int a = 0; a < 10; ++a)
            {
                mAwardGet[a] = (int)dataList[offset].mValue == 1;
                offset += 1;
            }
            for (int a = 0; a < 20; ++a)
            {
                mCurValue[a] = (int)dataList[offset].mValue;
                offset += 1;
                mMaxValue[a] = (int)dataList[offset].mValue;
                offset += 1;
            }
        }
    }
    
    // 每日登录奖励信息
    public class DailyLoginInfo
    {
        public int mDay;
        public bool mCanGetAward;
        public bool mIsGotAward;
        /// <summary>
        /// Three entries: the day number, then the can-get and already-got flags, each true only
        /// for 1.
        /// </summary>
        public DailyLoginInfo(List<TextProtocolData> dataList, ref int offset)
        {
            mDay = (int)dataList[offset].mValue;
            offset += 1;
            mCanGetAward = (int)dataList[offset].mValue == 1;
            offset += 1;
            mIsGotAward = (int)dataList[offset].mValue == 1;
            offset += 1;
        }
    }
    
    public class AwardDescBuilder
    {
        public AwardDescBuilder()
        {}

        /// <summary>
        /// Maps an award key to its display word. GoldMoney and GoldMoneyEx share the same word,
        /// and any other key, null included, returns an empty string.
        /// </summary>
        public static string buildDesc(string awardType)
        {
            switch(awardType)
            {
                case "Vitality":
                    return "体力";
                case "Money":
                    return "银币";
                case "GoldMoney":
                    return "元宝";
                case "Sophisticate":
                    return "阅历";
                case "Credit":
                    return "声望";
                case "Experience":
                    return "经验";
                case "GoldMoneyEx":
                    return "元宝";
                default:
                    return string.Empty;
            }
        }
    }
}
