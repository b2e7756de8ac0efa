/*
 * Drives another character on the navigation mesh: MoveTo hands the destination to the
 * NavMeshAgent, and Update cross-fades between the run and idle clips based on the agent's speed.
 */
using UnityEngine;

public class ActorOther : Actor
{
	bool mMoving;
	
	Animation mAnimation = null;
	string mIdleAnimationName;
	string mRunAnimationName;

	public float   runSpeed;
 	public float   gravity; 
	
	NavMeshAgent mAgent;
	

	public override void Awake ()
	{ 
		base.Awake ();
		mAnimation = GetComponentInChildren<Animation>();
		mIdleAnimationName = "idle";
		mRunAnimationName = "run";
		if (mAnimation != null)
		{
			mAnimation.Play(mIdleAnimationName);
		}
	}
	
	public override void Start()
	{
		base.Start ();
		
		mAgent = GetComponent<NavMeshAgent>();
		mAgent.radius = 0;
	}

	public override void Update()
	{		
		base.Update ();
		
		// animation
		if (mAnimation && mAgent.remainingDistance != 0)
		{
			// Only horizontal velocity counts, so vertical motion never triggers run. Above 1 unit
			// per second the run clip plays; anything slower plays idle.
			if (new Vector3(mAgent.velocity.x, 0, mAgent.velocity.z).magnitude > 1f)
			{
				mAnimation.CrossFade(mRunAnimationName);
			}else
			{
				mAnimation.CrossFade(mIdleAnimationName);
		    }
		}
	}
	
	public override void MoveTo(Vector3 pos)
	{
		mAgent.SetDestination(pos);
	}
}
