/*
 * Sends the text-protocol requests for the Sky Temple, heroes fight, activation code, nine-task
 * and friend PK features, and handles the server replies. Each request builds a TextProtocol with
 * a command name, pushes its arguments in order and sends it through Instance.sendTextProtocol.
 * Each handler reads a List<TextProtocolData> by fixed positions and casts every element, so its
 * index layout must match the server's reply exactly. Sky Temple handlers treat element 1 as a
 * status code and push results into the MobSkyTempleUI window when it is visible, or into
 * SkyTempleManager. Nine-task handlers write static MobNineTaskUI fields and then set
 * mRequestInfoArrive to true.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ObneTra
{
    public partial class GameClient
    {
           /// <summary>
           /// Silver is read from index 1 and credit from index 2. The heroes fight window is
           /// closed before the OK-only message box reports both amounts.
           /// </summary>
           private void onHeroesFightOver(string name , List<TextProtocolData> dataList )
        {
            string head = (string)dataList[0].mValue;
            int nSilver = (int)dataList[1].mValue;
            int nCredit = (int)dataList[2].mValue;
            UIManager.Instance.CloseUi("MobHeroesFightUI");
            sMessageBoxInfo info = new sMessageBoxInfo();
            info.text = "[e5f3f2]群英战结束，你获得了[ffd130]" + nSilver.ToString()+ "[-]银币,[ffd130]"+nCredit.ToString()+"[-]点声望";
            info.type = MessageBoxType.MB_OkWithoutSel;
            info.callback = null;
            MessageBoxManager.Instance.MessageBox(info);
        }

        /// <summary>
        /// A reply with only the head carries no description, so nothing is shown. The text is
        /// passed on only if the heroes fight window can be found.
        /// </summary>
        private void onGetHeroesSFightDesc(string name, List<TextProtocolData> dataList)
        {
            string head = (string)dataList[0].mValue;
            if (dataList.Count>1)
            {
                string citedesc = (string)dataList[1].mValue;
                MobHeroesFightUI wind = UIManager.Instance.getwindowui("MobHeroesFightUI") as MobHeroesFightUI;
                 if (wind != null)
                     wind.UpdataDesc(citedesc);

            }
        }



       /// <summary>
       /// The same status codes mean different things under each head. Under "Enter", 1 opens the
       /// fight window, 2 means the event is not open and 3 means the level is too low. Under
       /// "SignUp", 1 is success, 2 means the level is too low and 3 means already signed up. Any
       /// other code or head shows nothing.
       /// </summary>
       private void onJoinHeroesFightTextProtocol(string name, List<TextProtocolData> dataList)
        {
            string head = (string)dataList[0].mValue;
            int error = (int)dataList[1].mValue;
            if (head == "Enter")
            {
                if (error == 1)
                {
                    UIManager.Instance.OpenUi("MobHeroesFightUI", true);
                }
                else if (error == 2)
                {
                    MessageBoxManager.Instance.MessageLabel("活动尚未开启");
                }
                else if (error == 3)
                {
                    MessageBoxManager.Instance.MessageLabel("等级不足40级，无法参加群英战");
                }
            }
            else if (head == "SignUp")
            {
                if (error == 1)
                {
                    MessageBoxManager.Instance.MessageLabel("报名成功");
                } 
                else  if (error == 2)
                {
                    MessageBoxManager.Instance.MessageLabel("等级不足40级，无法参加群英战");
                }
                else if (error == 3)
                {
                    MessageBoxManager.Instance.MessageLabel("你已经报名参加了下次的群英战，无需重复报名");
                }
            }
        }

        /// <summary>
        /// Opens an input box that accepts up to 20 characters. ActiveCode.OnEnterCode is the
        /// callback, and ActiveCode.actcode is passed as the in/out parameter.
        /// </summary>
        private void onOpenActiveCodeUI(string name, List< TextProtocolData > dataList)
        {
            sMessageBoxInfo messageinfo = new sMessageBoxInfo();
            messageinfo.btnText = "确认";
            messageinfo.anotherBtnText = "取消";
            messageinfo.text = "激活码兑换";
            messageinfo.maxTextLen = 20;
            messageinfo.prompt = "请输入激活码：";
            messageinfo.callback = ActiveCode.OnEnterCode;
            messageinfo.InOutParam = ActiveCode.actcode;
            messageinfo.type = MessageBoxType.MB_BothWithoutSel;
            MessageBoxManager.Instance.MessageBoxInput(messageinfo);
        }

        //激活码请求
        public void SendActiveCode(string actcode)
        {
            // The entered code is sent as the single string argument of C2S_ActiveCode.
            TextProtocol textprotocol = new TextProtocol("C2S_ActiveCode");
            textprotocol.push(actcode);
            Instance.sendTextProtocol(textprotocol);
        }

        //////////////////////////////////////////////九霄十殿/////////////////////////////////////////////////////////
        //请求九宵十殿信息
        public void getSkyTempleInfo()
        {
             // Each Sky Temple request pushes a head string first. Any layer and temple arguments
             // follow in that order, so the server reads them by position.
             TextProtocol mProtocol = new TextProtocol("C2S_GetSkyTempleInfo");
             mProtocol.push("Info");
             Instance.sendTextProtocol(mProtocol);
        }
        //请求九宵十殿奖励
        public void getSkyTempleReward(int layer,int temple)
        {
            // temple is capped at 9 before sending, so 12 goes out as 9. Negative values and layer
            // are not checked.
            if (temple > 9)
                temple = 9;
            TextProtocol mProtocol = new TextProtocol("C2S_GetSkyTempleReward");
            mProtocol.push("Reward");
            mProtocol.push(layer);
            mProtocol.push(temple);
            Instance.sendTextProtocol(mProtocol);
        }
        //九霄十殿战斗
        public void startSkyTempleFight(int layer, int temple)
        {
            TextProtocol mProtocol = new TextProtocol("C2S_SkyTempleFight");
            mProtocol.push("Fight");
            mProtocol.push(layer);
            mProtocol.push(temple);
            Instance.sendTextProtocol(mProtocol);
        }

        //九霄十殿神秘对手战斗
        public void startSkyTempleMysterious()
        {
            TextProtocol mProtocol = new TextProtocol("C2S_FightSTMysterious");
            mProtocol.push("FightMysterious");
            Instance.sendTextProtocol(mProtocol);
        }


        //九霄十殿重新刷新
        public void refreshSkyTemple()
        {
            TextProtocol mProtocol = new TextProtocol("C2S_RefreshSkyTemple");
            mProtocol.push("Refresh");
            Instance.sendTextProtocol(mProtocol);
        }

        //九霄十殿上一层
        public void upstairsSkyTemple()
        {
            TextProtocol mProtocol = new TextProtocol("C2S_SkyTempleUpstairs");
            mProtocol.push("Upstairs");
            Instance.sendTextProtocol(mProtocol);
        }


        //九霄十殿扫荡
        public void startFarmSkyTemple(int layer, int templeid)
        {
            TextProtocol mProtocol = new TextProtocol("C2S_FarmSkyTemple");
            mProtocol.push("Farm");
            mProtocol.push(layer);
            mProtocol.push(templeid);
            Instance.sendTextProtocol(mProtocol);
        }


        //九霄十殿通关获取奖励
        public void getSkyTempleGift()
        {
            TextProtocol mProtocol = new TextProtocol("C2S_GetSkyTempleGift");
            mProtocol.push("Gift");
            Instance.sendTextProtocol(mProtocol);
        }

        //////////////////////////////////////回包////////////////////////////////////////

        //返回九霄十殿的信息
        private void onGetSkyTempleInfo(string name , List<TextProtocolData> dataList)
        {
            // Only status 1 carries SkyTempleInfo data, which is parsed from index 2 onward. The
            // info replaces the window's mInfo and the window is redrawn. Status 0 shows the
            // level-40 message and closes the window. Other codes are ignored.
            string head = (string)dataList[0].mValue;
            int error = (int)dataList[1].mValue;

            if (error == 1)
            {
                int offset = 2;
                SkyTempleInfo info = new SkyTempleInfo(dataList, ref offset);
                // The info is parsed before this check, so when the window is hidden the parsed
                // data is dropped.
                if (UIManager.Instance.isVisible("MobSkyTempleUI"))
                {
                    MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                    if (wind != null)
                    {
                        wind.mInfo = info;
                        wind.DisplayUI();
                    }
                }
            }
            else if (error == 0)
            {
                MessageBoxManager.Instance.MessageLabel("等级不足40级，无法进入九霄十殿");
                UIManager.Instance.CloseUi("MobSkyTempleUI");
            }
        }

        //返回九宵十殿奖励信息
        private void onGetSkyTempleReward(string name ,  List<TextProtocolData> dataList)
        {
            string head = (string)dataList[0].mValue;
            int error = (int)dataList[1].mValue;
            // Any status except -1 is treated as carrying reward data from index 2 onward.
            if(error == -1)             //服务器成错
               return;
            int offset = 2;
            SkyTempleRewardInfo info = new SkyTempleRewardInfo(dataList, ref offset);
            if (UIManager.Instance.isVisible("MobSkyTempleUI"))
            {
                MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                if (wind != null)
                {
                    wind.DisplayRewardInfo(info);
                }
            }
        }


        //返回进入九霄十殿战斗
        private void onGetSkyTempleFight(string name , List<TextProtocolData> dataList)
        {
            // Status -1 shows a system-error label. Status 3 asks the visible window to confirm
            // farming. Status 1 carries a fight result with a win flag at index 2.
            int error = (int)dataList[1].mValue;

            if (error == -1)
            {
                MessageBoxManager.Instance.MessageLabel("系统错误");
                return;
            }
            else if (error == 3)            //返回最顶冲的消息
            {
                if (UIManager.Instance.isVisible("MobSkyTempleUI"))
                {
                    MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                    if (wind != null)
                    {
                        wind.confirmStartFarm();
                    }
                }
            }
            else if (error == 1)            //战斗胜利之后的处理
            {
                bool isWin = ((int)dataList[2].mValue == 1) ? true : false;
                if (isWin)
                {
                    // Reply layout on a win: index 3 holds the new sophisticate value and index 8
                    // holds the reward item count. Items start at index 9, and indices 4 to 7 are
                    // not read. Each SkyTempleItem moves the offset past its own fields.
                    int newSophisticate = (int)dataList[3].mValue;
                    SkyTempleManager.Instance.mSophisticate = newSophisticate;

                    int offset = 9;
                    int rewardItemNumber = (int)dataList[8].mValue;
                    // With a count of 0 or less, SkyTempleManager.mItems keeps its previous list.
                    if (rewardItemNumber > 0)
                    {
                        List<SkyTempleItem> items = new List<SkyTempleItem>();
                        for (int i = 0; i < rewardItemNumber; ++i)
                        {
                            SkyTempleItem item = new SkyTempleItem(dataList, ref offset);
                            items.Add(item);
                            SkyTempleManager.Instance.mItems = items;
                        }
                    }
                }
            }
        }



        //走神秘对手的回应
        private void onGetSTMysterFight(string name, List<TextProtocolData> dataList)
        {
            // This follows the same pattern as onGetSkyTempleFight, but with a shorter layout. The
            // win flag is at index 2, the sophisticate value at 3 and the item count at 4, with
            // items from index 5.
            int error = (int)dataList[1].mValue;

            if (error == -1)
            {
                MessageBoxManager.Instance.MessageLabel("系统错误");
            }
            else if (error == 1)
            {
                bool isWin = ((int)dataList[2].mValue == 1) ? true : false;
                if (isWin)
                {
                    int newSophisticate = (int)dataList[3].mValue;
                    SkyTempleManager.Instance.mSophisticate = newSophisticate;

                    int offset = 5;
                    int rewardItemNumber = (int)dataList[4].mValue;
                    if (rewardItemNumber > 0)
                    {
                        List<SkyTempleItem> items = new List<SkyTempleItem>();
                        for (int i = 0; i < rewardItemNumber; ++i)
                        {
                            SkyTempleItem item = new SkyTempleItem(dataList, ref offset);
                            items.Add(item);
                            SkyTempleManager.Instance.mItems = items;
                        }
                    }
                }
            }
        }

        //返回九霄十殿的领取礼包信息
        private void onGetSkyTempleGift(string name, List<TextProtocolData> dataList)
        {
            // Status 2 reports the number of free stone-bag slots the player must leave, read from
            // index 2. Every status other than -1 and 2 is read as a gift list.
            int error = (int)dataList[1].mValue;
            if (error == -1)
            {
                MessageBoxManager.Instance.MessageLabel("系统错误");
            }
            else if (error == 2)
            {
                int data2 = (int)dataList[2].mValue;
                MessageBoxManager.Instance.MessageLabel("仙石背包空间不足，请预留" + data2.ToString() + "个仙石背包空间");
            }
            else
            {
                // Index 2 holds the item count, followed by one item ID per element. For example,
                // a count of 2 reads IDs at indices 3 and 4.
                int num = (int)dataList[2].mValue;
                int offset = 3;
                string mess = "您获得了\n";
                for (int i = 0; i < num; ++i)
                {
                    int itemId = (int)dataList[offset].mValue;
                    // Item info comes from ItemTable category 14. The name is prefixed with the
                    // color string stored in mStoneColorDict for its quality, and each item is
                    // listed as x1.
                    var itemInfo = ItemTable.Instance.getItemInfo(14, itemId);
                    mess = mess + UIManager.Instance.mStoneColorDict[itemInfo.mQuality] + itemInfo.mName +"[-]x1\n";
                    offset++;
                }

                if (UIManager.Instance.isVisible("MobSkyTempleUI"))
                {
                    MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                    if (wind != null)
                    {
                        // When the window is visible, the gift flag is cleared, the message is
                        // shown and the gift button is disabled, so the gift is not offered again.
                        wind.mInfo.mCanGetGift = false;
                        wind.SendGiftBoxMessage(mess);
                        wind.ActiveGiftBtn(false);
                    }
                }

            }


        }
        //返回元宝刷新的消息
     private void GetRefreshUseGoldMoney(string name , List<TextProtocolData> dataList)
     {
         // On success, index 2 holds the new gold-refresh count and index 3 the new gold price.
         // Both are written into the window's mInfo before updateUseGoldMoney redraws it.
         int error = (int)dataList[1].mValue;
         if (error == -1)
         {
             MessageBoxManager.Instance.MessageLabel("系统错误");
             return;
         }

         int newrenshu = (int)dataList[2].mValue;
         int newrenjia = (int)dataList[3].mValue;
         if (UIManager.Instance.isVisible("MobSkyTempleUI"))
         {
             MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as  MobSkyTempleUI;
             if (wind != null)
             {
                 wind.mInfo.mGoldMoneyTimes = newrenshu;
                 wind.mInfo.mGoldMoney = newrenjia;
                 wind.updateUseGoldMoney();
             }
         }
     }
        //扫荡九霄十殿的返回
    private void onFarmSkyTemple(string name , List<TextProtocolData> dataList)
    {
        // Statuses -1, 4 and 2 only show a message and return. Status 2 also calls FarmSpaceLimit
        // on the window when it is visible.
        int error = (int)dataList[1].mValue;
        if (error == -1)
        {
            MessageBoxManager.Instance.MessageLabel("系统错误");
            return;
        }
        else if (error == 4)            //扫到顶了 通关层了
        {
            MessageBoxManager.Instance.MessageLabel("已达到当前通关最高层，无法继续扫荡。");
            return;
        }
        else if (error == 2)           //没有足够的空间 
        {
            MessageBoxManager.Instance.MessageLabel("仙石背包已满");
            if (UIManager.Instance.isVisible("MobSkyTempleUI"))
            {
                MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                 wind.FarmSpaceLimit();
            }
            return;
        }

        // Any other status is parsed as a farm result: the new sophisticate value at index 2, then
        // a SkyTempleGetReward from index 3.
        int newsophi = (int)dataList[2].mValue;
        int offset = 3;
        SkyTempleGetReward rewardinfo = new SkyTempleGetReward(dataList, ref offset);
        if (UIManager.Instance.isVisible("MobSkyTempleUI"))
        {
            MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
            if (wind != null)
            {
                // Only statuses 1 and 5 reach the window. They differ only in the final flag,
                // which is false for 1 and true for 5. Other statuses parse the data but do
                // nothing with it.
                if(error == 1)
                wind.FarmSkyTemple(newsophi,rewardinfo,false);
                else if(error == 5)
                        wind.FarmSkyTemple(newsophi,rewardinfo,true);


            }

        }


    }
     //返回上一层
    private void onSkyTempleUpstairs(string name, List<TextProtocolData> dataList)
    {
        // Status 1 does not carry the new floor's data. Instead it requests fresh info, and the
        // reply reaches onGetSkyTempleInfo, which redraws the window.
        int error = (int)dataList[1].mValue;
        if (error == -1)
        {
            MessageBoxManager.Instance.MessageLabel("系统错误");
        }
        else if (error == 6)                        //最高层
        {
            MessageBoxManager.Instance.MessageLabel("你已到达最高层");
        }
        else if (error == 0)            //等级不足
        {
            // For status 0, index 2 holds the level needed to enter the next temple, and it is
            // shown in the message.
            int data2 = (int)dataList[2].mValue;
            MessageBoxManager.Instance.MessageLabel("等级不足" + data2.ToString() + "级，无法进入下一殿");
        }
        else if (error == 1)            //可以发支请求了
        {
            getSkyTempleInfo();
        }

    }
     //返回刷新殿
    private void onGetRefreshSkyTemple(string name , List<TextProtocolData> dataList)
    {
        int error = (int)dataList[1].mValue;

        // Status 1 passes the value at index 2 to RefreshLayer when the window is visible.
        // Statuses 7, 8 and 9 show their messages: no refreshes left today, not enough gold, and
        // already on the first floor. Other statuses are ignored.
        switch (error)
        {
            case 1:
                if (UIManager.Instance.isVisible("MobSkyTempleUI"))
                {
                    MobSkyTempleUI wind = UIManager.Instance.getwindowui("MobSkyTempleUI") as MobSkyTempleUI;
                    if (wind != null)
                    {
                        int data2 = (int)dataList[2].mValue;
                        wind.RefreshLayer(data2);
                    }
                }

                break;

            case 7:
                MessageBoxManager.Instance.MessageLabel("今天的刷新次数已用尽");
                break;

            case 8:
                MessageBoxManager.Instance.MessageLabel("元宝不足");
                break;

            case 9:
                MessageBoxManager.Instance.MessageLabel("你已在第一层，不用刷新");
                break;
        }
    }

    //////////////////////////////////////////////////////////限时活动开始/////////////////////////////////////////////////////////////////////
        private void onCheckBossFightIsOpen(string name,List<TextProtocolData> dataList)
        {
          
        }

    private void onCheckHeroesFightIsOpen(string name , List<TextProtocolData> dataList)
    {
       
    }

    //////////////////////////////////////////////////////////限时活动结束/////////////////////////////////////////////////////////////////////



    //////////////////////////////////////////////////////////九霄宫阙主任务/////////////////////////////////////////////////////////////////////
    public void onNineTaskRefreshInfo(string name, List<TextProtocolData> data)
    {
        // The ID of the selected task is saved before the table is rebuilt, because the old index
        // stops being valid once the table is cleared. It stays -1 when nothing valid is selected.
        int old_task_id = -1;
        if (MobNineTaskUI.mCurSelectTask >= 0 && MobNineTaskUI.mTaskTable.Count > MobNineTaskUI.mCurSelectTask)
        {
            MobNineTaskUI.Task task = MobNineTaskUI.mTaskTable[MobNineTaskUI.mCurSelectTask];
            old_task_id = task.sTaskID;
        }

        // The header holds seven integers in fixed order: refresh price, task count, next refresh
        // time, current task count, daily accept count, single-ring silver and ultimate silver.
        int index = 0;
        MobNineTaskUI.mRefreshPrice = (int)data[index++].mValue;
        MobNineTaskUI.mTaskNum = (int)data[index++].mValue;
        MobNineTaskUI.mNextRefreshTime = (int)data[index++].mValue;
        MobNineTaskUI.mCurtTaskCount = (int)data[index++].mValue;
        MobNineTaskUI.mDayAcceptNum = (int)data[index++].mValue;
        MobNineTaskUI.mSingleRingSilver = (int)data[index++].mValue;
        MobNineTaskUI.mUltimateSilver = (int)data[index++].mValue;
        // The query time is stamped locally when the reply arrives.
        MobNineTaskUI.mQueryTime = MobNineTaskUI.GetSystemSeconds;

        MobNineTaskUI.mTaskTable.Clear();
        // Every task takes nine consecutive elements. With a task count of 3, the tasks are read
        // from indices 7 to 33.
        for (int i = 0; i != MobNineTaskUI.mTaskNum; ++i)
        {
            MobNineTaskUI.Task task = new MobNineTaskUI.Task();

            task.sTaskName = (string)data[index++].mValue;
            task.sTaskID = (int)data[index++].mValue;
            task.sTaskDesc = (string)data[index++].mValue;
            task.sTaskParam = (int)data[index++].mValue;
            task.sTaskDif = (int)data[index++].mValue;
            task.sSoph = (int)data[index++].mValue;
            task.sSilver = (int)data[index++].mValue;
            task.sPromptStarPrice = (int)data[index++].mValue;
            task.sLink = (string)data[index++].mValue;
            // The previously selected task is placed at the front, and all other tasks keep the
            // server's order behind it.
            if (task.sTaskID == old_task_id)
            {
                MobNineTaskUI.mTaskTable.Insert(0, task); 
            }
            else
            {
                MobNineTaskUI.mTaskTable.Add(task);
            }
        }

        // This search finds the task moved to index 0 whenever it was in the new list. If the task
        // is gone, mCurSelectTask keeps its old index.
        if(old_task_id >= 0)
        {
            int index_task = 0;
            foreach (MobNineTaskUI.Task task in MobNineTaskUI.mTaskTable)
            {
                if (task.sTaskID == old_task_id)
                {
                    MobNineTaskUI.mCurSelectTask = index_task;
                    break;
                }
                index_task++;
            }
        }

        // Setting mRequestInfoArrive signals that new nine-task data has been stored.
        MobNineTaskUI.mRequestInfoArrive = true;
    }
    //返回九霄宫阙主任务的进度信息
    public void onNineTaskProgress(string name , List<TextProtocolData> data)
    {
        int index = 0;

        // The reply holds three integers: progress, the current task ID and the completed count.
        MobNineTaskUI.mCurTaskProgress = (int)data[index++].mValue;
        int taskid = (int)data[index++].mValue;
        MobNineTaskUI.mCompleteTask = (int)data[index++].mValue;

        int i = 0;
        // The selection is reset to -1 first, so it stays -1 unless the reported task ID is in the
        // current table.
        MobNineTaskUI.mCurSelectTask = -1;
        foreach (MobNineTaskUI.Task d in MobNineTaskUI.mTaskTable)
        {
            if (d.sTaskID == taskid)
            {
                MobNineTaskUI.mCurSelectTask = i;
                break;
            }
            ++i;
        }
        MobNineTaskUI.mRequestInfoArrive = true;
    }

    //返回是否升级信息  根据返回的信息重新更新UI
    public void onNineTaskUpgradeTask(string name  , List<TextProtocolData> data)
    {
        int index = 0;

        // The upgraded task replaces the selected entry in place. It is removed and then inserted
        // at the same index, so the other tasks keep their positions. When no valid entry is
        // selected, the reply data is skipped but the arrival flag is still set.
        if (MobNineTaskUI.mCurSelectTask >= 0 && MobNineTaskUI.mTaskTable.Count > MobNineTaskUI.mCurSelectTask)      //偶尔点升级会报错 查看log发现 mCurSelectTask等于-1
        {
            MobNineTaskUI.mTaskTable.RemoveAt(MobNineTaskUI.mCurSelectTask); 
            MobNineTaskUI.Task task = new MobNineTaskUI.Task();
            task.sTaskName = (string)data[index++].mValue;
            task.sTaskID = (int)data[index++].mValue;
            task.sTaskDesc = (string)data[index++].mValue;
            task.sTaskParam = (int)data[index++].mValue;
            task.sTaskDif = (int)data[index++].mValue;
            task.sSoph = (int)data[index++].mValue;
            task.sSilver = (int)data[index++].mValue;
            task.sPromptStarPrice = (int)data[index++].mValue;
            task.sLink = (string)data[index++].mValue;
            MobNineTaskUI.mTaskTable.Insert(MobNineTaskUI.mCurSelectTask, task);
        }

        MobNineTaskUI.mRequestInfoArrive = true;
    }

    public void onNineTaskCancelTask(string name ,List<TextProtocolData> data)
    {
        // Cancelling clears both the selection and the progress without reading the reply.
        MobNineTaskUI.mCurSelectTask = -1;
        MobNineTaskUI.mCurTaskProgress = 0;
        MobNineTaskUI.mRequestInfoArrive = true;
    }

    //返回接任务后是否成功
    public void onNineTaskAcceptTask(string name  , List<TextProtocolData> data)
    {
        int index = 0;
        int index2 = 0;
        // The accepted task becomes the selection only if its ID (index 0) is in the table. Index
        // 2 holds the new daily accept count.
        MobNineTaskUI.mCurSelectTask = -1;
        
        int taskid = (int)data[index++].mValue;
        foreach (MobNineTaskUI.Task d in MobNineTaskUI.mTaskTable)
        {
            if (d.sTaskID == taskid)
            {
                MobNineTaskUI.mCurSelectTask = index2;
                break;
            }
            ++index2;
        }

        int cnt = (int)data[index++].mValue;
        
        MobNineTaskUI.mDayAcceptNum = (int)data[index].mValue;
        MobNineTaskUI.mRequestInfoArrive = true;
    }

    //查询主线任务信息
    public void onNineTaskOpen()
    {
        // These nine-task requests send only a command name, with no arguments.
        TextProtocol textprotocol = new TextProtocol("C2S_NineOpen");
        Instance.sendTextProtocol(textprotocol);
    }

    //请求升级主线任务
    public void onNineTaskUpgrade()
    {
        TextProtocol textprotocol = new TextProtocol("C2S_NineUpgrade");
        Instance.sendTextProtocol(textprotocol);
    }

    //请求接任务
    public void onNineTaskAccept(int task_id , int task_index)
    {
        // Only task_id is pushed; the server receives no index.
        TextProtocol textprotocol = new TextProtocol("C2S_NineAccept");
        textprotocol.push(task_id);
        Instance.sendTextProtocol(textprotocol);
    }

    //请求取消接受的任务
    public void onNineTaskCancel(int task_id , int task_index)
    {
        TextProtocol textprotocol = new TextProtocol("C2S_NineCancel");
        Instance.sendTextProtocol(textprotocol);
    }

    //请求提交
    public void onNineTaskCommit()
    {
        TextProtocol textprotocol = new TextProtocol("C2S_NineCommit");
        Instance.sendTextProtocol(textprotocol);
    }

    //元宝刷新
    public void onNineTaskGoldRefresh()
    {
        TextProtocol textprotocol = new TextProtocol("C2S_NineGoldRefresh");
        Instance.sendTextProtocol(textprotocol);
    }

    // 请求PK好友
	public void SendPKFriend(string friendName)
	{
		// The friend's name is the only argument of C2S_PK_Friend.
		TextProtocol textprotocol = new TextProtocol("C2S_PK_Friend");
		textprotocol.push(friendName);
		Instance.sendTextProtocol(textprotocol);
	}
        public delegate bool POnShowFightResultCallback();
    }
}
