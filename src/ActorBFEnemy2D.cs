/*
 * Boss-fight enemy in a 2D scene. During the move step of the current boss fight, pressing on it
 * calls CanMove(false) on the player's actor, and releasing sends the player to stand one unit
 * from it with this enemy queued as the attack target. Once StartAction has set m_bIsStart,
 * FixedUpdate sends a single attack request to the server the first time the player comes within
 * 100 units.
 */
using UnityEngine;
using ObneTra;

public class ActorBFEnemy2D : Actor2D {
	
	private GameObject m_CurPlayer;
	private bool m_bIsStart;

	public override void Start () {
		base.Start ();
	}

	// 开始战斗
	private void StartAction()
	{
		m_bIsStart = true;
	}
	
	private void OnMouseDown() 
	{		
		
		// 选中特殊事件角色，移动自动寻路则取消
		
		if(GameClient.Instance.m_curBossFight != null && GameClient.Instance.m_curBossFight.m_curStep == eBF_Step.move)
		{
			GameObject player = GameClient.Instance.PlayerObject;
			if(player != null)
			{
				Actor actor = player.GetComponentInChildren<Actor>();
				if(actor != null)
					actor.CanMove(false);
			}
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
		if(GameClient.Instance.m_curBossFight != null && GameClient.Instance.m_curBossFight.m_curStep == eBF_Step.move)
		{
			GameObject player = GameClient.Instance.PlayerObject;
			if(player != null)
			{
				Actor actor = player.GetComponentInChildren<Actor>();
				if(actor != null)
				{
					actor.ClearFlags();
					actor.CanMove(false);
					// This is the unit vector from enemy to player, so the player stops on its own
					// side; a player at (10,0,0) and an enemy at the origin give the point
					// (1,0,0).
					Vector3 target = (player.transform.position - transform.position).normalized;
				 	actor.MoveTo(transform.position + target);
					actor.attackEnemy = this;
				 	actor.OnPlaceMark(transform.position + target);
				}
			}
		}
		
	}
	
	public void Attack() {
		
	}

	public void ApplyBossFight()
	{
		if(!m_bIsStart)
			return;
				
		// Family fights use a different protocol name. The request body is just Attack, and
		// clearing m_bIsStart keeps it to one send until StartAction runs again.
		string strProto = "C2S_BossFight";
		if(GameClient.Instance.m_curBossFight.m_curType == eBF_Type.bf_family)
			strProto = "C2S_FamilyFight";
		
		TextProtocol protocol = new TextProtocol(strProto);
		protocol.push("Attack");
		
		GameClient.Instance.sendTextProtocol(protocol);		
		
		m_bIsStart = false;
	}

	void FixedUpdate () {
		if(m_CurPlayer == null)
		{
			m_CurPlayer = GameClient.Instance.PlayerObject;
		}
		
		else if(m_bIsStart)
		{
			if(Vector3.Distance(m_CurPlayer.transform.position, transform.position) < 100)
			{
				ApplyBossFight();
			}
		}
	}
}
