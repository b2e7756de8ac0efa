using UnityEngine;

namespace ObneTra
{
    /// <summary>
    /// Puts a map's talk NPCs on it and loads actor models: the model bundle is downloaded and, when
    /// it arrives, placed under the actor as its "Model" child.
    /// </summary>
    public static class NpcDynamicLoader
    {
        /// <summary>
        /// Spawns the NPCs the map table lists for the map, at their table positions.
        /// </summary>
        public static void onMapLoaded(int mapID)
        {
            if (!MapTable.Instance.mMaps.ContainsKey(mapID))
            {
                return;
            }
            foreach (TMapTalkNpc npc in MapTable.Instance.mMaps[mapID].mTalkNpcs)
            {
                if (!TalkNpcTable.Instance.mTalkNpc.ContainsKey(npc.mID))
                {
                    continue;
                }
                TTalkNpc info = TalkNpcTable.Instance.mTalkNpc[npc.mID];
                GameClient.Instance.mActorManager.AddActor(npc.mID, info.mName, new Vector2(npc.fPositionX, npc.fPositionY), EActorType.E_DialogNpc);
                LoadActorRes(EActorType.E_DialogNpc, npc.mID, info.mName, info.mModelUrl);
            }
        }

        public static void LoadActorRes(EActorType type, int index, string name, string modelPath)
        {
            sDownloadInfo info = new sDownloadInfo();
            info.path = UnityNetWork.Instance.ResIPAddress + modelPath;
            info.name = name;
            info.type = eDownloadResType.T_GameObject;
            info.callback = delegate(string resName, Object obj, eDownloadResType resType, byte byDownloadState)
            {
                // The actor may have gone while its model was loading (ActorManager names actors
                // type+index).
                GameObject actor = type == EActorType.E_CurPlayer ? GameClient.Instance.PlayerObject : GameObject.Find(type.ToString() + index);
                if (obj == null || actor == null)
                {
                    return;
                }
                Transform old = actor.transform.FindChild("Model");
                if (old != null)
                {
                    Object.Destroy(old.gameObject);
                }
                GameObject model = Object.Instantiate(obj) as GameObject;
                model.name = "Model";
                model.transform.parent = actor.transform;
                model.transform.localPosition = Vector3.zero;
            };
            DownLoadConfig.LoadDelayedRes(info);
        }
    }
}
