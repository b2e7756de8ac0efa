/*
 * Holds the task records read from byte buffers. Each byte constructor advances a shared offset,
 * so records can be read one after another from the same buffer. String fields have a fixed size
 * of 64 or 256 bytes with every NUL removed, except TaskNotify, whose message has an explicit
 * length. TaskExtraInfo reads a count and then that many TaskRewardItemInfo records. TaskInfo and
 * TaskCanAcceptInfo can also be built from plain values.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ObneTra
{
    public class TaskNotify
    {
        public int mTaskID;
        public int mOpCode;
        public int mMessageLength;
        public string mMessage;
        /// <summary>
        /// The header is 7 bytes: a 4-byte ID, a 1-byte opcode and a 2-byte signed length. With a
        /// length of 5, the offset advances by 12.
        /// </summary>
        public TaskNotify(byte[] data, ref int offset)
        {
            this.mTaskID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mOpCode = data[offset];
            offset++;
            this.mMessageLength = BitConverter.ToInt16(data, offset);
            offset += 2;
            // A zero or negative length yields an empty message and uses no further bytes. Because
            // ToInt16 is signed, lengths above 32767 read as negative.
            if (this.mMessageLength > 0)
            {
                this.mMessage = Encoding.UTF8.GetString(data, offset, this.mMessageLength);
                offset += this.mMessageLength;
            }
            else
            {
                this.mMessage = string.Empty;
            }
        }
    }
}
// ================================================ //
namespace ObneTra
{
    public class TaskInfo
    {
        public int mTaskID;
        public int mTaskType;
        public string mName;
        public bool mCompleted;
        public int mEndNpc;
        public TaskInfo(int taskid, int tasktype, string taskname, bool completed, int endnpc)
        {
            this.mTaskID = taskid;
            this.mTaskType = tasktype;
            this.mName = taskname;
            this.mCompleted = completed;
            this.mEndNpc = endnpc;
        }
        /// <summary>
        /// Uses 75 bytes: a 4-byte ID, a 2-byte type, a 64-byte name, a completion byte that counts
        /// as true only when it equals 1, and a 4-byte end NPC.
        /// </summary>
        public TaskInfo(byte[] data, ref int offset)
        {
            this.mTaskID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mTaskType = BitConverter.ToInt16(data, offset);
            offset += 2;
            // Replace removes every NUL in the field, not only the trailing padding.
            this.mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mCompleted = (data[offset] == 1);
            offset++;
            this.mEndNpc = BitConverter.ToInt32(data, offset);
            offset += 4;
        }
    }
}
// ================================================ //
namespace ObneTra
{
    public class TaskRewardItemInfo
    {
        public int mItemType;
        public int mItemID;
        public int mItemNum;
        /// <summary>
        /// Each reward item uses 10 bytes: a 4-byte type, a 4-byte ID and a 2-byte count.
        /// </summary>
        public TaskRewardItemInfo(byte[] data, ref int offset)
        {
            this.mItemType = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mItemID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mItemNum = BitConverter.ToInt16(data, offset);
            offset += 2;
        }
    }
    public class TaskExtraInfo
    {
        public int mTaskID;
        public string mDescription;
        public int mStartNpc;
        public int mEndNpc;
        public string mDetail;
        public int mRewardMoney;
        public int mRewardGoldMoney;
        public int mRewardVitality;
        public int mRewardCredit;
        public int mRewardSophisticate;
        public int mRewardExperience;
        public int mRewardItemNum;
        public List<TaskRewardItemInfo> mRewardItems;
        /// <summary>
        /// The fixed part is 550 bytes: the ID, two 256-byte text fields, two NPC IDs, six reward
        /// integers and a 2-byte item count. Items follow at 10 bytes each, so 3 items make the
        /// record 580 bytes.
        /// </summary>
        public TaskExtraInfo(byte[] data, ref int offset)
        {
            this.mTaskID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mDescription = Encoding.UTF8.GetString(data, offset, 256).Replace("\0", string.Empty);
            offset += 256;
            this.mStartNpc = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mEndNpc = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mDetail = Encoding.UTF8.GetString(data, offset, 256).Replace("\0", string.Empty);
            offset += 256;
            this.mRewardMoney = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardGoldMoney = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardVitality = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardCredit = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardSophisticate = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardExperience = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mRewardItemNum = BitConverter.ToInt16(data, offset);
            offset += 2;
            this.mRewardItems = new List<TaskRewardItemInfo>();
            // A negative item count from the signed 16-bit read results in an empty list.
            for (int i = 0; i < this.mRewardItemNum; i++)
            {
                this.mRewardItems.Add(new TaskRewardItemInfo(data, ref offset));
            }
        }
    }
    public class TaskCanAcceptInfo
    {
        public int mTaskID;
        public int mTaskType;
        public string mName;
        public int mLevelLimitation;
        public int mStartNpc;
        public TaskCanAcceptInfo(int taskid, int tasktype, string name, int limit, int startnpc)
        {
            this.mTaskID = taskid;
            this.mTaskType = tasktype;
            this.mName = name;
            this.mLevelLimitation = limit;
            this.mStartNpc = startnpc;
        }
        /// <summary>
        /// Uses 76 bytes: a 4-byte ID, a 2-byte type, a 64-byte name, a 2-byte level limit and a
        /// 4-byte start NPC.
        /// </summary>
        public TaskCanAcceptInfo(byte[] data, ref int offset)
        {
            this.mTaskID = BitConverter.ToInt32(data, offset);
            offset += 4;
            this.mTaskType = BitConverter.ToInt16(data, offset);
            offset += 2;
            this.mName = Encoding.UTF8.GetString(data, offset, 64).Replace("\0", string.Empty);
            offset += 64;
            this.mLevelLimitation = BitConverter.ToInt16(data, offset);
            offset += 2;
            this.mStartNpc = BitConverter.ToInt32(data, offset);
            offset += 4;
        }
    }
}
