/*
 * Drives a mole enemy on a CharacterController in the X–Y plane. Each Update reads keys into a pad
 * direction and jump and attack flags. Unless an AI sequence has taken over, it then runs move,
 * jump, gravity, platform carry and the final Move, in that order. The jump-down action steers
 * toward a target each frame; within 13 units it hides the body by zero scale and starts a
 * coroutine that flashes lights on three picked targets, then pins the body above the last pick
 * while clips play. Platform state is recorded on hits and after each Move, so the next frame can
 * carry the body along.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Start fetches this controller and every movement step calls into it; the attribute makes Unity
/// add one if it is missing.
/// </summary>
[RequireComponent (typeof (CharacterController))]
public class Enemy_Mole : MonoBehaviour
{
	public enum eMotion
	{
		e_Motion_Stand,
		e_Motion_Move,
	}
	
	public enum eJump
	{
		e_Jump_Up,
		e_Jump_Down,
		e_Jump_Ground,
	}
	
	private float m_fWalkSpeed = 25.0f;
	private float m_fWalkSmooth = 5.0f;
	private float m_fRotationSmooth = 5.0f;
	/// <summary>
	/// ApplyJump turns this height into a launch speed, and ApplyGravity compares the Y position
	/// against the takeoff height plus this value.
	/// </summary>
	private float m_fJumpHeight = 15.0f;
	/// <summary>
	/// Acceleration in units per second squared, taken off the vertical speed each frame scaled by
	/// deltaTime.
	/// </summary>
	private float m_fGravity = 200f;
	private float m_fMaxFallSpeed = 100.0f;
	/// <summary>
	/// Read by fixed index: 0 and 5 are AI targets, and 1 to 5 are scanned by RandomCarToUp, so the
	/// array needs at least six entries.
	/// </summary>
	public Transform[] m_tfTargets = null;
	
	/// <summary>
	/// The platform the body stands on, with the body's last recorded point in both platform-local
	/// and world space; ApplyPlatform moves the body by how far that local point has shifted in the
	/// world since.
	/// </summary>
	private Transform m_tfPlatform = null;
	private Vector3 m_vec3PlatformLocal = Vector3.zero;
	private Vector3 m_vec3PlatformGlobal = Vector3.zero;
	private Vector3 m_vec3PlatformVelocity = Vector3.zero;
	
	private Vector3 m_vec3Direction = Vector3.zero;
	private Vector3 m_vec3Velocity = Vector3.zero;
	private Vector3 m_vec3LastPosition = Vector3.zero;
	private bool m_bReachApex = false;
	
	private float m_fLastJumpHeight = 0.0f;
	
	private float m_fHorizonalSpeed = 0.0f;
	private float m_fVerticalSpeed = 0.0f;
	
	private CharacterController m_controller = null;
	
	private Vector2 m_vec2PadDirect = Vector2.zero;
	private bool m_bJump = false;
	private bool m_bCloseAttack = false;
	
	/// <summary>
	/// While true, Update skips all physics and instead pins the position to m_tfAIControl plus
	/// m_vec3ExternOffset.
	/// </summary>
	private bool m_bAIControl = false;
	private Transform m_tfAIControl = null;
	private Transform m_tfAITarget = null;
	private Vector3 m_vec3ExternOffset = Vector3.zero;
	
	private bool m_bAIActionJumpDown = false;
	
	/// <summary>
	/// Static, so one value is shared by every instance.
	/// </summary>
	public static float s_fFixZorder = 0;
	public static void SetZOrder (float _fZOrder)
	{
		s_fFixZorder = _fZOrder;
	}

	void Start()
	{
		m_controller = GetComponent<CharacterController> ();
		SetAllAnimaParams ();
	}
	
	void Update()
	{
		// Input is read first because it resets the flags and direction each frame; the AI
		// jump-down step that follows can then override them.
		ApplyKeyBoard ();
		if (m_bAIActionJumpDown == true && m_tfAITarget != null)
		{
			AIActionJumpDown (m_tfAITarget);
		}
		
		if (m_bAIControl == false)
		{
			// Speeds are set before ApplyGo uses them, and ApplyPlatform shifts the position
			// before Move, so platform carry and own motion add up.
			ApplyMove ();
			
			ApplyJump ();
			ApplyGravity ();
			
			ApplyPlatform ();
			
			ApplyGo ();
		}
		else
		{
			if (m_tfAIControl != false)
			{
				transform.position = m_tfAIControl.position + m_vec3ExternOffset;
			}
		}
	}
	
	void SetAllAnimaParams()
	{
		// Loop keeps the standby and come-out clips cycling until another clip is played; every
		// other clip plays once and stops.
		animation["act_mole_standby"].wrapMode = WrapMode.Loop;
		animation["act_mole_closeattack"].wrapMode = WrapMode.Once;
		animation["act_mole_throw_spade"].wrapMode = WrapMode.Once;
		animation["act_mole_throw_manyweapons"].wrapMode = WrapMode.Once;
		animation["act_mole_throw_bigboom"].wrapMode = WrapMode.Once;
		animation["act_mole_comeout"].wrapMode = WrapMode.Loop;
		animation["act_mole_comeback"].wrapMode = WrapMode.Once;
		animation["act_mole_jump"].wrapMode = WrapMode.Once;
		animation["act_mole_jumpdown_01"].wrapMode = WrapMode.Once;
		animation["act_mole_jumpdown_02"].wrapMode = WrapMode.Once;
		animation["act_mole_jumpup_01"].wrapMode = WrapMode.Once;
		animation["act_mole_jumpup_02"].wrapMode = WrapMode.Once;
		animation["act_mole_injury"].wrapMode = WrapMode.Once;
		animation["act_mole_injury_comeback"].wrapMode = WrapMode.Once;
		animation["act_mole_die"].wrapMode = WrapMode.Once;
		animation["act_mole_comeup"].wrapMode = WrapMode.Once;
	}
	
	void ApplyKeyBoard()
	{
		// Cleared every frame, so the direction holds only while a key is held, and the jump and
		// attack flags last only the frame the key went down.
		m_vec2PadDirect = Vector2.zero;
		m_bJump = false;
		m_bCloseAttack = false;
		// Z wins over C when both are held; Z gives +X and C gives -X.
		if (Input.GetKey (KeyCode.Z))
		{
			m_vec2PadDirect = new Vector2 (1.0f, 0.0f);
		}
		else if (Input.GetKey (KeyCode.C))
		{
			m_vec2PadDirect = new Vector2 (-1.0f, 0.0f);
		}

		if (Input.GetKeyDown (KeyCode.M)) // jump
		{
			m_bJump = true;
		}
		if (Input.GetKeyDown (KeyCode.N)) // close attack
		{
			m_bCloseAttack = true;
		}
	}
	
	void ApplyMove()
	{
		// With no key pressed the last direction is kept, so the body keeps facing its way while
		// its speed drops to zero.
		if (m_vec2PadDirect.x != 0)
		{
			m_vec3Direction = new Vector3 (m_vec2PadDirect.x, 0.0f, 0.0f);
		}
		
		// A magnitude only; ApplyGo takes the sign from m_vec3Direction. E.g. pad x -1 gives 25
		// here and a velocity x of -25.
		m_fHorizonalSpeed = Mathf.Abs (m_vec2PadDirect.x * m_fWalkSpeed);
	}
	
	void ApplyJump()
	{
		if (m_controller.isGrounded == true && m_bJump == true)
		{
			// Takeoff Y is stored for ApplyGravity. With height 15 and gravity 200 the launch
			// speed is sqrt(2*15*200) = sqrt(6000) ≈ 77.5 units per second.
			m_fLastJumpHeight = transform.position.y;
			// calc the speed.
			// v0^2 = 2*a*s;
			// v0 = sqrt (2*a*s)
			m_fVerticalSpeed = Mathf.Sqrt (2.0f * m_fJumpHeight * m_fGravity);
			m_bJump = false;
		}
	}
	
	void ApplyGravity()
	{
		// Above takeoff plus jump height gravity is taken here as well as in the airborne step
		// below, so it acts twice per frame there.
		if (transform.position.y > m_fLastJumpHeight + m_fJumpHeight)
		{
			m_fVerticalSpeed -= m_fGravity*Time.deltaTime;
		}
		
		// Latches true once the vertical speed turns negative.
		if (m_fVerticalSpeed < 0.0f)
		{
			m_bReachApex = true;
		}
		
		if (m_controller.isGrounded == false)
		{
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
		}
		
		// E.g. a speed of -130 becomes -100.
		m_fVerticalSpeed = Mathf.Max (m_fVerticalSpeed, -m_fMaxFallSpeed); // the min speed is -max fall speed.
	}
	
	void ApplyPlatform()
	{
		if (null != m_tfPlatform)
		{
			// Where the stored local point lies after the platform moved; minus the stored world
			// point this gives the platform's displacement since the last record.
			Vector3 vec3PlatformMoveEnd = m_tfPlatform.TransformPoint (m_vec3PlatformLocal);
			Vector3 vec3Delta = vec3PlatformMoveEnd - m_vec3PlatformGlobal;
			transform.position += vec3Delta; // move with the platform.
			m_vec3PlatformVelocity = vec3Delta / Time.deltaTime;
		}
		else
		{
			m_vec3PlatformVelocity = Vector3.zero;
		}
	}
	
	void ApplyGo()
	{
		// caculate the position and physhic.
		m_vec3Velocity = new Vector3 (m_vec3Direction.x * m_fHorizonalSpeed, m_fVerticalSpeed, 0.0f) * Time.deltaTime;
		// Speeds times deltaTime give this frame's intended displacement; Z is always zero,
		// keeping motion in the X–Y plane.
		m_vec3LastPosition = transform.position;
		// move.
		m_controller.Move (m_vec3Velocity);
		// Replaced by the displacement actually achieved, which collisions can make shorter than
		// requested.
		m_vec3Velocity = transform.position - m_vec3LastPosition;
		// control the dir.
		ApplyRotation ();
		
		// Recorded after Move, so the next ApplyPlatform measures only the platform's own motion.
		if (null != m_tfPlatform)
		{
			m_vec3PlatformGlobal = transform.position;
			m_vec3PlatformLocal = m_tfPlatform.InverseTransformPoint (transform.position);
		}
	}
	
	void ApplyRotation()
	{
		// Skips rotation while the direction is still zero from the start.
		if (m_vec3Direction.sqrMagnitude > 0.01f)
		{
			// X is negated, so moving toward +X turns the model to face -X; the Slerp factor
			// deltaTime*5 eases toward it each frame.
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (new Vector3 (-m_vec3Direction.x, m_vec3Direction.y, m_vec3Direction.z)), Time.deltaTime * m_fRotationSmooth);
		}
	}
	
	void OnControllerColliderHit( ControllerColliderHit _hit )
	{
		// Only surfaces whose normal Y exceeds 0.9, nearly flat floors, become the platform.
		if (_hit.normal.y > 0.9f)
		{
			m_tfPlatform = _hit.transform;
			m_vec3PlatformGlobal = _hit.transform.position;
			m_vec3PlatformLocal = m_tfPlatform.InverseTransformPoint (transform.position);
		}
	}
	
	public void AIActionJumpDown( Transform _tfTarget )
	{
		// Beyond a 1-unit dead zone the pad points toward the target; inside it, the direction
		// from ApplyKeyBoard is left as it is.
		float fDirect = _tfTarget.position.x - transform.position.x;
		// Requested every frame of the action, but ApplyJump launches only while grounded.
		m_bJump = true;
		if (fDirect > 1.0f)
		{
			m_vec2PadDirect.x = 1.0f;
		}
		else if (fDirect < -1.0f)
		{
			m_vec2PadDirect.x = -1.0f;
		}
		
		float fDistance = 13.0f;
		// Measures to m_tfAITarget, which is the transform Update passes in. Within 13 units the
		// action ends: the body is hidden, Update stops the physics steps and the coroutine takes
		// over.
		if (fDistance > Vector3.Distance (m_tfAITarget.position, transform.position))
		{
			m_bJump = false;
			m_bAIActionJumpDown = false;
			// let body disappear and start RandomCarToUp.
			transform.localScale = Vector3.zero;
			m_bAIControl = true;
			StartCoroutine ("RandomCarToUp");
		}
	}
	
	public void RecieveAIMsgActionJumpDown()
	{
		// Index 5 is the jump-down goal.
		m_tfAITarget = m_tfTargets[5];
		m_bAIActionJumpDown = true;
		animation.Play ("act_mole_jump");
	}
	
	IEnumerator RandomCarToUp()
	{
		// The controller stays off for the whole sequence; ReturnToCarHead enables it again.
		m_controller.enabled = false;
		bool[] bCar = new bool[6];
		for (int iIndex = 0; iIndex <= 5; ++iIndex)
		{
			bCar[iIndex] = false;
		}
		
		// the 3 cars will power up.
		int iCarIndex = Random.Range (1, 5);
		bCar[iCarIndex] = true;
		m_tfTargets[iCarIndex].SendMessage ("FlashLight", true, SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds (0.2f);
		
		iCarIndex = Random.Range (1, 5);
		// Linear probe: step forward from a taken index, wrapping from 5 back to 1, until a free
		// one is found; e.g. a pick of 3 with 3 and 4 taken lands on 5.
		while (bCar[iCarIndex] == true)
		{
			if (iCarIndex < 5)
			{
				++iCarIndex;
			}
			else
			{
				iCarIndex = 1;
			}
		}
		bCar[iCarIndex] = true;
		m_tfTargets[iCarIndex].SendMessage ("FlashLight", true, SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds (0.2f);
		
		iCarIndex = Random.Range (1, 5);
		while (bCar[iCarIndex] == true)
		{
			if (iCarIndex < 5)
			{
				++iCarIndex;
			}
			else
			{
				iCarIndex = 1;
			}
		}
		bCar[iCarIndex] = true;
		m_tfTargets[iCarIndex].SendMessage ("FlashLight", true, SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds (0.2f);
		// Lights keep flashing 1.5 s more after the third pick before they stop.
		yield return new WaitForSeconds (1.5f);
		
		for (int iIndex = 1; iIndex <= 5; ++iIndex)
		{
			if (bCar[iIndex] == true)
			{
				m_tfTargets[iIndex].SendMessage ("StopFlashLight", SendMessageOptions.DontRequireReceiver);
			}
		}
		// iCarIndex still holds the third pick, so the body surfaces above that target.
		m_tfAIControl = m_tfTargets[iCarIndex];
		
		// come up, and let transform appear
		transform.localScale = Vector3.one;
		animation.Play ("act_mole_comeup");
		// Puts the body 7 units above the target; Update applies this each frame while AI control
		// is on.
		m_vec3ExternOffset = new Vector3 (0.0f, 7.0f, 0.0f);
		yield return new WaitForSeconds (1.0f);
		animation.Play ("act_mole_comeout");
		yield return new WaitForSeconds (3.5f);
		animation.Play ("act_mole_comeback");
		yield return new WaitForSeconds (0.5f);
		// back
		transform.localScale = Vector3.zero;
		for (int iIndex = 1; iIndex <= 5; ++iIndex)
		{
			if (bCar[iIndex] == true)
			{
				m_tfTargets[iIndex].SendMessage ("FlashLight", false, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Hands control back to physics: target 5 becomes the platform at the current position, the
	/// jump-down action aims at target 0, and the controller is enabled again.
	/// </summary>
	IEnumerator ReturnToCarHead()
	{
		m_tfPlatform = m_tfTargets[5];
		m_vec3PlatformGlobal = transform.position;
		m_vec3PlatformLocal = m_tfPlatform.InverseTransformPoint (transform.position);
		m_tfAITarget = m_tfTargets[0];
		// No other method here sets it back, so later jumps also use 30; with gravity 200 the
		// launch speed becomes sqrt(12000) ≈ 109.5.
		m_fJumpHeight = 30.0f;
		m_bAIActionJumpDown = true;
		animation.Play ("act_mole_jumpup_01");
		m_bAIControl = false;
		m_controller.enabled = true;
		yield return new WaitForSeconds (1.0f);
	}
}
