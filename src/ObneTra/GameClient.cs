/*
 * Holds the client's session state in one object: the account, player, main role, dungeon, other
 * players on the map, the actor manager, ping counters, the map queue and the fight-result display
 * state. The constructor creates the dungeon, actor manager and handler collections, so these
 * exist before any other member is used. Callers register fight-result callbacks by name in a
 * dictionary of this instance. Text protocol handlers are registered by name in the network
 * singleton's shared table instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public partial class GameClient
    {
        private static GameClient m_self;
        private Account m_Account;
        private Player m_Player;
        private Role m_MainRole;
        private Dungeon m_Dungeon;
        private List<string> mDungonNotifyInfo = new List<string>();
        public bool m_bIsGetAccountInfo;
        //other player
        private Dictionary<int, MapPlayerInfo> mOtherPlayers;
        //actor
        public ActorManager mActorManager;
        //GameObject
        private GameObject mPlayerObject;
        //Ping
        private int m_PingCounter;
        public int m_PingTimes;
        // is 3D
        public bool isGame3D = false;
        public bool isMob;
        public GameObject mFindWayObject;
        public GameClient()
        {
            this.m_Dungeon = new Dungeon();
            mActorManager = new ActorManager();
            mOtherPlayers = new Dictionary<int, MapPlayerInfo>();
            // The bool is copied once, and field initializers run before this body, so the manager
            // gets false here; setting isGame3D later does not update the manager.
            mActorManager.isGame3D = isGame3D;
            
            // These fight-result collections are created here rather than at their declarations,
            // so they are empty but never null after construction.
            mShowFightResultHandlers = new Dictionary<ulong, ShowFightResultHandler>();
            mShowFightResultCallback = new Dictionary<string, POnShowFightResultCallback>();

            mIsShowingFightResult = false;
            mShowwingFightResultOldMapID = 1;

            mWaitingShowFightResultHandlers = new List<ShowFightResultHandler>();
        }
        // 3D underground layer
        public static int g_LayerSelectedEfct = 15;
        public static int g_LayerTerrain = 14;

        public NtModule ntModule;
        public List<MapQueueInfo> mMapQueue = new List<MapQueueInfo>();
        // can pay?
        private bool mCanMakePayments;
        /// <summary>
        /// Read-only from outside; the value comes from the private field and is false until
        /// something in the class sets it.
        /// </summary>
        public bool CanMakePayments
        {
            get { return mCanMakePayments; }
        } 
        bool isLevelUpInDungeon;
        public BossFight m_curBossFight;
        //the gold money used by this player in this landing-dungeon.
        public int mGoldMoneyUsed;
        public int m_ApplyMapID;        
        public PracticeInfo mPracticeInfo;
        private AccountType mAccountType;
        // version
        private string mVersion = string.Empty;

        private ulong mShowFightResultID;
        private Dictionary<ulong, ShowFightResultHandler> mShowFightResultHandlers;

        public string Version
        {
            get
            {
                return mVersion;
            }
            set
            {
                mVersion = value;
            }
        }

        /// <summary>
        /// Defaults to 1, meaning unscaled actors until a caller sets another zoom.
        /// </summary>
        private float mActorZoom = 1;
        
        public float ActorZoom
        {
            get { return mActorZoom; }
            set { mActorZoom = value; }
        }

        public Account MyAccount
        {
            get { return m_Account; }
            set { m_Account = value; }
        }
        public Player MyPlayer
        {
            get { return m_Player; }
            set { m_Player = value; }
        }
        public Role MyMainRole
        {
            get { return m_MainRole; }
            set { m_MainRole = value; }
        }
        public GameObject PlayerObject
        {
            get { return mPlayerObject; }
            set { mPlayerObject = value; }
        }
        public AccountType AccountType
        {
            get { return mAccountType; }
            set { mAccountType = value; }
        }
        /// <summary>
        /// The dungeon is created in the constructor and this property has no setter, so callers
        /// always share that one instance.
        /// </summary>
        public Dungeon MyDungeon
        {
            get { return m_Dungeon; }
        }
        // for temporary use
        public string mInviteFamliyPlayerName;
        public string mInviteFamliyName;
        /// <summary>
        /// The indexer assignment replaces any callback already stored under the same name rather
        /// than throwing, so a repeated registration wins.
        /// </summary>
        public void registerShowFightResultCallback(string name, POnShowFightResultCallback callback)
        {
            mShowFightResultCallback[name] = callback;
        }
        private Dictionary<string, POnShowFightResultCallback> mShowFightResultCallback;
        private bool mIsShowingFightResult;
        private int mShowwingFightResultOldMapID;
        private List<ShowFightResultHandler> mWaitingShowFightResultHandlers;
        /// <summary>
        /// Writes into the text protocol table held by UnityNetWork.Instance, which is shared
        /// beyond this client; the same name overwrites an earlier handler.
        /// </summary>
        public void registerTextProtocol(string name, ProtocolEvent.TextProtocolHandler callback)
        {
            UnityNetWork.Instance.MyProtocol.MyEvent.mTextProtocols[name] = callback;
        }
    }
}
