using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Plays a fight: the caller's callback gets ("Fight", true) at the start, the attack records
    /// then follow one by one (ATTACK_TIME each, scaled by the configured fight speed), and at the
    /// end the callback gets ("Fight", false). A fight on another map loads that map first; the
    /// callers load their own map back afterwards. The end of a dungeon fight shows the result
    /// window "MobDungeonOver" with MessageBoxManager.mDungeonFightResult; the other fights
    /// bring up their result through the callback (arena, sky temple, replays, boss fights).
    /// </summary>
    public class FightRender
    {
        public enum FightRenderState
        {
            Exit,
            Play,
        }

        private const float ATTACK_TIME = 0.5f;

        public ShowFightResult mShowingFightResult;
        public eFightType m_curFightType = eFightType.T_Dungeon;

        private FightRenderState mState = FightRenderState.Exit;
        private Camera mFightCamera;
        private FightResult mFightResult;
        private ProcessFightCallBack mCallBack;
        private int mMapID;
        private int mRecordIndex;
        private float mTime;

        public FightRenderState FightState
        {
            get { return mState; }
        }

        /// <summary>
        /// The camera fighters are seen through; made on first use and kept.
        /// </summary>
        public Camera CurFightCamera
        {
            get
            {
                if (mFightCamera == null)
                {
                    GameObject go = new GameObject("FightCamera");
                    mFightCamera = go.AddComponent<Camera>();
                    mFightCamera.orthographic = true;
                    mFightCamera.orthographicSize = Global.orthographicSize;
                    Object.DontDestroyOnLoad(go);
                }
                return mFightCamera;
            }
        }

        public void StartPlay(FightResult result, ProcessFightCallBack callBack, int mapID, eFightType fightType)
        {
            MessageBoxManager.Instance.mShowedFightResult = false;
            mFightResult = result;
            mCallBack = callBack;
            mMapID = mapID;
            m_curFightType = fightType;
            AgainPlayFight();
        }

        /// <summary>
        /// Plays the last fight again from its start.
        /// </summary>
        public void AgainPlayFight()
        {
            if (mFightResult == null)
            {
                return;
            }
            if (mMapID != SceneManager.Instance.CurMapID)
            {
                SceneManager.Instance.StartLoadMap(mMapID, eInitMapType.City, null);
            }
            mRecordIndex = 0;
            mTime = 0f;
            mState = FightRenderState.Play;
            if (mCallBack != null)
            {
                mCallBack("Fight", true);
            }
        }

        public void Update()
        {
            if (mState != FightRenderState.Play)
            {
                return;
            }
            mTime += Time.deltaTime * GameClient.Instance.SpeedConvert(1f);
            while (mTime >= ATTACK_TIME && mRecordIndex < mFightResult.mFightRecord.Count)
            {
                mTime -= ATTACK_TIME;
                mRecordIndex++;
            }
            if (mRecordIndex >= mFightResult.mFightRecord.Count)
            {
                EndPlay();
            }
        }

        private void EndPlay()
        {
            mState = FightRenderState.Exit;
            if (mCallBack != null)
            {
                mCallBack("Fight", false);
            }
            if (m_curFightType == eFightType.T_Dungeon && !MessageBoxManager.Instance.mShowedFightResult)
            {
                MessageBoxManager.Instance.mShowedFightResult = true;
                MessageBoxManager.Instance.mShowFightResult = true;
                UIManager.Instance.OpenUi("MobDungeonOver", true);
            }
        }
    }
}
