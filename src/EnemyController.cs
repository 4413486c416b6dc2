/*
 * Drives one patrolling enemy: Update applies gravity and jump impulses, walks the enemy back and
 * forth between two child limit points and moves it through the CharacterController, while Attack,
 * Turn, Dizzy and SetEnemyState push it through the EnemyState machine. Timed steps such as
 * turning, attack damage and recovery are scheduled with Invoke, and animation and sibling scripts
 * are told of changes through SendMessage calls such as DidWalk or DidAttack. Awake must run
 * before anything else because it caches the sibling components, the limit rectangle and the
 * player transform. After death the enemy is hidden and inactive until the player is far enough
 * away, then ReInstanll puts it back at its Awake position.
 */
using UnityEngine;

[RequireComponent(typeof(EnemyAnimation))]
[RequireComponent(typeof(EnemyControlMove))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(EnemyControlJump))]
[RequireComponent(typeof(EnemyHealth))]
[RequireComponent(typeof(CharacterController))]
public class EnemyController : MonoBehaviour {

	/// <summary>
	/// Update only applies movement, platform carry and the controller move while the state is
	/// Move; every other state leaves the enemy standing in place until an Invoke or another script
	/// restores Move.
	/// </summary>
	public enum EnemyState
	{
		e_EnemyStateStop,
		e_EnemyStateMove,
		e_EnemyStateTurn,
		e_EnemyStateAttack,
		e_EnemyStateBeAttack,
		e_EnemyStateDizzy,
		e_EnemyStateDying,
		e_EnemyStateRebirth
	}

	// Does this script currently respond to Input?
	public bool	m_bCanControl = true;
	public bool m_bCanTurn = true;
	public bool m_bCanRebirth;
	/// <summary>
	/// Per-axis player distance used both to decide whether the enemy is active after a reset and
	/// how far the player must be before a dead enemy respawns.
	/// </summary>
	public Vector2 m_v2RebirthDisForPlayer = new Vector2 (400, 400);
	public float m_fInAirRate = 3;
	public int	m_iDirection = 1;
	public float	m_fTrunWaitTime = 0.6f;
	public float	m_fRunSpeed = 18;
	public float	m_fWalkSpeed = 10;
	public bool	m_bEnabledWarringRang = true;
	
	/// <summary>
	/// FixedUpdate forces the enemy's z position to this value on every physics step.
	/// </summary>
	public float m_fVector_Z;
	
	/// <summary>
	/// Used as the Slerp rate in Update, so each frame covers deltaTime * 3 of the remaining
	/// rotation toward the move direction.
	/// </summary>
	private int m_iTurnTime = 3;
	private bool m_bCanAttack = true;
	private Vector3 m_v3AwakePos = Vector3.zero;

	private EnemyState m_EnemyState = EnemyState.e_EnemyStateMove;
	
	private CharacterController m_Controller;
	private Rect m_rMoveSpace;
	
	private EnemyAI m_EnemyAI;
	private Transform m_player;
	
	private EnemyControlMove m_Movement;
	private EnemyControlJump m_Jump;
	private EnemyHealth m_EnemyHealth;
	
	private bool m_bActive;
	private EnemyAttack m_enemyAttack;
	
	void Awake () {
		
		gameObject.tag = "Enemy";

		m_v3AwakePos = transform.position;

		m_Movement = GetComponent<EnemyControlMove> ();
		m_Jump = GetComponent<EnemyControlJump> ();

		m_Movement.m_vec3Direction = Vector3.zero;

		m_Controller = GetComponent<CharacterController> ();
		Transform mtp1 = transform.Find ("MoveLimitPoint01");
		Transform mtp2 = transform.Find ("MoveLimitPoint02");
		// Only the x extent is used. For example, limit points at x = 10 and x = -20 give xMin
		// -20, width 30 and xMax 10; height is zero.
		m_rMoveSpace = new Rect (Mathf.Min (mtp1.position.x,mtp2.position.x),
		                         transform.position.y,
		                         Mathf.Abs(mtp2.position.x-mtp1.position.x),
		                         0);
		m_EnemyAI = GetComponentInChildren<EnemyAI>();

		m_EnemyHealth = GetComponent<EnemyHealth>();

		m_enemyAttack = transform.FindChild ("EnemyAttack").GetComponent<EnemyAttack>();

		// The player must be found before ReInstanll runs, because ReInstanll reads the player
		// position to set m_bActive.
		m_player = GameObject.FindWithTag("Player").transform;

		m_EnemyHealth.SetRebirthEnabled(m_bCanRebirth);

		ReInstanll ();
	}

	/// <summary>
	/// Resets the enemy to its spawn state. It runs from Awake and again from the respawn in
	/// Update, and it re-enables the colliders and renderers that BeHurt and the Rebirth state
	/// switched off.
	/// </summary>
	void ReInstanll()
	{
		enabled = true;

		m_bCanAttack = true;
		 
		// Active when the player is within range on either axis; an inactive enemy skips all
		// movement in Update.
		m_bActive = Mathf.Abs (transform.position.x - m_player.position.x) <= m_v2RebirthDisForPlayer.x 
						|| Mathf.Abs (transform.position.y-m_player.position.y)<=m_v2RebirthDisForPlayer.y;
		
		m_Movement.m_fVertivalSpeed = 0;
		m_Movement.m_fHorizontalSpeed = 0;
		
		transform.position = m_v3AwakePos;
		
		m_EnemyState = EnemyState.e_EnemyStateMove;
		
		// Health and the death flags are restored by EnemyHealth.ReInstanll, which the respawn in
		// Update reaches by sending ReInstanll to every script on this object.
		SendMessage ("DidWalk",SendMessageOptions.DontRequireReceiver);

		m_Controller.enabled = true;
		BoxCollider box = GetComponent<BoxCollider>();
		box.enabled = true;
		
		Renderer[] meshs = GetComponentsInChildren<Renderer>();
		
		foreach(Renderer m in meshs)
		{
			m.enabled = true;
		}

		m_enemyAttack.SetAttackMask (EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None,
		                             EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1,
		                                EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);

	}

	void SetActive(bool _enabled)
	{
		m_bActive = _enabled;
	}

	/// <summary>
	/// While inactive, the only work done is the respawn check, so gravity and movement are frozen
	/// until ReInstanll or SetActive(true).
	/// </summary>
	void Update () {

		if(!m_bActive)
		{
			if(m_bCanRebirth && m_EnemyState == EnemyState.e_EnemyStateRebirth )
			{
				if((Mathf.Abs (transform.position.x - m_player.position.x) > m_v2RebirthDisForPlayer.x)
				   	|| Mathf.Abs (transform.position.y - m_player.position.y) > m_v2RebirthDisForPlayer.y )
				{
					SendMessage ("ReInstanll");
				}
			}
			return;
		}

		ApplyGravity ();
		ApplyJumping ();

		if(m_EnemyState == EnemyState.e_EnemyStateMove)
		{
			Move (false);
			
			// Follow platform velocity

			if( m_ActivePlatform != null )
			{
				// The contact point stored in local platform space last frame is mapped back to
				// world space, and the difference is how far the platform moved.
				var newGlobalPlatformPoint = m_ActivePlatform.TransformPoint( m_ActiveLocalPlatformPoint );
				var moveDistance = (newGlobalPlatformPoint - m_ActiveGlobalPlatformPoint);
				// The enemy is carried by the platform's displacement, whichever way it faces.
				transform.position = transform.position + moveDistance;
				m_LastPlatformVelocity = (newGlobalPlatformPoint - m_ActiveGlobalPlatformPoint) / Time.deltaTime;
			}
			else
			{
				m_LastPlatformVelocity = Vector3.zero;					
			}
			
			// Cleared before the controller move so that OnControllerColliderHit, which fires
			// during Move, sets it again only if the enemy is still standing on a platform this
			// frame.
			m_ActivePlatform = null;	
			
			Vector3 lastPosition = transform.position;
			
			// Calculate actual motion
			Vector3 currentMovementOffset = (m_Movement.m_vec3Direction * m_Movement.m_fHorizontalSpeed ) + new Vector3( 0, m_Movement.m_fVertivalSpeed, 0 ) + m_Movement.m_vec3InAirVelocity;
			currentMovementOffset *= Time.deltaTime;

			// Move our character!
			m_Movement.m_collisionFlags = m_Controller.Move (currentMovementOffset);

			// Calculate the velocity based on the current and previous position.  
			// This means our velocity will only be the amount the character actually moved as a result of collisions.
			m_Movement.m_vec3Velocity = (transform.position - lastPosition) / Time.deltaTime;
		}


		// The contact point is stored after the move in both world and platform space, for the
		// carry step of the next frame.
		if( m_ActivePlatform != null )
		{				
			m_ActiveGlobalPlatformPoint = transform.position;
			m_ActiveLocalPlatformPoint = m_ActivePlatform.InverseTransformPoint( transform.position );	
		}	
		
		// Only a meaningful direction is used, since LookRotation of a near-zero vector has no
		// defined facing.
		if( m_bCanTurn  && m_Movement.m_vec3Direction.sqrMagnitude > 0.01f )
		{
			Vector3 _dir = m_Movement.m_vec3Direction;
			// 转身
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(_dir),Time.deltaTime * m_iTurnTime );
		}

		if (m_Controller.isGrounded) 
		{
			m_Movement.m_vec3InAirVelocity = Vector3.zero;
			
			if(m_Jump.m_bJumping)
			{
				m_Jump.m_bJumping = false;
				SendMessage("DidLand",SendMessageOptions.DontRequireReceiver);
				Vector3 jumpMoveVelocity = m_Movement.m_vec3Direction * m_Movement.m_fHorizontalSpeed + m_Movement.m_vec3InAirVelocity;
				// In-air velocity was cleared just above, so this is the direction scaled by
				// horizontal speed. A zero result leaves the old direction, so a stopped enemy
				// keeps its facing.
				if (jumpMoveVelocity.sqrMagnitude > 0)
				{
					m_Movement.m_vec3Direction = jumpMoveVelocity.normalized;
				}
			}
		}
	}

	/// <summary>
	/// Each call sets the state to Move, so a Turn started here switches the state to Turn and
	/// Update stops calling Move until TurnLeft or TurnRight restores Move; this keeps a turn from
	/// being scheduled every frame.
	/// </summary>
	public void Move (bool _fastMove )
	{
		m_EnemyState = EnemyState.e_EnemyStateMove;
		// 玩家靠近该敌
		if( m_bEnabledWarringRang && m_EnemyAI.GetIsWarringRang() )
		{
			// With the warning range on, the enemy turns to face a player who is behind it and
			// inside the patrol x range.
			if( m_iDirection == 1 
			   && m_player.position.x < transform.position.x 
			   && PlayerInRect())
			{
				Turn ();
			}
			
			if( m_iDirection == -1 
			   && m_player.position.x > transform.position.x 
			   && PlayerInRect())
			{
				Turn ();
			}
		}
		
		// 运动限制
		if( transform.position.x >= m_rMoveSpace.xMax && m_iDirection == 1 )
        {
            Turn();
        }
		else if (transform.position.x <= m_rMoveSpace.xMin && m_iDirection == -1)
		{
			Turn();
		}
		
		// Direction as a signed factor; losing control sets it to zero, which stops the walk and
		// drives the target speed to zero.
		float multi = m_iDirection;
		if( !m_bCanControl )
			multi = 0;
		
		// 判断敌人是否在运动
		m_Movement.m_bIsMoving = Mathf.Abs(multi) > 0.1f;
		
		// Check in which direction we want to move
		if( m_Movement.m_bIsMoving )
		{
			m_Movement.m_vec3Direction.x = multi;		
		}

		// Smooth the speed based on the current target direction
		
		if( m_Controller.isGrounded  )
		{
			float smoothness = m_Movement.m_fSpeedSmoothing * Time.deltaTime;

			// Horizontal speed is kept as a magnitude and the sign lives in the direction x. For
			// example, facing -1 at walk speed 10 gives -1 * (10 * -1) = 10, and the offset in
			// Update is direction -1 * 10 = -10 units per second.
			float setpointTmp = Mathf.Min (multi, 1.0f);

			if( _fastMove || m_EnemyAI.GetIsWarringRang())
			{
				if(m_bCanControl)
				{
					setpointTmp *= m_fRunSpeed * m_iDirection;
				}
				else
				{
					setpointTmp *= m_fWalkSpeed * m_iDirection;
				}
			}
			else
			{
				setpointTmp *= m_fWalkSpeed * m_iDirection;
			}
			
			// Smooth the speed based on the current target direction

			m_Movement.m_fHorizontalSpeed = Mathf.Lerp (m_Movement.m_fHorizontalSpeed, setpointTmp, smoothness);
			// Hang time counts seconds spent off the ground and restarts at each grounded frame.
			m_Movement.m_fHangTime = 0;
			
		}
		else
		{
			m_Movement.m_fHangTime += Time.deltaTime;
			if (m_Movement.m_bIsMoving)
			{
				// In the air the walk speed is not smoothed; instead a sideways push in the facing
				// direction builds up in the in-air velocity, which is cleared again on landing.
				m_Movement.m_vec3InAirVelocity += new Vector3(Mathf.Sign(multi) * m_fInAirRate, 0, 0) * Time.deltaTime * m_Movement.m_fInAirControlAcceleration;
			}
		}
	}

	public void Stop()
	{
		m_EnemyState = EnemyState.e_EnemyStateStop;
	}

	/// <summary>
	/// The state switches to Turn, which halts movement, and the direction flips only when TurnLeft
	/// or TurnRight fires after m_fTrunWaitTime (0.6 s by default).
	/// </summary>
	void Turn()
	{
		m_EnemyState = EnemyState.e_EnemyStateTurn;

		SendMessage("DidStandby",SendMessageOptions.DontRequireReceiver);
		if(m_iDirection == 1)
			Invoke("TurnLeft",m_fTrunWaitTime);
		else
			Invoke("TurnRight",m_fTrunWaitTime);
	}

	// 左转
	public void TurnLeft()
	{
		m_EnemyState = EnemyState.e_EnemyStateMove;

		m_iDirection = -1;
		
		SendMessage("DidWalk",SendMessageOptions.DontRequireReceiver);
	}

	// 右转
	public void TurnRight()
	{
		m_EnemyState = EnemyState.e_EnemyStateMove;

		m_iDirection = 1;

		SendMessage("DidWalk",SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Runs on the physics step, so any drift off the enemy's plane from collisions is undone.
	/// </summary>
	void FixedUpdate()
	{
		transform.position = new Vector3(transform.position.x,transform.position.y,m_fVector_Z);
	}

	/// <summary>
	/// A jump starts only if Jump was called within m_fTimeOut seconds and the enemy is grounded.
	/// The impulse inherits the platform velocity so the enemy keeps moving with a moving platform.
	/// </summary>
	void ApplyJumping ()
	{
		// Prevent jumping too fast after each other
		if (m_Jump.m_fLastTime + m_Jump.m_fRepeatTime > Time.time)
			return;

		if ( m_Controller.isGrounded && m_Jump.enabled && Time.time < m_Jump.m_fLastButtonTime + m_Jump.m_fTimeOut ) 
		{
			m_Movement.m_fVertivalSpeed = CalculateJumpVerticalSpeed (m_Jump.m_fHeight);
			m_Movement.m_vec3InAirVelocity = m_LastPlatformVelocity;

			SendMessage("DidJump", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Only x is compared and both limits are inclusive, so the player's height does not matter.
	/// </summary>
	bool PlayerInRect()
	{
		return m_player.position.x <= m_rMoveSpace.xMax && m_player.position.x >= m_rMoveSpace.x;
	}
	
	/// <summary>
	/// Only records the request time; ApplyJumping performs the jump on a later Update.
	/// </summary>
	public void Jump ()
	{
		if(m_bCanControl)
			m_Jump.m_fLastButtonTime = Time.time;
	}
	
	/// <summary>
	/// Raises DidJumpreachApex once per jump, the first time vertical speed turns negative.
	/// </summary>
	void ApplyGravity ()
	{
		if( m_Jump.m_bJumping && !m_Jump.m_bReachedApex && m_Movement.m_fVertivalSpeed < 0 )
		{
			m_Jump.m_bReachedApex = true;
			SendMessage("DidJumpreachApex",SendMessageOptions.DontRequireReceiver);
		}

		// When jumping up we don't apply gravity for some time when the user is holding the jump button.
		// This gives more control over jump height by pressing the button longer.
		bool extraPowerJump = m_Jump.m_bJumping && m_Movement.m_fVertivalSpeed > 0 && transform.position.y < m_Jump.m_fLastStartHeight + m_Jump.m_fExtraHeight && !IsTouchingCeiling();
		
		if ( extraPowerJump )
			return;
		
		if (m_Controller.isGrounded)
		{
			// On the ground the speed is reset to one frame of gravity instead of accumulating, so
			// the controller keeps pressing down and isGrounded stays set.
			m_Movement.m_fVertivalSpeed = -m_Movement.m_fGravity * Time.deltaTime;
		}
		else
		{
			m_Movement.m_fVertivalSpeed -= m_Movement.m_fGravity * Time.deltaTime;
		}
		
		// Clamps the fall so downward speed never exceeds m_fMaxFallSpeed.
		m_Movement.m_fVertivalSpeed = Mathf.Max (m_Movement.m_fVertivalSpeed, -m_Movement.m_fMaxFallSpeed);
	}

	
	/// <summary>
	/// From v² = 2gh. For example, a height of 2 and gravity of 20 give sqrt(80) ≈ 8.94 upward
	/// speed.
	/// </summary>
	float CalculateJumpVerticalSpeed (float targetJumpHeight)
	{
		// From the jump height and gravity we deduce the upwards speed 
		// for the character to reach at the apex.
		return Mathf.Sqrt (2 * targetJumpHeight *  m_Movement.m_fGravity);
	}

	/// <summary>
	/// Reached through the DidJump message sent by ApplyJumping. Setting the button time to -10
	/// discards the request so it cannot start a second jump.
	/// </summary>
	void DidJump ()
	{
		m_Jump.m_bJumping = true;
		m_Jump.m_bReachedApex = false;
		m_Jump.m_fLastTime = Time.time;
		m_Jump.m_fLastStartHeight = transform.position.y;
		m_Jump.m_fLastButtonTime = -10;
	}

	void UpdateEffects ()
	{
		bool showEmitters = areEmittersOn;
		areEmittersOn = m_Jump.m_bJumping && m_Movement.m_fVertivalSpeed > 0;
		if (showEmitters != areEmittersOn)
		{
			foreach (ParticleEmitter emitter in GetComponentsInChildren<ParticleEmitter>())
				emitter.emit = areEmittersOn;
		}
	}
	
	/// <summary>
	/// Only a hit while moving steeply downward onto a surface facing nearly straight up counts as
	/// standing on a platform; upward moves and walls are ignored.
	/// </summary>
	void OnControllerColliderHit (ControllerColliderHit hit)
	{
		if (hit.moveDirection.y > 0.01)
			return;
		
		if( hit.moveDirection.y < -0.9 )
		{
			if(hit.normal.y > 0.9)
			{				
				m_ActivePlatform = hit.collider.transform;
			}
		}
	}
	#region  控件特有

	/// <summary>
	/// FinishDizzy returns the enemy to Move after 2 seconds; SetEnemyState(Rebirth) and BeHurt
	/// cancel it.
	/// </summary>
	public void Dizzy()
	{
		m_EnemyState = EnemyState.e_EnemyStateDizzy;
		SendMessage("DidDizzy",SendMessageOptions.DontRequireReceiver);
		Invoke ("FinishDizzy",2.0f);
	}

	void FinishDizzy()
	{
		Debug.Log (" finish dizzy");
		m_EnemyState = EnemyState.e_EnemyStateMove;
		SendMessage ("DidWalk", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Attacks only from Stop or Move, with the player inside the patrol x range and on the facing
	/// side. The 0.45 s hurt check, the 1.3 s return to Stop and the 3.05 s re-arm are measured
	/// from the same call.
	/// </summary>
	public void Attack()
	{
		if( m_bCanAttack == false)
			return;

		if( m_EnemyState == EnemyState.e_EnemyStateStop
			|| m_EnemyState == EnemyState.e_EnemyStateMove )
		{
			if(PlayerInRect())
			{		 
				if( m_player.transform.position.x < transform.position.x && m_iDirection == -1
				   || m_player.transform.position.x > transform.position.x && m_iDirection == 1)
				{
					m_bCanAttack = false;

					m_EnemyState = EnemyState.e_EnemyStateAttack;
					
					SendMessage("DidAttack",SendMessageOptions.DontRequireReceiver);
				
					Invoke("FinishAttack", 1.3f);
					Invoke("SetAttackEnabled", 3.05f);
					Invoke("PlayerBeHurt", 0.45f);
				}
				else
				{
					Turn ();
					// Retries after the turn delay plus 0.2 s, when the direction has flipped and
					// the state is back to Move, so the retry passes the state check.
					Invoke("Attack",m_fTrunWaitTime+0.2f);
				}
			}
		}
	}

	/// <summary>
	/// The player is hurt only if still inside the attack zone when the hit lands, 0.45 s after the
	/// attack began.
	/// </summary>
	void PlayerBeHurt()
	{
		if( m_enemyAttack.m_bPlayerIsHere )	// check again 
		{
			 // player is hurt
				m_player.SendMessage("DidInjury",1,SendMessageOptions.DontRequireReceiver);
		}
	}

	void SetAttackEnabled()
	{
		m_bCanAttack = true;
	}

	public void FinishAttack()
	{
		m_EnemyState = EnemyState.e_EnemyStateStop;
		SendMessage("DidStandby",SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Cancels only the pending FinishAttack so it cannot set Stop afterwards; the pending
	/// SetAttackEnabled and PlayerBeHurt still run.
	/// </summary>
	void ReturnWalk()
	{
		if(GetCanWalk())
		{
			m_bCanAttack = true;
			CancelInvoke("FinishAttack");
			m_EnemyState = EnemyState.e_EnemyStateMove;
			SendMessage("DidWalk",SendMessageOptions.DontRequireReceiver);
		}

	}
	#endregion

	#region 状态获取
	public bool GetCanWalk()
	{
		return m_EnemyState != EnemyState.e_EnemyStateDizzy && m_EnemyState != EnemyState.e_EnemyStateBeAttack
			&& m_EnemyState != EnemyState.e_EnemyStateDying && m_EnemyState != EnemyState.e_EnemyStateRebirth;
	}

	/// <summary>
	/// Attack, BeAttack, Dizzy, Dying and Rebirth all refuse hits, so BeHurt is ignored during
	/// them.
	/// </summary>
	public bool GetCanBeAttack()
	{
		return m_EnemyState == EnemyState.e_EnemyStateMove 
				|| m_EnemyState == EnemyState.e_EnemyStateStop 
				|| m_EnemyState == EnemyState.e_EnemyStateTurn;
	}

	public void SetEnemyState(EnemyState _state )
	{
		// Rebirth hides the enemy and halts Update; Update then waits for the player to go out of
		// range before resetting. A pending attack, turn or dizzy end is dropped so it cannot
		// overwrite the state.
		if(_state == EnemyState.e_EnemyStateRebirth)
		{
			CancelInvoke();
			SetActive (false);
			Renderer[] meshs = GetComponentsInChildren<Renderer>();
			foreach(Renderer m in meshs)
			{
				m.enabled = false;
			}
		}

		m_EnemyState = _state;
	}

	public EnemyState GetEnemyState()
	{
		return m_EnemyState;
	}
	
	public float GetSpeed () {
		return m_Movement.m_fHorizontalSpeed;
	}
	
	public Vector3 GetVelocity () {
		return m_Movement.m_vec3Velocity;
	}
	
	public bool IsJumping () {
		return m_Jump.m_bJumping;
	}
	
	public bool IsTouchingCeiling () {
		return (m_Movement.m_collisionFlags & CollisionFlags.CollidedAbove) != 0;
	}
	
	public Vector3 GetDirection () {
		return m_Movement.m_vec3Direction;
	}

	public float GetHangTime () {
		return m_Movement.m_fHangTime;
	}
	
	public void Reset () {
	}
	#endregion

	
	public void SetControllable (bool controllable)
	{
		m_bCanControl = controllable;
	}
	
	#region Platform support

	// Current platform being surfed
	private Transform m_ActivePlatform;
	// Position of the contact on the platform from the previous frame
	private Vector3 m_ActiveLocalPlatformPoint;
	private Vector3 m_ActiveGlobalPlatformPoint;

	private Vector3 m_LastPlatformVelocity;		
	
	#endregion
	private bool areEmittersOn = false;

}
