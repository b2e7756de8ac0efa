/*
 * Controls the local 3D player: a left click moves it through its NavMeshAgent, a left drag orbits
 * the camera and the scroll wheel zooms. A press sets mLeftMouseDown, and a drag past the rotation
 * threshold clears it, so only a click without a real drag reaches Move on release. Each frame the
 * camera is placed behind the agent and pulled in when geometry lies between them, then the idle
 * or run clip is chosen from the agent's speed. CanMove sets or clears the pending click from
 * outside.
 */
using UnityEngine;
using ObneTra;

public class ActorPlayer : Actor
{

	bool  mLeftMouseDown = false;
	bool  mRightMouseDown = false;
	Vector2 mMouseLastPosition = Vector2.zero;
	
	
	bool mMoving;
	
	Animation mAnimation = null;
	string mIdleAnimationName;
	string mRunAnimationName;
	
	NavMeshAgent mAgent;
	Vector3 mLastPosition;

	public override void Awake ()
	{ 
		base.Awake ();
		mAnimation = GetComponentInChildren<Animation>();
		mAgent = GetComponentInChildren<NavMeshAgent>();
		mIdleAnimationName = "idle";
		mRunAnimationName = "run";
		if(mAnimation!=null)
		{
			mAnimation.Play(mIdleAnimationName);
		}
		
		// If no agent exists, one is added with speed 8; the settings below apply to either agent.
		if(mAgent == null)
		{
			mAgent = gameObject.AddComponent("NavMeshAgent") as NavMeshAgent;
			mAgent.speed = 8f;
		}
		
		mAgent.radius = 0f;
		mAgent.acceleration = 100f;
		mAgent.angularSpeed = 1800f;
	}

	public override void Start()
	{
		base.Start ();
		mLeftMouseDown = false;
		mRightMouseDown = false;
		mMouseLastPosition = Vector2.zero;
		mMoving = false;
	}

	public override void Update()
	{
		if(Camera.main == null)
		{
			return;
		}

		if(Input.GetMouseButtonDown(0) && UIManager.Instance.m_bSceneWhirl)
		{
			mLeftMouseDown = true;
			mRightMouseDown = true;
			mMouseLastPosition = Input.mousePosition;
			
			UICursor.Instance.ShowCursor("Rotate");
		}
		
		if (Input.GetMouseButtonUp(0))
		{
			if (!Input.GetMouseButtonDown(0) && UIManager.Instance.m_bSceneWhirl)
			{
				Move ();
			}
		    
			mRightMouseDown = false;
			UICursor.Instance.ShowCursor("Normal");
			mLeftMouseDown = false;
			
		}
		
		// A positive wheel value reduces mDistance and moves the camera closer. The result is
		// clamped to the range minDistance to maxDistance.
		mDistance += -cameraScollSpeed * Input.GetAxisRaw("Mouse ScrollWheel");
		if(mDistance > maxDistance)
		mDistance = maxDistance;
		if(mDistance < minDistance)
		mDistance = minDistance;
		
		if(mRightMouseDown)
		{
			float ry = (Input.mousePosition.x - mMouseLastPosition.x)*rotationRate;
			float rx = (Input.mousePosition.y - mMouseLastPosition.y)*rotationRate;
			
			// Small scaled mouse deltas are ignored and leave the click pending. A larger delta
			// cancels the click, advances the reference point and clamps the vertical angle.
			if(Mathf.Abs(ry) > 1 || Mathf.Abs(rx) > 1)
			{
				mLeftMouseDown = false;
				mMouseLastPosition = Input.mousePosition;
				
				rotation.x += ry;
				rotation.y += rx;
				
				if(rotation.y < minRotation)
				rotation.y = minRotation;
				if(rotation.y > maxRotation)
				rotation.y = maxRotation;
			}
		}
		
		// LookAt
		Transform cam = Camera.main.transform;
		
		cam.position = mAgent.transform.position;
		
		cam.rotation = Quaternion.Euler(-rotation.y, rotation.x, 0);
		
		cam.position = cam.position - cam.forward*mDistance;
		
		// The ray starts 1 unit toward the camera and points at it. For example, a hit 4 units
		// along with mDistance 10 puts the camera 3.5 units from the player, 1.5 units short of
		// the obstacle.
		Ray willHit = new Ray(gameObject.transform.position - cam.forward*1f,-cam.forward);
		RaycastHit hit = new RaycastHit();
		if(Physics.Raycast(willHit, out hit) && hit.distance < mDistance )
		{
			cam.position = gameObject.transform.position - cam.forward*(hit.distance-0.5f);
		}
		
		// animation 
		if (mAnimation)
		{
			if (mAgent.velocity.sqrMagnitude < 0.1f)
			{
				if (!mAnimation.IsPlaying(mIdleAnimationName))
				{
					mAnimation.CrossFade(mIdleAnimationName);
				}
				
				// mMoving makes OnStop fire once when speed drops, not on every idle frame.
				if(mMoving)
				{
					OnStop();
					mMoving = false;
				}
			}
			else
			{
				mMoving = true;
				// Run playback speed equals agent speed clamped to the range 0 to 1, so the clip
				// slows down below 1 unit per second.
				mAnimation[mRunAnimationName].speed = Mathf.Clamp(mAgent.velocity.magnitude, 0, 1);
				if (!mAnimation.IsPlaying(mRunAnimationName))
				{
					mAnimation.CrossFade(mRunAnimationName);
				}
			}
		}
	}
	

	void Move()
	{
		if(mLeftMouseDown)
		{
			Ray cursorRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(cursorRay, out hit))
			{
				double xx = (gameObject.transform.position - hit.point).magnitude;
				// Clicks within 1 unit of the player are ignored. Outside dungeons, the server
				// receives the current X/Z position and the agent's resolved destination.
				if(xx > 1)
				{
					MoveTo(hit.point);


					if(!GameClient.Instance.MyDungeon.IsDungeon)
					{
						GameClient.Instance.moveTo(transform.position.x,transform.position.z,mAgent.destination.x,mAgent.destination.z);
					}

					
					ClearFlags();
					
					OnPlaceMark(hit.point);
				}
			}
		}
	}
	
	public override void MoveTo(Vector3 pos)
	{
		mAgent.SetDestination(pos);
	}
	
	public override void CanMove (bool ok)
	{
		mLeftMouseDown = ok;
	}
}
