/*
 * A 2D enemy that walks to the first of six random points on Start. After StartAction, FixedUpdate
 * pauses 5 seconds at each point before the next, switches to chasing once the player is within
 * 200 units, and attacks within 50. Attack removes the enemy, advances the dungeon and tells the
 * player object to stop where it is and disallow movement.
 */
using System.Collections.Generic;
using UnityEngine;
using ObneTra;

public class ActorEnemy2D : Actor2D {
	
	private List<Vector3> mRandomPos = new List<Vector3>();
	private Vector3 m_Pos = Vector3.zero;
	private GameObject m_CurPlayer;
	private bool m_bFollow;
	private bool m_bWait;
	private int m_Index;
	private float m_fWaitTime;
	private bool m_bIsStart;

	public override void Start () {
		base.Start ();
		
		for(int i = 0; i < 6; i++)
		{
			// Each point lies within 100 units left or right of the spawn, up to 100 below it in y
			// and never above, at the spawn's z.
			mRandomPos.Add(new Vector3(Random.Range(transform.position.x - 100, transform.position.x + 100), Random.Range(transform.position.y - 100, transform.position.y), transform.position.z));    
		}
		
		mSpeed = 30;
		RandomRun();
	}

	// 开始战斗
	private void StartAction()
	{
		m_bIsStart = true;
	}

	// 追击
	private void SetAuto()
	{
		m_bFollow = true;
	}
	
	private void RandomRun()
	{
		// Steps through the points in order, wrapping from the last back to index 0.
		m_Pos = mRandomPos[m_Index];
		
		m_Index++;
		if(m_Index >= mRandomPos.Count)
		{
			m_Index = 0;
		}
		
		MoveTo(m_Pos);
	}
	
	private void OnMouseDown() 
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
	
	private void OnMouseUp() 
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
			 	actor.OnPlaceMark(transform.position + target);
				
				// 关闭角色头像上的下拉菜单
				MobMainUi mobMainUi = UIManager.Instance.getwindowui(UIManager.MAINUI_NAME) as MobMainUi;
				if(mobMainUi != null)
				{
					if(mobMainUi.mGogo.active)
					{
						mobMainUi.mGogo.SetActiveRecursively(false);
					}
				}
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
		// SetTargetPos ends the player's current walk on its next Update.
		GameClient.Instance.PlayerObject.SendMessage("SetTargetPos");		
		GameClient.Instance.PlayerObject.SendMessage("SetAllowMove", false);
	}

	void FixedUpdate () {
		// The first fixed step only caches the player; the checks start on the next one.
		if(m_CurPlayer == null)
		{
			m_CurPlayer = GameClient.Instance.PlayerObject;
		}
		
		else if(m_bIsStart)
		{
			if(!m_bFollow)
			{
				if(Vector3.Distance(m_CurPlayer.transform.position, transform.position) < 200)
				{
					m_bFollow = true;
					mSpeed = 300;
				}
				
				else
				{
					if(!m_bWait)
					{
						if(Vector3.Distance(m_Pos, transform.position) < 1)
						{
							m_fWaitTime = Time.time;
							m_bWait = true;
						}
					}
					
					else
					{
						if(Time.time - m_fWaitTime > 5)
						{
							RandomRun();
							m_bWait = false;
						}
					}
				}
			}
			
			else
			{
				// Nothing clears m_bFollow, so once following the enemy never returns to
				// patrolling and renews its destination every fixed step.
				if(Vector3.Distance(m_CurPlayer.transform.position, transform.position) <= 50)
					Attack();
				else
					MoveTo(m_CurPlayer.transform.position);
			}
		}
	}
}
