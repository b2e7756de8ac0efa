/*
 * Keeps a name label pinned above a target object on screen each frame, and destroys the label's
 * own object once the target is gone. The target point is projected through the fight camera while
 * a fight is running, or through the main camera otherwise, then converted into UI-local
 * coordinates.
 */
using UnityEngine;
using ObneTra;

public class ActorName : MonoBehaviour {
	GameObject mTarget;
	private FightRender mFightRender;
	private bool mIsFighter;			// 战斗者
	private UILabel mLabel;
	Vector3 mLastPosition;
	
	public GameObject target
	{
		get { return mTarget; }
		set {
			mTarget = value;
		}
	}
	
	public bool isFighter {
		get {
			return mIsFighter;
		}
		set {
			mIsFighter = value;
		}
	}
	
	void Awake()
	{
		mTarget = null;
		mIsFighter = false;
		mLabel = this.gameObject.GetComponent<UILabel>();
		mFightRender = GameClient.Instance.MyDungeon.m_FightRender;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Non-fighter labels follow the global role-name toggle; fighter labels keep whatever
		// enabled state they have.
		if (!mIsFighter) {
			// 控制角色显示或隐藏
			if (!UIManager.Instance.mIsShowRoleName) {
				if (this.mLabel.enabled) {
					mLabel.enabled = false;
				}
			}
			else {
				if (!mLabel.enabled) {
					this.mLabel.enabled = true;
				}
			}
		}
		
		
		if (mTarget != null)
		{
			if (this.mLabel.enabled) {
				Vector3 pos = mTarget.transform.position;
				Camera cam = null;
				float yOff = 0;
				
				// While the fight state is anything but Exit, the fight camera is used and the
				// label is lifted 24 units further.
				if (mFightRender.FightState != FightRender.FightRenderState.Exit) {
					cam = mFightRender.CurFightCamera;
					yOff += 24;
				}
				else {
					cam = Camera.main;
				}
				if (cam) {
					// The lift above the target is the actor's height in 3D and a fixed 160 in 2D.
					if (GameClient.Instance.isGame3D) {
						Actor av = mTarget.GetComponentInChildren<Actor>();
						pos.y += av.height;
					}
					else {
						pos.y += 160;
					}
					
					Vector3 vec	= cam.WorldToScreenPoint(pos);
					vec.x *= UIManager.Instance.UICamera.orthographicSize;
					vec.y *= UIManager.Instance.UICamera.orthographicSize;

					// 减少重算次数
					int xx = (int) vec.x;
					int yy = (int) vec.y;
					int zz = (int) vec.z;
					int lastX = (int) mLastPosition.x;
					int lastY = (int) mLastPosition.y;
					int lastZ = (int) mLastPosition.z;
					
					// The label moves only when the integer part of the projection changes, which
					// avoids repeated MakePixelPerfect calls. A negative z means the point is
					// behind the camera, so the label is parked off-screen at (-3000, -3000).
					if (lastX != xx || lastY != yy || lastZ != zz) {
						mLastPosition = vec;
						if (vec.z >= 0)
						{
							// Subtracting half the screen size turns the bottom-left-origin screen
							// point into a centre-origin local position.
							this.gameObject.transform.localPosition = new Vector3(vec.x - Global.screenWidth/2f,vec.y - Global.screenHeight/2f + yOff, 20f);
							UILabel label = this.gameObject.GetComponent<UILabel>();
							label.MakePixelPerfect();
						}
						else
						{
							this.gameObject.transform.localPosition = new Vector3(-3000f,-3000f, 20f);
						}
					}
				}
			}
		}
		else {
			if (this != null && gameObject != null) {
				GameObject.Destroy(gameObject);
			}
		}
	}
}
