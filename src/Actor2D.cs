/*
 * Moves a 2D sprite actor in a straight line toward a target point, keeps its z tied to its y, and
 * swaps sprite clips between idle and run. Awake reads per-clip frame sizes and anchors from child
 * object names. ChangeAnimation uses them to place, mirror and size the sprite and collider for
 * the facing side. Update steps toward mTargetPos while mbMoving is set, and on reaching it calls
 * OnRunStopped, which returns to idle and runs the base class's queued arrival actions.
 */
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

public class SpriteFrameInfo {
	public int mWidth;
	public int mHeight;
	public int mCenterX;
	public int mCenterY;
}

public class Actor2D : Actor {
	/// <summary>
	/// Maps y to an offset in z above the tile layer, so y = 200 gives TileLayerZ + 1.754.
	/// </summary>
	protected const float mY2Z = 0.00877f;
	protected static GameObject mShadowPrefab = null;
	protected string mIdleAnimationName;
	protected string mRunAnimationName;
	protected exSprite mSprite;
	protected exSpriteAnimation mAnimation;
	protected float mSpeed;
	protected bool mRight;
	protected string mCurAnimationName;
	protected Vector3 mDirection;
	protected Dictionary<string, SpriteFrameInfo> mFrameInfo;
	protected BoxCollider mBoxCollider;
	protected float mTileLayerZ;
	protected bool mbMoving;
	protected Vector3 mTargetPos;
	
	public override void Awake() {
		base.Awake();
		mSprite = GetComponentInChildren<exSprite>();
		mAnimation = GetComponentInChildren<exSpriteAnimation>();
		mBoxCollider = GetComponentInChildren<BoxCollider>();
		mIdleAnimationName = "stand01";
		mRunAnimationName = "run01";
		mCurAnimationName = string.Empty;
		mRight = true;
		mTileLayerZ = 0;
		
		if(mSprite != null) {
			mSprite.anchor = exPlane.Anchor.TopLeft;
			mSprite.renderCamera = SceneManager.Instance.mMainCamera;
		}
		
		mSpeed = 200;
		mFrameInfo = new Dictionary<string, SpriteFrameInfo>();
		
		mActInfo = new SpriteActInfo();
		
		// Starts large so the stand01 frame below can only shrink it; with no stand01 frame both
		// values stay at 20000.
		height = 20000;
		width = 20000;
		
		Transform[] childrens = GetComponentsInChildren<Transform>();
		foreach(Transform child in childrens) {
			// Child names carry data split on underscores,
			// FrameInfo_clip_width_height_centerX_centerY and ActInfo_keyFrame_attackDis_damDis.
			// Every number goes through int.Parse, which throws on a non-numeric field.
			string[] tokens = child.name.Split('_');

			if(tokens[0] == "FrameInfo") {
				SpriteFrameInfo info = new SpriteFrameInfo();
				string name = tokens[1];
				
				info.mWidth = int.Parse(tokens[2]);
				info.mHeight = int.Parse(tokens[3]);
				info.mCenterX = int.Parse(tokens[4]);
				info.mCenterY = int.Parse(tokens[5]);
				mFrameInfo[name] = info;
				
				if(name == "stand01") {
					if(height > info.mHeight) height = info.mHeight;
					if(width > info.mWidth) width = info.mWidth;
					mActInfo.mDamOff = info.mCenterX;
				} else if(name == "att01") {
					mActInfo.mAttackOff = info.mCenterX;
				}
			} else if(tokens[0] == "ActInfo") {
				mActInfo.mKeyFrame = int.Parse(tokens[1]);
				mActInfo.mAttackDis = int.Parse(tokens[2]);
				mActInfo.mDamDis = int.Parse(tokens[3]);
			}
		}

		ChangeAnimation(mIdleAnimationName);
		mTileLayerZ = SceneManager.Instance.TileLayerZ;
		Vector3 pos = gameObject.transform.position;
		pos.z = mTileLayerZ + pos.y * mY2Z;
		gameObject.transform.position = pos;
		
		// The first actor requests the download and gets its shadow in the callback; later actors
		// find the prefab already set and attach one at once.
		if(mShadowPrefab == null) {
			DownLoadConfig.LoadDelayedRes(new sDownloadInfo() {
				path = UnityNetWork.Instance.ResIPAddress + "defaultRes/ActorShadow.unity3D",
				name = "ActorShadow",
				type = eDownloadResType.T_GameObject,
				callback = OnShadowDownloaded
			});
		} else {
			AddShadow();
		}
	}
	
	public void AddShadow() {
		// 可能moba会退出, 此时不能加载
		if(this == null) return;
		
		GameObject shadow = Instantiate(mShadowPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		shadow.transform.parent = gameObject.transform;
		shadow.transform.localPosition = new Vector3(0, 0, 0.02f);
	}
	
	public void OnShadowDownloaded(string name, Object obj, eDownloadResType downloadType, byte byDownloadState)
	{
		mShadowPrefab = obj as GameObject;
		AddShadow();
	}
	
	public override void Update() {
		base.Update();
		if(mbMoving) {
			// MoveTowards lands exactly on the target once it is within one step, so the equality
			// check ends the walk; the step is 300 units per second scaled by ActorZoom.
			if(!transform.position.Equals(mTargetPos)) {
				transform.position = Vector3.MoveTowards(transform.position, mTargetPos, Time.deltaTime * 300 * GameClient.Instance.ActorZoom);
			} else {
			 	mbMoving = false;
				OnRunStopped();
			}
		}
	}

	/// <summary>
	/// With the target set to the current position, a walk in progress ends on the next Update
	/// through OnRunStopped.
	/// </summary>
	public void SetTargetPos() {
		mTargetPos = gameObject.transform.position;
	}

	public void SetTargetPosEx(Camera cam) {
		SetTargetPos();

		if(mSprite != null && cam != null) {
			mSprite.renderCamera = cam;
		}
	}

	public override void StopRun() {
		base.StopRun();
		// Queued arrival actions fire when a walk is cut short, but not when the actor was already
		// standing.
		if(mbMoving) {
			OnRunStopped();
		}
		
		mbMoving = false;
	}
		
	public override void MoveTo(Vector3 pos) {
		base.MoveTo(pos);
		Vector3 start = gameObject.transform.position;
		// Direction uses the requested point before its z is rewritten; an x delta of zero counts
		// as facing left.
		mDirection = pos - start;
		pos.z = mTileLayerZ + pos.y * mY2Z;
		mTargetPos = pos;
		mbMoving = true;
		
		if(mDirection.x > 0) {
			mRight = true;
		} else {
			mRight = false;
		}
		
		ChangeAnimation(mRunAnimationName);
	}

	public void ChangeAnimation(string animationName) {
		ChangeAnimation(animationName, 1.0f);
	}
	
	public void ChangeAnimation(string animationName, float speed) {
		if(mAnimation == null) {
			return;
		}
		
		// The clip restarts only when the name changes, but the placement below is always
		// reapplied, which lets ChangeDirection flip the current clip without restarting it.
		if(animationName != mCurAnimationName) {
			mCurAnimationName = animationName;
			exSpriteAnimState state = mAnimation.GetAnimation(mCurAnimationName);
			state.speed = speed;
		
			mAnimation.Play(mCurAnimationName);
		}
		
		
		if(mFrameInfo.ContainsKey(mCurAnimationName)) {
			SpriteFrameInfo info = mFrameInfo[mCurAnimationName];
			GameObject go = mAnimation.gameObject;
		
			Vector3 pos = go.transform.localPosition;
			Vector3 scale = go.transform.localScale;
			Vector3 size = new Vector3(info.mWidth, info.mHeight, 1);
			Vector3 center = Vector3.zero;
			
			// Facing right puts the sprite at +centerX with normal scale; facing left mirrors
			// both, so centerX 40 gives x = -40 and scale.x = -1.
			if(mRight) {
				pos.x = info.mCenterX;
				scale.x = 1;
			} else {
				pos.x = -info.mCenterX;
				scale.x = -1;
			}
			
			pos.y = -info.mCenterY;
			// This is integer division, so a frame 95 high puts the collider centre at 47.
			center.y = info.mHeight / 2;

			go.transform.localPosition = pos;
			go.transform.localScale = scale;
			if(mBoxCollider != null) {
				mBoxCollider.size = size;
				mBoxCollider.center = center;
			}
		}
	}
	
	public bool IsPlaying(string aniName) {
		return mAnimation.IsPlaying(aniName);
	}
	
	public void OnRunStopped() {
		ChangeAnimation(mIdleAnimationName);
		GameClient.Instance.StopShowAutoFindWay();
		OnStop();
	}
	
	public void ChangeDirection(bool right) {
		mRight = right;
		ChangeAnimation(mCurAnimationName);
	}
	
	public void ChangeRenderCamera(Camera renderCamera) {
		if(mSprite != null) {
			mSprite.renderCamera = renderCamera;
		}
	}
}
