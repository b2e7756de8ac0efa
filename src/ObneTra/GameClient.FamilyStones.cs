/*
 * Builds the client's family (guild) and gem-stone requests as byte packets and sends them, and
 * applies the family, family-fight and stone results that come back. Each send method writes a
 * one-byte ClientMessageType and then a fixed payload: 4-byte ints from BitConverter, 2-byte
 * shorts, single flag bytes, zero-padded 64-byte UTF-8 name fields, or length-prefixed UTF-8 text.
 * It passes the array to UnityNetWork.Instance.SendData inside a try that logs any exception and
 * returns false. The receiving methods store data in static fields of page and window classes and
 * raise their arrival or changed flags, or they show labels and chat lines. Invite handling spans
 * both halves: onFamilyNotice saves the inviter and family name in fields, and
 * ProcessInviteFamliyCallBack later sends them back through replyInviteJoinFamily.
 */
using System;
using System.Collections.Generic;				// For List<>
using System.Text;								// For UTF8 conversion
using UnityEngine;

namespace ObneTra
{
    public partial class GameClient
    {
        #region IClient接口实现

        #region 公会操作相关
        /// <summary>
        /// Sends a 5-byte packet: the message type byte, then beginIndex as 4 bytes in
        /// BitConverter's platform byte order at offsets 1 to 4. A return of true only means
        /// SendData returned without throwing. It does not mean the server accepted the request.
        /// </summary>
        public bool getFamilyMemberList(int beginIndex)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.GetFamilyMemberList;
                // BitConverter.GetBytes on an int always yields exactly 4 bytes, so the copy fills
                // offsets 1 to 4 and leaves nothing unset.
                Array.Copy(BitConverter.GetBytes(beginIndex), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from building or sending is logged by message only and turned into
                // false, so callers learn nothing more about the cause.
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends a packet that is only the message type byte, with no payload.
        /// </summary>
        public bool getFamilyConstructInfo()
        {
            try
            {
                byte[] param = new byte[1];
                param[0] = (byte)ClientMessageType.GetFamilyConstructInfo;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses the same 5-byte layout as getFamilyMemberList, a type byte plus a 4-byte start
        /// index, and differs only in the message type.
        /// </summary>
        public bool getFamilyActivityList(int beginIndex)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.GetFamilyActivityList;
                Array.Copy(BitConverter.GetBytes(beginIndex), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses the same 5-byte type-plus-start-index layout as the other paged family requests.
        /// </summary>
        public bool getFamilyWarInfo(int beginIndex)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.GetFamilyWarInfo;
                Array.Copy(BitConverter.GetBytes(beginIndex), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Another 5-byte paged request. The matching reply is stored by
        /// onGetFamilyApplicationList, which receives a begin index and a maximum count.
        /// </summary>
        public bool getFamilyApplicationList(int beginIndex)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.GetFamilyApplicationList;
                Array.Copy(BitConverter.GetBytes(beginIndex), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 66 bytes: the type at offset 0, the family name as UTF-8 in a 64-byte field at
        /// offsets 1 to 64, and a gold-money flag byte (1 or 0) at offset 65.
        /// </summary>
        public bool createFamily(string familyName, bool useGoldMoney)
        {
            try
            {
                // The array starts zeroed, so a name shorter than 64 bytes is padded with zero
                // bytes up to the flag.
                byte[] param = new byte[66];
                // A null name makes Encoding.UTF8.GetBytes throw, and the catch below turns that
                // into false.
                byte[] familyNameBytes = Encoding.UTF8.GetBytes(familyName);
                int count = 0;
                param[count] = (byte)ClientMessageType.CreateFamily;
                count += 1;
                // The copy uses the name's real byte length, so characters outside ASCII take more
                // than one byte each. Bytes that would run past the end of param make Array.Copy
                // throw, which the catch turns into false.
                Array.Copy(familyNameBytes, 0, param, count, familyNameBytes.Length);
                // The cursor moves by the full field width of 64, not by the name's length, so the
                // flag always sits at offset 65.
                count += 64;
                param[count] = (byte)(useGoldMoney ? 1 : 0);
                count += 1;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends a variable-length packet: the type byte, a 64-byte zero-padded family name, a
        /// 4-byte message byte length, and then the message bytes.
        /// </summary>
        public bool applyJoinFamily(string familyName, string message)
        {
            try
            {
                byte[] familyNameBytes = Encoding.UTF8.GetBytes(familyName);
                byte[] messageBytes = Encoding.UTF8.GetBytes(message);
                // 69 is 1 type byte plus 64 name bytes plus 4 length bytes. For example, the
                // 5-byte message "hello" gives a 74-byte packet with the length field holding 5.
                byte[] param = new byte[69 + messageBytes.Length];
                int count = 0;
                param[count] = (byte)ClientMessageType.ApplyJoinFamily;
                count += 1;
                Array.Copy(familyNameBytes, 0, param, count, familyNameBytes.Length);
                count += 64;
                // The length prefix counts UTF-8 bytes, not characters, so the receiver can find
                // where the message ends.
                Array.Copy(BitConverter.GetBytes(messageBytes.Length), 0, param, count, 4);
                count += 4;
                // An empty message copies nothing and leaves a 69-byte packet whose length field
                // is 0.
                Array.Copy(messageBytes, 0, param, count, messageBytes.Length);
                count += messageBytes.Length;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the type byte, the announcement's UTF-8 byte length as 4 bytes, and the
        /// announcement bytes. An empty string gives a 5-byte packet with length 0.
        /// </summary>
        public bool modifyFamilyAnnouncement(string announcement)
        {
            try
            {
                byte[] announcementBytes = Encoding.UTF8.GetBytes(announcement);
                byte[] param = new byte[5 + announcementBytes.Length];
                int count = 0;
                param[count] = (byte)ClientMessageType.ModifyFamilyAnnouncement;
                count += 1;
                Array.Copy(BitConverter.GetBytes(announcementBytes.Length), 0, param, count, 4);
                count += 4;
                Array.Copy(announcementBytes, 0, param, count, announcementBytes.Length);
                count += announcementBytes.Length;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends only the message type byte. onGetFamilyMoney handles the result.
        /// </summary>
        public bool getFamilyMoney()
        {
            try
            {
                byte[] param = new byte[1];
                param[0] = (byte)ClientMessageType.GetFamilyMoney;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends only the message type byte. On an FOR_Ok result, onQuitFamily clears the local
        /// family name and closes the family window.
        /// </summary>
        public bool quitFamily()
        {
            try
            {
                byte[] param = new byte[1];
                param[0] = (byte)ClientMessageType.QuitFamily;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 65 bytes: the type byte and the member name in a 64-byte zero-padded UTF-8 field.
        /// </summary>
        public bool dismissFamilyMember(string memberName)
        {
            try
            {
                byte[] param = new byte[65];
                byte[] nameBytes = Encoding.UTF8.GetBytes(memberName);
                int count = 0;
                param[count] = (byte)ClientMessageType.DismissFamilyMember;
                count += 1;
                // The name's UTF-8 bytes must fit in the 64 bytes after the type byte. Anything
                // longer makes Array.Copy throw, and the call returns false.
                Array.Copy(nameBytes, 0, param, count, nameBytes.Length);
                count += 64;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses the same 65-byte type-plus-name layout as dismissFamilyMember, with a different
        /// message type.
        /// </summary>
        public bool changeFamilyMaster(string memberName)
        {
            try
            {
                byte[] param = new byte[65];
                byte[] nameBytes = Encoding.UTF8.GetBytes(memberName);
                int count = 0;
                param[count] = (byte)ClientMessageType.ChangeFamilyMaster;
                count += 1;
                Array.Copy(nameBytes, 0, param, count, nameBytes.Length);
                count += 64;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the donated meritorious amount as a 4-byte int after the type byte. The value is
        /// sent as given, including zero or negative values.
        /// </summary>
        public bool donateFamily(int meritorious)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.DonateFamily;
                Array.Copy(BitConverter.GetBytes(meritorious), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 66 bytes: the type byte, the applicant's 64-byte name field, and then the approve
        /// flag (1 or 0) at offset 65. The flag comes after the name, which is the reverse of the
        /// order in replyInviteJoinFamily.
        /// </summary>
        public bool approvalFamilyApplication(string memberName, bool ok)
        {
            try
            {
                byte[] param = new byte[66];
                byte[] nameBytes = Encoding.UTF8.GetBytes(memberName);
                int count = 0;
                param[count] = (byte)ClientMessageType.ApprovalFamilyApplication;
                count += 1;
                Array.Copy(nameBytes, 0, param, count, nameBytes.Length);
                count += 64;
                param[count] = (byte)(ok ? 1 : 0);
                count += 1;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the invited player's name in the usual 65-byte type-plus-name layout.
        /// </summary>
        public bool inviteJoinFamily(string memberName)
        {
            try
            {
                byte[] param = new byte[65];
                byte[] nameBytes = Encoding.UTF8.GetBytes(memberName);
                int count = 0;
                param[count] = (byte)ClientMessageType.InviteJoinFamily;
                count += 1;
                Array.Copy(nameBytes, 0, param, count, nameBytes.Length);
                count += 64;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 130 bytes: the type byte, the accept flag at offset 1, the inviter name in bytes 2
        /// to 65, and the family name in bytes 66 to 129. Both name fields are 64 bytes wide and
        /// zero-padded.
        /// </summary>
        public bool replyInviteJoinFamily(bool ok, string invitorName, string familyName)
        {
            try
            {
                byte[] param = new byte[130];
                byte[] invitorNameBytes = Encoding.UTF8.GetBytes(invitorName);
                byte[] familyNameBytes = Encoding.UTF8.GetBytes(familyName);
                int count = 0;

                param[count] = (byte)ClientMessageType.ReplyInviteJoinFamily;
                count += 1;
                
                // The accept flag comes before the names here, unlike the approval packet where it
                // trails the name.
                param[count] = (byte)(ok ? 1 : 0);
                count += 1;

                Array.Copy(invitorNameBytes, 0, param, count, invitorNameBytes.Length);
                // The cursor moves by the field width, so the family name always starts at offset
                // 66 whatever the inviter name's length.
                count += 64;
                
                Array.Copy(familyNameBytes, 0, param, count, familyNameBytes.Length);
                count += 64;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }
        #endregion

        #region 宝石系统相关
        /// <summary>
        /// Sends only the message type byte. onGetStoneBagData receives the matching item list.
        /// </summary>
        public bool getStoneBagData()
        {
            try
            {
                byte[] param = new byte[1];
                param[0] = (byte)ClientMessageType.GetStoneBagData;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Global.DebugLog(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the item index as a 4-byte int after the type byte. Exceptions here are logged
        /// through Unity's Debug.Log instead of Global.DebugLog.
        /// </summary>
        public bool getEquipStoneInfo(int itemIndex)
        {
            try
            {
                byte[] param = new byte[5];
                param[0] = (byte)ClientMessageType.GetEquipStoneInfo;
                Array.Copy(BitConverter.GetBytes(itemIndex), 0, param, 1, 4);
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 11 bytes: type (1), target item index (4), stone item index (4), and slot index as
        /// a 2-byte short (2).
        /// </summary>
        public bool equipStone(int targetIndex, int stoneIndex, short slotIndex)
        {
            try
            {
                byte[] param = new byte[11];
                int count = 0;
                param[count] = (byte)ClientMessageType.EquipStone;
                count += 1;
                Array.Copy(BitConverter.GetBytes(targetIndex), 0, param, count, 4);
                count += 4;
                Array.Copy(BitConverter.GetBytes(stoneIndex), 0, param, count, 4);
                count += 4;
                // BitConverter.GetBytes on a short yields 2 bytes, which is why the slot field is
                // 2 bytes wide.
                Array.Copy(BitConverter.GetBytes(slotIndex), 0, param, count, 2);
                count += 2;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 7 bytes: type (1), target item index (4), and slot index as a short (2).
        /// </summary>
        public bool unequipStone(int targetIndex, short slotIndex)
        {
            try
            {
                byte[] param = new byte[7];
                int count = 0;
                param[count] = (byte)ClientMessageType.UnequipStone;
                count += 1;
                Array.Copy(BitConverter.GetBytes(targetIndex), 0, param, count, 4);
                count += 4;
                Array.Copy(BitConverter.GetBytes(slotIndex), 0, param, count, 2);
                count += 2;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 5 bytes: the type byte and the target item index.
        /// </summary>
        public bool getStoneRecastingInfo(int targetIndex)
        {
            try
            {
                byte[] param = new byte[5];
                int count = 0;
                param[count] = (byte)ClientMessageType.GetStoneRecastingInfo;
                count += 1;
                Array.Copy(BitConverter.GetBytes(targetIndex), 0, param, count, 4);
                count += 4;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends 6 bytes: type, the 4-byte target index, and the recasting option as a single byte.
        /// </summary>
        public bool recastingStone(int targetIndex, StoneRecastingOption option)
        {
            try
            {
                byte[] param = new byte[6];
                int count = 0;
                param[count] = (byte)ClientMessageType.RecastingStone;
                count += 1;
                Array.Copy(BitConverter.GetBytes(targetIndex), 0, param, count, 4);
                count += 4;
                // The enum is narrowed to one byte, so only option values from 0 to 255 travel
                // unchanged.
                param[count] = (byte)option;
                count += 1;
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends the type byte, the item count as 4 bytes, and then each item index as 4 bytes, in
        /// list order. For 3 indices the packet is 5 + 3 * 4 = 17 bytes. An empty list gives 5
        /// bytes with count 0, and a null list throws and returns false.
        /// </summary>
        public bool getStoneComposeInfo(List<int> itemIdxList)
        {
            try
            {
                // The count is read once and used both to size the array and to bound the loop, so
                // the two always agree.
                int curCount = itemIdxList.Count;
                byte[] param = new byte[5 + curCount * 4];
                int count = 0;
                param[count] = (byte)ClientMessageType.GetStoneComposeInfo;
                count += 1;
                Array.Copy(BitConverter.GetBytes(curCount), 0, param, count, 4);
                count += 4;
                for (int i = 0; i < curCount; ++i)
                {
                    Array.Copy(BitConverter.GetBytes(itemIdxList[i]), 0, param, count, 4);
                    count += 4;
                }
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Uses the same count-prefixed index list layout as getStoneComposeInfo and differs only
        /// in the message type.
        /// </summary>
        public bool composeStone(List<int> itemIdxList)
        {
            try
            {
                int curCount = itemIdxList.Count;
                byte[] param = new byte[5 + curCount * 4];
                int count = 0;
                param[count] = (byte)ClientMessageType.ComposeStone;
                count += 1;
                Array.Copy(BitConverter.GetBytes(curCount), 0, param, count, 4);
                count += 4;
                for (int i = 0; i < curCount; ++i)
                {
                    Array.Copy(BitConverter.GetBytes(itemIdxList[i]), 0, param, count, 4);
                    count += 4;
                }
                UnityNetWork.Instance.SendData(param);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
                return false;
            }
        }
        #endregion

        #region 公会相关数据接收部分
        /// <summary>
        /// Hands the family list to MobTongApplyUI's static fields. The data is assigned before the
        /// arrival flag is raised.
        /// </summary>
        private void onGetFamilyList(FamilyList info)
        {
            MobTongApplyUI.ms_info = info;
            MobTongApplyUI.ms_infoarrived = true;
        }

        /// <summary>
        /// Records the player's family name on MyPlayer and publishes the info to pageFamilyInfo.
        /// The arrival flag is set after the data field.
        /// </summary>
        private void onGetFamilyInfo(FamilyInfo info)
        {
            string leftTopInfoString = info.mFamilyName + "\r\n公会族长：" + info.mMasterName + "\r\n公会等级：" + info.mLevel.ToString() 
                + "\r\n公会经验：" + info.mExperience.ToString() + "/" + info.mMaxExperience.ToString()
                + "\r\n公会成员：" + info.mMemberNum.ToString() + "/" + info.mMemberMaxNum.ToString();
            string declarationString = info.mAnnouncement;
            string familymoney = "俸禄：" + info.mFamilyMoney.ToString();
            // Keeping MyPlayer.mFamilyName in step with the server matters because onQuitFamily
            // and the dismiss notice clear it.
            MyPlayer.mFamilyName = info.mFamilyName;


            pageFamilyInfo.ms_info = info;
            pageFamilyInfo.ms_InfoArrived = true;
            
        }

        /// <summary>
        /// Stores the member page's start index, maximum count and rows, and then raises the
        /// arrival flag last.
        /// </summary>
        private void onGetFamilyMemberList(int beginIndex, int maxNum, List<FamilyMemberInfo> infoList)
        {
            pageFamilyMember.ms_infoList = infoList;
            pageFamilyMember.ms_beginIndex = beginIndex;
            pageFamilyMember.ms_MaxNum = maxNum;
            pageFamilyMember.ms_infoarrived = true;
        }

        /// <summary>
        /// Publishes the construct info to pageFamilyBuild after computing a total family money
        /// from integer multipliers.
        /// </summary>
        private void onGetFamilyConstructInfo(FamilyConstructInfo info)
        {
            // Each addition is a share out of 10000 and is applied in turn, with a truncating
            // integer division after each step. For example, base 1000 with level addition 500
            // gives 1000*10500/10000 = 1050, and then self addition 2000 gives 1050*12000/10000 =
            // 1260.
            int totalFamilyMoney = (info.mBaseFamilyMoney * (10000 + info.mFamilyLevelAddition)) / 10000 * (10000 + info.mSelfMeritoriousAddition)/ 10000;
            string infoString = "当前等级：" + info.mLevel.ToString() 
                + "\r\n公会排名：" + info.mRank.ToString()
                + "\r\n当前经验：" + info.mExperience.ToString() + "/" + info.mMaxExperience.ToString() 
                + "\r\n俸禄：" 
                + "\r\n基础：" + info.mBaseFamilyMoney.ToString() 
                + "\r\n公会等级加成：" + info.mFamilyLevelAddition.ToString() 
                + "\r\n贡献度加成：" + info.mSelfMeritoriousAddition.ToString()
                + "\r\n总共：" + totalFamilyMoney.ToString()
                + "\r\n贡献值：" + info.mSelfMeritorious.ToString();
            // The arrival flag is set before the info field here, the reverse of the order used in
            // the other handlers.
            pageFamilyBuild.ms_infoArrived = true;
            pageFamilyBuild.ms_familyConstructInfo = info;

        }

        private void onGetFamilyActivityList()
        { 
        }

        private void onGetFamilyWarInfo()
        {
        }

        /// <summary>
        /// Stores the application page's start index, maximum count and rows, and raises the
        /// arrival flag after them.
        /// </summary>
        private void onGetFamilyApplicationList(int beginIndex, int maxNum, List<FamilyApplicationInfo> infoList)
        {
               pageFamilyApplication.ms_beginIndex = beginIndex;
               pageFamilyApplication.ms_MaxNum = maxNum;
               pageFamilyApplication.ms_infoList = infoList;
               pageFamilyApplication.ms_infoarrived = true;

        }

        /// <summary>
        /// Every family operation result first goes through handleFamilyOperationResult, which
        /// shows a label for failure codes. The follow-up step runs only on FOR_Ok, and here it
        /// opens the MobTongUI window.
        /// </summary>
        private void onCreateFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if(result == FamilyOperationResult.FOR_Ok)
            {
		  	    UIManager.Instance.OpenUi("MobTongUI", true);
            }
        }

        /// <summary>
        /// On success this marks the application page as changed and calls getFamilyInfo again.
        /// </summary>
        private void onApprovalFamilyApplication(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                pageFamilyApplication.ms_infochanged = true;
                getFamilyInfo();
            }
        }

        /// <summary>
        /// On success this shows a confirmation label and marks the build page as changed.
        /// </summary>
        private void onDonateFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                MessageBoxManager.Instance.MessageLabel("捐献成功");
                pageFamilyBuild.ms_infoChanged = true;
            }
        }

        /// <summary>
        /// On success this confirms that the application was submitted and marks MobTongApplyUI as
        /// changed.
        /// </summary>
        private void onApplyJoinFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                MessageBoxManager.Instance.MessageLabel("申请已提交");
                MobTongApplyUI.ms_infochanged = true;
            }
        }

        /// <summary>
        /// On success this marks the info page as changed.
        /// </summary>
        private void onModifyFamilyAnnouncement(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                pageFamilyInfo.ms_infoChanged = true;
            }
        }

        /// <summary>
        /// On success this clears mCanGetMoney on the stored family info. It reads
        /// pageFamilyInfo.ms_info, so that info must have arrived before this result comes in.
        /// </summary>
        private void onGetFamilyMoney(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                pageFamilyInfo.ms_info.mCanGetMoney = false;
                MessageBoxManager.Instance.MessageLabel("领取俸禄成功");
            }
        }

        /// <summary>
        /// On success this clears the local family name and closes MobTongUI, which matches the
        /// state after a dismissal notice names this player.
        /// </summary>
        private void onQuitFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                MyPlayer.mFamilyName = string.Empty;
                UIManager.Instance.CloseUi("MobTongUI");
            }
        }

        /// <summary>
        /// On success this marks the member page as changed.
        /// </summary>
        private void onDismissFamilyMember(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                pageFamilyMember.ms_infochanged = true;
            }
        }

        /// <summary>
        /// On success this calls getFamilyInfo again and marks the member page as changed, because
        /// leadership shows on both pages.
        /// </summary>
        private void onChangeFamilyMaster(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
            if (result == FamilyOperationResult.FOR_Ok)
            {
                getFamilyInfo();
                pageFamilyMember.ms_infochanged = true;
            }
        }

        /// <summary>
        /// Only the shared result message applies. No state changes here.
        /// </summary>
        private void onReplyInviteJoinFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
        }

        /// <summary>
        /// Only the shared result message applies. No state changes here.
        /// </summary>
        private void onInviteJoinFamily(FamilyOperationResult result)
        {
            handleFamilyOperationResult(result);
        }

        /// <summary>
        /// Reacts to server-pushed family notices by type. Notice types not listed in the switch
        /// are ignored.
        /// </summary>
        private void onFamilyNotice(FamilyNotice notice)
        {
            switch (notice.mFamilyNoticeType)
            {
                case FamilyNoticeType.FNT_ApprovalFamilyApplication:
                    {
                        // Only an approval calls getFamilyInfo and shows a label. A rejection is
                        // posted as a red system chat line.
                        if (notice.mApprovalOk)
                        {
                            getFamilyInfo();
                            Global.DebugLog(notice.mTargetName + "同意你加入公会！");
                            MessageBoxManager.Instance.MessageLabel(notice.mTargetName + "同意你加入公会！");
                        }
                        else
                        {
                            Global.DebugLog(notice.mTargetName + "拒绝你加入公会！");
                            MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", "", "[ff0000]" + notice.mTargetName + "拒绝你加入公会！[-]");
                        }
                    }  
                    break;
                case FamilyNoticeType.FNT_ChangeFamilyMaster:
                    {
                        Global.DebugLog(notice.mTargetName + "转交会长给" + notice.mName);
                        pageFamilyInfo.ms_infoChanged = true;
                        MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", "", notice.mTargetName + "转交会长给" + notice.mName);  
                    }
                    break;
                case FamilyNoticeType.FNT_DismissFamilyMember:
                    {
                        // The player's family name is cleared only when the dismissed name equals
                        // MyPlayer.mName, compared exactly as strings.
                        if (notice.mName == MyPlayer.mName)
                        {
                            MyPlayer.mFamilyName = string.Empty;
                        }
                        Global.DebugLog(notice.mTargetName + "把" + notice.mName + "逐出公会！");
                        MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", "", notice.mTargetName + "把" + notice.mName + "逐出公会！");
                    }
                    break;
                case FamilyNoticeType.FNT_InviteJoinFamily:
                    {
                        // Builds a two-button box with an empty main button text and a cancel
                        // button. The player's choice comes back through
                        // ProcessInviteFamliyCallBack.
                        sMessageBoxInfo msgInfo = new sMessageBoxInfo();
                        msgInfo.btnText = string.Empty;
                        msgInfo.anotherBtnText = "取消";
                        msgInfo.text = "[ffcf00]" + notice.mName + "[-]邀请你加入[ffcf00]" + notice.mTargetName + "[-]";
                        msgInfo.type = MessageBoxType.MB_BothWithoutSel;
                        msgInfo.callback = ProcessInviteFamliyCallBack;

                        MessageBoxManager.Instance.MessageBox(msgInfo);
                        // The inviter and family name are saved in fields because the callback's
                        // signature carries only the button state. A later invite notice
                        // overwrites them, so the reply uses whatever these fields hold when the
                        // callback runs.
                        mInviteFamliyPlayerName = notice.mName;
                        mInviteFamliyName = notice.mTargetName;
                    }
                    break;
                case FamilyNoticeType.FNT_JoinFamily:
                    {
                        MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", "", notice.mName + "加入公会");
                        Global.DebugLog(notice.mName + "加入公会");
                    }
                    break;
                case FamilyNoticeType.FNT_QuitFamily:
                    {
                        MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", "", notice.mName + "离开公会");
                    }
                    break;
                case FamilyNoticeType.FNT_Unknown:
                    {
                        Global.DebugLog("系统错误！");
                    }
                    break;
            }
        }

        /// <summary>
        /// Dispatches family-fight text messages by their first entry, read as a string command.
        /// The values after it are read by position, and each cast must match the type the server
        /// put in that slot. An empty list returns at once.
        /// </summary>
        private void onFamilyFight(string name, List<TextProtocolData> dataList)
        {
            if (dataList.Count <= 0)
            {
                return;
            }
            string cmd = (string)dataList[0].mValue;

            // Reads "info": FamilyFightData consumes entries from index 1 and advances indx by
            // ref, then two ints follow. The over flag is cleared before the arrival flag is
            // raised.
            if (cmd == "info")
            {
                int indx = 1;
                pageFamilyFight.ms_data = new FamilyFightData(dataList, ref indx);
                pageFamilyFight.getmoney = (int)dataList[indx].mValue;
                ++indx;
                pageFamilyFight.getcredit = (int)dataList[indx].mValue;
                ++indx;

                pageFamilyFight.bOver = false;
                pageFamilyFight.ms_infoArrived = true;
            }
            else if (cmd == "nedGold")
            {
                int indx = 1;
                pageFamilyFight.ms_msgOk = true;
                pageFamilyFight.m_needGold = (int)dataList[indx].mValue;
            }
            else if (cmd == "over")
            {
                int indx = 1;
                pageFamilyFight.getmoney = (int)dataList[indx].mValue;
                ++indx;
                pageFamilyFight.getcredit = (int)dataList[indx].mValue;
                ++indx;

                pageFamilyFight.bOver = true;
                pageFamilyFight.ms_infoArrived = true;
            }
            else if (cmd == "topinfp")
            {
                int indx = 1;
                int count = (int)dataList[indx].mValue;
                ++indx;

                pageFamilyFight.ms_topList = true;
                // A count of zero or less skips the pairs and stores a fixed no-entry text.
                if (count <= 0)
                {
                    pageFamilyFight.m_TopInfo = "没有祭血";
                }
                else
                {
                    string playerName = string.Empty;
                    int num = 0;
                    Dictionary<string, int> tmplist = new Dictionary<string, int>();
                    for (int i = 0; i < count; ++i)
                    {
                        playerName = (string)dataList[indx].mValue;
                        ++indx;
                        num = (int)dataList[indx].mValue;
                        ++indx;

                        // Dictionary.Add throws on a repeated player name. That exception is not
                        // caught inside this method.
                        tmplist.Add(playerName, num);
                    }
                    // 开始排序
                    List<KeyValuePair<string, int>> arraylist = new List<KeyValuePair<string, int>>(tmplist);
                    // The list is sorted ascending by value. The loop below walks it from lowest
                    // to highest while counting ranks down from the total, so it can prepend each
                    // line and end with the highest value first.
                    arraylist.Sort(delegate(KeyValuePair<string, int> s1, KeyValuePair<string, int> s2)
                    {
                        return s1.Value.CompareTo(s2.Value);
                    });
                    tmplist.Clear();
                    string topinfo = string.Empty;
                    int num1 = arraylist.Count;
                    foreach (KeyValuePair<string, int> val in arraylist)
                    {
                        if (val.Value != 0)
                        {
                            // For values A=5, B=2, C=8: B gets rank 3, A gets rank 2 and C gets
                            // rank 1. Each line is prepended, so the text reads C, A, B.
                            topinfo = "第" + num1.ToString() + "名  " + val.Key + "  祭血" + val.Value.ToString() + "次\n" + topinfo;
                        }
                        // The rank counter drops even for zero-value entries, so a zero entry is
                        // left out of the text but still uses up a rank number.
                        --num1;
                    }
                    pageFamilyFight.m_TopInfo = topinfo;
                }
            }
            else
            {
                // Any other command goes to a BossFight kept in a field, which is created on first
                // use and reused on later calls.
                if (m_curBossFight == null)
                {
                    m_curBossFight = new BossFight();
                }
                m_curBossFight.TextFamilyProtocol(cmd, dataList);
            }
        }

        /// <summary>
        /// Sends the reply with the saved inviter and family names. isClickOk decides the accept
        /// flag, and isSelect is not read.
        /// </summary>
        private void ProcessInviteFamliyCallBack(bool isClickOk, bool isSelect)
        {
            if (isClickOk)
            {
                replyInviteJoinFamily(true, mInviteFamliyPlayerName, mInviteFamliyName);
            }
            else
            {
                replyInviteJoinFamily(false, mInviteFamliyPlayerName, mInviteFamliyName);
            }
        }

        /// <summary>
        /// Maps each family operation result to a red label and a log line. FOR_Ok and any value
        /// not listed produce nothing.
        /// </summary>
        private void handleFamilyOperationResult(FamilyOperationResult result)
        {
            switch (result)
            {
                case FamilyOperationResult.FOR_AnnouncementInvalid:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]宣言无效[-]");
                        Global.DebugLog("宣言无效！");
                    }
                     break;
                case FamilyOperationResult.FOR_ApplicationAlreadyExists:
                     {
                         MessageBoxManager.Instance.MessageLabel("[ff0000]已经申请过了[-]");
                         Global.DebugLog("已经申请过了！");
                     }
                     break;
                case FamilyOperationResult.FOR_CannotDismissMaster:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]不能开除会长[-]");
                        Global.DebugLog("不能开除族长！");
                    }
                    break;
                case FamilyOperationResult.FOR_CannotDismissSelf:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]无法开除自己[-]");
                        Global.DebugLog("不能开除自己！");
                    }
                    break;
                case FamilyOperationResult.FOR_FamilyNameInvalid:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]公会名无效[-]");
                        Global.DebugLog("公会名无效！");
                    }
                    break;
                case FamilyOperationResult.FOR_FamilyNotExists:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]公会不存在[-]");
                        Global.DebugLog("公会不存在！");
                    }
                    break;
                case FamilyOperationResult.FOR_HasFamily:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]已经有公会了[-]");
                        Global.DebugLog("已经有公会了！");
                    }
                    break;
                case FamilyOperationResult.FOR_HasGotFamilyMoney:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]已经领取过俸禄了[-]");
                        Global.DebugLog("已经领取了俸禄！");
                        // Besides the message, this clears the claim flag on the stored family
                        // info, the same as a successful claim in onGetFamilyMoney.
                        pageFamilyInfo.ms_info.mCanGetMoney = false;
                    }
                    break;
                case FamilyOperationResult.FOR_InviteAlreadyExists:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]已经邀请过了[-]");
                        Global.DebugLog("已经邀请了！");
                    }
                    break;
                case FamilyOperationResult.FOR_LevelLimitation:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]等级不够[-]");
                        Global.DebugLog("等级不够！");
                    }
                    break;
                case FamilyOperationResult.FOR_MasterCannotQuit:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]会长不能退出[-]");
                        Global.DebugLog("族长不能退出！");
                    }
                    break;
                case FamilyOperationResult.FOR_MaxApplicationNum:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]不能继续申请了[-]");
                        Global.DebugLog("已经最大申请数了！");
                    }
                    break;
                case FamilyOperationResult.FOR_MaxFamilyMemberNum:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]公会成员已经满了[-]");
                        Global.DebugLog("已经最大成员数量了！");
                    }
                    break;
                case FamilyOperationResult.FOR_MaxFamilyNameLength:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]公会名太长了[-]");
                        Global.DebugLog("公会名超长了！");
                    }
                    break;
                case FamilyOperationResult.FOR_NoEnoughGoldMoney:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]元宝不足[-]");
                        Global.DebugLog("元宝不足！");
                    }
                    break;
                case FamilyOperationResult.FOR_NoEnoughMoney:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]银币不足[-]");
                        Global.DebugLog("银币不足！");
                    }
                    break;
                case FamilyOperationResult.FOR_NoFamily:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]没有公会[-]");
                        Global.DebugLog("没有公会！");
                    }
                    break;
                case FamilyOperationResult.FOR_NoMember:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]没有成员[-]");
                        Global.DebugLog("没有成员！");
                    }
                    break;
                case FamilyOperationResult.FOR_Ok:
                    break;
                case FamilyOperationResult.FOR_PermissionLimitation:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]权限不够[-]");
                        Global.DebugLog("权限不够！");
                    }
                    break;
                case FamilyOperationResult.FOR_TargetNotExists:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]目标不存在[-]");
                        Global.DebugLog("目标不存在！");
                    }
                    break;
                case FamilyOperationResult.FOR_Unknown:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]未知错误[-]");
                        Global.DebugLog("系统错误！");
                    }
                    break;
                case FamilyOperationResult.FOR_FamilyNameExists:
                    {
                        MessageBoxManager.Instance.MessageLabel("[ff0000]公会名已经存在[-]");
                        Global.DebugLog("公会名已经存在！");
                    }
                    break;
            }
        }

        #endregion

        #region 宝石系统相关接收数据部分
        /// <summary>
        /// Delivers the stone bag items to whichever stone window is open, checking the recast
        /// window first. If both are visible, only the recast window gets the items. If neither is
        /// visible, the items are dropped. The window's counter is reset to 0 along with the new
        /// list.
        /// </summary>
        public void onGetStoneBagData(List<Item> items)
        {
            if (UIManager.Instance.isVisible("MobStoneRecastUI"))
            {
                // The "as" cast gives null if the registered window is of another type, and the
                // next line would then fail.
                MobStoneRecastUI dlgMobStoneRecast = UIManager.Instance.getwindowui("MobStoneRecastUI") as MobStoneRecastUI;
                dlgMobStoneRecast.mItems = items;
                dlgMobStoneRecast.mSetedSpaceNumber = 0;
            }
            else if (UIManager.Instance.isVisible("MobStoneCombineUI"))
            {
                MobStoneCombineUI dlgMobStoneCombine = UIManager.Instance.getwindowui("MobStoneCombineUI") as MobStoneCombineUI;
                dlgMobStoneCombine.mItems = items;
                dlgMobStoneCombine.mSetedSpaceNumber = 0;
            }
        }

        /// <summary>
        /// Passes the equipment stone info to MobStoneUI and redraws it, only while that window is
        /// visible.
        /// </summary>
        private void onGetEquipStoneInfo(EquipStoneInfo info)
        {
            if (UIManager.Instance.isVisible("MobStoneUI"))
            {
                MobStoneUI dlgMobStone = UIManager.Instance.getwindowui("MobStoneUI") as MobStoneUI;
                dlgMobStone.mCurEquipInfo = info;
                dlgMobStone.DisplayCurEquip();
            }
        }

        /// <summary>
        /// On success this asks for the target item's stone info again, and, while MobStoneUI is
        /// open, asks for details of the role on its current page. Every failure code shows a fixed
        /// label, and values not listed are ignored.
        /// </summary>
        private void onEquipStone(int targetItemIndex, EquipStoneResult result)
        {
			switch(result)
			{
			case EquipStoneResult.ESR_Ok:
			    {
                    getEquipStoneInfo(targetItemIndex);
                    if (UIManager.Instance.isVisible("MobStoneUI"))
                    {
                        MobStoneUI dlgMobStone = UIManager.Instance.getwindowui("MobStoneUI") as MobStoneUI;
                        // mCurRolePage indexes mRoles, so it has to be inside that collection's
                        // range when a success result arrives.
                        getRoleDetailInfo(dlgMobStone.mRoles[dlgMobStone.mCurRolePage].mRoleIndex, true);
                    }
				}
            	break;
			case EquipStoneResult.ESR_ItemTypeError:
                MessageBoxManager.Instance.MessageLabel("道具类型错误");
            	break;
			case EquipStoneResult.ESR_MagicAttributeError:
				MessageBoxManager.Instance.MessageLabel("道具属性错误");
            	break;
			case EquipStoneResult.ESR_NotItemOwner:
				MessageBoxManager.Instance.MessageLabel("无法装备不属于你的道具");
            	break;
			case EquipStoneResult.ESR_SlotInvalid:
				MessageBoxManager.Instance.MessageLabel("插槽错误");
            	break;
			case EquipStoneResult.ESR_StoneNotInBag:
				MessageBoxManager.Instance.MessageLabel("宝石不存在");
            	break;
			case EquipStoneResult.ESR_TargetNotEquiped:
				MessageBoxManager.Instance.MessageLabel("无法镶嵌没有装备的道具");
            	break;
			case EquipStoneResult.ESR_Unknown:
				MessageBoxManager.Instance.MessageLabel("系统错误");
				break;
			}   
        }
        #endregion

        #endregion

    }
}
