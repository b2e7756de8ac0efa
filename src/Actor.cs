/*
 * Base actor component that holds per-actor settings and a set of actions queued during a walk,
 * which OnStop runs once on arrival. MoveTo, CanMove and StopRun are empty here and left to
 * subclasses, which call OnStop when their movement ends. The way-mark prefab is shared by all
 * actors and downloaded while still null. OnPlaceMark drops a marker at a clicked point, and the
 * next mark or OnStop removes it.
 */
using UnityEngine;
using ObneTra;

public class Actor : TouchHandler {
	public EActorType actorType;
	public int index;
	public float minDistance;
	public float maxDistance;
	public float minRotation;
	public float maxRotation;
	public float cameraScollSpeed;
	public Vector2 rotation;
	public float rotationRate;
	
	public int openNpcMenuID;
	public bool openDungeonUI;
	public Actor attackEnemy;
	public bool justShowNpcMenu;

	public float width;
	public float height;
	public SpriteActInfo mActInfo;
	protected float mDistance;
	/// <summary>
	/// Static and shared by every actor; it stays null until the download callback stores it, and
	/// OnPlaceMark does nothing until then.
	/// </summary>
	static GameObject mMarkPrefab = null;
	GameObject mMark;
	
	public virtual void Awake() {
		if(mMarkPrefab == null) {
			DownLoadConfig.LoadDelayedRes(new sDownloadInfo() {
				path = UnityNetWork.Instance.ResIPAddress + "defaultRes/Arrow.unity3D",
				name = "Arrow",
				type = eDownloadResType.T_GameObject,
				callback = OnMarkDownloaded
			});
		}
		
		minDistance = 12f;
		maxDistance = 12f;
		minRotation = -45f;
		maxRotation = -45f;
		cameraScollSpeed = 0;
		rotation = new Vector2(0.5f, 0.5f);
		rotationRate = 0.5f;
		openNpcMenuID = -1;
		openDungeonUI = false;
		attackEnemy = null;
		justShowNpcMenu = false;
		height = 2.0f;
		width = 1.0f;
	}
	
	public void ClearFlags() {
		openNpcMenuID = -1;
		openDungeonUI = false;
		attackEnemy = null;
		justShowNpcMenu = false;
	}
	
	public void OnMarkDownloaded(string name, Object obj, eDownloadResType downloadType, byte byDownloadState)
	{
		mMarkPrefab = obj as GameObject;
	}
	
	public virtual void MoveTo(Vector3 pos) {
		
	}
	
	public virtual void CanMove(bool ok) {
	}
	
	public virtual void StopRun() {
	}
	
	public void OnPlaceMark(Vector3 pos) {
		if(mMarkPrefab != null) {
			if(mMark != null) {
				GameObject.Destroy(mMark);
				mMark = null;
			}
			
			// Raises the point 30 on y and derives z from y with the factor Actor2D uses, so y =
			// 100 gives z = TileLayerZ + 0.877; the ray below starts 33 above the point.
			Vector3 pos1 = new Vector3(pos.x, pos.y + 30f, SceneManager.Instance.TileLayerZ + pos.y * 0.00877f);
			RaycastHit hit = new RaycastHit();
			Ray ray = new Ray(pos1 + Vector3.up * 3, -Vector3.up);
			// cast down
			if(Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				pos1 = hit.point;
			}
			
			mMark = Instantiate(mMarkPrefab, pos1, Quaternion.identity) as GameObject;
			mMark.name = "ActorWayMark";
			ActorWayMark wayMark = mMark.AddComponent("ActorWayMark") as ActorWayMark;
			wayMark.life = 2;
		}
	}
	
	/// <summary>
	/// Each queued action fires once and its flag is cleared after it. The enemy is reached through
	/// SendMessage, so any component on it with an Attack method receives the call.
	/// </summary>
	public void OnStop() {
		if(mMark != null) {
			GameObject.Destroy(mMark);
			mMark = null;
		}
		
		if(openNpcMenuID != -1) {
			GameClient.Instance.getMenu(openNpcMenuID);
			openNpcMenuID = -1;
		}
		
		if(openDungeonUI) {
            UIManager.Instance.OpenUi("MobDungeonBoardUI", true);
			openDungeonUI = false;
		}
		
		if(attackEnemy != null) {
			attackEnemy.SendMessage("Attack");
			attackEnemy = null;
		}
		
		if(justShowNpcMenu) {
            UIManager.Instance.OpenUi("MobNpcMenuUI", true);
			justShowNpcMenu = false;
		}
	}
}
