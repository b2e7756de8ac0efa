using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// A boss fight of the daily event (text messages "S2C_BossFight") or of a guild (the
    /// "S2C_FamilyFight" commands GameClient does not handle itself); the client answers with
    /// "C2S_BossFight" or "C2S_FamilyFight". Each message has its command at [0]:
    ///   Enter  [1] map ID, [2] boss enemy ID, [3] boss x, [4] boss y, [5] seconds until the
    ///          fight ends, [6] the x the player stays left of until it
    ///          starts, [7] seconds until
    ///          it starts. The server then sends the map change (EnterMap), which loads the boss
    ///          model with the map (GetResList). Once the map is there the boss appears and the
    ///          boss window "MobBossFightUI" opens; when the start count ends the step is move.
    ///   Hp     [1] boss life, [2] its maximum.      Top [1] my damage, [2] n, then n (name, damage).
    ///   State  [1] buff price in gold (-1 none), [2] text.   StateEx [1] guild members fighting.
    ///   Over   the boss is down or the time is up.   Exit  back to the map the fight was entered from.
    /// Fights (OnBossFight) are played by the dungeon's FightRender.
    /// </summary>
    public class BossFight
    {
        public const string WINDOW_NAME = "MobBossFightUI";

        public eBF_Step m_curStep = eBF_Step.enter;
        public eBF_Type m_curType = eBF_Type.bf_boss;
        public long m_finishTime;
        public float m_nMaxX;
        public InitBossFightUi m_script;
        // A camera of the boss map's own, when it has one (ActorPlayer2D draws the player through it); the boss
        // map here is drawn by the scene's camera, which every actor's sprite renders through already.
        public Camera mMainCamera;

        private int mMapID;
        private int mFromMapID;
        private int mBossID;
        private Vector2 mBossPos;
        private long mStartTime;
        private bool mMapReady;
        private GameObject mBoss;
        // The boss's life as last told; the window gets it when it opens.
        private int mHp;
        private int mMaxHp;
        private bool mHpShown;

        /// <summary>
        /// Now, in seconds since 1970.
        /// </summary>
        public long GetSysTicks()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public void TextProtocol(List<TextProtocolData> dataList)
        {
            m_curType = eBF_Type.bf_boss;
            Process((string)dataList[0].mValue, dataList);
        }

        public void TextFamilyProtocol(string cmd, List<TextProtocolData> dataList)
        {
            m_curType = eBF_Type.bf_family;
            Process(cmd, dataList);
        }

        private void Process(string cmd, List<TextProtocolData> dataList)
        {
            switch (cmd)
            {
                case "Enter":
                    m_curStep = eBF_Step.enter;
                    mMapReady = false;
                    mHpShown = false;
                    mMapID = (int)dataList[1].mValue;
                    mBossID = (int)dataList[2].mValue;
                    mBossPos = new Vector2((int)dataList[3].mValue, (int)dataList[4].mValue);
                    m_finishTime = GetSysTicks() + (int)dataList[5].mValue;
                    m_nMaxX = (int)dataList[6].mValue;
                    mStartTime = GetSysTicks() + (int)dataList[7].mValue;
                    mFromMapID = SceneManager.Instance.CurMapID;
                    // Set before the map loads, so the main window opens on it with its exit button.
                    GameClient.Instance.MyDungeon.m_FightRender.m_curFightType = eFightType.T_BossFight;
                    break;
                case "Hp":
                    mHp = (int)dataList[1].mValue;
                    mMaxHp = (int)dataList[2].mValue;
                    if (m_script != null)
                        m_script.UpdateHp(mHp, mMaxHp);
                    break;
                case "Top":
                    if (m_script != null)
                    {
                        List<sTopInfo> lst = new List<sTopInfo>();
                        int count = (int)dataList[2].mValue;
                        for (int i = 0; i < count; i++)
                        {
                            sTopInfo info = new sTopInfo();
                            info.name = (string)dataList[3 + i * 2].mValue;
                            info.dmg = (int)dataList[4 + i * 2].mValue;
                            lst.Add(info);
                        }
                        m_script.UpdateTopInfo((int)dataList[1].mValue, lst);
                    }
                    break;
                case "State":
                    if (m_script != null)
                        m_script.UpdateStateInfo((int)dataList[1].mValue, (string)dataList[2].mValue);
                    break;
                case "StateEx":
                    if (m_script != null)
                        m_script.UpdateStateInfoEx((int)dataList[1].mValue);
                    break;
                case "Over":
                    if (m_script != null)
                        m_script.Over();
                    break;
                case "Exit":
                    ExitBossMap();
                    break;
            }
        }

        /// <summary>
        /// The boss model, loaded with the boss map.
        /// </summary>
        public List<sDownloadInfo> GetResList()
        {
            List<sDownloadInfo> lst = new List<sDownloadInfo>();
            if (EnemyTable.Instance.mEnemies.ContainsKey(mBossID))
            {
                sDownloadInfo info = new sDownloadInfo();
                info.path = UnityNetWork.Instance.ResIPAddress + EnemyTable.Instance.mEnemies[mBossID].mModelUrl;
                info.name = mBossID.ToString();
                info.type = eDownloadResType.T_GameObject;
                lst.Add(info);
            }
            return lst;
        }

        public void FightData(FightResult result)
        {
            GameClient.Instance.MyDungeon.m_FightRender.StartPlay(result, null, SceneManager.Instance.CurMapID, eFightType.T_BossFight);
        }

        public void Update()
        {
            if (m_script != null && !mHpShown)
            {
                mHpShown = true;
                m_script.UpdateHpEx(mHp, mMaxHp);
            }
            if (m_curStep != eBF_Step.enter || SceneManager.Instance.CurMapID != mMapID)
            {
                return;
            }
            if (!mMapReady)
            {
                mMapReady = true;
                if (EnemyTable.Instance.mEnemies.ContainsKey(mBossID))
                {
                    TEnemy boss = EnemyTable.Instance.mEnemies[mBossID];
                    mBoss = GameClient.Instance.mActorManager.AddActor(mBossID, boss.mName, mBossPos, EActorType.E_BossFightNpc);
                    NpcDynamicLoader.LoadActorRes(EActorType.E_BossFightNpc, mBossID, boss.mName, boss.mModelUrl);
                }
                UIManager.Instance.OpenUi(WINDOW_NAME, true);
            }
            long wait = mStartTime - GetSysTicks();
            if (m_script != null)
            {
                m_script.SetTime(wait);
            }
            if (wait <= 0)
            {
                // The boss now takes the player's attack (ActorBFEnemy2D).
                m_curStep = eBF_Step.move;
                if (mBoss != null)
                {
                    mBoss.SendMessage("StartAction");
                }
            }
        }

        /// <summary>
        /// Clears the wait after a lost fight, for gold.
        /// </summary>
        public void ApplyClear()
        {
            Send("Clear");
        }

        /// <summary>
        /// Asks for the buff on offer (answered by "State").
        /// </summary>
        public void GetState()
        {
            Send("GetState");
        }

        /// <summary>
        /// Asks to leave after the player confirms text; the server answers "Exit".
        /// </summary>
        public void ExitBossMapEx(string text)
        {
            sMessageBoxInfo info = new sMessageBoxInfo();
            info.text = text;
            info.type = MessageBoxType.MB_BothWithoutSel;
            info.callback = delegate(bool isClickOk, bool isSelect)
            {
                if (isClickOk)
                {
                    Send("Exit");
                }
            };
            MessageBoxManager.Instance.MessageBox(info);
        }

        private void ExitBossMap()
        {
            UIManager.Instance.CloseUi(WINDOW_NAME);
            m_script = null;
            GameClient.Instance.RemoveActor(EActorType.E_BossFightNpc, mBossID);
            GameClient.Instance.MyDungeon.m_FightRender.m_curFightType = eFightType.T_Dungeon;
            GameClient.Instance.MyAccount.mMapID = mFromMapID;
            SceneManager.Instance.StartLoadMap(mFromMapID, eInitMapType.City);
        }

        private void Send(string cmd)
        {
            TextProtocol protocol = new TextProtocol(m_curType == eBF_Type.bf_family ? "C2S_FamilyFight" : "C2S_BossFight");
            protocol.push(cmd);
            GameClient.Instance.sendTextProtocol(protocol);
        }
    }
}
