/*
 * Builds and sends client-to-server request packets, plus two lookups that read dungeon scripts
 * out of local tables. Nearly every request is a byte array whose first byte is a PackageType tag.
 * Fixed-position fields follow, written with BitConverter in the machine's byte order. Each method
 * allocates an array of exactly the packet's size, fills it and hands it to
 * UnityNetWork.Instance.SendData. Most methods catch exceptions, log the message and return false;
 * true only means SendData returned, not that the server accepted the request. A few methods also
 * update client-side state: the applied map ID, the account's map position or the UI's current
 * combine indices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;


namespace ObneTra
{
	public partial class GameClient
	{
		/// <summary>
		/// Returns true only when the account exists and mBuyVitalityNum is above zero, after
		/// requesting a gold purchase of vitality; the result of useGoldMoney is not checked. With
		/// no buys left it posts the vitality-count event to GameClientAssist and returns false. A
		/// null account also returns false, without any event.
		/// </summary>
		public bool AddVitality ()
		{
			Account account = GameClient.Instance.MyAccount;
			if(account!=null)
			{
				if(account.mBuyVitalityNum>0)
				{
					GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyVitality,0,0);
					return true;
				}
				else
				{
					GameClientAssist.Instance().PostEvent(GameClientAssist.BtnFlag.enu_vitality_num,0);
				}
			}
			return false;
		}

		//获取锁妖塔事件
		public bool getPracticeInfo()
		{
			// One-byte packet carrying only the type tag. On failure the message goes to a message
			// box instead of the debug log used by most other requests.
			try
			{
				byte[] data = new byte[1];
				data[0]=(byte)PackageType.PT_C2S_Practice_Info;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				MessageBoxManager.Instance.MessageLabel(ex.Message);
			}
			return false;
		}
		//锁妖塔打 boss 事件
		public bool practice()
		{
			// Same one-byte shape as getPracticeInfo, differing only in the tag.
			try
			{
				byte[] data = new byte[1];
				data[0]=(byte)PackageType.PT_C2S_Practice;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				MessageBoxManager.Instance.MessageLabel(ex.Message);
			}
			return false;
		}

		/// <summary>
		/// Counts how many times each enemy role appears across the dungeon's script and returns
		/// the counts keyed by role name. An unknown dungeon ID yields an empty dictionary. Counts
		/// accumulate over every Enemy entry, so an enemy listed twice doubles its roles' counts.
		/// </summary>
		public Dictionary<string,int> getEnemyNameInDungeon(int dungeonID)
		{
			Dictionary<string, int> result = new Dictionary<string, int>();
			if (DungeonTable.Instance.mDungeons.ContainsKey(dungeonID))
			{
				//get enemy id
				Dictionary<int, int> enemyList = new Dictionary<int, int>();
				TDungeon td = DungeonTable.Instance.mDungeons[dungeonID];
				string script = td.mScript;
				// The script is a ';'-separated list of calls. For "Enemy(12,3)", removing ")" and
				// splitting on "(" gives ["Enemy", "12,3"], and splitting the argument on ','
				// gives ["12", "3"]. Only the first value, 12, is used as the enemy ID, and at
				// least two comma-separated values are required.
				string[] sripts = script.Split(';');
				foreach (string sc in sripts)
				{
					string[] param = sc.Replace(")", string.Empty).Split('(');
					if (param.Length > 1)
					{
						if (param[0] == "Enemy")
						{
							// A malformed ID makes int.Parse throw. The catch logs it and moves on
							// to the next script entry, so one bad entry does not stop the scan.
							try
							{
								string[] eIDs = param[1].Trim().Split(',');

								if (eIDs.Length > 1)
								{
									int enemyID = int.Parse(eIDs[0]);

									if (EnemyTable.Instance.mEnemies.ContainsKey(enemyID))
									{
										TEnemy te = EnemyTable.Instance.mEnemies[enemyID];
										for (int i = 0; i < (int)EnemyRolePosition.ERP_Limit; i++)
										{
											int roleID = te.mRoles[i];
											// Role IDs 0 and -1 are skipped here, so those slots
											// never add to any count.
											if (roleID == 0 || roleID == -1)
												continue;

											if (!enemyList.ContainsKey(roleID))
											{
												enemyList[roleID] = 1;
											}
											else
											{
												enemyList[roleID]++;
											}
										}
									}
								}
							}
							catch (System.Exception ex)
							{
								Global.DebugLog(ex.Message);
							}
						}
					}
				}

				// Role IDs are converted to names only at the end. Two role IDs that share a name
				// end up in one key, and the later ID's count replaces the earlier one. A role
				// whose lookup yields null is left out.
				foreach (int id in enemyList.Keys)
				{
					TRole tr = (TRole)RoleTable.Instance.mRoleInfo[id];
					if (tr != null)
					{
						result[tr.mName] = enemyList[id];
					}
				}
			}
			return result;
		}

		//get all model url in dungeon
		public List<string> getModelUrlInDungeon(int dungeonID)
		{
			List<string> result = new List<string>();
			if (DungeonTable.Instance.mDungeons.ContainsKey(dungeonID))
			{
				TDungeon td = DungeonTable.Instance.mDungeons[dungeonID];
				string script = td.mScript;

				//get role id
				List<int> roleList = new List<int>();
				// Player roles come first. ID -1 is skipped. ID 0 is never added to roleList, so
				// every ID-0 role has its effects loaded directly, once per role. Any other ID is
				// deferred to roleList, so its assets are added only once in the final loop.
				foreach (Role player in m_Player.mRoles)
				{
					int id = player.mRoleID;
					if (id == -1 || roleList.Contains(id))
					{
						continue;
					}
					//player role
					if (id == 0)
					{
						// InitSkill's result is enumerated without a null check, unlike
						// InitState's result just below.
						foreach (string url in FightEffectMag.Instance.InitSkill(player.mSkillID, player.mJob))
						{
							result.Add(url);
						}

						List<string> states = FightEffectMag.Instance.InitState(player.mSkillID);
						if (states != null)
						{
							foreach (string url in states)
							{
								result.Add(url);
							}
						}
					}
					else
					{
						roleList.Add(player.mRoleID);
					}
				}

				//get enemy id
				string[] sripts = script.Split(';');
				// Uses the same Enemy(...) parsing as getEnemyNameInDungeon. Each enemy's model
				// URL is added on every occurrence, while its roles are merged into roleList
				// without duplicates.
				foreach (string sc in sripts)
				{
					string[] param = sc.Replace(")", string.Empty).Split('(');
					if (param.Length > 1)
					{
						if (param[0] == "Enemy")
						{
							try
							{
								string[] eIDs = param[1].Trim().Split(',');

								if (eIDs.Length > 1)
								{
									int enemyID = int.Parse(eIDs[0]);

									if (EnemyTable.Instance.mEnemies.ContainsKey(enemyID))
									{
										TEnemy te = EnemyTable.Instance.mEnemies[enemyID];
										result.Add(te.mModelUrl);
										for (int i = 0; i < (int)EnemyRolePosition.ERP_Limit; i++)
										{
											int roleID = te.mRoles[i];
											if (roleID == 0 || roleID == -1 || roleList.Contains(roleID))
											{
												continue;
											}
											roleList.Add(roleID);
										}
									}
								}
							}
							catch (System.Exception ex)
							{
								Global.DebugLog(ex.Message);
							}
						}
					}
				}

				// Roles missing from RoleTable are skipped here, while getEnemyNameInDungeon
				// indexes the table directly.
				foreach (int id in roleList)
				{
					if (RoleTable.Instance.mRoleInfo.ContainsKey(id))
					{
						TRole tr = (TRole)RoleTable.Instance.mRoleInfo[id];
						foreach (string ss in FightEffectMag.Instance.InitSkill(tr.mSkillID, tr.mJob))
						{
							result.Add(ss);
						}
						List<string> states = FightEffectMag.Instance.InitState(tr.mSkillID);
						if (states != null)
						{
							foreach (string url in states)
							{
								result.Add(url);
							}
						}
						result.Add(tr.mModelUrl);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Sends a 67-byte packet: the tag, a 64-byte name field, a job byte and a gender byte.
		/// Nothing here catches exceptions, so a failure reaches the caller.
		/// </summary>
		public void StartCreateRole(string rolename, RoleJob job, byte gender)
		{
			// Only an empty name or RJ_Unknown blocks the request. A null name passes this check and
			// then throws in GetBytes.
			if (rolename!=string.Empty && job!=RoleJob.RJ_Unknown)
			{
				// A fresh array is zero-filled, so a shorter name is padded with zeros. A 10-byte
				// name occupies bytes 1 to 10, and bytes 11 to 64 stay zero.
				byte[] data = new byte[1 + 64 + 2];

				byte[] name = Encoding.UTF8.GetBytes(rolename);

				data[0] = (byte)PackageType.PT_C2S_CreateRole;
				
				// Name bytes past 64 land on the job and gender bytes, which are written
				// afterwards and overwrite them. A name longer than 66 bytes no longer fits in the
				// array, and Array.Copy throws.
				Array.Copy(name, 0, data, 1, name.Length);

				data[1 + 64] = (byte)job;
				data[1 + 64 + 1] = gender;

				UnityNetWork.Instance.SendData(data);
			}
		}

		/// <summary>
		/// Maps Unity's runtime platform to the one-byte device type sent at login. Editors count
		/// as their desktop OS, both web players share one value, and any platform not listed
		/// becomes CDT_Unknown.
		/// </summary>
		private ClientDeviceType convertDeviceType(RuntimePlatform platform)
		{
			switch(platform)
			{
			case RuntimePlatform.OSXDashboardPlayer:
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				return ClientDeviceType.CDT_MacOS;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				return ClientDeviceType.CDT_Windows;
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
				return ClientDeviceType.CDT_WebPlayer;
			case RuntimePlatform.IPhonePlayer:
				return ClientDeviceType.CDT_IOS;
			case RuntimePlatform.Android:
				return ClientDeviceType.CDT_Android;
			case RuntimePlatform.NaCl:
				return ClientDeviceType.CDT_Chrome;
			case RuntimePlatform.FlashPlayer:
				return ClientDeviceType.CDT_Flash;
			case RuntimePlatform.PS3:
				return ClientDeviceType.CDT_PS3;
			case RuntimePlatform.XBOX360:
				return ClientDeviceType.CDT_XBOX360;
			default:
				return ClientDeviceType.CDT_Unknown;
			}
		}

		/// <summary>
		/// Joins ten device facts with ':' in a fixed order, ending with the network type. The
		/// network type is "Carrier" or "Wifi", and stays empty when the network is not reachable.
		/// The resulting string is sent inside the login packet.
		/// </summary>
		private string getDeviceDescription()
		{
			string networkType = string.Empty;
			switch(Application.internetReachability)
			{
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				networkType = "Carrier";
				break;
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				networkType = "Wifi";
				break;
			}
			return SystemInfo.deviceModel+":"+SystemInfo.operatingSystem+":"+SystemInfo.graphicsDeviceName+":"+SystemInfo.deviceUniqueIdentifier+
				":"+SystemInfo.processorType+":"+SystemInfo.processorCount.ToString()+":"+SystemInfo.systemMemorySize+":"+SystemInfo.graphicsDeviceVersion+
					":"+SystemInfo.graphicsMemorySize.ToString()+":"+networkType;
		}

		//登录请求
		public bool login(string identifyCode)
		{
			// Layout: tag, 128-byte identify code, account type, device type, 4-byte length,
			// device description, zero terminator. With a 40-byte description the packet is
			// 1+128+1+1+4+40+1 = 176 bytes, and the length field holds 41 because it counts the
			// terminator.
			try
			{
				// Only an empty code returns false without sending. A null code passes this check,
				// throws in GetBytes, and returns false through the catch.
				if (identifyCode != string.Empty)
				{
					byte[] uName = Encoding.UTF8.GetBytes(identifyCode);

					byte[] devDesc = Encoding.UTF8.GetBytes(getDeviceDescription());

					byte[] data = new byte[1 + 128 + 1 + 1 + 4 + devDesc.Length + 1];

					int offset = 0;

					data[offset] = (byte)PackageType.PT_C2S_Login;
					++offset;

					Array.Copy(uName, 0, data, offset, uName.Length);
					// The offset always advances by the full 128-byte field, whatever the code's
					// length. Any shorter code is followed by zero padding from the fresh array.
					offset += 128;

					data[offset] = (byte)mAccountType;
					++offset;

					data[offset] = (byte)convertDeviceType(Application.platform);
					++offset;

					Array.Copy(BitConverter.GetBytes(devDesc.Length + 1), 0, data, offset, 4);
					offset += 4;

					Array.Copy(devDesc, 0, data, offset, devDesc.Length);
					offset += devDesc.Length;
					// The array is already zero-filled; this write and the increment keep the
					// offset equal to the array length at the end.
					data[offset] = 0;
					++offset;

					UnityNetWork.Instance.SendData(data);
					Global.DebugLog(" login");
					return true;
				}
				return false;
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
		
		//获取Account请求
		private void getAccountInfo()
		{
			try 
			{
				// The tag is sent as a two-byte short from BitConverter, unlike the one-byte tag
				// array built by the other requests. Nothing but the tag is sent.
				UnityNetWork.Instance.SendData(BitConverter.GetBytes((short)PackageType.PT_C2S_GetAccountInfo));
				Global.DebugLog("Send Data ------> C2S_GetAccountInfo!");
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		//获取角色详细信息
		public void getAccountDetailInfo(int playerIndex)
		{
			try 
			{
				Global.DebugLog("Send Data ------> C2S_GetAccountDetailInfo!");
				// Five bytes: the tag, then the player index as a 4-byte int at offset 1.
				byte[] data = new byte[1+sizeof(int)];
				byte[] plIndex = BitConverter.GetBytes(playerIndex);
				data[0]=(byte)PackageType.PT_C2S_GetAccountDetailInfo;
				Array.Copy(plIndex,0,data,1,plIndex.Length);
				UnityNetWork.Instance.SendData(data);
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		//获取Role详细信息
		public void getRoleDetailInfo(int roleIndex,bool withEquipment)
		{
			try
			{
				// Six bytes: the tag, the role index at offset 1, and at offset 5 a flag byte that
				// is 1 when equipment should be included and 0 otherwise.
				byte[] data = new byte[1+sizeof(int) +1];
				byte[] roleindex = BitConverter.GetBytes(roleIndex);
				data[0]=(byte)PackageType.PT_C2S_GetRoleDetailInfo;
				Array.Copy(roleindex,0,data,1,roleindex.Length);
				
				data[1+sizeof(int)] = (byte)(withEquipment?1:0);
				UnityNetWork.Instance.SendData(data);
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		
		//合成道具
		public bool combineItem(int mainItemIndex,int combineItemIndex,ItemCombineOption combineOption)
		{
			try 
			{
				// Ten bytes: the tag, the main item index at offset 1, the combine item index at
				// offset 5, and the option byte at offset 9.
				byte[] data = new byte[1+sizeof(int)*2+1];
				
				data[0]=(byte)PackageType.PT_C2S_CombineItem;
				Array.Copy(BitConverter.GetBytes(mainItemIndex),0,data,1,sizeof(int));
				Array.Copy(BitConverter.GetBytes(combineItemIndex),0,data,1+sizeof(int),sizeof(int));
				data[1+sizeof(int)*2] = (byte)combineOption; 
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//合成查询
		public bool getCombineItemInfo(int mainItemIndex,int combineItemIndex)
		{
			// The indices are stored on UIManager before anything is sent, so they stay set even
			// when sending throws.
			UIManager.Instance.mCurCombineItemIndex = mainItemIndex;
			UIManager.Instance.mCurCombinePaperIndex = combineItemIndex;
			try 
			{
				byte[] data = new byte[1+sizeof(int)*2];
				
				data[0]=(byte)PackageType.PT_C2S_GetCombineInfo;
				Array.Copy(BitConverter.GetBytes(mainItemIndex),0,data,1,sizeof(int));
				Array.Copy(BitConverter.GetBytes(combineItemIndex),0,data,1+sizeof(int),sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		/// <summary>
		/// One-byte request with no arguments. Unlike most methods here, it returns false from
		/// inside the catch.
		/// </summary>
		public bool upgradeSkill()
		{
			try
			{
				byte[] data = new byte[1];
				data[0] = (byte)PackageType.PT_C2S_UpgradeSkill;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Five bytes: the tag, then the skill ID at offset 1.
		/// </summary>
		public bool upgradePassiveSkill(int skillID)
		{
			try 
			{
				byte[] data = new byte[1+sizeof(int)];
				data[0] = (byte)PackageType.PT_C2S_UpgradePassiveSkill;
				Array.Copy(BitConverter.GetBytes(skillID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
		
		/// <summary>
		/// Five bytes: the tag, then the formation ID. Failures are only logged, since the method
		/// returns nothing.
		/// </summary>
		public void upgradeFormation(int formationID)
		{
			try
			{
				byte[] data = new byte[1+sizeof(int)];
				data[0] = (byte)PackageType.PT_C2S_UpgradeFormation;
				Array.Copy(BitConverter.GetBytes(formationID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		
		/// <summary>
		/// Has no try/catch, so an exception from SendData reaches the caller.
		/// </summary>
		public void getFormation()
		{
			byte[] data = new byte[1];
			data[0] = (byte)PackageType.PT_C2S_GetFormation;
			UnityNetWork.Instance.SendData(data);
		}
			
		//设置当前阵型
		public void setCurFormation(int id)
		{
			try 
			{
				byte[] data = new byte[1+sizeof(int)];
				
				data[0]=(byte)PackageType.PT_C2S_SetCurFormation;
				Array.Copy(BitConverter.GetBytes(id),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		
		//設置出戹上陪
		public void placeRoleInFormation(int roleIdx, int formationID, int placeIdx)
		{
			// Thirteen bytes: the tag, then role index, formation ID and place index as
			// consecutive 4-byte ints at offsets 1, 5 and 9.
			try 
			{
				int offset = 0;
				byte[] data = new byte[1+sizeof(int)*3];
				
				data[offset]=(byte)PackageType.PT_C2S_PlaceRoleInFormation;
				offset++;
				Array.Copy(BitConverter.GetBytes(roleIdx),0,data,offset,sizeof(int));
				offset+=sizeof(int);
				Array.Copy(BitConverter.GetBytes(formationID),0,data,offset,sizeof(int));
				offset+=sizeof(int);
				Array.Copy(BitConverter.GetBytes(placeIdx),0,data,offset,sizeof(int));
				offset+=sizeof(int);
				UnityNetWork.Instance.SendData(data);
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}

        /// <summary>
        /// Sends -1 as the skill ID, written as the four bytes 0xFF 0xFF 0xFF 0xFF.
        /// </summary>
        public bool getPassiveSkillInfo()
        {
            return getPassiveSkillInfo(-1);
        }

        //获取被动技能
        public bool getPassiveSkillInfo(int skillID)
        {
            try
            {
                int offset = 0;
                byte[] data = new byte[1 + sizeof(int)];

                data[offset] = (byte)PackageType.PT_C2S_GetPassiveSkillInfo;
                offset++;
                Array.Copy(BitConverter.GetBytes(skillID), 0, data, offset, sizeof(int));
                offset += sizeof(int);
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (System.Exception ex)
            {
                Global.DebugLog(ex.Message);
            }
            return false;
        }

        //获取技能
        public bool getSkillInfo()
        {
            try
            {
                int offset = 0;
                // The offset is advanced but never read again; the packet is the single tag byte.
                byte[] data = new byte[1];

                data[offset] = (byte)PackageType.PT_C2S_GetSkillInfo;
                offset++;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (System.Exception ex)
            {
                Global.DebugLog(ex.Message);
            }
            return false;
        }

        //查询进阶技能冷却
        public bool getUpgradeSkillColddown()
        {
            try
            {
                int offset = 0;
                // Same one-byte shape as getSkillInfo, with the cooldown query tag.
                byte[] data = new byte[1];

                data[offset] = (byte)PackageType.PT_C2S_GetUpgradeSkillColddown;
                offset++;
                UnityNetWork.Instance.SendData(data);
                return true;
            }
            catch (System.Exception ex)
            {
                Global.DebugLog(ex.Message);
            }
            return false;
        }

		//聊天
		public void chat(int channel,string message)
		{
			// Layout: tag, channel byte, 2-byte UTF-8 length, message bytes. For "hi" on channel 3
			// the packet is 6 bytes, with length 2. The channel keeps only its low 8 bits, and the
			// length is cast to short. A null message throws in GetBytes, and the catch logs it.
			try 
			{
				byte[] content = Encoding.UTF8.GetBytes(message);
				byte[] data = new byte[1+1+2+content.Length];
				int offset = 0;
				data[offset] = (byte)PackageType.PT_C2S_Chat;
				offset++;
				
				data[offset] = (byte)channel;
				offset++;
				
				Array.Copy(BitConverter.GetBytes((short)content.Length),0,data,offset,2);
				offset+=2;
				
				Array.Copy(content,0,data,offset,content.Length);
				
				offset+=content.Length;
				
				UnityNetWork.Instance.SendData(data);
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		
		//移动道具
		public bool moveItem(int srcBagType, int srcBagIndex, int dstBagType, int dstBagIndex)
		{
			try 
			{
				// Seven bytes, with the fields not grouped by item: both bag types come first
				// (offsets 1 and 2), then the source index and destination index as shorts at
				// offsets 3 and 5. Indices are cast to short, and bag types keep their low 8 bits.
				byte[] data = new byte[1+1+1+2+2];
				data[0]=(byte)PackageType.PT_C2S_MoveItem;
				data[1]=(byte)srcBagType;
				data[2]=(byte)dstBagType;
				Array.Copy(BitConverter.GetBytes((short)srcBagIndex),0,data,3,2);
				Array.Copy(BitConverter.GetBytes((short)dstBagIndex),0,data,5,2);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
			
		//装备道具
		public bool equipItem(int itemIndex,int roleIndex)
		{
			try 
			{
				// Nine bytes: the tag, the item index at offset 1, the role index at offset 5.
				byte[] data = new byte[1+sizeof(int)*2];
				data[0]=(byte)PackageType.PT_C2S_EquipItem;
				Array.Copy(BitConverter.GetBytes(itemIndex),0,data,1,sizeof(int));
				Array.Copy(BitConverter.GetBytes(roleIndex),0,data,1+sizeof(int),sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
		
		//卸载道具
		public bool unequipItem(int roleIndex,int equipPosition)
		{
			// Passes -1 as the target position. The cast to byte in the full overload turns it
			// into 255.
			return unequipItem (roleIndex, equipPosition, -1);	
		}

		public bool unequipItem(int roleIndex,int equipPosition, int nTargetPosition)
		{
			try 
			{
				// Seven bytes: the tag, the role index at offset 1, the equip position byte at
				// offset 5, the target position byte at offset 6.
				byte[] data = new byte[1+sizeof(int)+1+1];
				data[0]=(byte)PackageType.PT_C2S_UnequipItem;
				Array.Copy(BitConverter.GetBytes(roleIndex),0,data,1,sizeof(int));
				data[1+sizeof(int)]= (byte)equipPosition;
				data[1+sizeof(int)+1]= (byte)nTargetPosition;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
				return false;
			}
		}
		
		public bool getMapList(int sceneID)
		{
			try 
			{
				// Five bytes: the tag, then the scene ID at offset 1.
				byte[] data = new byte[1+4];
				data[0]=(byte)PackageType.PT_C2S_GetMapList;
				Array.Copy(BitConverter.GetBytes(sceneID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool getTavernInfo()
		{
			try 
			{
				// One-byte request carrying only the tavern info tag.
				byte[] data = new byte[1];
				data[0]=(byte)PackageType.PT_C2S_GetTavernInfo;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//招募姬灵
		public bool recruitRole(int roleID, int itemNum)
		{
			try 
			{
				// Nine bytes: the tag, the role ID at offset 1, the item count at offset 5.
				byte[] data = new byte[1+sizeof(int)*2];
				data[0] = (byte)PackageType.PT_C2S_RecruitRole;
				Array.Copy(BitConverter.GetBytes(roleID),0,data,1,sizeof(int));
				Array.Copy(BitConverter.GetBytes(itemNum),0,data,1+sizeof(int),sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		//放生姬灵
		public bool dismissRole(int roleID)
		{
			try 
			{
				// Five bytes: the tag, then the role ID of the role to dismiss.
				byte[] data = new byte[1+sizeof(int)];
				data[0] = (byte)PackageType.PT_C2S_DismissRole;
				Array.Copy(BitConverter.GetBytes(roleID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool getArenaInfo()
		{
			try 
			{
				// One-byte request carrying only the arena info tag.
				byte[] data = new byte[1];
				data[0]=(byte)PackageType.PT_C2S_GetArenaInfo;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool attackArenaPlayer(int rank)
		{
			try 
			{
				// Three bytes: the rank is cast to short, so only values from -32768 to 32767 pass
				// through unchanged.
				byte[] data = new byte[1+sizeof(short)];
				data[0]=(byte)PackageType.PT_C2S_AttackArenaPlayer;
				Array.Copy(BitConverter.GetBytes((short)rank),0,data,1,sizeof(short));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool getTrainInfo()
		{
			try 
			{
				// One-byte request carrying only the training info tag.
				byte[] data = new byte[1];
				data[0]=(byte)PackageType.PT_C2S_GetTrainInfo;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;	
		}
		
		public bool getSingleTrainInfo(int roleIndex)
		{
			try 
			{
				// Five bytes: the tag, then the role index.
				byte[] data = new byte[1+sizeof(int)];
				data[0]=(byte)PackageType.PT_C2S_GetSingleTrainInfo;
				Array.Copy(BitConverter.GetBytes(roleIndex),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;	
		}
		
		public bool train(int roleIndex, TrainPropertyType propertyType, bool useGold)
		{
			try 
			{
				// Seven bytes: the tag, the role index at offset 1, the property type byte at
				// offset 5, and a use-gold flag at offset 6 that is 1 or 0.
				byte[] data = new byte[1+sizeof(int)+1+1];
				data[0]=(byte)PackageType.PT_C2S_Train;
				Array.Copy(BitConverter.GetBytes(roleIndex),0,data,1,sizeof(int));
				data[1+sizeof(int)] = (byte)propertyType;
				data[1+sizeof(int)+1] = (byte)(useGold?1:0);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool reincarnation(int roleIndex)
		{
			try
			{
				// Five bytes: the tag, then the role index.
				byte[] data = new byte[1+sizeof(int)];
				data[0]=(byte)PackageType.PT_C2S_Reincarnation;
				Array.Copy(BitConverter.GetBytes(roleIndex),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//商店
		public bool openShop(int shopID)
		{
			try 
			{
				// Three bytes: the shop ID is cast to short, unlike buyItem, which sends the shop
				// ID as a full 4-byte int.
				byte[] data = new byte[1+2];
				data[0] = (byte)PackageType.PT_C2S_OpenShop;
				Array.Copy(BitConverter.GetBytes((short)shopID),0,data,1,2);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//强化
		public bool strengthenItem(int itemIndex, bool autoClearColddown, bool strengthenEx)
		{
			try 
			{
				// Seven bytes: the tag, the item index at offset 1, then two flag bytes. Offset 5
				// is 1 to auto-clear the cooldown, and offset 6 is 1 for the extended strengthen.
				byte[] data = new byte[1+4+1+1];
				data[0] = (byte)PackageType.PT_C2S_StrengthenItem;
				Array.Copy(BitConverter.GetBytes(itemIndex),0,data,1,4);
				data[5] = (byte)(autoClearColddown?1:0);
				data[6] = (byte)(strengthenEx?1:0);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		public bool getStrengthenItemInfo(int itemIndex)
		{
			try 
			{
				// Five bytes: the tag, then the item index.
				byte[] data = new byte[1+4];
				data[0] = (byte)PackageType.PT_C2S_GetStrengthenItemInfo;
				Array.Copy(BitConverter.GetBytes(itemIndex),0,data,1,4);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool getStrengthenItemColddown()
		{
			try 
			{
				// One-byte request carrying only the cooldown query tag.
				byte[] data = new byte[1];
				data[0] = (byte)PackageType.PT_C2S_GetStrengthenItemCD;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//出售
		public bool sellItem(int itemIndex)
		{
			try 
			{
				// Five bytes: the tag, then the item index of the item to sell.
				byte[] data = new byte[1+4];
				data[0] = (byte)PackageType.PT_C2S_SellItem;
				Array.Copy(BitConverter.GetBytes(itemIndex),0,data,1,4);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool buyItem(int shopID, int commodityIndex)
		{
			try
			{
				// Seven bytes: the shop ID as a 4-byte int at offset 1, the commodity index as a
				// short at offset 5.
				byte[] data = new byte[1 + 4 + 2];
				data[0] = (byte)PackageType.PT_C2S_BuyItem;
				Array.Copy(BitConverter.GetBytes(shopID),0,data,1,4);
				Array.Copy(BitConverter.GetBytes((short)commodityIndex),0,data,5,2);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//回购
		public bool getRepurchaseList()
		{
			try 
			{
				// One-byte request carrying only the repurchase list tag.
				byte[] data = new byte[1];
				data[0] = (byte)PackageType.PT_C2S_GetRepurchaseList;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool repurchaseItem(int index)
		{
			try
			{
				// Two bytes: the repurchase index keeps only its low 8 bits, so 256 is sent as 0.
				byte[] data = new byte[1+1];
				data[0] = (byte)PackageType.PT_C2S_RepurchaseItem;
				data[1] = (byte)index;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}

		//npc菜单
		public void getMenu(int npcID)
		{
			try
			{
				// Five bytes: the tag, then the NPC ID at offset 1.
				byte[] data = new byte[1 + sizeof(int)];
				int offset = 0;
				
				data[offset] = (byte)PackageType.PT_C2S_RequestMenu;
				++offset;
				
				Array.Copy(BitConverter.GetBytes(npcID),0,data,offset,4);
				offset += sizeof(int);

				UnityNetWork.Instance.SendData(data);
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}

		public void clickMenu(int menuItemIndex)
		{
			try
			{
				// The NPC menu UI is closed before the packet is built. It stays closed even if
				// sending fails.
				UIManager.Instance.CloseUi("NpcMenuUI");

				// Three bytes: the menu item index is sent as a short at offset 1.
				byte[] data = new byte[1+2];
				int offset = 0;
				
				data[offset] = (byte)PackageType.PT_C2S_NpcMenuInfo;
				++offset;
				
				Array.Copy(BitConverter.GetBytes((short)menuItemIndex), 0, data, offset, 2);
				offset += 2;
				
				UnityNetWork.Instance.SendData(data);
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}

		//任务
		public void getTaskList(int taskListType)
		{
			try
			{
				// Two bytes: the tag, then the task list type, which keeps only its low 8 bits.
				byte[] data = new byte[1+1];
				int offset = 0;
				
				data[offset] = (byte)PackageType.PT_C2S_GetTaskList;
				++offset;
				
				data[offset] = (byte)taskListType;
				++offset;
				
				UnityNetWork.Instance.SendData(data);
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
		}
		public bool getTaskExtraInfo(int taskID)
		{
			try 
			{
				// Five bytes: the tag, then the task ID.
				byte[] data = new byte[1+sizeof(int)];
				data[0]=(byte)PackageType.PT_C2S_GetTaskExtraInfo;
				Array.Copy(BitConverter.GetBytes(taskID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		public bool cancelTask(int taskID)
		{
			try 
			{
				// Five bytes: the tag, then the task ID of the task to cancel.
				byte[] data = new byte[1+sizeof(int)];
				data[0]=(byte)PackageType.PT_C2S_CancelTask;
				Array.Copy(BitConverter.GetBytes(taskID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		public bool getBagData(int bagType)
		{
			try 
			{
				// Two bytes: the tag, then the bag type as a single byte.
				byte[] data = new byte[1+1];
				data[0]=(byte)PackageType.PT_C2S_GetBagData;
				data[1]=(byte)bagType;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		//進入地图
		public bool enterMap(int mapID)
		{
			try
			{
				byte[] data = new byte[1+4];
				data[0]=(byte)PackageType.PT_C2S_EnterMap;
				Array.Copy(BitConverter.GetBytes(mapID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				// The requested map ID is recorded only after SendData returns without throwing. A
				// failed send leaves the previous value in place.
				m_ApplyMapID = mapID;
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;		
		}
		
		//地图內人物移动
		public bool moveTo(float cx, float cy, float x, float y)
		{
			try 
			{
				// Seventeen bytes: the tag, then four 4-byte floats at offsets 1, 5, 9 and 13, in
				// the order cx, cy, x, y.
				byte[] data = new byte[1+4+4+4+4];
				data[0]=(byte)PackageType.PT_C2S_MoveTo;
				Array.Copy(BitConverter.GetBytes(cx),0,data,1,sizeof(float));
				Array.Copy(BitConverter.GetBytes(cy),0,data,1+sizeof(float),sizeof(float));
				Array.Copy(BitConverter.GetBytes(x),0,data,1+sizeof(float)+sizeof(float),sizeof(float));
				Array.Copy(BitConverter.GetBytes(y),0,data,1+sizeof(float)+sizeof(float)+sizeof(float),sizeof(float));
				UnityNetWork.Instance.SendData(data);
				
				// Only the target x and y are stored on the account, right after sending, before
				// any reply from the server.
				m_Account.mMapX = x;
				m_Account.mMapY = y;
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;			
		}
		public bool getDungeonList(int mapID)
		{
			try 
			{
				// Five bytes: the tag, then the map ID.
				byte[] data = new byte[1+4];
				data[0]=(byte)PackageType.PT_C2S_GetDungeonList;
				Array.Copy(BitConverter.GetBytes(mapID),0,data,1,sizeof(int));
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool useGoldMoney(UseGoldMoneyTarget target, int param0, int param1)
		{
			try
			{
				// Eleven bytes: the target as a short at offset 1, then param0 at offset 3 and
				// param1 at offset 7. AddVitality uses it with both parameters 0.
				byte[] data = new byte[1 + 2 + 4 + 4];
				data[0] = (byte)PackageType.PT_C2S_UseGoldMoney;
				Array.Copy(BitConverter.GetBytes((short)target), 0, data, 1, 2);
				Array.Copy(BitConverter.GetBytes(param0), 0, data, 3, 4);
				Array.Copy(BitConverter.GetBytes(param1), 0, data, 7, 4);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch (Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool getUseGoldMoneyInfo(UseGoldMoneyTarget target, int param0, int param1)
		{
			try
			{
				// Same 11-byte layout as useGoldMoney; only the tag differs.
				byte[] data = new byte[1 + 2 + 4 + 4];
				data[0] = (byte)PackageType.PT_C2S_GetUseGoldMoneyInfo;
				Array.Copy(BitConverter.GetBytes((short)target), 0, data, 1, 2);
				Array.Copy(BitConverter.GetBytes(param0), 0, data, 3, 4);
				Array.Copy(BitConverter.GetBytes(param1), 0, data, 7, 4);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch (Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
		
		public bool raidsDungeon(int dungeonID, short count, bool autoSellItem)
		{
			try
			{
				// Eight bytes: the dungeon ID at offset 1, the raid count as a short at offset 5,
				// and the auto-sell flag at offset 7.
				byte[] data = new byte[1 + 4 + 2 + 1];
				data[0] = (byte)PackageType.PT_C2S_RaidsDungeon;
				Array.Copy(BitConverter.GetBytes(dungeonID), 0, data, 1, 4);
				Array.Copy(BitConverter.GetBytes(count), 0, data, 5, 2);
				data[7] = (byte)(autoSellItem ? 1 : 0);
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch (Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}

		public bool getDestinyBagData(int bagIdx)
		{
			try
			{
				// Two bytes: the tag, then the bag index as a single byte.
				byte[] data = new byte[1 + 1];
				data[0] = (byte)PackageType.PT_C2S_GetDestinyBagData;
				data[1] = (byte)bagIdx;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch (System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}

		public bool equipDestiny (int roleIdx, int itemIdx, int position)
		{
			try
			{
				// Ten bytes. The item index is written first (offset 1) and the role index second
				// (offset 5), the reverse of the parameter order; the position byte goes at offset
				// 9.
				byte[] data = new byte[1 + 4 + 4 + 1];
				data[0] = (byte)PackageType.PT_C2S_EquipDestiny;
				Array.Copy(BitConverter.GetBytes(itemIdx), 0, data, 1, 4);
				Array.Copy(BitConverter.GetBytes(roleIdx), 0, data, 5, 4);
				data[9] = (byte)position;
				UnityNetWork.Instance.SendData(data);
				return true;
			}
			catch(System.Exception ex)
			{
				Global.DebugLog(ex.Message);
			}
			return false;
		}
	}
	
}
