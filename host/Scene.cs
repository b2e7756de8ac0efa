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
            Engine.Platform = RuntimePlatform.Android;
            Engine.GraphicsDeviceName = o.Phone;

            GameObject cam = new GameObject("uicamera");
            Camera uiCamera = cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            GameObject reconnect = Engine.NewAsset("Reconnect");
            StartObjects(reconnect.transform, o, uiCamera);
            Engine.Assets["UI/Reconnect"] = reconnect;
            InitGame init = StartObjects(null, o, uiCamera);

            Scene s = new Scene();
            s.Init = init;
            s.Options = o;
            return s;
        }

        /// <summary>
        /// The start's objects under parent (null: the scene's roots): "RoleRoot", "NoDestory", the start screen, the
        /// cursor and InitGame with its fields. The same, under the asset "UI/Reconnect", start the game over.
        /// </summary>
        private static InitGame StartObjects(Transform parent, Options o, Camera uiCamera)
        {
            Child(parent, "RoleRoot");
            Child(parent, "NoDestory").AddComponent<NoDestory>();

            GameObject start = Child(parent, "MobStartGame");
            InitStartGameUI startUi = start.AddComponent<InitStartGameUI>();
            startUi.mBg = Child(start.transform, "bg");
            startUi.mRoad = Child(start.transform, "road");
            Child(Child(start.transform, "mid").transform, "mid0").AddComponent<UISprite>();
            Child(Child(start.transform, "front").transform, "front0").AddComponent<UISprite>();
            startUi.Down = Child(start.transform, "Down");
            startUi.mNumLabel = Child(startUi.Down.transform, "num").AddComponent<UILabel>();
            startUi.Road = Child(start.transform, "Road");
            Child(startUi.Road.transform, "flash_npc");
            startUi.Road.SetActiveRecursively(false);

            GameObject cursor = Child(parent, "Cursor");
            cursor.active = false;
            cursor.AddComponent<UICursor>().mSprite = Child(cursor.transform, "Sprite").AddComponent<UISprite>();

            GameObject initObj = Child(parent, "InitGame");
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
            init.mVersion = "1.0";
            init.mAccount = o.Account;
            init.mPwd = o.Password;
            init.mUICamera = uiCamera;
            init.mCursorPrefab = cursor;
            init.mStartGamePanle = start.transform;
            init.mStartGameUi = startUi;
            initObj.active = true;
            return init;
        }

        private static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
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
