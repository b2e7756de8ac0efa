/*
 * Drives a 3D enemy on a NavMesh inside dungeons: it wanders around its spawn point until the
 * player comes within its view range, then chases the player. Start reads its ranges from
 * EnemyTable by index, so index must be set before then. Touching the player, or receiving Attack
 * after the player walks up to it, removes the enemy and advances the dungeon. Outside a dungeon
 * both MoveTo and the AI in Update do nothing.
 */
using UnityEngine;
using ObneTra;

public class ActorEnemy : Actor {
	private NavMeshAgent mAgent;
	private bool m_bMoving;
	private bool m_bTowardPlayer;
	private Animation mAnimation;
	private Vector3 mStartPos;
	private float mViewRange;
	private float mMoveRange;
	private float mLastDistance;
	private float mRunButNoMovingTime;
	private float mRunButNoMovingMaxTime = 5;
	
	private float mAniChangeStartTime;
	private float mAniChangeTimeLen = 2.5f;
	
	private string mRunAnimationName = "run";
	private string mIdleAnimationName = "idle";
		
	public override void Awake () {
		base.Awake();
		mAnimation = GetComponentInChildren<Animation>();
		if(mAnimation != null) {
			mAnimation.Play("idle");
		}

		mAgent = GetComponentInChildren<NavMeshAgent>();
		if(mAgent == null) {
			// Speed is set only on an agent added here; the settings below apply to either agent.
			mAgent = gameObject.AddComponent("NavMeshAgent") as NavMeshAgent;
			mAgent.speed = 5;
		}
		
		mAgent.radius = 0;
		mAgent.acceleration = 100;
		mAgent.angularSpeed = 1800;
	}
	
	public override void Start() {
		base.Start();
		mViewRange = EnemyTable.Instance.mEnemies[index].mViewRange;
		mMoveRange = EnemyTable.Instance.mEnemies[index].mMoveRange;
		mStartPos = gameObject.transform.position;
	}
	
	void OnMouseDown() 
	{		
		// 选中敌人，移动自动寻路则取消
		GameObject player = GameClient.Instance.PlayerObject;
		if(player != null)
		{
			Actor actor = player.GetComponentInChildren<Actor>();
			if(actor != null)
				actor.CanMove(false);
		}
	}
	
	private void OnMouseEnter()
	{
		UICursor.Instance.ShowCursor("Enemy");
	}
	
	private void OnMouseExit()
	{
		UICursor.Instance.ShowCursor("Normal");
	}
	
	void OnMouseUp() 
	{
		GameObject player = GameClient.Instance.PlayerObject;
		if(player != null)
		{
			Actor actor = player.GetComponentInChildren<Actor>();
			if(actor != null)
			{
				actor.ClearFlags();
				actor.CanMove(false);
				Vector3 target = (player.transform.position - transform.position).normalized;
			 	actor.MoveTo(transform.position + target);
				actor.attackEnemy = this;
			}
		}
	}
	
	void OnCollisionEnter(Collision other) {
		GameObject player = GameClient.Instance.PlayerObject;
		if(other.gameObject == player) {
			Attack();
		}
	}
	
	public void Attack() {
		GameClient.Instance.RemoveActor(actorType, index);
		GameClient.Instance.MyDungeon.ApplyDungeonAction();
	}
	
	public override void MoveTo(Vector3 pos) {
		if(!GameClient.Instance.MyDungeon.IsDungeon) {
			return;
		}
		
		mAgent.SetDestination(pos);
		m_bMoving = true;
	}
	
	public void StopMove() {
		m_bMoving = false;
		mAniChangeStartTime = Time.time;
		mRunButNoMovingTime = 0;
	}
	
	public override void Update() {
		base.Update();
		if(!GameClient.Instance.MyDungeon.IsDungeon) {
			return;
		}
		
		if(GameClient.Instance.PlayerObject) {
			Vector3 targetPos = GameClient.Instance.PlayerObject.transform.position;
			float distance = (gameObject.transform.position - targetPos).magnitude;
			
			// NPC开始追击玩家
			if(m_bTowardPlayer) {
				// Nothing clears m_bTowardPlayer once set, so the destination is renewed every
				// frame from then on.
				MoveTo(targetPos);
				
			} else if(distance < mViewRange) {
				MoveTo(targetPos);
				m_bTowardPlayer = true;
			}
		}
		
		if(!m_bTowardPlayer) {
			// NPC随机走动
			if(!m_bMoving) {
				if(Time.time - mAniChangeStartTime > mAniChangeTimeLen) {
					// Picks a random point within mMoveRange of the spawn on the x-z plane and
					// drops it onto the ground with a ray cast down from y = 10000. Points within
					// 1 unit are skipped and retried on a later frame.
					Vector2 randomVec = Random.insideUnitCircle * mMoveRange;
					Ray ray = new Ray(new Vector3(mStartPos.x + randomVec.x, 10000, mStartPos.z + randomVec.y), -Vector3.up);
					RaycastHit hitInfo = new RaycastHit();
					
					if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
					{
						double dis = (gameObject.transform.position - hitInfo.point).magnitude;
						if(dis > 1) {
							MoveTo(hitInfo.point);
						}
					}			
				}
				
			// NPC走到终点或长时间未移动则停止，防止原地打转
			} else {
				float dis = (gameObject.transform.position - mAgent.destination).magnitude;
				if(dis < 1) {
					StopMove();
				}
				
				// A time below 0.01 marks the timer as unset, and StopMove resets it to 0. The
				// check passes whenever the distance did not grow by 0.1 or more, so the timer
				// starts on the first such frame and StopMove ends the leg after 5 seconds.
				if(dis - mLastDistance < 0.1f) {
					if(mRunButNoMovingTime < 0.01f) {
						mRunButNoMovingTime = Time.time;
					}
					if(Time.time - mRunButNoMovingTime > mRunButNoMovingMaxTime) StopMove();
				}

				mLastDistance = dis;
			}
		}
	
		if(mAnimation) {
			// This also overwrites m_bMoving from the agent's speed each frame, and speeds below
			// about 0.32 (squared 0.1) count as standing. The run clip's speed follows velocity
			// capped at 1, so 0.6 plays at 0.6 and 3 at 1.
			if(mAgent.velocity.sqrMagnitude < 0.1) {
				if(!mAnimation.IsPlaying(mIdleAnimationName)) {
					mAnimation.CrossFade(mIdleAnimationName);
				}
				m_bMoving = false;
			} else {
				m_bMoving = true;
				mAnimation[mRunAnimationName].speed = Mathf.Clamp(mAgent.velocity.magnitude, 0.0f, 1.0f);
				if(!mAnimation.IsPlaying(mRunAnimationName)){
					mAnimation.CrossFade(mRunAnimationName);
				}
			}
		}
	}
}
