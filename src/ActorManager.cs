/*
 * Creates, tracks and destroys the scene's character objects (the current player, other players,
 * dialog NPCs, dungeon enemies, fighters and objects), all parented under the "RoleRoot" object.
 * AddActor grounds a 2D map position with a physics raycast and attaches a behaviour component
 * chosen by name from the isGame3D mode. It also adds a floating name label and an ActorInfo
 * record, and registers some types in per-type dictionaries keyed by index. Removal goes through
 * those dictionaries or finds the child named type plus index under the root, the same name
 * AddActor assigns. The hide flag for other players is read from ConfigManager at construction and
 * applied by HideAllPlayer.
 */
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

public class ActorManager
{
	/// <summary>
	/// Holds E_OtherPlayer actors keyed by index; the current player is kept in no dictionary.
	/// </summary>
	Dictionary<int, Actor> mPlayers;
	/// <summary>
	/// Holds E_DialogNpc actors keyed by their talk-NPC index.
	/// </summary>
	Dictionary<int, Actor> mNpcs;
	Dictionary<int, Actor> mDungeonFighters;
	Dictionary<int, Actor> mDungeonObjects;
	/// <summary>
	/// Parent of every object AddActor creates. It is found by name in the constructor, and both
	/// AddActor and RemoveActor read its transform, so it must be set whenever they run.
	/// </summary>
	public GameObject roleRoot;
	public GameObject fighterRoot;
	
	/// <summary>
	/// Cached camera yaw. The first current player spawned outside a dungeon in 3D records
	/// Camera.main's yaw here, later spawns reuse it, and RemoveAllPlayer resets it.
	/// </summary>
	private bool m_bCameraRotationValid;
	private float m_CameraRotationX;

	/// <summary>
	/// True means other players are hidden; it starts as the inverse of ConfigManager.IsShowPlayer.
	/// </summary>
	private bool m_bHide;
	
	private bool mIsGame3D;
	/// <summary>
	/// Component type names passed to AddComponent as strings; the isGame3D setter fills all seven.
	/// </summary>
	string mActorPlayerComponentName;
	string mActorOtherComponentName;
	string mActorEnemyComponentName;
	string mActorFighterComponentName;
	string mActorNpcComponentName;
	string mActorObjectComponentName;
	string mActorBFEnemyComponentName;
	
	public ActorManager ()
	{
		mPlayers			= new Dictionary<int, Actor>();
		mNpcs				= new Dictionary<int, Actor>();
		mDungeonFighters	= new Dictionary<int, Actor>();
		mDungeonObjects		= new Dictionary<int, Actor>();
		roleRoot			= GameObject.Find("RoleRoot");
		
		m_bHide = !ConfigManager.Instance.IsShowPlayer;
		
		// Assigned through the property rather than the field so the component name strings are
		// filled before the first AddActor.
		isGame3D			= true;
	}
	
	public bool isPlayerHide
	{
		get {
			return this.m_bHide;
		}
		
		// Delegates to HideAllPlayer, which stores the flag and toggles players; unlike
		// SwitchHideAllPlayer it does not save the config.
		set {
			HideAllPlayer(value);
		}
	}
	
	public bool isGame3D
	{
		get {
			return mIsGame3D;
		}
		set {
			mIsGame3D = value;
			// The object and boss-fight names are the same in both modes; only the other five
			// switch to 2D variants.
			if (mIsGame3D) {
				mActorPlayerComponentName = "ActorPlayer";
				mActorOtherComponentName = "ActorOther";
				mActorEnemyComponentName = "ActorEnemy";
				mActorFighterComponentName = "ActorFighter3D";
				mActorNpcComponentName = "ActorNpc";
				mActorObjectComponentName = "ActorObject";
				mActorBFEnemyComponentName = "ActorBFEnemy2D";
			}
			else {
				mActorPlayerComponentName = "ActorPlayer2D";
				mActorOtherComponentName = "ActorOther2D";
				mActorEnemyComponentName = "ActorEnemy2D";
				mActorFighterComponentName = "ActorFighter2D";
				mActorNpcComponentName = "ActorNpc2D";
				mActorObjectComponentName = "ActorObject";
				mActorBFEnemyComponentName = "ActorBFEnemy2D";
			}
		}
	}
	
	/// <summary>
	/// Clears the dictionaries without destroying their game objects and drops both root
	/// references, so roleRoot must be reassigned before AddActor or RemoveActor is called again.
	/// </summary>
	public void UDispose()
	{
		mPlayers.Clear();
		mNpcs.Clear();
		mDungeonFighters.Clear();
		mDungeonObjects.Clear();
		roleRoot = null;
		fighterRoot = null;
	}
	
	/// <summary>
	/// Looks only in mPlayers, so it returns objects for other players alone and null for any other
	/// index.
	/// </summary>
	public GameObject GetActor(int nIdx)
	{
		if (mPlayers.ContainsKey(nIdx))
		{
			return mPlayers[nIdx].gameObject;
		}
		return null;
	}
	
	public GameObject AddActor(int index, string name, Vector2 position, EActorType ActorType)
	{
		return AddActor(index, name, position, ActorType, null);
	}

	/// <summary>
	/// Position is a map coordinate: x stays x, and y becomes world z in 3D mode or world y in 2D
	/// mode.
	/// </summary>
	public GameObject AddActor(int index, string name, Vector2 position, EActorType ActorType, GameObject actorPrefab)
	{
		//先移除之前有这个index的
		RemoveActor(ActorType, index);
		
		// 找地板的高度
		Vector3 start = Vector3.zero;
		
		// In 3D a ray is cast straight down from height 1,000,000 and the first collider hit gives
		// the ground point; for example position (10, 20) casts from (10, 1000000, 20) and might
		// land at (10, 3.5, 20).
		if (mIsGame3D) {
			// 3D场景直接使用射线的方式计算高度
			start = new Vector3(position.x, 1000000.0f, position.y);
			Ray ray = new Ray(start, -Vector3.up);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity)) {
				start = hit.point;
			}
			else {
				// 地图上没有这个点，则设置为主角出生点
    			int mapX = MapTable.Instance.mMaps[GameClient.Instance.MyAccount.mMapID].mStartX;
    			int mapY = MapTable.Instance.mMaps[GameClient.Instance.MyAccount.mMapID].mStartY;

    			// If this second cast also misses, the actor is placed at the raised point itself,
    			// 1,000,000 units up.
    			start = new Vector3(mapX, 1000000.0f, mapY);
				ray = new Ray(start, -Vector3.up);
				if (Physics.Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity)) {
					start = hit.point;
				}
			}
		}
		else {
			// In 2D the ray travels along +z from z = -3000 toward the map plane, and the hit
			// point supplies the depth; a double miss leaves z at -3000.
			start = new Vector3(position.x, position.y, -3000f);
			Ray ray = new Ray(start, new Vector3(0f, 0f, 1f));
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity)) {
				start = hit.point;
			}
			else {
				
				// 地图上没有这个点，则设置为主角出生点
    			int mapX = MapTable.Instance.mMaps[GameClient.Instance.MyAccount.mMapID].mStartX;
    			int mapY = MapTable.Instance.mMaps[GameClient.Instance.MyAccount.mMapID].mStartY;
				
				start = new Vector3(mapX, mapY, -3000f);
				ray = new Ray(start, new Vector3(0f, 0f, 1f));
				if (Physics.Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity)) {
					start = hit.point;
				}
			}
		}
		
		GameObject actor = null;
		
		// Without a prefab an empty object is placed at the ground point; with one, the prefab is
		// instantiated there with no rotation.
		if (actorPrefab == null) {
			actor = new GameObject();
			actor.transform.position = start;
		}
		else {
			actor = GameObject.Instantiate(actorPrefab, start, Quaternion.identity) as GameObject;
		}
		
		// Starts at the client's ActorZoom and is multiplied by the table model scale for dialog
		// NPCs and enemies; it later sets the name label height and the sprite scale.
		float fZoom = 1.0f * GameClient.Instance.ActorZoom;
		switch (ActorType)
		{
		case EActorType.E_CurPlayer :
			// 当前玩家
			Actor av = actor.AddComponent(mActorPlayerComponentName) as Actor;
			av.minDistance = 12f;
			av.maxDistance = 12f;
			av.minRotation = -45f;
			av.maxRotation = -45f;
			av.cameraScollSpeed = 2f;
			av.actorType = EActorType.E_CurPlayer;
			av.SendMessage("UpdateEx");
			
			if (mIsGame3D) {
				// In a dungeon, the camera's forward vector is added to the position and y is
				// flattened back, so LookAt turns the player horizontally to face away from the
				// camera.
				if (GameClient.Instance.MyDungeon.IsDungeon) {
                    Transform trans = av.gameObject.transform;
                    Vector3 trans_target = trans.position;
                    trans_target += Camera.main.transform.forward;
                    trans_target.y = trans.position.y;
                    trans.LookAt(trans_target);
					
                    // eulerAngles.y here is the yaw angle in degrees.
                    av.rotation = new Vector2(trans.eulerAngles.y, -45f);
				}
				else {
					if(Camera.main) {
						// Outside dungeons the cached yaw is used, so repeated spawns keep the
						// same heading even if the camera has since turned.
						if(!m_bCameraRotationValid) {
							m_CameraRotationX = Camera.main.transform.eulerAngles.y;
							m_bCameraRotationValid = true;
						}
						av.rotation = new Vector2(m_CameraRotationX, -45f );
					}
				}
			}
			break;
		case EActorType.E_OtherPlayer :
			// 别的玩家
			Actor av2 = actor.AddComponent(mActorOtherComponentName) as Actor;
			// Only other players, dialog NPCs, fighters and objects are registered; the current
			// player, dungeon NPCs and boss-fight NPCs can only be found by name under roleRoot.
			mPlayers[index] = av2;
			break;
		case EActorType.E_DialogNpc :
			// 任务npc
			Actor av3 = actor.AddComponent(mActorNpcComponentName) as Actor;
			mNpcs[index] = av3;
			//头顶文字名称名称高度
			TTalkNpc tNpc = TalkNpcTable.Instance.mTalkNpc[index];
			fZoom = fZoom * tNpc.mModelScale;
			break;
		case EActorType.E_DungeonNpc :
			// 副本npc
			Actor av4 = actor.AddComponent(mActorEnemyComponentName) as Actor;
			// Both enemy kinds get their type and index set on the component and take their scale
			// from EnemyTable.
			av4.actorType = ActorType;
			av4.index = index;
			TEnemy enemy = EnemyTable.Instance.mEnemies[index];
			fZoom = fZoom * enemy.mModelScale;
			break;
		
		case EActorType.E_BossFightNpc :
			// boss战役 npc
			Actor av5 = actor.AddComponent(mActorBFEnemyComponentName) as Actor;
			av5.actorType = ActorType;
			av5.index = index;
			TEnemy bfEnemy = EnemyTable.Instance.mEnemies[index];
			fZoom = fZoom * bfEnemy.mModelScale;
			break;
		
		case EActorType.E_DungeonFighter :
			// 战士
			Actor av6 = actor.AddComponent(mActorFighterComponentName) as Actor;
			mDungeonFighters[index] = av6;
			break;
		
		case EActorType.E_DungeonObject :
			// 战斗对象
			Actor av7 = actor.AddComponent(mActorObjectComponentName) as Actor;
			mDungeonObjects[index] = av7;
			break;
		
		default:
			break;
		}
		
       	// NPCs, enemies, fighters and objects keep layer 0. Every other type, including both
       	// player kinds, moves to layer 2 with all its children, and in 3D gets a NavMeshAgent with
       	// speed 12 and radius 0.
       	int layer = 0;
       	switch (ActorType)
       	{
	       	case EActorType.E_DialogNpc :
	       	case EActorType.E_DungeonNpc :
	       	case EActorType.E_DungeonFighter :
			case EActorType.E_DungeonObject :
			case EActorType.E_BossFightNpc :
	       		break; //npc和战斗人员用的是另外一个摄像机，所以层次不变
	        default :
	        	//设置层次
	        	layer = 2;
	        	// GetComponentsInChildren includes the actor's own transform, so the root is
	        	// relayered as well.
	        	foreach (Transform t in actor.GetComponentsInChildren<Transform>())
	        	{
	        		t.gameObject.layer = layer;
	        	}
	        	if (mIsGame3D) {
		        	NavMeshAgent nma = actor.GetComponent<NavMeshAgent>();
		        	if (nma == null) {
		        		nma = actor.AddComponent<NavMeshAgent>();
		        	}
		        	nma.speed = 12f;
		        	nma.radius = 0f;
	        	}
	        	break;
		}
		
		//增加名称显示
		GameObject go = new GameObject();
		go.name = ActorType.ToString() + "_name_" + index;
		go.transform.parent = actor.transform;
		
		UIDynLabel dynLabel = go.AddComponent<UIDynLabel>();
		dynLabel.font	= UIManager.Instance.MyFont;
		dynLabel.gameObject.layer = layer;
		if (ActorType == EActorType.E_CurPlayer)
		{
			dynLabel.effectStyle = UIDynLabel.Effect.Outline;
		}
		else
		{
			dynLabel.effectStyle = UIDynLabel.Effect.Shadow;
		}
		dynLabel.text = name;
		
		// The label is shifted left by half its width (relativeSize.x times font size) and raised
		// 180 plus 130 per unit of zoom above 1; for example fZoom 1.5 gives a height of 180 + 65
		// = 245. On Android the width term is also multiplied by Global.ZoomVal.
		if(dynLabel.font != null)
		{
			//安卓手机由于获得的宽高可能不准,造成摆放的角色姓名偏移
			if(Global.IsAndroidZoom)
			{//手机取得的宽高不准备的时候
				go.transform.localPosition = new Vector3(-(float)dynLabel.relativeSize.x *dynLabel.font.size*0.5f*Global.ZoomVal, 180f + 130f*(fZoom - 1f), -1f);
			} else {	
				go.transform.localPosition = new Vector3(-(float)dynLabel.relativeSize.x *dynLabel.font.size*0.5f, 180f + 130f*(fZoom - 1f), -1f);
			}
		}
		
		// Only current player and dialog NPC labels are coloured here; other labels keep their
		// default colour.
		switch (ActorType)
		{
		case EActorType.E_CurPlayer :
			dynLabel.color = new Color(255, 114, 0);
			break;
		case EActorType.E_DialogNpc :
			dynLabel.color = new Color32(21, 241, 88, 255);
			break;
		default :
			break;
		}
		
		// RemoveActor finds actors by this name and ActorNpc strips the type name from it to
		// recover the index; for example E_DialogNpc with index 7 becomes "E_DialogNpc7".
		actor.name = ActorType.ToString() + index.ToString();
		actor.transform.parent = roleRoot.transform;
		actor.transform.localScale = new Vector3(1f, 1f, 1f);
		// An actor created under an inactive root is deactivated to match.
		if (!roleRoot.active)
		{
			actor.SetActiveRecursively(roleRoot.active);
		}
		// A child "Sprite" is wrapped in a new "spFather" object scaled by fZoom in x and y, so
		// the model is scaled without scaling the actor root or its name label.
		Transform sprite_trans = actor.transform.FindChild("Sprite");
		if (sprite_trans != null) {
			GameObject go_spFather = new GameObject();
			go_spFather.transform.parent = actor.transform;
			go_spFather.transform.localPosition = new Vector3(1f, 1f, 1f);
			go_spFather.transform.localScale = new Vector3(1f, 1f, 1f);
			go_spFather.name = "spFather";
			sprite_trans.parent = go_spFather.transform;
			go_spFather.transform.localScale = new Vector3(fZoom, fZoom, 1);
		}
		
		ActorInfo actorInfo = actor.AddComponent<ActorInfo>();
		actorInfo.displayname = name;
		actorInfo.etype = ActorType;
		actorInfo.index = index;
		// An actor whose type has integer value 0 is spawned deactivated while hiding is on.
		if ((int) ActorType == 0 && m_bHide)
		{
			actor.SetActiveRecursively(false);
		}
		
		return actor;
	}
	
	/// <summary>
	/// Other players are destroyed and removed from mPlayers only when the stored entry is
	/// non-null. The other listed types are found by name under roleRoot and destroyed without
	/// touching their dictionary entries. Any other type only logs an error.
	/// </summary>
	public void RemoveActor(EActorType eType, int index)
	{
		switch (eType)
		{
		case EActorType.E_OtherPlayer :
			if (mPlayers.ContainsKey(index))
			{
				Actor otherPlayer = mPlayers[index];
				if (otherPlayer != null)
				{
					GameObject.Destroy(otherPlayer.gameObject);
					mPlayers.Remove(index);
				}
			}
			break;
		case EActorType.E_CurPlayer :
		case EActorType.E_DialogNpc :
		case EActorType.E_DungeonNpc :
		case EActorType.E_DungeonFighter :
		case EActorType.E_DungeonObject :
		case EActorType.E_BossFightNpc :
			string robotName = eType.ToString() + index.ToString();
			Transform robotTrsf = roleRoot.transform.FindChild(robotName);
			if (robotTrsf != null)
			{
				// 销毁
				GameObject.Destroy(robotTrsf.gameObject);
			}
			break;
		default :
			Global.DebugLogError("not support this type for remove actor");
			break;
		}
	}
	
	public void RemovePlayer(int index)
	{
		RemoveActor(EActorType.E_OtherPlayer, index);
	}
	
	/// <summary>
	/// Flips the hide state, then saves IsShowPlayer as its inverse to the config.
	/// </summary>
	public void SwitchHideAllPlayer()
	{
		HideAllPlayer(!m_bHide);//取反
		ConfigManager.Instance.IsShowPlayer = !m_bHide;
		ConfigManager.Instance.SaveConfig();
	}
	
	/// <summary>
	/// Affects only registered other players; the stored flag also applies to later AddActor calls.
	/// </summary>
	public void HideAllPlayer(bool hide)
	{
		m_bHide = hide;
		foreach (int index in mPlayers.Keys)
		{
			Actor otherPlayer = mPlayers[index];
			if(otherPlayer != null)
			{
				//isActive是否激活可见状态
				otherPlayer.gameObject.SetActiveRecursively(!hide);
			}
		}
	}
	
	/// <summary>
	/// Destroys other players and dialog NPCs and clears both dictionaries. It also resets the
	/// cached yaw so the next current-player spawn rereads the camera.
	/// </summary>
	public void RemoveAllPlayer()
	{
		foreach (int index in mPlayers.Keys)
		{
			Actor otherPlayer = mPlayers[index];
			if(otherPlayer != null)
			{
				GameObject.Destroy(otherPlayer.gameObject);
			}
		}
		mPlayers.Clear();
		
		foreach (int index in mNpcs.Keys)
		{
			Actor npc = mNpcs[index];
			if(npc != null)
			{
				GameObject.Destroy(npc.gameObject);
			}
		}
		mNpcs.Clear();
		
		m_bCameraRotationValid = false;
		m_CameraRotationX = 0f;
	}
	
	public void RemoveObject(int index)
	{
		RemoveActor(EActorType.E_DungeonObject, index);
	}
	
	public void RemoveAllObjects()
	{
		foreach (int index in mDungeonObjects.Keys)
		{
			Actor dungeonObject = mDungeonObjects[index];
			if(dungeonObject != null)
			{
				GameObject.Destroy(dungeonObject.gameObject);
			}
		}
		mDungeonObjects.Clear();
	}
	
	public void RemoveFighter(int index)
	{
		RemoveActor(EActorType.E_DungeonFighter, index);
	}
	
	public void RemoveAllFighters()
	{
		foreach (int index in mDungeonFighters.Keys)
		{
			Actor dungeonFighter = mDungeonFighters[index];
			if(dungeonFighter != null)
			{
				GameObject.Destroy(dungeonFighter.gameObject);
			}
		}
		mDungeonFighters.Clear();
	}
	
	/// <summary>
	/// Keeps the actor's current height in 3D or depth in 2D, mapping the 2D position onto the
	/// other two axes; a null entry is pruned instead.
	/// </summary>
	public void PlayerMoveTo(int index, Vector2 position)
	{
		if (mPlayers.ContainsKey(index))
		{
			
			Actor actor = mPlayers[index];
			if (actor != null)
			{
				GameObject ao = actor.gameObject;
				if (isGame3D) {
					actor.MoveTo(new Vector3(position.x, ao.transform.position.y, position.y));
				}
				else {
					actor.MoveTo(new Vector3(position.x, position.y, ao.transform.position.z));
				}
			}
			else
			{
				mPlayers.Remove(index);
			}
		}
	}
	
	/// <summary>
	/// Searches obj and its children for the fighter component of the current mode and returns null
	/// if none is found.
	/// </summary>
	public ActorFighter GetFighterInterface( GameObject obj )
	{
		if (isGame3D) {
			ActorFighter3D af = obj.GetComponentInChildren<ActorFighter3D>();
			return af;
		}
		ActorFighter2D af2d = obj.GetComponentInChildren<ActorFighter2D>();
		return af2d;
	}
}
