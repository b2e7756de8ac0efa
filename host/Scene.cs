using System.Collections.Generic;
using System.IO;
using ObneTra;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The first scene as Unity would load it: the UI camera, "RoleRoot", "NoDestory", the start screen
    /// "MobStartGame" and InitGame with its inspector fields pointed at the server stand-in. RunFrame runs
    /// one engine frame and keeps the order in which windows were shown (the last shown is on top).
    /// </summary>
    public class Scene
    {
        public InitGame Init;
        public Options Options;
        private List<UiBase> mShown = new List<UiBase>();

        public static Scene Create(Options o)
        {
            Directory.CreateDirectory(o.DataPath);
            Engine.DataPath = Path.GetFullPath(o.DataPath);
            Engine.ResourcesRoot = o.ResourcesRoot;
            Engine.Platform = o.Phone != null ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
            Engine.GraphicsDeviceName = o.Phone != null ? o.Phone : "Headless";

            GameObject cam = new GameObject("uicamera");
            Camera uiCamera = cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            new GameObject("RoleRoot");
            new GameObject("NoDestory").AddComponent<NoDestory>();

            GameObject start = new GameObject("MobStartGame");
            InitStartGameUI startUi = start.AddComponent<InitStartGameUI>();
            startUi.mBg = Child(start, "bg");
            startUi.mRoad = Child(start, "road");
            Child(Child(start, "mid"), "mid0").AddComponent<UISprite>();
            Child(Child(start, "front"), "front0").AddComponent<UISprite>();
            startUi.Down = Child(start, "Down");
            startUi.mNumLabel = Child(startUi.Down, "num").AddComponent<UILabel>();
            startUi.Road = Child(start, "Road");
            Child(startUi.Road, "flash_npc");
            startUi.Road.SetActiveRecursively(false);

            GameObject cursor = new GameObject("Cursor");
            cursor.active = false;
            cursor.AddComponent<UICursor>().mSprite = Child(cursor, "Sprite").AddComponent<UISprite>();

            GameObject initObj = new GameObject("InitGame");
            initObj.active = false;
            InitGame init = initObj.AddComponent<InitGame>();
            string http = "http://127.0.0.1:" + o.HttpPort + "/";
            init.mstrIpAddress = "127.0.0.1";
            init.mnPort = o.GamePort;
            init.mstrResSIp = http + "res/";
            init.mstrServerListUrl = http + "static/serverlist.txt";
            init.webAPIUrl = http;
            init.updateUrl = http + "static/";
            init.accountType = AccountType.AT_Internal;
            init.mAccount = o.Account;
            init.mPwd = o.Password;
            init.mUICamera = uiCamera;
            init.mCursorPrefab = cursor;
            init.mStartGamePanle = start.transform;
            init.mStartGameUi = startUi;
            initObj.active = true;

            Scene s = new Scene();
            s.Init = init;
            s.Options = o;
            return s;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        public void RunFrame()
        {
            Engine.RunFrame();
            Refresh();
        }

        /// <summary>
        /// The windows shown now, the first shown first.
        /// </summary>
        public List<UiBase> Windows()
        {
            Refresh();
            return new List<UiBase>(mShown);
        }

        public UiBase TopWindow()
        {
            Refresh();
            return mShown.Count > 0 ? mShown[mShown.Count - 1] : null;
        }

        private void Refresh()
        {
            List<UiBase> now = new List<UiBase>();
            foreach (Object o in Object.FindObjectsOfType(typeof(UiBase)))
            {
                now.Add((UiBase)o);
            }
            mShown.RemoveAll(w => !now.Contains(w));
            foreach (UiBase w in now)
            {
                if (!mShown.Contains(w))
                {
                    mShown.Add(w);
                }
            }
        }
    }
}
