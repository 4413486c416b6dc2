/*
 * Drives a hopping enemy through a state machine held in m_EnemyState. It sleeps at its start
 * position until the player enters its trigger, then wakes and hops back and forth between two
 * child limit points. Update moves it with the CharacterController every frame. Timed steps such
 * as waking, hopping, attacking, being hit and dying are chained through Invoke calls that set the
 * next state later. Damage from BeHurt leads through FinishBeAttack to Death, which leaves the
 * enemy in Rebirth, and ReInstanll then puts it back to sleep at its start.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(BoxCollider))]
public class Enemy_shader : MonoBehaviour {

	public enum EnemyState
	{
		e_EnemyStatSleep,
		e_EnemyStatWakeUp,
		e_EnemyStateStop,
		e_EnemyStateJump,
		e_EnemyStateTurn,
		e_EnemyStateAttack,
		e_EnemyStateBeAttack,
		e_EnemyStateDizzy,
		e_EnemyStateDying,
		e_EnemyStateRebirth,
	};

	public bool m_bCanRebirth;
	public float m_fVector_Z;
	public bool m_bCanControl = true;
	public bool m_bCanTurn = true;
	/// <summary>
	/// Per-axis distances in world units from the player, used for activation in ReInstanll and for
	/// respawn in Update.
	/// </summary>
	public Vector2 m_v2RebirthDisForPlayer = new Vector2(400 , 400);

	public float m_fMoveSpeed = 10.0f;
	public float m_fJumpSpeed = 15.0f;
	public float m_fGravity = 150.0f;
	
	private Transform m_player;
	private Vector3 m_v3MoveDirection = Vector3.zero;
	/// <summary>
	/// Either +1 or -1, set on landing, and multiplies the sideways speed of the next hop.
	/// </summary>
	public int m_iDirection = 1;
	
	public float m_fTrunWaitTime = 0.6f;

	public bool m_bEnabledWarringRang = true;

	/// <summary>
	/// Horizontal patrol range between the two limit points; only x and width are used, and the
	/// height is zero.
	/// </summary>
	private Rect m_rMoveSpace;
	public float m_fJumpInterval = 0.2f;

	private bool m_bActive;
	private CharacterController m_characterCtrl;
	private EnemyAI m_EnemyAI;
	private bool m_bCanAttack = true;
	private Vector3 m_v3AwakePos = Vector3.zero;

	/// <summary>
	/// True from ApplyJump until vertical speed reaches zero at the apex, so the landing branch in
	/// Update skips the grounded frames of a takeoff.
	/// </summary>
	private bool m_bIsJumping;
	private bool m_bHadPlayRenew;
	private bool m_bHadPlayFallDown;
	
	public int m_iHealth = 1;
	private int m_iCurrentHealth = 1;
	
	public GameObject m_gObjToChangColor;
	private Color m_cNormalColor = Color.red;
	public GameObject m_gDeathEffect;
	public GameObject m_gBeAttackEffect;
	
	private bool m_bHasPlayBeAttackEffect;
	
	private EnemyAttack m_enemyAttack;

	private EnemyState m_EnemyState;
	
	private void Awake()
	{
		gameObject.tag = "Enemy";
		
		m_v3AwakePos = transform.position;
		m_characterCtrl = GetComponent<CharacterController>();
		
		Transform _transformBegin = transform.Find("MoveLimitPoint01");
		Transform _transformEnd = transform.Find("MoveLimitPoint02");
		// Example: limit points at x = 10 and x = -20 give xMin -20, width 30 and xMax 10,
		// whichever point comes first.
		m_rMoveSpace = new Rect(Mathf.Min(_transformBegin.position.x , _transformEnd.position.x) , 
			transform.position.y , Mathf.Abs(_transformEnd.position.x - _transformBegin.position.x) , 0.0f);
			
		m_EnemyAI = GetComponentInChildren<EnemyAI>();
		m_player = GameObject.FindWithTag("Player").transform;

		animation["WakeUp"].speed *= 1.5f;
		// Depth is restored after every Move, so the enemy never leaves its starting plane.
		m_fVector_Z = transform.position.z;
		m_enemyAttack = transform.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None , 
			EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1 , 
			EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1
			);
			
			
		// This runs last because ReInstanll needs the player, the controller and the colour target
		// found above.
		ReInstanll();
	}
	private void ReInstanll()
	{
		m_bCanAttack = true;
		// Active if the player is within range on either axis: with the default 400 by 400, a
		// player 500 away in x but 10 away in y still counts.
		m_bActive = Mathf.Abs(transform.position.x - m_player.position.x) <= m_v2RebirthDisForPlayer.x || Mathf.Abs(transform.position.y - m_player.position.y) <= m_v2RebirthDisForPlayer.y;
		m_iCurrentHealth = m_iHealth;
			
		m_bHasPlayBeAttackEffect = false;
		m_bIsJumping = false;
		m_bHadPlayRenew = false;
		m_bHadPlayFallDown = false;
		
		m_v3MoveDirection = Vector3.zero;
		transform.position = m_v3AwakePos;
		m_EnemyState = EnemyState.e_EnemyStatSleep;
		
		m_characterCtrl.enabled = true;
		gameObject.GetComponent<BoxCollider>().enabled = true;
		GetComponent<SphereCollider>().enabled = true;
		
		iTween.FadeTo(gameObject , 1.0f , 0.1f);
		iTween.ColorTo(m_gObjToChangColor , Color.black , 0.2f);

		animation.Play("Standby");
	}
	
	private void SetActive(bool _enabled)
	{
		m_bActive = _enabled;
	}

	// Update is called once per frame
	void Update () {
		// Rebirth is neither Sleep nor WakeUp, so the respawn check below is reached only while
		// m_bActive is false.
		if(!m_bActive || m_EnemyState == EnemyState.e_EnemyStatSleep || m_EnemyState == EnemyState.e_EnemyStatWakeUp)
		{
			if(m_bCanRebirth && m_EnemyState == EnemyState.e_EnemyStateRebirth)
			{
				// Respawns only when the player is beyond range on either axis, the opposite of
				// the activation test in ReInstanll.
				if(Mathf.Abs(transform.position.x - m_player.position.x) > m_v2RebirthDisForPlayer.x || Mathf.Abs(transform.position.y - m_player.position.y) > m_v2RebirthDisForPlayer.y)
				{
					ReInstanll();
				}
			}
			
			return;
		}
		
		if(m_characterCtrl.isGrounded && !m_bIsJumping && m_EnemyState == EnemyState.e_EnemyStateJump)
		{
			// Direction flips only on landing, so a hop can end past a limit before turning back.
			// With defaults and an unrotated transform, a hop lasts about 0.2 s on flat ground and
			// covers about 2 units.
			if(transform.position.x <= m_rMoveSpace.xMin)
				m_iDirection = 1;
			else if(transform.position.x >= m_rMoveSpace.xMax)
				m_iDirection = -1;
			
			if(!m_bHadPlayRenew)
			{
				m_bHadPlayRenew = true;
				animation.CrossFade("Renew");
				animation.CrossFadeQueued("Standby" , 0.2f , QueueMode.CompleteOthers);
			}
				
			// Clears leftover velocity on each grounded frame of the wait, so the enemy stands
			// still between hops.
			m_v3MoveDirection = Vector3.zero;
			m_v3MoveDirection = transform.TransformDirection(m_v3MoveDirection);
			m_v3MoveDirection *= m_fMoveSpeed;
			
			// Each landing schedules the next hop after m_fJumpInterval, and Jump adds 0.1 s more
			// before the upward speed is set. With the defaults a new hop starts 0.3 s after
			// landing. The grounded frames of that wait schedule nothing more.
			if(m_EnemyState == EnemyState.e_EnemyStateJump && !IsInvoking("Jump") && !IsInvoking("ApplyJump"))
				Invoke("Jump", m_fJumpInterval);
		}
		
		// Sideways motion stops on any grounded frame; outside Jump, airborne sideways speed is
		// kept.
		if(m_characterCtrl.isGrounded)
		{
			m_v3MoveDirection.x = 0.0f;
		}
		else if(m_EnemyState == EnemyState.e_EnemyStateJump)
		{
			m_v3MoveDirection = new Vector3(m_iDirection , m_v3MoveDirection.y , 0.0f);
			m_v3MoveDirection = transform.TransformDirection(m_v3MoveDirection);
			m_v3MoveDirection.x *= m_fMoveSpeed;
		}
		// Gravity builds up even while grounded, so each Move presses into the floor and keeps
		// isGrounded set.
		m_v3MoveDirection.y -= m_fGravity * Time.deltaTime;
		
		if(m_v3MoveDirection.y <= 0.0f)
		{
			m_bIsJumping = false;
			
			if(!m_bHadPlayFallDown)
			{
				m_bHadPlayFallDown = true;
				if(m_EnemyState == EnemyState.e_EnemyStateJump)
					animation.CrossFade("FallDown");
			}
		}
		
		// Skipped while BeHurt has the controller disabled, which freezes the enemy in place.
		if(m_characterCtrl.enabled)
		{
			m_characterCtrl.Move(m_v3MoveDirection * Time.deltaTime);
			transform.position = new Vector3(transform.position.x , transform.position.y , m_fVector_Z);
		}
	}
	
	public void Stop()
	{
		m_EnemyState = EnemyState.e_EnemyStateStop;
	}
	
	bool PlayerInRect()
	{
		// Checks only x, and both ends count as inside.
		return m_player.position.x <= m_rMoveSpace.xMax && m_player.position.x >= m_rMoveSpace.x;
	}
	
	/* 实现小怪的跳转 */
	public void Jump()
	{
		animation.CrossFade("Jump");
		    
		/* Wait a while to jump */
	    Invoke("ApplyJump" , 0.1f);
	}
	
	/* 实际的跳跃幅度 */
	public void ApplyJump()
	{
		m_EnemyState = EnemyState.e_EnemyStateJump;
		m_bIsJumping = true;
		m_bHadPlayRenew = false;
		m_bHadPlayFallDown = false;
		// With the default 15 up and 150 gravity, vertical speed reaches zero after about 0.1 s.
		m_v3MoveDirection.y = m_fJumpSpeed;
	}
	
	/* 完成小怪的晕眩动作 */
	public void Dizzy()
	{
		m_EnemyState = EnemyState.e_EnemyStateDizzy;
		// For two seconds GetCanBeAttack is false, so BeHurt does nothing.
		Invoke("FinishDizzy" , 2.0f);
	}
	
	/* 完成小怪的晕眩 */
	private void FinishDizzy()
	{
		m_EnemyState = EnemyState.e_EnemyStateJump;
	}
	
	/* 完成小怪的攻击动作 */
	public void Attack()
	{
		if(!m_bCanAttack)
			return;
			
		if(m_EnemyState == EnemyState.e_EnemyStateStop || m_EnemyState == EnemyState.e_EnemyStateJump)
		{
			// Drops every pending Invoke, including a scheduled Jump or ApplyJump, so no hop
			// starts mid-attack.
			CancelInvoke();
			m_bCanAttack = false;
			m_EnemyState = EnemyState.e_EnemyStateAttack;
			
			animation.CrossFade("Attack");
				
			animation.CrossFadeQueued("Standby" , 0.2f , QueueMode.CompleteOthers);
			// Timeline: damage check at 0.45 s, Stop at 2 s, next attack allowed at 3 s. Nothing
			// in Update leaves Stop, so hopping resumes only when a caller sets Jump.
			Invoke("FinishAttack" , 2.0f);
			
			Invoke("SetAttackEnabled" , 3.0f);
			
			Invoke("PlayerBeHurt" , 0.45f);
		}
	}
	
	private void PlayerBeHurt()
	{
		// Hits only if the EnemyAttack child reports the player at that moment;
		// DontRequireReceiver avoids an error when nothing handles DidInjury.
		if(m_enemyAttack.m_bPlayerIsHere )
			m_player.SendMessage("DidInjury" , 1 , SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnTriggerEnter( Collider _other)
	{
		if(_other.tag == "Player")
		{
			WakeUp();
		}
	}
	
	public void WakeUp()
	{
		// Calls outside Sleep are ignored, so repeated trigger entries do nothing.
		if(m_EnemyState == EnemyState.e_EnemyStatSleep)
		{
			// The sphere stays off until ReInstanll, so it cannot wake the enemy again.
			gameObject.GetComponent<SphereCollider>().enabled = false;
			animation.CrossFade("WakeUp");
			
			animation.CrossFadeQueued("Standby" , 0.2f , QueueMode.CompleteOthers);
			iTween.ColorTo(m_gObjToChangColor , m_cNormalColor , 1);
			float _time = 0.6f;
			iTween.MoveTo(gameObject , new Vector3(transform.position.x , transform.position.y + 4.0f , transform.position.z) , _time);
			m_EnemyState = EnemyState.e_EnemyStatWakeUp;
			
			// Hopping starts 1.3 s after waking, which is 0.7 s after the 0.6 s lift ends.
			Invoke("FinishWakeUp" , _time + 0.7f);
		}
	}
	
	private void FinishWakeUp()
	{
		m_EnemyState = EnemyState.e_EnemyStateJump;
	}
	
	private void SetAttackEnabled()
	{
		m_bCanAttack = true;
	}
	
	/* 完成小怪的攻击动作 */
	public void FinishAttack()
	{
		m_EnemyState = EnemyState.e_EnemyStateStop;
	}
	
	/* 完成小怪的攻击动作后，恢复小怪原状 */
	private void ReturnWalk()
	{
		Invoke("ApplyWalk" , 0.5f);
	}
	
	private void ApplyWalk()
	{
		// Does not resume if the enemy was stunned, hit or killed during the 0.5 s wait.
		if(GetCanWalk())
		{
			m_bCanAttack = true;
			CancelInvoke("FinishAttack");
			m_EnemyState = EnemyState.e_EnemyStateJump;
		}
	}
	
	public bool GetCanWalk()
	{
		// True for Sleep, WakeUp, Stop, Jump, Turn and Attack.
		return m_EnemyState != EnemyState.e_EnemyStateDizzy
			&& m_EnemyState != EnemyState.e_EnemyStateBeAttack
			&& m_EnemyState != EnemyState.e_EnemyStateDying
			&& m_EnemyState != EnemyState.e_EnemyStateRebirth;
	}
	
	public bool GetCanBeAttack()
	{
		return m_EnemyState == EnemyState.e_EnemyStateJump
			|| m_EnemyState == EnemyState.e_EnemyStateStop
			|| m_EnemyState == EnemyState.e_EnemyStateTurn;
	}
	
	public void SetEnemyState(EnemyState _state)
	{
		m_EnemyState = _state;
	}
	
	public EnemyState GetEnemyState()
	{
		return m_EnemyState;
	}

	/* 完成小怪的受击动作 */
	public void BeHurt(int _subBlood)
	{
		/* Check NPC can be attacked */
		if(GetCanBeAttack())
		{
			// Cancels every pending Invoke, including FinishAttack and SetAttackEnabled, which is
			// then scheduled again for 3 s.
			CancelInvoke();
			m_bCanAttack = false;
			Invoke("SetAttackEnabled" , 3.0f);
			
			animation.Stop();
			animation.CrossFade("BeAttack");
			m_EnemyState = EnemyState.e_EnemyStateBeAttack;
			
			BoxCollider _boxCollider = GetComponent<BoxCollider>();
			_boxCollider.enabled = false;
			// The new state fails GetCanBeAttack, so further BeHurt calls are ignored until
			// FinishBeAttack.
			m_characterCtrl.enabled = false;
			
			// Example: m_iHealth 3 and hits of 1 leave 2 and then 1, and on the third hit
			// FinishBeAttack calls Death.
			m_iCurrentHealth -= _subBlood;
			if(m_gBeAttackEffect && !m_bHasPlayBeAttackEffect)
			{
				m_bHasPlayBeAttackEffect = true;
				Vector3 _effectPos = transform.FindChild("EffectPos").position;
				// The effect is turned 90 degrees about x and removed after 2 s.
				GameObject _gEffect = Instantiate(m_gBeAttackEffect , _effectPos , new Quaternion(0,0,0,0)) as GameObject;
				_gEffect.transform.Rotate(90,0,0);
				
				Destroy(_gEffect , 2);
			}
			
			iTween.ColorTo(m_gObjToChangColor , m_cNormalColor , 0.2f);
			Invoke("FinishBeAttack" , 0.6f);
		}
	}
	
	private void FinishBeAttackEffect()
	{
		m_bHasPlayBeAttackEffect = false;
	}
	
	private void FinishBeAttack()
	{
		iTween.ColorTo(m_gObjToChangColor , Color.red , 0.2f);
		// On this path Death leaves both colliders disabled, so the body stays frozen until
		// ReInstanll.
		if(m_iCurrentHealth <= 0)
		{
			Death();
		}
		else
		{
			m_bHasPlayBeAttackEffect = false;
			// Update schedules the next hop on the first grounded frame.
			m_EnemyState = EnemyState.e_EnemyStateJump;
			BoxCollider _boxCollider = GetComponent<BoxCollider>();
			_boxCollider.enabled = true;
			m_characterCtrl.enabled = true;
		}
	}
	
	/* 小怪死亡 */
	public void Death()
	{
		m_EnemyState = EnemyState.e_EnemyStateDying;
		
		animation.CrossFade("Death");
		iTween.ColorTo(m_gObjToChangColor , Color.black , 0.2f );
		Invoke("FinishDeath" , 0.5f);		
	}
	
	private void FinishDeath()
	{
		iTween.FadeTo(gameObject , 0.0f , 1.0f);
		if(m_gDeathEffect)
		{
			Vector3 _effectPos = new Vector3(transform.position.x , transform.position.y + 4.0f , transform.position.z);
			GameObject _gEffect = Instantiate(m_gDeathEffect , _effectPos, new Quaternion(0,0,0,0)) as GameObject;
			
			Destroy(_gEffect , 10);
		}
		// With m_bCanRebirth set, this state lets Update respawn the enemy once the player is out
		// of range.
		m_EnemyState = EnemyState.e_EnemyStateRebirth;
	}
}
