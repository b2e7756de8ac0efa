using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Plays a fight: the caller's callback gets ("Fight", true) at the start. Once the fight's map
    /// is shown and its art is in (the blood bar, the damage and critical numbers, the fight tip
    /// window and each fighter's model), both sides stand on the map as fighters seen through
    /// CurFightCamera, the attacker's roles on the left, each at its formation slot with its name,
    /// blood bar and tooltip. The attack records then play one by one (ATTACK_TIME each, scaled by
    /// the configured fight speed, and not before the last one's clips are over): the attacker
    /// strikes, each target is hit, its bar and tooltip go to the record's life and its number
    /// rises; a fighter left with no life fades away. At the end the fighters go and the callback
    /// gets ("Fight", false). A fight on another map loads that map first; the callers load their
    /// own map back afterwards. The end of a dungeon fight shows the result window "MobDungeonOver"
    /// with MessageBoxManager.mDungeonFightResult; the other fights bring up their result through
    /// the callback (arena, sky temple, replays, boss fights).
    /// </summary>
    public class FightRender
    {
        public enum FightRenderState
        {
            Exit,
            Play,
        }

        private const float ATTACK_TIME = 0.5f;
        // Formation slots (index / 3 counts the rows back from the front, index % 3 the places in
        // a row), in world units from the fight camera.
        private const float FRONT_X = 120f;
        private const float ROW_X = 150f;
        private const float PLACE_Y = 100f;
        private const string BLOODBAR_URL = "defaultRes/BloodBar.unity3D";
        private const string NUMBER_URL = "defaultRes/BloodNumber.unity3D";
        private const string CRITICAL_URL = "defaultRes/CriticalNumber.unity3D";
        private const string TIPS_URL = "defaultRes/FightTips.unity3D";

        public ShowFightResult mShowingFightResult;
        public eFightType m_curFightType = eFightType.T_Dungeon;
        /// <summary>
        /// Each number shown over a fighter ("name text"), for whoever reads and empties it.
        /// </summary>
        public List<string> mShownNumbers = new List<string>();

        private FightRenderState mState = FightRenderState.Exit;
        private Camera mFightCamera;
        private FightResult mFightResult;
        private ProcessFightCallBack mCallBack;
        private int mMapID;
        private int mRecordIndex;
        private float mTime;
        private bool mFightersAdded;
        // Loaded art and models by path, and the paths still on their way.
        private Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();
        private List<string> mLoading = new List<string>();
        // By index in the fight's role list, as the records name them.
        private Dictionary<int, GameObject> mFighters = new Dictionary<int, GameObject>();
        private Dictionary<int, ChangeBloodBar> mBloodBars = new Dictionary<int, ChangeBloodBar>();
        private GameObject mTips;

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
            RemoveFighters();
            LoadPrefab(BLOODBAR_URL);
            LoadPrefab(NUMBER_URL);
            LoadPrefab(CRITICAL_URL);
            LoadPrefab(TIPS_URL);
            foreach (FightRoleInfo role in mFightResult.mRoles)
            {
                LoadPrefab(GameClient.Instance.getModelUrlByRoleID(role.mID));
            }
            mFightersAdded = false;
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
            if (!mFightersAdded)
            {
                if (mLoading.Count > 0 || mMapID != SceneManager.Instance.CurMapID)
                {
                    return;
                }
                AddFighters();
                mFightersAdded = true;
            }
            mTime += Time.deltaTime * GameClient.Instance.SpeedConvert(1f);
            if (mTime < ATTACK_TIME || IsPlaying())
            {
                return;
            }
            if (mRecordIndex < mFightResult.mFightRecord.Count)
            {
                mTime = 0f;
                foreach (FightRecord record in mFightResult.mFightRecord[mRecordIndex].mFightRecord)
                {
                    foreach (FightRecordOneTarget target in record.mRecords)
                    {
                        PlayTarget(target);
                    }
                }
                mRecordIndex++;
                return;
            }
            EndPlay();
        }

        private void EndPlay()
        {
            mState = FightRenderState.Exit;
            RemoveFighters();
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

        private void LoadPrefab(string url)
        {
            if (mPrefabs.ContainsKey(url) || mLoading.Contains(url))
            {
                return;
            }
            mLoading.Add(url);
            sDownloadInfo info = new sDownloadInfo();
            info.path = UnityNetWork.Instance.ResIPAddress + url;
            info.name = url;
            info.type = eDownloadResType.T_GameObject;
            info.callback = OnPrefabLoaded;
            DownLoadConfig.LoadDelayedRes(info);
        }

        private void OnPrefabLoaded(string name, Object obj, eDownloadResType type, byte byDownloadState)
        {
            mLoading.Remove(name);
            mPrefabs[name] = obj as GameObject;
        }

        private void AddFighters()
        {
            if (mTips == null)
            {
                mTips = AddToUi(TIPS_URL, "FightTips");
            }
            mTips.GetComponentInChildren<UiFightTips>().Disappear();
            for (int i = 0; i < mFightResult.mRoles.Count; ++i)
            {
                AddFighter(i);
            }
        }

        /// <summary>
        /// The fighter of role i on its side's slot, facing the other side, with its name, blood
        /// bar and tooltip.
        /// </summary>
        private void AddFighter(int i)
        {
            FightRoleInfo role = mFightResult.mRoles[i];
            GameObject model = mPrefabs[GameClient.Instance.getModelUrlByRoleID(role.mID)];
            if (model == null)
            {
                return;
            }
            bool isLeft = i < mFightResult.mSrcRoleNum;
            Camera cam = CurFightCamera;
            Vector3 center = cam.transform.position;
            float x = FRONT_X + ROW_X * (role.mPosition / 3);
            Vector2 pos = new Vector2(center.x + (isLeft ? -x : x), center.y + PLACE_Y * (1 - role.mPosition % 3));
            GameObject fighter = GameClient.Instance.AddActor(i, FighterName(i), pos, EActorType.E_DungeonFighter, model);
            // Stands on its slot even where the map has no ground under it.
            fighter.transform.position = new Vector3(pos.x, pos.y, fighter.transform.position.z);
            Actor2D actor = fighter.GetComponent<Actor2D>();
            if (actor != null)
            {
                actor.SetTargetPosEx(cam);
                actor.ChangeDirection(isLeft);
            }
            GameClient.Instance.GetFighterInterface(fighter).SetIsLeft(isLeft);
            mFighters[i] = fighter;

            GameObject nameObj = new GameObject("FighterName" + i);
            nameObj.transform.parent = UIManager.Instance.roleNameRoot.transform;
            nameObj.layer = UIManager.Instance.roleNameRoot.layer;
            UILabel label = nameObj.AddComponent<UILabel>();
            label.font = UIManager.Instance.MyFont;
            label.text = FighterName(i);
            ActorName actorName = nameObj.AddComponent<ActorName>();
            actorName.isFighter = true;
            actorName.target = fighter;

            GameObject bar = AddToUi(BLOODBAR_URL, "BloodBar" + i);
            ChangeBloodBar blood = bar.GetComponent<ChangeBloodBar>();
            blood.Init(role.mLife);
            bar.GetComponent<MoveBloodBar>().SetNpcObj(fighter, cam);
            mBloodBars[i] = blood;

            sTipInfo tip = new sTipInfo();
            tip.mHp = role.mLife;
            tip.mMp = role.mMorale;
            fighter.AddComponent<ActorTipsShow>().Init(cam, tip, mTips, isLeft, role.mPosition);
        }

        private GameObject AddToUi(string url, string name)
        {
            GameObject go = Object.Instantiate(mPrefabs[url]) as GameObject;
            go.name = name;
            go.transform.parent = UIManager.Instance.roleNameRoot.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            return go;
        }

        /// <summary>
        /// A role of the table by its name; the main role (ID 0) by its side's name.
        /// </summary>
        private string FighterName(int i)
        {
            int id = mFightResult.mRoles[i].mID;
            if (id == 0)
            {
                return i < mFightResult.mSrcRoleNum ? mFightResult.mSrcName : mFightResult.mDstName;
            }
            return GameClient.Instance.getRoleNameByRoleID(id);
        }

        private GameObject Fighter(int i)
        {
            GameObject fighter;
            return mFighters.TryGetValue(i, out fighter) && fighter != null ? fighter : null;
        }

        private bool IsPlaying()
        {
            foreach (int i in mFighters.Keys)
            {
                GameObject fighter = Fighter(i);
                if (fighter != null && GameClient.Instance.GetFighterInterface(fighter).IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }

        private void PlayAni(int i, string aniName)
        {
            GameObject fighter = Fighter(i);
            if (fighter != null)
            {
                GameClient.Instance.GetFighterInterface(fighter).PlayAni(aniName, GameClient.Instance.SpeedConvert(1f));
            }
        }

        /// <summary>
        /// One strike: the attacker attacks, the target is hit (unless it dodges) and takes the
        /// damage; a parry strikes the attacker back.
        /// </summary>
        private void PlayTarget(FightRecordOneTarget rec)
        {
            PlayAni(rec.mSrcIndex, "attack");
            if (rec.mIsDodge)
            {
                ShowNumber(rec.mDstIndex, "闪避", false, 0);
            }
            else
            {
                PlayAni(rec.mDstIndex, "dam");
                ShowNumber(rec.mDstIndex, (rec.mIsBlock ? "格挡 -" : "-") + rec.mDamage, rec.mIsCritical, rec.mDamage);
            }
            ChangeLife(rec.mDstIndex, rec.mDstLife);
            UpdateMorale(rec.mDstIndex, rec.mDstMorale);
            if (rec.mIsParry)
            {
                PlayAni(rec.mDstIndex, "attack");
                PlayAni(rec.mSrcIndex, "dam");
                ShowNumber(rec.mSrcIndex, "反击 -" + rec.mParryDamage, rec.mIsParryCritical, rec.mParryDamage);
                ChangeLife(rec.mSrcIndex, rec.mSrcLife);
            }
            UpdateMorale(rec.mSrcIndex, rec.mSrcMorale);
        }

        private void ChangeLife(int i, int life)
        {
            GameObject fighter = Fighter(i);
            if (fighter == null)
            {
                return;
            }
            mBloodBars[i].Change(life);
            fighter.GetComponent<ActorTipsShow>().UpdateHp(life);
            if (life <= 0 && fighter.GetComponent(typeof(DeathDispear)) == null)
            {
                fighter.AddComponent<DeathDispear>();
            }
        }

        private void UpdateMorale(int i, int morale)
        {
            GameObject fighter = Fighter(i);
            if (fighter != null)
            {
                fighter.GetComponent<ActorTipsShow>().UpdateMp(morale);
            }
        }

        /// <summary>
        /// A number rising over the fighter's blood bar: the text, or for a critical strike the
        /// critical number counting up to value.
        /// </summary>
        private void ShowNumber(int i, string text, bool isCritical, int value)
        {
            if (Fighter(i) == null)
            {
                return;
            }
            GameObject number = Object.Instantiate(mPrefabs[isCritical ? CRITICAL_URL : NUMBER_URL]) as GameObject;
            if (isCritical)
            {
                number.GetComponent<CriticalFont>().SetValue(value);
                text = "暴击 " + text;
            }
            else
            {
                number.GetComponent<UILabel>().text = text;
            }
            number.transform.parent = mBloodBars[i].GetComponentInChildren<UIPanel>().transform;
            number.transform.localPosition = Vector3.zero;
            number.transform.localScale = Vector3.one;
            mShownNumbers.Add(FighterName(i) + " " + text);
        }

        private void RemoveFighters()
        {
            foreach (int i in mFighters.Keys)
            {
                GameClient.Instance.mActorManager.RemoveFighter(i);
            }
            mFighters.Clear();
            mBloodBars.Clear();
            if (mTips != null)
            {
                mTips.GetComponentInChildren<UiFightTips>().Disappear();
            }
        }
    }
}
