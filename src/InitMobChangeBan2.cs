/*
 * Runs a two-panel transition effect. Init adds fade-in colour tweens to mBan1 and mBan2.
 * RandomBan puts both panels at the centre with a shared random tilt and a size based on the
 * screen, then starts the fades. Update then runs a small state machine: once the fade time has
 * passed it raises mReadyEvent and slides the panels apart horizontally until they reach their
 * targets. Init must run before RandomBan, because RandomBan uses the tweens Init creates.
 */
using UnityEngine;

public class InitMobChangeBan2 : MonoBehaviour
{
	public delegate void OnBackUpReady();
	/// <summary>
	/// Raised once per RandomBan, when the wait ends. Subscribers run before the first sliding
	/// step.
	/// </summary>
	public event OnBackUpReady mReadyEvent;
	private enum eState
	{
		none=1,
			wait,
			move,
			over
	}

	public GameObject mBan1;
	public GameObject mBan2;
	private eState mState = eState.none;
	/// <summary>
	/// Sets both the fade duration and the wait in Update before the event fires and sliding
	/// starts.
	/// </summary>
	private const float mDisTime = 0.6f;
	private float mTime;
	private Vector3 mVTarget1;
	private Vector3 mVTarget2;
	private TweenColor mTColor1;
	private TweenColor mTColor2;

	public void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	public void Init()
	{
		mTColor1 = mBan1.AddComponent<TweenColor>();
		if(mTColor1 != null)
		{
			mTColor1.from = new Color(1,1,1,0);
			mTColor1.to = Color.white;
			mTColor1.duration = mDisTime;
		}
		mTColor1.enabled = false;
		mTColor2 = mBan2.AddComponent<TweenColor>();
		if(mTColor2 != null)
		{
			mTColor2.from = new Color(1,1,1,0);
			mTColor2.to = Color.white;
			mTColor2.duration = mDisTime;
		}
		mTColor2.enabled = false;
	}
	public void RandomBan()
	{
		// The integer Random.Range excludes its upper bound, so the angle is 60–79 degrees, or
		// 120–139 when the 60 is added in half of the cases.
		int mRandAngle = Random.Range(60,80);
		bool mIsMinus = Random.Range(0,2) == 0? true:false;
		if(mIsMinus)
		{
			mRandAngle+=60;
		}
		mBan1.transform.localPosition = Vector3.zero;
		mBan2.transform.localPosition = Vector3.zero;
		mBan1.transform.localRotation = Quaternion.AngleAxis(mRandAngle,Vector3.forward);
		mBan2.transform.localRotation = Quaternion.AngleAxis(mRandAngle,Vector3.forward);
		Vector3 mScale = new Vector3(Screen.width*1.5f,Screen.height*1.5f,1f);
		mBan1.transform.localScale = mScale;
		mBan2.transform.localScale = mScale;
		mTime = Time.time;
		// Targets mirror each other at 1.5 times the screen width, for example ±1920 on a
		// 1280-wide screen.
		mVTarget1 = new Vector3(-Screen.width*1.5f,0,0);
		mVTarget2 = new Vector3(Screen.width*1.5f,0,0);
		// Both tints start fully transparent, matching the tween's from colour, before Reset and
		// Play.
		mTColor1.color = new Color(1,1,1,0);
		mTColor2.color = new Color(1,1,1,0);
		mTColor1.enabled = true;
		mTColor2.enabled = true;
		mTColor1.Reset();
		mTColor1.Play(true);
		mTColor2.Reset();
		mTColor2.Play(true);
		mState = eState.wait;
	}
	void Update () 
	{
		if(mState == eState.wait)
		{
			if(Time.time - mTime > mDisTime)
			{
				mState = eState.move;
				if(mReadyEvent != null)
				{
					mReadyEvent();
				}
			}
		}
		else if(mState == eState.move)
		{
			// MoveTowards moves each panel at most 50 local units per frame, so 1920 units takes
			// about 39 frames whatever the frame rate.
			mBan1.transform.localPosition = Vector3.MoveTowards(mBan1.transform.localPosition,mVTarget1,50);
			mBan2.transform.localPosition = Vector3.MoveTowards(mBan2.transform.localPosition,mVTarget2,50);
			// Both panels start at zero and take equal steps toward mirrored targets, so checking
			// only the first panel is enough.
			if(Vector3.Distance(mBan1.transform.localPosition,mVTarget1) < 1)
			{
				mState = eState.over;
			}
		}
	}
}
