using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Loads maps. A load shows the loading screen, queues the caller's extra downloads and then the
    /// map itself ("maps/ID.unity3D") behind whatever the download queue already holds, so the map
    /// is ready only after them. When the map arrives the old one is dropped, the new one gets its
    /// layers, GameClient.onMapLoaded and the dungeon's run, and the map's window opens: the login
    /// window on the login map, the create-role scene on a create-role map, the main window on a
    /// city map.
    /// </summary>
    public class SceneManager
    {
        private static SceneManager m_self = null;
        public static SceneManager Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new SceneManager();
                }
                return m_self;
            }
        }

        public const int LOGIN_MAP_ID = 10001;

        public Camera mMainCamera;

        private int mCurMapID = 0;
        private eInitMapType mInitMapType = eInitMapType.City;
        // The last map asked for; a map that arrives after a newer request is not shown.
        private int mLoadingMapID = -1;
        private eInitMapType mLoadingMapType = eInitMapType.City;
        private GameObject mMapRoot;
        private List<LayerInfo> mLayers = new List<LayerInfo>();
        // A map that arrived after the account but before the account's detail, which
        // GameClient.onMapLoaded spawns the player from; Update shows it once the detail is in.
        private string mWaitingMapName;
        private Object mWaitingMap;

        public int CurMapID
        {
            get { return mCurMapID; }
        }

        public eInitMapType InitMapType
        {
            get { return mInitMapType; }
        }

        /// <summary>
        /// Depth of the main layer; 2D actors stand on it.
        /// </summary>
        public float TileLayerZ
        {
            get { return MainLayer == null ? 0f : MainLayer.mLayer.transform.position.z; }
        }

        public LayerInfo MainLayer
        {
            get { return mLayers.Count > 0 ? mLayers[0] : null; }
        }

        public List<LayerInfo> Layers
        {
            get { return mLayers; }
        }

        /// <summary>
        /// Creates what lives across map loads: the main camera, and the loading screen's texture
        /// and tips (each on its own panel), which its window ChangeScene finds by name when it
        /// wakes; they show only while a map loads.
        /// </summary>
        public void InitResGameObject()
        {
            GameObject go = new GameObject("MainCamera");
            go.tag = "MainCamera";
            mMainCamera = go.AddComponent<Camera>();
            mMainCamera.orthographic = true;
            mMainCamera.orthographicSize = Global.orthographicSize;
            Object.DontDestroyOnLoad(go);

            GameObject loading = new GameObject("Loading");
            Object.DontDestroyOnLoad(loading);
            AddLoadingPart(loading, "LoadingTexture").AddComponent<UITexture>().enabled = false;
            AddLoadingPart(loading, "LoadingTips").AddComponent<UILabel>().enabled = false;
        }

        private GameObject AddLoadingPart(GameObject loading, string name)
        {
            GameObject panel = new GameObject(name + "Panel");
            panel.transform.parent = loading.transform;
            GameObject go = new GameObject(name);
            go.transform.parent = panel.transform;
            return go;
        }

        /// <summary>
        /// extraRes are downloaded (each with its own callback) before the map is shown;
        /// bShowLoading false keeps the loading screen away.
        /// </summary>
        public void StartLoadMap(int mapID, eInitMapType type = eInitMapType.City, List<sDownloadInfo> extraRes = null, bool bShowLoading = true)
        {
            mLoadingMapID = mapID;
            mLoadingMapType = type;
            if (bShowLoading)
            {
                ChangeSceneMgr.Instance.StartNewScene(string.Empty);
            }

            if (extraRes != null)
            {
                foreach (sDownloadInfo info in extraRes)
                {
                    DownloadManager.Instance.AddDownObjToLst(info, false, DownLoadConfig.Default_Size);
                }
            }

            sDownloadInfo map = new sDownloadInfo();
            map.path = UnityNetWork.Instance.ResIPAddress + "maps/" + mapID + ".unity3D";
            map.name = mapID.ToString();
            map.type = eDownloadResType.T_GameObject;
            map.callback = OnMapDownloaded;
            DownloadManager.Instance.AddDownObjToLst(map, false, DownLoadConfig.Default_Size);
            DownloadManager.Instance.StartDownload();
        }

        private void OnMapDownloaded(string name, Object obj, eDownloadResType type, byte byDownloadState)
        {
            int mapID = int.Parse(name);
            if (mapID != mLoadingMapID)
            {
                return;
            }
            if (GameClient.Instance.MyAccount != null && GameClient.Instance.MyMainRole == null)
            {
                mWaitingMapName = name;
                mWaitingMap = obj;
                return;
            }
            mLoadingMapID = -1;

            // The old map goes at once: onMapLoaded looks the new map's objects up by name
            // (DungeonPoint), and the same map loaded again would otherwise be found in the old one.
            if (mMapRoot != null)
            {
                Object.DestroyImmediate(mMapRoot);
            }
            mMapRoot = obj != null ? Object.Instantiate(obj) as GameObject : new GameObject();
            mMapRoot.name = "Map" + mapID;
            BuildLayers();

            mCurMapID = mapID;
            mInitMapType = mLoadingMapType;
            UIManager.Instance.CloseUi(ChangeSceneMgr.WINDOW_NAME);
            if (ChangeSceneMgr.Instance.m_loadingtex != null)
            {
                ChangeSceneMgr.Instance.m_loadingtex.enabled = false;
                ChangeSceneMgr.Instance.m_loadingtips.enabled = false;
            }

            GameClient.Instance.onMapLoaded();
            GameClient.Instance.MyDungeon.onMapLoaded(mapID);
            // A map entered from the queue leaves it; the next queued map loads in its turn.
            List<MapQueueInfo> queue = GameClient.Instance.mMapQueue;
            if (queue.Count > 0 && queue[0].mMapId == mapID)
            {
                queue.RemoveAt(0);
                if (queue.Count > 0)
                {
                    GameClient.Instance.reloadMap(queue[0].mMapId, queue[0].mOtherPlayer);
                }
            }

            if (mapID == LOGIN_MAP_ID)
            {
                UIManager.Instance.OpenUi("MobLoginUI", true);
            }
            else if (mInitMapType == eInitMapType.CreatRole)
            {
                GameObject scene = new GameObject("InitCreateRoleUI");
                scene.transform.parent = mMapRoot.transform;
                scene.AddComponent<InitCreateRoleUI>();
            }
            else if (GameClient.Instance.MyDungeon.m_FightRender.FightState == FightRender.FightRenderState.Exit)
            {
                // A fight's own map keeps the windows hidden. A shown main window is closed
                // first: opening draws its chat preview again, closing clears it.
                UIManager.Instance.CloseUi(UIManager.MAINUI_NAME);
                UIManager.Instance.OpenUi(UIManager.MAINUI_NAME, true);
            }
        }

        /// <summary>
        /// Once a frame (NoDestory): shows a waiting map when the account's detail is in.
        /// </summary>
        public void Update()
        {
            if (mWaitingMapName != null && GameClient.Instance.MyMainRole != null)
            {
                string name = mWaitingMapName;
                mWaitingMapName = null;
                OnMapDownloaded(name, mWaitingMap, eDownloadResType.T_GameObject, 100);
            }
        }

        /// <summary>
        /// A map's art holds no layer data, so it gets one main layer the size of the screen.
        /// </summary>
        private void BuildLayers()
        {
            GameObject go = new GameObject("Layer0");
            go.transform.parent = mMapRoot.transform;
            LayerInfo main = new LayerInfo();
            main.mIndex = 0;
            main.mLayer = go;
            main.mWidth = Screen.width;
            main.mHeight = Screen.height;
            main.mHSpeedScale = 1f;
            main.mVSpeedScale = 1f;
            mLayers.Clear();
            mLayers.Add(main);
        }
    }
}
