/*
 * Collects the relative paths of configuration text bundles and UI atlas bundles, turns them into
 * download requests against the resource server, and routes each finished download to its handler.
 * The constructor fills both path lists and looks up the NoDestory component, and Instance then
 * fills the ship type names through Init. Downloaded text is handed by name to
 * NoDestory.LoadIable, and downloaded atlases are kept in a dictionary read through
 * GetAtlasByName. UDispose clears the lists and drops the shared instance, so the next Instance
 * access rebuilds everything.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ObneTra
{
    public class LoadData
    {
        private static LoadData m_self = null;
        public static LoadData Instance
        {
            get
            {
                if (m_self == null)
                {
                    m_self = new LoadData();
                    m_self.Init();
                }
                return m_self;
            }
        }
        public LoadData()
        {
            // GameObject.Find returns null when no object named NoDestory exists, so the scene
            // must already contain it the first time Instance is read, or this line throws.
            mObjNoDestory = GameObject.Find("NoDestory").GetComponent<NoDestory>();
            #region 客户端设置IO
            // Each file name without its folders and without the .unity3D suffix becomes both the
            // asset name looked up inside the bundle and the key passed to LoadIable, so renaming
            // a file here changes both.
            m_sCfgList = new List<string>();

            m_sCfgList.Add("settings/roles/rolenormal.unity3D");
            m_sCfgList.Add("settings/items/itemarmor.unity3D");
            m_sCfgList.Add("settings/items/itembloodimmortality.unity3D");
            m_sCfgList.Add("settings/items/itemcommandimmortality.unity3D");
            m_sCfgList.Add("settings/items/itemconsumable.unity3D");
            m_sCfgList.Add("settings/items/itemdestiny.unity3D");
            m_sCfgList.Add("settings/items/itemhull.unity3D");
            m_sCfgList.Add("settings/items/itemkeel.unity3D");
            m_sCfgList.Add("settings/items/itemsailpaddle.unity3D");
            m_sCfgList.Add("settings/items/itemstatue.unity3D");
            m_sCfgList.Add("settings/items/itemweapon.unity3D");
            m_sCfgList.Add("settings/items/itemwiseimmortality.unity3D");
            m_sCfgList.Add("settings/items/itemcombine.unity3D");
            m_sCfgList.Add("settings/items/itemmaterial.unity3D");
            m_sCfgList.Add("settings/items/itemgift.unity3D");
            m_sCfgList.Add("settings/items/itemstone.unity3D");
            m_sCfgList.Add("settings/items/itemmoney.unity3D");
            m_sCfgList.Add("settings/formations.unity3D");
            m_sCfgList.Add("settings/formationupgrade.unity3D");
            m_sCfgList.Add("settings/talknpc.unity3D");
            m_sCfgList.Add("settings/enemies.unity3D");
            m_sCfgList.Add("settings/maps.unity3D");
            m_sCfgList.Add("settings/dungeons.unity3D");
            m_sCfgList.Add("settings/dungeongroup.unity3D");
            m_sCfgList.Add("settings/passiveskills.unity3D");
            m_sCfgList.Add("settings/guidestep.unity3D");
            m_sCfgList.Add("settings/namepart0.unity3D");
            m_sCfgList.Add("settings/namepart1.unity3D");
            m_sCfgList.Add("settings/juqing.unity3D");
            m_sCfgList.Add("settings/objects.unity3D");
            m_sCfgList.Add("settings/state_c.unity3D");
            m_sCfgList.Add("settings/vipdesc.unity3D");
            m_sCfgList.Add("settings/task/heroesfight/fightsoulstate.unity3D");  //星灵状态
            m_sCfgList.Add("settings/skytempleenemy.unity3D");
            m_sCfgList.Add("settings/uinotice.unity3D");    //公告
            m_sCfgList.Add("settings/lowdownload.unity3D");    //极简下载
            m_sCfgList.Add("settings/loadingtips.unity3D");    //淡入化图的进度条资料
            m_sCfgList.Add("settings/skills_c.unity3D");    //技能表
            m_sCfgList.Add("settings/guidtrigger.unity3D");    //引导
            m_sCfgList.Add("settings/config.unity3D");

            // Newer guid roles talk with guider
            m_sCfgList.Add("settings/npcdlgtxt.unity3D");
            #endregion

            // Atlas bundles are requested as game objects and stored under the loaded object's own
            // name.
            m_sAtlasList = new List<string>();
            m_dicItemAtlas = new Dictionary<string, UIAtlas>();

            m_sAtlasList.Add("newerguid/guid.unity3D");
        }

        private NoDestory mObjNoDestory = null;

        /// <summary>
        /// Queues one download with the given name and type and starts the download manager at
        /// once. szDataPath is appended to the resource address with no separator added, and the
        /// result reaches ProcessDownLoaded.
        /// </summary>
        public void LoadSingleDataFromServer(string szDataPath, string szName, eDownloadResType nType)
        {
            sDownloadInfo tmp = new sDownloadInfo();
            tmp.path = UnityNetWork.Instance.ResIPAddress + szDataPath;
            tmp.name = szName;
            tmp.type = nType;
            tmp.callback = ProcessDownLoaded;
            DownloadManager.Instance.AddDownObjToLst(tmp, true, DownLoadConfig.Default_Size);

            DownloadManager.Instance.StartDownload();
        }

        /// <summary>
        /// Builds requests for every configured path without queueing them, so the caller decides
        /// when to hand the list to the downloader. Example: settings/items/itemarmor.unity3D gives
        /// name itemarmor and type T_TextAsset, while newerguid/guid.unity3D gives name guid and
        /// type T_GameObject.
        /// </summary>
        public List<sDownloadInfo> LoadDataFromServer()
        {
            List<sDownloadInfo> lstDown = new List<sDownloadInfo>();

            foreach (string item in m_sCfgList)
            {
                sDownloadInfo tmp = new sDownloadInfo();
                tmp.path = UnityNetWork.Instance.ResIPAddress + item;
                string[] sArr = item.Split('/');
                // Replace is case-sensitive, so only the exact .unity3D suffix is removed.
                string szTmp = sArr[sArr.Length - 1].Replace(".unity3D", string.Empty);
                tmp.name = szTmp;
                tmp.type = eDownloadResType.T_TextAsset;
                tmp.callback = ProcessDownLoaded;
                lstDown.Add(tmp);
            }

            foreach (string item in m_sAtlasList)
            {
                sDownloadInfo tmp = new sDownloadInfo();
                tmp.path = UnityNetWork.Instance.ResIPAddress + item;
                string[] sArr = item.Split('/');
                string szTmp = sArr[sArr.Length - 1].Replace(".unity3D", string.Empty);
                tmp.name = szTmp;
                tmp.type = eDownloadResType.T_GameObject;
                tmp.callback = ProcessDownLoaded;
                lstDown.Add(tmp);
            }

            return lstDown;
        }

        /// <summary>
        /// Download callback. A null object is only logged, and download types other than the two
        /// handled below do nothing.
        /// </summary>
        public void ProcessDownLoaded(string name, Object obj, eDownloadResType type, byte byDownloadState)
        {
            if (obj == null)
            {
                Global.DebugLog("ProcessDownLoaded Error in :" + name);
                return;
            }
            Global.DebugLog("ProcessDownLoaded ................. :" + name);
            AssetBundle wwwbd;
            TextAsset ta;
            GameObject tempGameOBj;
            switch (type)
            {
                case eDownloadResType.T_TextAsset:
                    // The bundle must contain a TextAsset with the download's name, e.g. itemarmor
                    // inside itemarmor.unity3D; its text is then passed to LoadIable under that
                    // name.
                    wwwbd = obj as AssetBundle;
                    ta = wwwbd.Load(name, typeof(TextAsset)) as TextAsset;
                    mObjNoDestory.LoadIable(name, ta.ToString());
                    break;
                case eDownloadResType.T_GameObject:
                    tempGameOBj = obj as GameObject;
                    // The key is the game object's name, not the download name, so GetAtlasByName
                    // must be called with the object's name. A later object with the same name
                    // replaces the entry.
                    m_dicItemAtlas[tempGameOBj.name] = tempGameOBj.GetComponent<UIAtlas>();
                switch (name)
                {
                    // Finishing the techiconatlas download raises a flag on UIManager; every other
                    // name needs nothing further.
                    case "techiconatlas":
                    {
                        UIManager.Instance.mbTechIconAtlas = true;
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                    break;
                    
            }


        }

        public List<string> m_sCfgList;
        public List<string> m_sAtlasList;
        public List<string> m_sFightList;

        /// <summary>
        /// Maps eRoleLimit values, cast to int, to display names; it is filled only by Init, which
        /// Instance calls.
        /// </summary>
        public Dictionary<int, string> m_sShipTypeName;

        #region DownLoad Atlas
        public Dictionary<string, UIAtlas> m_dicItemAtlas;

        #endregion
        /// <summary>
        /// Empties the collections and clears the shared instance, so the next Instance access runs
        /// the constructor and Init again, including the NoDestory lookup.
        /// </summary>
        public void UDispose()
        {
            m_sCfgList.Clear();
            m_sAtlasList.Clear();
            m_sShipTypeName.Clear();
            m_dicItemAtlas.Clear();

            m_self = null;
        }

        /// <summary>
        /// Returns null rather than throwing for an unknown atlas name.
        /// </summary>
        public UIAtlas GetAtlasByName(string szAtlasName)
        {
            if (m_dicItemAtlas.ContainsKey(szAtlasName))
            {
                return m_dicItemAtlas[szAtlasName];
            }
            else
            {
                return null;
            }
        }

        void Init()
        {
            m_sShipTypeName = new Dictionary<int, string>();

            m_sShipTypeName[(int)eRoleLimit.TR_Unknow] = "未知";
            m_sShipTypeName[(int)eRoleLimit.TR_Defense] = "地玄守卫";
            m_sShipTypeName[(int)eRoleLimit.TR_Gold] = "破金战将";
            m_sShipTypeName[(int)eRoleLimit.TR_Rainy] = "暗雨修罗";
            m_sShipTypeName[(int)eRoleLimit.TR_Fire] = "焚天法神";
            m_sShipTypeName[(int)eRoleLimit.TR_Soil] = "灵蛊道尊";
        }

        /**
         * 获得职业描述
         */
        public string GetRoleLimitName(int nlimit)
        {
            // Treats nlimit as bit flags 1, 2, 4, 16 and 8, checked in that order, and appends
            // each matching name followed by a space, then a final newline. Example: nlimit 5 sets
            // bits 1 and 4, giving the first and third names; nlimit 0 gives only the newline.
            string szName = string.Empty;
            if ((nlimit & 1) != 0)
            {
                szName += "地玄守卫 ";
            }
            if ((nlimit & 2) != 0)
            {
                szName += "破金战将 ";
            }
            if ((nlimit & 4) != 0)
            {
                szName += "暗雨修罗 ";
            }
            if ((nlimit & 16) != 0)
            {
                szName += "焚天法神 ";
            }
            if ((nlimit & 8) != 0)
            {
                szName += "灵蛊道尊 ";
            }
            szName += "\n";

            return szName;
        }
    }
}
