using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// The window registry. A window is the bundle "ui/&lt;name&gt;.unity3D": the first OpenUi (for the
    /// tips window, Init) loads it, makes one instance named after the window under the UI camera
    /// and keeps it, hidden or shown, until it is destroyed. Opening shows the window and calls its
    /// OpenWindow; closing calls CloseWindow and hides it. Also holds the UI state shared between
    /// windows.
    /// </summary>
    public class UIManager
    {
        public const string MAINUI_NAME = "MobMainUI";

        private static UIManager m_self = null;

        public static UIManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new UIManager();
                }
                return m_self;
            }
        }

        // Loaded windows by name.
        private Dictionary<string, UiBase> mWindows = new Dictionary<string, UiBase>();
        // Windows whose bundle is on its way; the value says whether to show it on arrival.
        private Dictionary<string, bool> mLoadingWindows = new Dictionary<string, bool>();
        // Position each window had in its bundle.
        private Dictionary<string, Vector3> mOpenPositions = new Dictionary<string, Vector3>();
        // Windows hidden by HideAllOpenedUi, shown again by UnHideAllOpenUi.
        private List<string> mHiddenWindows = new List<string>();

        private Camera mUICamera;
        private UIFont mMyFont;

        public GameObject roleNameRoot;

        /// <summary>
        /// Item quality (and the other small grades: family posts, award ranks) to NGUI colour tag.
        /// </summary>
        public Dictionary<int, string> mColorDict = new Dictionary<int, string>();
        /// <summary>
        /// Stone quality to NGUI colour tag, in the stone colours of MobStoneManager.
        /// </summary>
        public Dictionary<int, string> mStoneColorDict = new Dictionary<int, string>();
        /// <summary>
        /// Strengthen tier (ten stars each) to its coloured name; the caller appends the star count
        /// and "星[-]".
        /// </summary>
        public Dictionary<int, string> mStrengthIntToStrDict = new Dictionary<int, string>();

        public bool m_bMainUiChange = false;
        // Scene taps turn the camera/move the player only while no UI element is being pressed.
        public bool m_bSceneWhirl = true;
        public bool m_bShowDungeonTip = false;
        public int m_nDungeonTipNum = -1;
        public int m_nYXDungeonNum = 0;

        // The mCan* flags let one request through until its reply arrives.
        public bool mCanBuyMoney = true;
        public bool mCanBuyVitality = true;
        public bool mCanChangeDestiny = true;
        public bool mCanChangeFormation = true;
        public bool mCanEscapeDungeon = true;
        public bool mCanGetDestiny = true;
        public bool mCanStrengthItem = true;
        public bool mCanTrain = true;
        public bool mCanUpgradeKeji = true;

        public bool mHaveGetGiftBag = false;
        public bool mIsGetDungeonListFromNotice = false;
        public bool mIsShowRoleName = true;
        public bool mbTechIconAtlas = false;

        public int mLastSelDungeonId = 0;
        public int mEnterGardenPlayerIndex = -1;
        public int mCurCombineItemIndex = -1;
        public int mCurCombinePaperIndex = -1;
        public int mCurCombinePlayerIndex = -1;
        public int mCurCombinePlayerRoleID = -1;
        public CombineItemInfo mCurCombineInfo;

        public DailyActionType mDailyActType = DailyActionType.DAT_Unknown;
        public VipBoardInfo mVipBoardInfo;
        public RoleSkillInfo mRoleSkillInfo;
        public MobRoleUI mRoleUiScript;
        /// <summary>
        /// The arena sub-window last opened from MobArenaUI; empty when none.
        /// </summary>
        public string LastOpenFromArenaUI = string.Empty;

        public UIManager()
        {
            string[] colors = { "[ffffff]", "[ff6600]", "[fffb00]", "[0cff00]", "[bb37f0]", "[00a9ff]",
                                "[ff3f9c]", "[9a5c3a]", "[fd2424]", "[14df9b]", "[3f5eff]" };
            string[] qualityColors = { "[ffffff]", "[ffffff]", "[0cff00]", "[00a9ff]", "[bb37f0]", "[ff6600]",
                                       "[fd2424]", "[fffb00]", "[ff3f9c]", "[14df9b]", "[3f5eff]", "[9a5c3a]" };
            for (int i = 0; i < qualityColors.Length; i++)
            {
                mColorDict[i] = qualityColors[i];
            }
            mStoneColorDict[0] = colors[0];
            for (int i = 0; i < colors.Length; i++)
            {
                mStoneColorDict[i + 1] = colors[i];
            }
            string[] tiers = { "一阶", "二阶", "三阶", "四阶", "五阶", "六阶" };
            for (int i = 0; i < tiers.Length; i++)
            {
                mStrengthIntToStrDict[i] = qualityColors[i + 1] + tiers[i];
            }
        }

        public Camera UICamera
        {
            get { return mUICamera; }
            set { mUICamera = value; }
        }

        /// <summary>
        /// The UI font, named after Global.FontName; made on first use.
        /// </summary>
        public UIFont MyFont
        {
            get
            {
                if (mMyFont == null)
                {
                    GameObject fontObj = new GameObject(Global.FontName);
                    Object.DontDestroyOnLoad(fontObj);
                    mMyFont = fontObj.AddComponent<UIFont>();
                }
                return mMyFont;
            }
        }

        /// <summary>
        /// At each start, after InitGame has handed over the UI camera: drops the windows and names of an
        /// earlier start (a reconnect), makes the root of the head names and markers, and loads the tips
        /// window hidden with the start resources (its callers get it with getwindowui and fill it before
        /// they open it).
        /// </summary>
        public void Init()
        {
            foreach (UiBase ui in mWindows.Values)
            {
                if (ui != null)
                {
                    Object.Destroy(ui.gameObject);
                }
            }
            mWindows.Clear();
            mLoadingWindows.Clear();
            Object.Destroy(roleNameRoot);
            roleNameRoot = new GameObject("RoleNameRoot");
            if (mUICamera != null)
            {
                roleNameRoot.layer = mUICamera.gameObject.layer;
                SetParentNoPositionScale(roleNameRoot.transform, mUICamera.transform);
            }
            else
            {
                Object.DontDestroyOnLoad(roleNameRoot);
            }
            LoadUi("MobTipsUI");
            mLoadingWindows["MobTipsUI"] = false;
        }

        /// <summary>
        /// Shows the window and calls its OpenWindow. A window already shown is left alone unless
        /// isRefresh, which calls OpenWindow again. A window not loaded yet is shown when its
        /// bundle arrives.
        /// </summary>
        public void OpenUi(string name, bool isRefresh = false)
        {
            UiBase ui = getwindowui(name);
            if (ui == null)
            {
                LoadUi(name);
                return;
            }
            if (ui.visible)
            {
                if (isRefresh)
                {
                    ui.OpenWindow();
                }
                return;
            }
            mHiddenWindows.Remove(name);
            ui.gameObject.SetActiveRecursively(true);
            ui.OpenWindow();
        }

        public void OpenUiIfNotVisible(string name)
        {
            if (!isVisible(name))
            {
                OpenUi(name);
            }
        }

        /// <summary>
        /// Calls CloseWindow and hides the window; it stays loaded. A window still loading stays
        /// hidden when it arrives.
        /// </summary>
        public void CloseUi(string name)
        {
            if (mLoadingWindows.ContainsKey(name))
            {
                mLoadingWindows[name] = false;
            }
            UiBase ui = getwindowui(name);
            bool wasHidden = mHiddenWindows.Remove(name);
            if (ui == null || (!ui.visible && !wasHidden))
            {
                return;
            }
            ui.CloseWindow();
            ui.gameObject.SetActiveRecursively(false);
        }

        public bool isVisible(string name)
        {
            UiBase ui = getwindowui(name);
            return ui != null && ui.visible;
        }

        /// <summary>
        /// The window's script, shown or hidden; null when it was never loaded or was destroyed.
        /// </summary>
        public UiBase getwindowui(string name)
        {
            UiBase ui;
            if (!mWindows.TryGetValue(name, out ui))
            {
                return null;
            }
            if (ui == null)
            {
                mWindows.Remove(name);
                return null;
            }
            return ui;
        }

        /// <summary>
        /// Hides every shown window (while a fight is played) without closing it.
        /// </summary>
        public void HideAllOpenedUi()
        {
            foreach (string name in new List<string>(mWindows.Keys))
            {
                UiBase ui = getwindowui(name);
                if (ui != null && ui.visible)
                {
                    ui.gameObject.SetActiveRecursively(false);
                    mHiddenWindows.Add(name);
                }
            }
        }

        /// <summary>
        /// Shows again the windows HideAllOpenedUi hid and nobody closed since.
        /// </summary>
        public void UnHideAllOpenUi()
        {
            foreach (string name in mHiddenWindows)
            {
                UiBase ui = getwindowui(name);
                if (ui != null)
                {
                    ui.gameObject.SetActiveRecursively(true);
                }
            }
            mHiddenWindows.Clear();
        }

        /// <summary>
        /// Seconds as "hh:mm:ss", e.g. 3725 gives "01:02:05"; bRed colours it red (a cooldown that
        /// still blocks). A negative time shows as zero.
        /// </summary>
        public string GetCountDownTime(int nSeconds, bool bRed = false)
        {
            if (nSeconds < 0)
            {
                nSeconds = 0;
            }
            string text = string.Format("{0:D2}:{1:D2}:{2:D2}", nSeconds / 3600, nSeconds / 60 % 60, nSeconds % 60);
            return bRed ? "[ff0000]" + text + "[-]" : text;
        }

        /// <summary>
        /// Where the window sat in its bundle (its z is its depth); zero for an unknown window.
        /// </summary>
        public Vector3 GetOpenUIPosition(string name)
        {
            Vector3 pos;
            if (mOpenPositions.TryGetValue(name, out pos))
            {
                return pos;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Gives an item slot the background of the item's quality ("Mob_Color" + quality); an
        /// item missing from the table leaves it as it is.
        /// </summary>
        public void OnCreateIconBackgroundColor(UISprite bg, int itemType, int itemId)
        {
            TItem item = ItemTable.Instance.getItemInfo(itemType, itemId);
            if (item == null)
            {
                return;
            }
            bg.spriteName = "Mob_Color" + item.mQuality.ToString();
        }

        /// <summary>
        /// Re-parents child and keeps its local position and scale.
        /// </summary>
        public static void SetParentNoPositionScale(Transform child, Transform parent)
        {
            Vector3 pos = child.localPosition;
            Vector3 scale = child.localScale;
            child.parent = parent;
            child.localPosition = pos;
            child.localScale = scale;
        }

        private void LoadUi(string name)
        {
            bool loading = mLoadingWindows.ContainsKey(name);
            mLoadingWindows[name] = true;
            if (loading)
            {
                return;
            }
            sDownloadInfo info = new sDownloadInfo();
            info.path = UnityNetWork.Instance.ResIPAddress + "ui/" + name + ".unity3D";
            info.name = name;
            info.type = eDownloadResType.T_GameObject;
            info.callback = OnUiLoaded;
            DownloadManager.Instance.AddDownObjToLst(info, true, DownLoadConfig.Default_Size);
            DownloadManager.Instance.StartDownload();
        }

        private void OnUiLoaded(string name, Object obj, eDownloadResType type, byte byDownloadState)
        {
            bool show;
            if (!mLoadingWindows.TryGetValue(name, out show))
            {
                return;
            }
            mLoadingWindows.Remove(name);
            if (obj == null)
            {
                Global.DebugLogError("UI load failed: " + name);
                return;
            }

            GameObject go = Object.Instantiate(obj) as GameObject;
            go.name = name;
            if (mUICamera != null)
            {
                SetParentNoPositionScale(go.transform, mUICamera.transform);
            }
            mOpenPositions[name] = go.transform.localPosition;
            UiBase ui = go.GetComponent<UiBase>();
            go.SetActiveRecursively(false);
            if (ui == null)
            {
                Global.DebugLogError("UI without window script: " + name);
                return;
            }
            mWindows[name] = ui;

            if (show)
            {
                OpenUi(name, true);
            }
        }
    }
}
