using UnityEngine;

/// <summary>
/// The on-foot hero's state, read by playerAnimation, HeroCamera, HeroGrovelCollider and BeCatched.
/// grounded, isJumping, isFalling, playerFacing, playerVelovity and moveDir follow the CharacterController
/// each frame; DidInjury takes damage as HeroController_Boss1 does.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class playerController : MonoBehaviour {
	public bool isBrakeRotate, isBraking, catchRope, isCatching, dead, isDizzy, isFalling, isFlaping, isGrabed, isGrovel;
	public bool isHurting, isJumping, isFlowerJump, isEnemyJump, isTurnstabJump, isPating, isRolling, isRollEnding, isRollJump, isSlip, isThrowing;
	public bool grounded;
	public Vector3 playerVelovity = Vector3.zero;
	public Vector3 moveDir = Vector3.zero;
	public Vector3 playerFacing = Vector3.right;
	
	public static float s_InjuryProtextTime = 4.0f;
	private float m_fInjuryProtectTimeCounter = 0;
	private CharacterController m_controller;
	
	void Awake()
	{
		m_controller = GetComponent<CharacterController>();
	}
	
	void Update()
	{
		grounded = m_controller.isGrounded;
		playerVelovity = m_controller.velocity;
		moveDir = new Vector3(playerVelovity.x, 0, 0).normalized;
		isJumping = !grounded && playerVelovity.y > 0;
		isFalling = !grounded && playerVelovity.y < 0;
		if (playerVelovity.x != 0)
		{
			playerFacing = new Vector3(Mathf.Sign(playerVelovity.x), 0, 0);
		}
		
		// The protection window counts down to exactly 0, which is what DidInjury checks.
		m_fInjuryProtectTimeCounter = Mathf.Max(0, m_fInjuryProtectTimeCounter - Time.deltaTime);
		if (m_fInjuryProtectTimeCounter == 0)
		{
			isHurting = false;
		}
	}
	
	public void DidInjury(int _iBlood)
	{
		// Negative damage values are ignored, and so is any damage during the protection window.
		if (_iBlood < 0 || m_fInjuryProtectTimeCounter != 0)
		{
			return;
		}
		GameCollection.BloodSub(_iBlood);
		if (0 >= GameCollection.GetLifeCount())
		{
			dead = true;
		}
		else
		{
			m_fInjuryProtectTimeCounter = s_InjuryProtextTime;
			isHurting = true;
		}
	}
}
