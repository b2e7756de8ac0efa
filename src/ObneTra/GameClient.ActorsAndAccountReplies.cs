/*
 * Packs client requests into small byte messages and applies the server's replies to game state
 * and UI. Each request method writes a one-byte GameProtocol opcode, then fixed-size fields, and
 * passes the array to UnityNetWork.Instance.SendData. It returns false only when building or
 * sending throws locally. The on… handlers write the shared fields m_Account, MyPlayer, MyMainRole
 * and mPlayerObject, and update singletons such as TasktraceMsg, NpcMarkManager and UIManager.
 * Account data arrives in a chain: onGetAccountInfo stores m_Account, requests the details, and
 * may start a map load. Then onGetAccountDetailInfo picks the main role, and onMapLoaded rebuilds
 * the current player from m_Account. Actor helpers pass their calls on to mActorManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace ObneTra
{
	public partial class GameClient
	{
		//命格玩法
        public bool unequipDestiny(int roleIdx,int position)
        {
            // Logs both arguments before building the message, so every call shows up in the debug
            // log even when sending fails.
            Global.DebugLog(roleIdx + " : "+ position);
            try
            {
                // Layout is 6 bytes: [0] opcode, [1..4] roleIdx, [5] position. The cast keeps only
                // the low 8 bits of position, so 300 is sent as 44.
                Byte[] sendBytes = new Byte[4 + 1 + 1];

                sendBytes[0] = (Byte)GameProtocol.CL_UNEQUIP_DESTINY;
                // BitConverter writes the int in the platform's byte order, which is little-endian
                // on common targets. The same four-byte encoding is used by every int field in
                // this file.
                byte[] b = BitConverter.GetBytes(roleIdx);
                Array.Copy(b, 0, sendBytes, 1, 4);
                sendBytes[5] = (Byte)position;
                UnityNetWork.Instance.SendData(sendBytes);
                return (true);
            }
            catch (Exception exception)
            {
                Global.DebugLog(exception.Message);
                // A true return only means no local exception was thrown. It says nothing about
                // whether the server accepted the request.
                return (false);
            }
        }
		//查看命格/命格详细信息
		public bool getRoleDestinyDetail(int roleIdx)
		{
			try
			{
				// Layout is 5 bytes: [0] opcode, [1..4] roleIdx. The server's answer is handled
				// outside this method.
				Byte[] sendBytes = new Byte[4+1];
							
				sendBytes[0] = (Byte)GameProtocol.CL_GET_ROLE_DESTINY_DETAIL;
                byte[] b = BitConverter.GetBytes(roleIdx);
                Array.Copy(b, 0, sendBytes, 1, 4);

				UnityNetWork.Instance.SendData(sendBytes);

				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//获取好友信息
		public bool getFriendList()
		{
			try
			{
				// The message is just the opcode byte, with no payload.
				Byte[] sendBytes = new Byte[1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_GET_FRIEND;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//添加好友
		public bool addFriend(string name)
		{
			try
			{
				// The name field is fixed at 64 bytes after the opcode, holding UTF-8 bytes and
				// then a terminating 0. Any unused tail stays zero because new arrays start
				// zeroed.
				Byte[] sendBytes = new Byte[1+64];
				
				sendBytes[0] = (Byte)GameProtocol.CL_ADD_FRIEND;
				
				// A null name makes GetBytes throw, so the method returns false. A name of exactly
				// 64 UTF-8 bytes fits the copy, but the terminator then writes index 65, which
				// throws and also returns false. Longer names fail at Array.Copy. So at most 63
				// bytes can be sent; for example, 21 three-byte Chinese characters.
				Byte[] utf8Bytes = UTF8Encoding.UTF8.GetBytes(name);
				Array.Copy(utf8Bytes, 0, sendBytes, 1, utf8Bytes.Length);
				sendBytes[utf8Bytes.Length+1] = (Byte)0;
				
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//移除好友
		public bool removeFriend(string name)
		{
			try
			{
				// Uses the same 64-byte, zero-terminated UTF-8 name field as addFriend, with the
				// same length limits and false returns.
				Byte[] sendBytes = new Byte[1+64];
				
				sendBytes[0] = (Byte)GameProtocol.CL_REMOVE_FRIEND;
				
				Byte[] utf8Bytes = UTF8Encoding.UTF8.GetBytes(name);
				Array.Copy(utf8Bytes, 0, sendBytes, 1, utf8Bytes.Length);
				sendBytes[utf8Bytes.Length+1] = (Byte)0;
				
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//合成命格
		public bool composeDestiny()
		{
			try
			{
				// The message is only the opcode. No destiny item is named; the server decides
				// what to combine.
				Byte[] sendBytes = new Byte[1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_COMPOSE_DESTINY;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//获取合成信息
		public bool getComposeInfo()
		{
			try
			{
				Byte[] sendBytes = new Byte[1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_GET_COMPOSE_INFO;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//销毁命格
		public bool destroyDestiny(int itemIdx, DestoryDestinyOption option)
		{
			try
			{
				// Layout is 6 bytes: [0] opcode, [1..4] itemIdx, [5] the DestoryDestinyOption
				// value cast to one byte.
				Byte[] sendBytes = new Byte[1+4+1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_DESTROY_DESTINY;
				byte[] b = BitConverter.GetBytes(itemIdx);
				Array.Copy(b, 0, sendBytes, 1, 4);
				sendBytes[5] = (Byte)option;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//升级命格
		public bool upgradeDestiny(int itemIdx)
		{
			try
			{
				// Layout is 5 bytes: [0] opcode, [1..4] itemIdx.
				Byte[] sendBytes = new Byte[1+4];
				
				sendBytes[0] = (Byte)GameProtocol.CL_UPGRADE_DESTINY;
				byte[] b = BitConverter.GetBytes(itemIdx);
				Array.Copy(b, 0, sendBytes, 1, 4);
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//获取命格升级信息
		public bool getUpgradeDestinyInfo(int itemIdx)
		{
			try
			{
				// Same 5-byte layout as upgradeDestiny, differing only in opcode. This one asks
				// for upgrade details rather than performing the upgrade.
				Byte[] sendBytes = new Byte[1+4];
				
				sendBytes[0] = (Byte)GameProtocol.CL_GET_UPGRADE_DESTINY_INFO;
				byte[] b = BitConverter.GetBytes(itemIdx);
				Array.Copy(b, 0, sendBytes, 1, 4);
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//获取命格
		public bool pickupDestiny(int itemIdx, PickupDestinyOption option)
		{
			try
			{
				// Layout is 6 bytes: [0] opcode, [1..4] itemIdx, [5] the PickupDestinyOption as a
				// byte.
				Byte[] sendBytes = new Byte[1+4+1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_PICKUP_DESTINY;
				byte[] b = BitConverter.GetBytes(itemIdx);
				Array.Copy(b, 0, sendBytes, 1, 4);
				sendBytes[5] = (Byte)option;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//整理背包
		public bool sortBag(BagType bagType)
		{
			try
			{
				// Layout is 2 bytes: [0] opcode, [1] bagType.
				Byte[] sendBytes = new Byte[1+1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_SORT_BAG;
				sendBytes[1] = (Byte)bagType;

				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}			
		}
		//发送获取领地信息消息
		public bool getManorInfo(Int32 playerIndex)
		{
			try
			{
				// Layout is 5 bytes: [0] opcode, [1..4] playerIndex. The index picks whose manor
				// is queried.
				Byte[] sendBytes = new Byte[1+4];
				
				sendBytes[0] = (Byte)GameProtocol.CL_GET_MANOR_INFO;
				byte[] b = BitConverter.GetBytes(playerIndex);
				Array.Copy(b, 0, sendBytes, 1, 4);
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}

		//发送获取领地产量消息
		public bool pickupManorProductivity(Int32 playerIndex, ManorType type)
		{
			try
			{
				// Layout is 6 bytes: [0] opcode, [1..4] playerIndex, [5] the ManorType byte.
				Byte[] sendBytes = new Byte[1+4+1];
				
				sendBytes[0] = (Byte)GameProtocol.CL_PICKUP_MANOR_PRODUCTIVITY;
				byte[] b = BitConverter.GetBytes(playerIndex);
				Array.Copy(b, 0, sendBytes, 1, 4);
				sendBytes[5] = (Byte)type;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//发送商船交易消息
		public bool manorTrade(Int32 playerIndex, Int32 ironNum, Int32 woodNum, Int32 materialNum, ManorTradingNpcType npcType, bool useGoldMoney,bool isClientHot)
		{
			try
			{
				// index tracks the write cursor. After the last write it equals the array length,
				// 20.
				Int32 index = 0;
				// Total is 1+1+4+4+4+4+1+1 = 20 bytes. Unlike the other requests, the enum byte
				// (npcType) comes before the player index. Layout: [0] opcode, [1] npcType, [2..5]
				// playerIndex, [6..9] iron, [10..13] wood, [14..17] material, [18] gold flag, [19]
				// hot flag.
				Byte[] sendBytes = new Byte[1+1+4+4+4+4+1+1];
				sendBytes[index ++] = (Byte)(GameProtocol.CL_MANOR_TRADE);
				sendBytes[index ++] = (Byte)npcType;
				byte[] b = BitConverter.GetBytes(playerIndex);
				Array.Copy(b, 0, sendBytes, index, 4);
				index += 4;
				b = BitConverter.GetBytes(ironNum);
				Array.Copy(b, 0, sendBytes, index, 4);
				index += 4;
				b = BitConverter.GetBytes(woodNum);
				Array.Copy(b, 0, sendBytes, index, 4);
				index += 4;
				b = BitConverter.GetBytes(materialNum);
				Array.Copy(b, 0, sendBytes, index, 4);
				index += 4;
				// Booleans go on the wire as 1 or 0.
				sendBytes[index ++] = (Byte)(useGoldMoney ? 1 : 0);
				sendBytes[index ++] = (Byte)(isClientHot ? 1 : 0);
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
		//发送领地升级消息
		public bool upgradeManor(ManorType type, ManorUpgradeOption option)
		{
			try
			{
				// Layout is 3 bytes: [0] opcode, [1] ManorType, [2] ManorUpgradeOption. No player
				// index is sent.
				Byte[] sendBytes = new Byte[1+1+1];
				
				sendBytes[0] = (Byte)(GameProtocol.CL_UPGRADE_MANOR);
				sendBytes[1] = (Byte)type;
				sendBytes[2] = (Byte)option;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}

		//发送商船领地升级消息
		public bool upgradeManorTrading(ManorTradingUpgradeOption option)
		{
			try
			{
				// Layout is 2 bytes: [0] opcode, [1] the upgrade option.
				Byte[] sendBytes = new Byte[1+1];
				
				sendBytes[0] = (Byte)(GameProtocol.CL_UPGRADE_MANOR_TRADING);
				sendBytes[1] = (Byte)option;
				UnityNetWork.Instance.SendData(sendBytes);
				
				return(true);
			}
			catch(Exception exception)
			{
				Global.DebugLog(exception.Message);
				return(false);
			}
		}
        /// <summary>
        /// Returns whatever the actor manager reports as the fighter component for this GameObject.
        /// </summary>
        public ActorFighter GetFighterInterface(GameObject obj)
        {
            return mActorManager.GetFighterInterface(obj);
        }

        public GameObject AddActor(int index, string name, Vector2 position, EActorType actorType, GameObject prefab = null)
		{
			// The manager creates the actor. mPlayerObject is updated only for the current player,
			// so other actor types leave the tracked player object alone.
			GameObject obj = mActorManager.AddActor(index, name, position, actorType,prefab);
			if (actorType == EActorType.E_CurPlayer)
			{
				mPlayerObject = obj;
			}
			return obj;
		}
        public GameObject FindActor(EActorType etype, int mID)
        {
            // Child names are the enum name followed by the ID; for example, E_CurPlayer with ID 5
            // gives "E_CurPlayer5". The lookup searches the children of roleRoot by that name and
            // returns null when none matches.
            String name = etype.ToString() + mID.ToString();
            Transform child = mActorManager.roleRoot.transform.FindChild(name);
            if (child != null)
            {
                return child.gameObject;
            }
            return null;
        }
        public void RemoveActor(EActorType etype, int index)
		{
			// Removal is done entirely by the actor manager. mPlayerObject is not cleared here,
			// even when etype is E_CurPlayer.
			mActorManager.RemoveActor(etype, index);
		}

		public void RemoveAllPlayers()
		{
			// Destroys the tracked current player and clears the reference first. Then the manager
			// drops its players and all NPC marks are cleared.
			if (mPlayerObject != null)
			{
				UnityEngine.Object.Destroy(mPlayerObject);
				mPlayerObject = null;
			}
			mActorManager.RemoveAllPlayer();
			NpcMarkManager.Instance.Clear();
		}

		public void HideAllPlayers(bool hide)
		{
			// Passes the flag straight to the manager. true hides and false shows, going by the
			// parameter name.
			mActorManager.HideAllPlayer(hide);
		}

        /// <summary>
        /// Sets up three cameras under the main camera. The terrain camera (depth 0) clears to the
        /// skybox and draws only the terrain layer. The glow camera (depth 1) draws only the
        /// selected-effect layer. The main camera (depth 2) clears nothing and draws everything
        /// else on top. Cameras that already exist are reused rather than created again, so calling
        /// this repeatedly is harmless.
        /// </summary>
        private void CreateEffectCamera()
        {
            Transform glowTrans = Camera.mainCamera.transform.FindChild("glowCamera");
            GameObject glowGo = null;
            if (glowTrans != null)
            {
                glowGo = glowTrans.gameObject;
            }
            if (glowGo == null) // 如果摄像机不存在则创建
            {
                glowGo = new GameObject("glowCamera");
                glowGo.AddComponent("Glow");
                Camera proCamera = glowGo.AddComponent("Camera") as Camera;
                glowGo.transform.parent = Camera.mainCamera.transform;
                glowGo.transform.localPosition = Vector3.zero;
                glowGo.transform.localScale = Vector3.one;
                glowGo.transform.localEulerAngles = Vector3.zero;
                // This camera draws only the selected-effect layer, and the Glow component added
                // above acts on it.
                proCamera.cullingMask = 1 << g_LayerSelectedEfct;
                proCamera.depth = 1;
                proCamera.clearFlags = CameraClearFlags.Nothing;
            }
            // Takes the effect layer out of the main camera's mask so it isn't drawn twice. & 31
            // keeps the shift in range 0–31.
            Camera.mainCamera.cullingMask &= ~(1 << (g_LayerSelectedEfct & 31));//对主摄像机来说只要不渲染选中特效就可以

            Transform terTrans = Camera.mainCamera.transform.FindChild("terCamera");
            GameObject terGo = null;
            if (terTrans != null)
            {
                terGo = terTrans.gameObject;
            }
            if (terGo == null) // 如果摄像机不存在则创建
            {
                terGo = new GameObject("terCamera");
                Camera terCamera = terGo.AddComponent("Camera") as Camera;
                terGo.transform.parent = Camera.mainCamera.transform;
                terGo.transform.localPosition = Vector3.zero;
                terGo.transform.localScale = Vector3.one;
                terGo.transform.localEulerAngles = Vector3.zero;
                terCamera.cullingMask = 1 << g_LayerTerrain;
                terCamera.depth = 0;
                terCamera.clearFlags = CameraClearFlags.Skybox;
            }
            // Moves the active terrain onto the terrain layer so only the terrain camera draws it.
            // This assumes a terrain exists; if there is none, Terrain.activeTerrain is null.
            Terrain.activeTerrain.gameObject.layer = g_LayerTerrain;
            Camera.mainCamera.cullingMask &= ~(1 << (g_LayerTerrain & 31));
            // Main camera depth 2 with no clearing means it draws over the terrain and glow
            // cameras' output.
            Camera.mainCamera.depth = 2;
            Camera.mainCamera.clearFlags = CameraClearFlags.Nothing;
        }
        public void RemoveAllFighters()
		{
			// Hands the removal of all fighters to the actor manager.
			mActorManager.RemoveAllFighters();
		}

		public void RemoveAllObjects()
		{
			// Hands the removal of all objects to the actor manager.
			mActorManager.RemoveAllObjects();
		}

		//地图加载
		public void onMapLoaded()
		{
			//传送点

			GameObject dungeonPoint = GameObject.Find("DungeonPoint");
			// The DungeonPoint behaviour is attached only when the scene contains an object with
			// that name.
			if (dungeonPoint != null)
			{
				dungeonPoint.AddComponent("DungeonPoint");
			}

			//更新主菜单栏
			UICursor.Instance.Clear();

            // Setting this flag asks the main UI to refresh.
            UIManager.Instance.m_bMainUiChange = true;

            // Nothing actor-related is rebuilt before account info has arrived.
            if (m_Account != null)
			{
				//必须在OnMapLoaded, OnSceneLoaded等函数里，保证场景切换丢失的对象已被重建后才创建

				//其他角色
				mActorManager.RemoveAllPlayer();

                // No current player, other players or NPCs are rebuilt during arena or sky-temple
                // fights or in dungeons. Those paths create their actors themselves.
                if (!UIArenaManager.Instance.mbFightingInJJC && !SkyTempleManager.Instance.mbFightingInST && !MyDungeon.IsDungeon)
                {
					// With false, the player is placed at the account's saved map coordinates and
					// can move.
					addCurPlayer(false);
					// Replays move-in for every cached nearby player so they come back after the
					// scene reload.
					foreach (MapPlayerInfo info in mOtherPlayers.Values)
					{
						onPlayerMoveIn(info);
					}
				
					//最近任务NPC
					NpcDynamicLoader.onMapLoaded(SceneManager.Instance.CurMapID);
					// Reloads NPCs and their task marks for the new map ID.
					NpcMarkManager.Instance.onMapLoaded(true);
				}
			}
		}

		public int GetClothesLevel(Player player)
		{
            // Looks only at the first role's equipment list. It returns the level limit of the
            // first cloth-slot item found in ItemTable, and 0 when the player is null or no cloth
            // is found. A cloth item missing from the table is skipped and the search continues.
            if (player != null)
			{
                int equipNum = player.mRoles[0].mEquipmentNum;
				for (int iEquip = 0; iEquip < equipNum; iEquip++)
				{
					RoleEquipment equip = player.mRoles[0].mEquipments[iEquip];
					if (equip.mPosition == (int)EquipType.E_Cloth)
					{
						TItem tItem = ItemTable.Instance.getItemInfo((int)equip.mType, equip.mID);
						if (tItem != null)
						{
							return tItem.mLevelLimitation;
						}
					}
				}
			}
			return 0;
		}

        public void addCurPlayer(bool isDungeon)
        {
            // In a dungeon the spawn point comes from the dungeon table entry for
            // m_Dungeon.CurDungeonID, and movement starts disabled.
            if (isDungeon)
            {

                TDungeon info = DungeonTable.Instance.mDungeons[m_Dungeon.CurDungeonID];
                mPlayerObject = mActorManager.AddActor(m_Account.mPlayerIndex,
                                                        m_Account.mMainRoleName,
                                                        new Vector2(info.mPlayerPosX, info.mPlayerPosZ),
                                                        EActorType.E_CurPlayer);
                mPlayerObject.SendMessage("SetAllowMove", false);
               
            }
            else
            {
                // Outside dungeons the player spawns at the account's mMapX and mMapY, and
                // movement is allowed.
                mPlayerObject = mActorManager.AddActor(m_Account.mPlayerIndex,
                                                       m_Account.mMainRoleName,
                                                       new Vector2(m_Account.mMapX, m_Account.mMapY),
                                                       EActorType.E_CurPlayer);
                mPlayerObject.SendMessage("SetAllowMove", true);
            }
            // Loads the player's model from a path built from wrap ID, job, gender and cloth
            // level. A change of clothing therefore needs this to run again, as
            // onGetRoleDetailInfo does.
            NpcDynamicLoader.LoadActorRes(EActorType.E_CurPlayer,
                                          m_Account.mPlayerIndex,
                                          m_Account.mMainRoleName,
                                          Global.getModelResPath(m_Account.mWrapId, (int)m_Account.mJob,
                                          m_Account.mGender, this.getRoleClothLevel()));

        }
		public bool ping()
		{
			try
			{
				// A ping is just the PING opcode byte.
				Byte[] sendBytes = new Byte[1];
				sendBytes[0] = (Byte)GameProtocol.PING;
				UnityNetWork.Instance.SendData(sendBytes);
				return(true);
			}
			catch(Exception exception)
			{
				Debug.Log(exception.Message);
				return(false);
			}
		}
		
		void onPing()
		{
			// When the server pings, the client answers straight away with its own ping.
			ping();
		}
	
		void onLogin(bool login, bool created)
		{
			// Logs both flags, printed as True or False.
			Global.DebugLog("" + login + " " + created);
			if(login)
			{
				//检查是否创建角色
				if(!created)
				{
                     // An account with no character yet is sent to map 10002 in role-creation
                     // mode. The normal startup requests are skipped.
                     SceneManager.Instance.StartLoadMap(10002, eInitMapType.CreatRole);
                   
				}
				else
				{
                    // For an existing character: request practice and daily-login award info, open
                    // the announcement window, and request bag 0.
                    getPracticeInfo();
                    getDailyLoginAwardInfo();

					UIManager.Instance.OpenUi("MobAnnounUI", true);
                    Instance.getBagData(0);
				}

				// Runs after any successful login: posts a system chat line and requests the
				// in-app purchase product list.
				MobChatManager.Instance.onChat(3, "[15f158]<系统>[-]", String.Empty, "服务器登陆成功!");
                iapGetAllProducts();
			}
			else
			{
				// On failure an OK-only message box appears with no callback, so the client keeps
				// running.
				sMessageBoxInfo info = new sMessageBoxInfo();
				info.text = "登陆失败，请重启游戏";
				info.type = MessageBoxType.MB_OkWithoutSel;
				info.callback = null;
				MessageBoxManager.Instance.MessageBox(info);
			}
		}
		
		void onCreate(int createResult)
		{
			// The result is ignored if the CreateRole object is not in the scene.
			GameObject go = GameObject.Find("CreateRole");
			if(go != null)
			{
				// A result of 1 counts as success and also requests in-app products. Every other
				// value is passed on as failure. The same code goes to the CreateRole object
				// either way, and a missing receiver raises no error.
				if (createResult == 1)
                {
                    go.SendMessage("OnCreateResult", createResult, SendMessageOptions.DontRequireReceiver);
                    Global.DebugLog("Create Ok");
                    iapGetAllProducts();
                }
                else
                {
                    go.SendMessage("OnCreateResult", createResult, SendMessageOptions.DontRequireReceiver);
                    Global.DebugLog("Create Failure");
                }
					
			}
		}
		
		void onGetAccountInfo(Account account)
		{
			// m_Account must be assigned before the next line, because the detail request reads
			// mPlayerIndex from it.
			m_Account = account;
            getAccountDetailInfo(m_Account.mPlayerIndex);
			
			m_bIsGetAccountInfo = true;
			
			// A city map is loaded only when a map ID above 0 is saved and the client is not in a
			// dungeon.
			if(m_Account.mMapID > 0 && !m_Dungeon.IsDungeon)
			{
                SceneManager.Instance.StartLoadMap(m_Account.mMapID, eInitMapType.City);
			}

		}
		
		void onGetAccountDetailInfo(Player player)
		{
			MyPlayer = player;
			
			// The main role is the first role whose mRoleID is 0. It is set only when such a role
			// exists; otherwise m_MainRole keeps its old value.
			foreach(Role role in Instance.MyPlayer.mRoles)
			{
				if (role.mRoleID == 0)
				{
					m_MainRole = role;
					
					UIManager.Instance.m_bMainUiChange = true;
					
					break;
				}
			}

			// The formation is requested only after MyPlayer and the main role are set.
			getFormation();
		}

        private void onGetRoleDetailInfo(bool ok, Role role)
        {
		if(ok)
		{
            // A fresh copy of the main role (mRoleID 0) signals the property UI that its data has
            // arrived.
            if (role.mRoleID == 0)
            {
                MobPropertyUI.ms_infoArrived = true;
            }
		    // The replacement loop runs only when ok is true. Sorting and the UI refresh after it
		    // always run.
		    for(int iRole = 0; iRole < MyPlayer.mRoles.Count; iRole ++)
			{
                // This test checks the incoming role, not the loop entry, so for the main role it
                // repeats on every pass. Only the first pass can reload the model: after
                // MyMainRole = role, the old and new cloth IDs match on later passes.
                if (role.mRoleID == 0)
                {
                    // If several equipments sit in the cloth slot, the last one's ID wins. If none
                    // do, the ID is 0.
                    int clothNew = 0;
                    foreach (RoleEquipment equip in role.mEquipments)
                    {
                        if (equip.mPosition == (int)(EquipType.E_Cloth))
                        {
                            clothNew = equip.mID;
                        }
                    }

                    int clothOld = 0;
                    foreach (RoleEquipment equip in MyMainRole.mEquipments)
                    {
                        if (equip.mPosition == (int)(EquipType.E_Cloth))
                        {
                            clothOld = equip.mID;
                        }
                    }
                    MyMainRole = role;
                
                   
                    // The model is reloaded only when the cloth ID changes. Going from ID 0 (no
                    // cloth) to an equipped cloth also counts as a change.
                    if (clothOld != clothNew)
                    {
                        NpcDynamicLoader.LoadActorRes(EActorType.E_CurPlayer,
                                          m_Account.mPlayerIndex,
                                          m_Account.mMainRoleName,
                                          Global.getModelResPath(m_Account.mWrapId, (int)m_Account.mJob,
                                          m_Account.mGender, this.getRoleClothLevel()));
                    }

                }
				// Entries are matched on mRoleIndex, and the matching entry is replaced with the
				// new Role object.
				if (MyPlayer.mRoles[iRole].mRoleIndex == role.mRoleIndex)
				{
					MyPlayer.mRoles[iRole] = role;
				}
			}
		}

		sortPlayerRoles();
		UIManager.Instance.m_bMainUiChange = true;
		
		// Only the first visible window of these three, in this order, gets the updated role.
		if( UIManager.Instance.isVisible("MobStrengthUI"))
		{
			MobStrengthUI obj = UIManager.Instance.getwindowui("MobStrengthUI") as MobStrengthUI;
			if (obj != null)
			{
				obj.UpdateUI();
			}
				
		}
		else if (UIManager.Instance.isVisible("MobRoleUI"))
		{
   			MobRoleUI obj = UIManager.Instance.getwindowui("MobRoleUI") as MobRoleUI;
   			if (obj != null)
   			{
   				obj.SortRoles();
   				obj.DisplaySingleRole(role);
			}
		}
		else if(UIManager.Instance.isVisible("MobStoneUI"))
		{
			MobStoneUI obj = UIManager.Instance.getwindowui("MobStoneUI") as MobStoneUI;
			// The stone window gets the role list object from MyPlayer, not a copy.
			obj.mRoles = MyPlayer.mRoles;
			obj.UpdateSingleRole(role);
		}
        }
		
		void onChat(int playerIndex, int level, int vipLevel, int type, int channel, String name, String message)
		{
			// Channels follow the code's own labels: 0 world, 3 private, 2 guild, 1 activity.
			// Channels 4 and 6 show a scrolling announcement, and 7 carries a match-end notice.
			// Any other channel value is dropped.
			switch(channel)
			{
				//world
				case 0:
				{
					String chatTypeText = "[e5f3f2]<世界>[-]";
					String playerName = string.Empty;
					switch(type)
					{
						case (int)ChatType.MSG:
						{
							// On the world channel a MSG entry is shown only as a floating label
							// and never reaches the chat log.
							MessageBoxManager.Instance.MessageLabel(message);
						}
						break;
						case (int)ChatType.SYSTEM:
						{
							chatTypeText = "[15f158]<系统>[-]";
							// A system message with no sender name is posted to chat source 3 in
							// short form. With a name, it uses the long form with the sender's
							// details, and the flag given as false.
							if (name == string.Empty) 
							{
								MobChatManager.Instance.onChat(3, chatTypeText, playerName, message);
							}
							else
							{
								MobChatManager.Instance.onChat(3, chatTypeText, name, message, false, playerIndex, level, vipLevel);
							}
						}
						break;
						case (int)ChatType.NORMAL:
						{
							playerName = name;
							MobChatManager.Instance.onChat(ChatFrom.WORLD, chatTypeText, playerName, message,true,playerIndex,level, vipLevel);
						}
						break;
						case (int)ChatType.HORSELAMP:
						{
							sMessageBoxInfo info = new sMessageBoxInfo();
							info.text = message;
							info.type = MessageBoxType.MB_OkWithoutSel;
							info.callback = null;
							MessageBoxManager.Instance.MessageBox(info);
						}
						break;
					}
				}
				break;
				//Private
				case 3:
				{
					switch(type)
					{
						// PRIVATESELF echoes a line the local player sent. The recipient's name
						// goes in the name slot and "说 " is put before the text.
						case (int)ChatType.PRIVATESELF:
						{
							string chatTypeText = "你对";
							string playerName = name;
							string tmpMessage = "说 " + message;
							MobChatManager.Instance.onChat(ChatFrom.SINGLE, chatTypeText, playerName, tmpMessage,true,playerIndex,level,vipLevel);
						}
						break;
						case (int)ChatType.PRIVATE:
						{
							string chatTypeText = name ;
							string prefix = "对你说 " ;
							// For incoming private messages, the sender's name takes the
							// type-label slot and the prefix "对你说 " takes the name slot.
							MobChatManager.Instance.onChat(ChatFrom.SINGLE, chatTypeText,prefix, message, false, true, playerIndex,level,vipLevel);
						}
						break;
						case (int)ChatType.MSG:
						{
							String chatTypeText = "[15f158]<系统>[-]";
							String playerName = string.Empty;
							// For a private MSG the server's text is thrown away and replaced with
							// a fixed offline notice.
							message = "对方不在线";
							MobChatManager.Instance.onChat(ChatFrom.SINGLE, chatTypeText, playerName, message);
						}
						break;
					}
				}
				break;
				//Guild
				case 2:
				{
					String chatTypeText = "[16d8e1]<公会>[-]";
					String playerName = name;
					MobChatManager.Instance.onChat(ChatFrom.GUILD, chatTypeText, playerName, message, true,playerIndex, level, vipLevel);
				}
				break;
				//System
				case 1:
				{
					String chatTypeText = "[ffd130]<活动>[-]";
					String playerName = name;
					MobChatManager.Instance.onChat(ChatFrom.ACTIVITYSTRING, chatTypeText, playerName, message, true, playerIndex, level, vipLevel);
				}
				break;
                case 4:
                {
                        MessageBoxManager.Instance.ShowHorseLamp(message);
                }
                break;
                case 6:
                {
                        // Same as channel 4 but with false as the second argument.
                        MessageBoxManager.Instance.ShowHorseLamp(message, false);
                }
                    break;
                case 7:
                { // 限时比赛结束公告
                    // The message must split on '|' into exactly five fields: notice text, button
                    // name, atlas, sprite and window to open. For example, "a|b|c|d|e". Any other
                    // field count drops the notice.
                    string[] msgs = message.Split('|');
                    if (msgs.Length == 5)
                    {
                        TUINoticeInfo info = new TUINoticeInfo();
                        info.noticeParam.noticetxt = msgs[0];
                        info.noticeParam.btnName = msgs[1];
                        info.noticeParam.atlasname = msgs[2];
                        info.noticeParam.spritename = msgs[3];
                        info.noticeParam.openUiName = msgs[4];

                        // Notices pile up in a static list. The notice window opens only if it
                        // isn't already visible.
                        MobNoticeUI.matchinfoList.Add(info);
                        UIManager.Instance.OpenUiIfNotVisible("MobNoticeUI");
                    }
                }
                    break;
			}
		}

		void onMoveItem(ItemMoveInfo moveResult)
		{
		    // The move result is passed to ItemManager without any checks.
		    ItemManager.Instance.MoveItemResult(moveResult);
		}
		
		public void onGetMenu(SMenu menu)
		{
			// Replaces the menu item list and opens the NPC menu window. The NPC name and talk
			// text are left unchanged.
			NpcMenuInfo.Instance.m_MenuList = menu.mMenuItems;
			
			UIManager.Instance.OpenUi("MobNpcMenuUI", true);
		}
		
		void onClickMenu(bool ok)
		{
			if(!ok)
			{
			}
		}

		void onOpenMenu(SOpenMenu menu)
		{
			// Unlike onGetMenu, this also sets the NPC name from TalkNpcTable, keyed by
			// menu.mNpcID, and the talk text.
			NpcMenuInfo.Instance.m_szName = TalkNpcTable.Instance.mTalkNpc[menu.mNpcID].mName;
			NpcMenuInfo.Instance.m_szTalk = menu.mMessage;
			NpcMenuInfo.Instance.m_MenuList = menu.mMenuItems;
			UIManager.Instance.OpenUi("MobNpcMenuUI", true);
		}
		
		void onGetTaskList(TaskList taskList)
		{
			// Only the two known list types update task state. Any type still triggers the main UI
			// refresh below.
			if(taskList.mTaskListType == ProcessServerMessage.CAN_ACCECPT_TASK_LIST)
			{
				TasktraceMsg.Instance.UpadteCanAccpetTraceDict(taskList);
			}
			else if(taskList.mTaskListType == ProcessServerMessage.CUR_TASK_LIST)
			{
				TasktraceMsg.Instance.UpdateCurTaskDict(taskList);
			}
			
			MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
			if (obj != null)
			{
				obj.TaskInfoChanged();
			}
		}
		
		void onGetTaskExtraInfo(bool ok, TaskExtraInfo info)
		{
			// A failed reply leaves task state and UI unchanged.
			if(!ok)
			{
				return;
			}						
			TasktraceMsg.Instance.UpdateTaskExtraInfo(info);
			if(UIManager.Instance.isVisible("MobTaskUI"))
			{
   			  	MobTaskUI obj = UIManager.Instance.getwindowui("MobTaskUI") as MobTaskUI;
   			  	if (obj != null)
   			 	{
   					obj.UpdateOneTaskDesc(info);
				}
			}
		}

		void onCancelTask(bool ok, int taskID)
		{
			if(ok)
			{
				// The TaskUI and main-UI refreshes happen only after a successful cancel.
				TasktraceMsg.Instance.OnCancelTask(taskID);
				
				if (UIManager.Instance.isVisible("TaskUI"))
				{
					InitTaskUi curUiFrame = UIManager.Instance.getwindowui("TaskUI") as InitTaskUi;
					curUiFrame.CheckUpdate();
				}
				
				MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
				if (obj != null)
				{
					obj.TaskInfoChanged();
				}
			}
		}

		void onTaskNotify(TaskNotify notify)
		{
			TasktraceMsg.Instance.UpdateTraceDic(notify);
			MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
			if (obj != null)
			{
				obj.TaskInfoChanged();
			}
		}
		
		void onNotifyTaskCanAccept(int taskID, String name, int taskType, int startNpc)
		{
			// The start NPC is kept so the NPC mark can be placed. Removing first means a repeated
			// notice for the same task replaces its mark instead of adding a second one.
			TaskCanAcceptInfo tmpTaskCanAcceptInfo = new TaskCanAcceptInfo(taskID, taskType, name,0, startNpc);
			TasktraceMsg.Instance.UpdateOneCanAcceptDict(tmpTaskCanAcceptInfo);
			NpcMarkManager.Instance.RemoveMark(taskID);

			NpcMarkManager.Instance.AddMark(tmpTaskCanAcceptInfo);
			Global.DebugLog("onNotifyTaskCanAccept -----------------------------");
		}
		
		void onNotifyTaskCanAcceptButLevel(int taskID, String name, int taskType, int levelLimitation, int startNpc)
		{
			// Tasks blocked by level are stored with their level limit and -1 as the start NPC,
			// and get no NPC mark.
			TaskCanAcceptInfo tmpTaskCanAcceptInfo = new TaskCanAcceptInfo(taskID, taskType, name, levelLimitation, -1);
			TasktraceMsg.Instance.UpdateOneCanAcceptDict(tmpTaskCanAcceptInfo);
		}

		void onNotifyTaskAccepted(int taskID, String name, int taskType, int endNpc)
		{
			// Guide event stage 0 (accepted) uses the main role's level, or the account level if
			// the main role is not known yet.
			if (MyMainRole != null)
			{
				GuidProcesser.instance.TriggerEvent(MyMainRole.mLevel, taskID, 0);
			}
			else
			{
				GuidProcesser.instance.TriggerEvent(m_Account.mLevel, taskID, 0);
			}
			TaskInfo tmpTaskInfo = new TaskInfo(taskID, taskType, name, false, endNpc);
			TasktraceMsg.Instance.UpdateOneCurTaskDict(tmpTaskInfo);
			// The can-accept mark is swapped for an accepted-task mark pointing at the end NPC.
			NpcMarkManager.Instance.RemoveMark(taskID);
  			NpcMarkManager.Instance.AddAcceptedMark(tmpTaskInfo);
			// For task IDs 10012, 10013 and 10014 the success label is not shown.
			if(taskID != 10012 && taskID != 10013 && taskID != 10014)
			{
				MessageBoxManager.Instance.MessageLabel("领取任务成功！");
			}
			if(TasktraceMsg.Instance.mTasktraceui != null)
			{
				TasktraceMsg.Instance.mTasktraceui.ChangeToCurTask();
			}
			
			MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
			if (obj != null)
			{
				obj.TaskInfoChanged();
			}
			Global.DebugLog("onNotifyTaskAccepted -----------------------------");
		}
		
		void onNotifyTaskCancel(int taskID)
		{
		    // The "abandoned" label appears only if the task is still in the current-task
		    // dictionary. The accepted mark is removed either way.
		    if(TasktraceMsg.Instance.mCurTaskDict.ContainsKey(taskID))
			{
                MessageBoxManager.Instance.MessageLabel("【" + TasktraceMsg.Instance.mCurTaskDict[taskID].mName + "】任务放弃成功！");
			}
			NpcMarkManager.Instance.RemoveAcceptedMark(taskID);

			MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
			if (obj != null)
			{
				obj.TaskInfoChanged();
			}
		}
		
		void onNotifyTaskCompleted(int taskID)
		{
			Global.DebugLog("taskID-->" + taskID);
	 		Dictionary<int, TaskInfo> infoTaskInfo = TasktraceMsg.Instance.mCurTaskDict;
			if (infoTaskInfo.ContainsKey(taskID))
			{
				// Marks the stored TaskInfo as completed in place. Removing and re-adding the
				// accepted mark lets it redraw with the new state. Unknown task IDs are ignored
				// apart from the log line.
				infoTaskInfo[taskID].mCompleted = true;
				NpcMarkManager.Instance.RemoveAcceptedMark(taskID);
				NpcMarkManager.Instance.AddAcceptedMark(infoTaskInfo[taskID]);

				MainUIBase obj = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MainUIBase;
				if (obj != null)
				{
					obj.ChangeOneKeyMark("yellowwenhao");
				}
				if (MyMainRole != null)
				{
					// Guide event stage 1 marks completion, using the same level fallback as the
					// accept handler.
					GuidProcesser.instance.TriggerEvent(MyMainRole.mLevel, taskID, 1);
				}
				else
				{
					GuidProcesser.instance.TriggerEvent(m_Account.mLevel, taskID, 1);
				}
			}
			Global.DebugLog("onNotifyTaskCompleted -----------------------------");
		}
		
		void onNotifyTaskOver(int taskID)
		{
			Dictionary<int, TaskInfo> infoTaskInfo = TasktraceMsg.Instance.mCurTaskDict;
			if(infoTaskInfo.ContainsKey(taskID))
			{
				// The finished task leaves the current-task dictionary. TaskUI is refreshed only
				// when the task was known and the window is visible.
				infoTaskInfo.Remove(taskID);
				if (UIManager.Instance.isVisible("TaskUI"))
				{
					InitTaskUi curUiFrame = UIManager.Instance.getwindowui("TaskUI") as InitTaskUi;
					curUiFrame.CheckUpdate();
				}
			}
				
			NpcMarkManager.Instance.RemoveAcceptedMark(taskID);
			MessageBoxManager.Instance.MessageLabel("任务完成！");
			// Guide stage 2 always uses the account level. The completion label and stage event
			// fire even for task IDs that weren't tracked.
			GuidProcesser.instance.TriggerEvent(GameClient.Instance.m_Account.mLevel, taskID, 2);
			Global.DebugLog("onNotifyTaskOver -----------------------------------");
		}
		
		void onGetMapList(Byte[] data)
		{
		   	// Byte 0 is skipped. An Int16 map count follows at offset 1, then one Int32 map ID per
		   	// map. For example, count 2 needs 3 + 2×4 = 11 bytes. A count of 0 or less gives an
		   	// empty list.
		   	int index = 1;
			Int16 mapCount = BitConverter.ToInt16(data, index);index+=2;
			List<int> mapList = new List<int>();
			for(int i = 0; i < mapCount; i++)
			{
				Int32 mapID = BitConverter.ToInt32(data, index);index += 4;
				mapList.Add(mapID);
			}
			// The world map window is looked up and filled straight away. It is expected to exist
			// when this reply comes in.
			InitMobWorldMap curUiFrame = UIManager.Instance.getwindowui("MobWorldMap") as InitMobWorldMap;
			curUiFrame.InitInfo(mapList);
		}

		void onGetTavernInfo(Tavern info)
		{
			// When the Mob employ window is open, it gets the data directly and the EmployManager
			// cached copy is not updated. Otherwise the cache is updated and the older EmployUI is
			// refreshed if visible.
			if(UIManager.Instance.isVisible("MobEmployUI"))
			{
				InitMobEmployUI curUiFrame = UIManager.Instance.getwindowui("MobEmployUI") as InitMobEmployUI;
				curUiFrame.InitInfo(info);
			}
			else
			{
				EmployManager.Instance.mTavernInfo = info;
			    if (UIManager.Instance.isVisible("EmployUI"))
			    {
				    InitEmployUi curUiFrame = UIManager.Instance.getwindowui("EmployUI") as InitEmployUi;
				    curUiFrame.GetCharacterNumByJob();
				    curUiFrame.DisplayEmploy();
			    }
			}
		}

		void onRecruitRole(Int32 result, Int32 roleID)
		{
			// Result codes: 0 busy, 1 success, 2 party full, 3 prompt to spend or buy, 4 not
			// enough reputation or gifts. Any other code does nothing.
			switch(result)
			{
				case 0:
				{
 					MessageBoxManager.Instance.MessageLabel("系统繁忙，请稍后再试。");
				}
				break;
 				case 1:
				{
 					// On success, roleID indexes RoleTable for the display name. Account details
 					// and tavern info are then requested again to show the new member.
 					MessageBoxManager.Instance.MessageLabel("【"+RoleTable.Instance.mRoleInfo[roleID].mName+"】加入了您的队伍！");
					getAccountDetailInfo(m_Account.mPlayerIndex);
					getTavernInfo();
				}
				break;
				case 2:
				{
					MessageBoxManager.Instance.MessageLabel("招募失败，携带伙伴数量已达上限！");
				}
				break;
				case 3:
				{
					// At account level 21 or above the prompt is the money option, passed the
					// current gold-used amount. Below 21 it is the buy option, passed 0.
					if (GameClient.Instance.MyAccount.mLevel >= 21)
					{
						GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_money, GameClient.Instance.mGoldMoneyUsed);
					}
					else
					{
						GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_buy, 0);
					}
				}
				break;
				case 4:
				{
					MessageBoxManager.Instance.MessageLabel("声望或喜好品不足，招募失败！");
				}
				break;
			}
		}
	}
}
