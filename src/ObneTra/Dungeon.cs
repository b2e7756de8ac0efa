using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The dungeon the player is in. Entering loads the dungeon's map (map ID = dungeon ID) with
    /// the models its fights need; the server then pushes each enemy (OnDungeonAction). Reaching
    /// an enemy asks for the fight (ApplyDungeonAction); its result is played by m_FightRender,
    /// which ends on the result window. Leaving loads the account's city map again.
    /// Messages: C2S_EnterDungeon [code][dungeonID:i32] → OnEnterDungeon (result:i8
    /// EnterDungeonResult, dungeonID:i32); C2S_LeaveDungeon [code] → OnLeaveDungeon (ok:u8);
    /// C2S_DoDungeonAction [code] → OnDoDungeonAction (DungeonFightResult); pushed
    /// S2C_DungeonAction → OnDungeonAction (type:u8 DungeonActionType, id:i32, x:i32, y:i32).
    /// </summary>
    public class Dungeon
    {
        public FightRender m_FightRender = new FightRender();

        private bool mIsDungeon = false;
        private int mCurDungeonID = 0;
        // Enemies pushed before the dungeon's map is in (id, x, y): they are put on it once it loads.
        private List<int[]> mWaitingEnemies = new List<int[]>();

        public bool IsDungeon
        {
            get { return mIsDungeon; }
        }

        public int CurDungeonID
        {
            get { return mCurDungeonID; }
        }

        public void Update()
        {
            m_FightRender.Update();
        }

        public void ApplyEnterDungeon(int dungeonID)
        {
            byte[] data = new byte[1 + Global.SIZE_INT];
            data[0] = (byte)C2SProtocol.C2S_EnterDungeon;
            Array.Copy(BitConverter.GetBytes(dungeonID), 0, data, 1, Global.SIZE_INT);
            UnityNetWork.Instance.SendData(data);
        }

        public void ApplyLeaveDungeon()
        {
            UnityNetWork.Instance.SendData(new byte[] { (byte)C2SProtocol.C2S_LeaveDungeon });
        }

        /// <summary>
        /// The player reached the current enemy (or touched a dungeon object).
        /// </summary>
        public void ApplyDungeonAction()
        {
            UnityNetWork.Instance.SendData(new byte[] { (byte)C2SProtocol.C2S_DoDungeonAction });
        }

        public void onEnterDungeon(EnterDungeonResult result, int dungeonID)
        {
            switch (result)
            {
                case EnterDungeonResult.EDR_OK:
                    break;
                case EnterDungeonResult.EDR_NoEnoughVitaliy:
                    MessageBoxManager.Instance.MessageLabel("体力不足");
                    return;
                default:
                    MessageBoxManager.Instance.MessageLabel("无法进入副本");
                    return;
            }

            mIsDungeon = true;
            mCurDungeonID = dungeonID;
            UIManager.Instance.mCanEscapeDungeon = true;
            UIManager.Instance.CloseUi("MobDungeonBoardUI");

            List<sDownloadInfo> models = new List<sDownloadInfo>();
            foreach (string url in GameClient.Instance.getModelUrlInDungeon(dungeonID))
            {
                sDownloadInfo info = new sDownloadInfo();
                info.path = UnityNetWork.Instance.ResIPAddress + url;
                info.name = url;
                info.type = eDownloadResType.T_GameObject;
                models.Add(info);
            }
            SceneManager.Instance.StartLoadMap(dungeonID, eInitMapType.City, models);
        }

        /// <summary>
        /// SceneManager calls this after each map load; on the dungeon's map the player appears at
        /// the dungeon's start point.
        /// </summary>
        public void onMapLoaded(int mapID)
        {
            if (mIsDungeon && mapID == mCurDungeonID)
            {
                GameClient.Instance.addCurPlayer(true);
                foreach (int[] enemy in mWaitingEnemies)
                {
                    onDungeonAction(DungeonActionType.DAT_Enemy, enemy[0], enemy[1], enemy[2]);
                }
                mWaitingEnemies.Clear();
            }
        }

        public void onLeaveDungeon(bool ok)
        {
            if (!ok)
            {
                return;
            }
            mIsDungeon = false;
            GameClient.Instance.ReloadDungonNM();
            GameClient.Instance.RemoveAllFighters();
            GameClient.Instance.RemoveAllObjects();
            SceneManager.Instance.StartLoadMap(GameClient.Instance.MyAccount.mMapID, eInitMapType.City);
        }

        /// <summary>
        /// DAT_Enemy puts enemy id at (x, y) on the dungeon's map (once it is loaded) and starts it: it
        /// patrols and chases a player who comes near; reaching the player (or the player reaching it)
        /// starts the fight.
        /// </summary>
        public void onDungeonAction(DungeonActionType type, int id, int x, int y)
        {
            if (type == DungeonActionType.DAT_Enemy && SceneManager.Instance.CurMapID != mCurDungeonID)
            {
                mWaitingEnemies.Add(new int[] { id, x, y });
            }
            else if (type == DungeonActionType.DAT_Enemy && EnemyTable.Instance.mEnemies.ContainsKey(id))
            {
                TEnemy enemy = EnemyTable.Instance.mEnemies[id];
                GameObject enemyObj = GameClient.Instance.mActorManager.AddActor(id, enemy.mName, new Vector2(x, y), EActorType.E_DungeonNpc);
                enemyObj.SendMessage("StartAction");
                NpcDynamicLoader.LoadActorRes(EActorType.E_DungeonNpc, id, enemy.mName, enemy.mModelUrl);
            }
        }

        public void onDoDungeonAction(DungeonFightResult result)
        {
            MessageBoxManager.Instance.mDungeonFightResult = result;
            MessageBoxManager.Instance.mIsLastFight = result.mIsLastFight;
            m_FightRender.StartPlay(result.mFightResult, new ProcessFightCallBack(onFight), mCurDungeonID, eFightType.T_Dungeon);
        }

        /// <summary>
        /// No escape while a fight plays; afterwards the player may walk on.
        /// </summary>
        private void onFight(string msg, bool bIsFight)
        {
            UIManager.Instance.mCanEscapeDungeon = !bIsFight;
            if (!bIsFight && GameClient.Instance.PlayerObject != null)
            {
                GameClient.Instance.PlayerObject.SendMessage("SetAllowMove", true);
            }
        }
    }
}
