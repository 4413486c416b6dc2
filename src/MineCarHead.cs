/*
 * Drives the lead mine cart each frame through a CharacterController. Update runs horizontal
 * speed, rail tilt, gravity, moving-platform carry, the actual Move and wheel spin in that order,
 * then makes each trailing MineCar flash. Horizontal input is not read from a device: when
 * m_bLockHorizonalSpeed is set the direction is -1 on x, otherwise it is zero. Collision callbacks
 * feed the next frame: a rail normal steers ApplyRotation, and a MovePlatform hit sets the
 * platform that ApplyMovePlatform follows. m_bOtherControl stops both Update and FixedUpdate,
 * while m_bActive stops only Update, so the z pin keeps running.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]	// 必須放置的父類別物件
public class MineCarHead : MonoBehaviour {
	/// <summary>
	/// Motion state; ApplyMove steers only in Stand or Move, and ApplyGo switches to Move once the
	/// direction has any real length.
	/// </summary>
	public enum eMotion{
		e_Motion_Stand = 0,
		e_Motion_Move,
		e_Motion_Rush,
		e_Motion_Die,
	}
	
	/// <summary>
	/// Ground mode written by ApplyMove: Running while grounded and None while airborne, both only
	/// in Stand or Move.
	/// </summary>
	public enum eGroundMove{
		e_GroundMove_None = 0,
		e_GroundMove_Running,
		e_GroundMove_Slowwing,
		e_GroundMove_Crouch,
	}
	
	/// <summary>
	/// Jump phase: ActionBeforeJump sets Up_Low, ApplyGravity turns a rising phase into Down at the
	/// apex, and ApplyMove resets it to Ground while grounded in Stand or Move.
	/// </summary>
	public enum eJump{
		e_Jump_Up_Low = 0,
		e_Jump_Up_High,
		e_Jump_Down,
		e_Jump_Ground,
	}

    CharacterController m_Controller;
	
	/// <summary>
	/// Set by OnControllerColliderHit during ApplyGo's Move and cleared at the end of
	/// ApplyMovePlatform, so the cart follows a platform only if the previous frame's Move reported
	/// a hit on it.
	/// </summary>
	Transform m_tfPlatformStandOn;			// 角色是佇立於哪個平台
	Vector3	m_vec3PlatformStandOnLocalPoint = Vector3.zero;	// 角色返回局部座標
	Vector3 m_vec3PlatformStandOnGlobalPoint = Vector3.zero; // 角色返回世界座標
	Vector3 m_vec3PlatformVelocity = Vector3.zero;	// 角色百年話速度
	
	[System.NonSerialized] public float m_fFixZorder;	// 鎖死Z座標
	/// <summary>
	/// Seconds remaining; Update subtracts frame time while positive and then clamps to 0, so 0.5
	/// expires after about half a second of active frames.
	/// </summary>
	[System.NonSerialized] public float m_fLocationLock;
	public bool m_bFixZorder = true;
	public bool m_bCanControl = true;
	
	// Direction Control
	public float m_fWalkSpeed = 100f;		// 角色走路速度
	public float m_fWalkSmooth = 50f;
	public float m_fInAirRotationSmooth = 5f;
	
	[System.NonSerialized] public eMotion m_eMotion;
	eMotion m_eLastMotion;
	
	[System.NonSerialized] public eGroundMove m_eGroundMove;
	eGroundMove	m_eLastGroundMove;
	
	[System.NonSerialized] public eJump m_eJump = eJump.e_Jump_Ground;
	eJump	m_eLastJump = eJump.e_Jump_Ground;
	public float m_fMinHeight = 15f;
	public float m_fMaxHeight = 18f;
	
	[System.NonSerialized] public float m_fJumpButtonRepeatTime = 0.05f;
	[System.NonSerialized] public float m_fJumpButtonTimeOut = 0.15f;
	
	/// <summary>
	/// When set, ApplyMove uses -1 as the x input so the cart heads toward negative x; when clear
	/// the input is 0 and the direction vector is zero.
	/// </summary>
	public bool m_bLockHorizonalSpeed;
	bool m_bFTurbo;
	Vector3 m_vec3LastPosition = Vector3.zero;
	/// <summary>
	/// Cleared by ActionBeforeJump and set once by ApplyGravity when a rising jump's vertical speed
	/// turns negative.
	/// </summary>
	[System.NonSerialized] public bool m_bReachApex;
	/// <summary>
	/// World y at which the apex was reached.
	/// </summary>
	float m_fFallHeight;
	
	/// <summary>
	/// Units per second squared; ActionBeforeJump also uses it to derive take-off speed.
	/// </summary>
	public float m_fGravity = 200f;
	public float m_fMaxFallSpeed = 200f;
	/// <summary>
	/// Direction that ApplyGo scales by m_fHorizontalSpeed; ApplyMove rebuilds it from input and
	/// ApplyGo renormalises it while grounded.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3Direcion = Vector3.zero;
	/// <summary>
	/// Only RailRay hits with an upward-facing normal update it, and ApplyRotation tilts the cart
	/// toward it.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3HitNormal = Vector3.zero;		// 角色撞到物體後，反彈的方向
	/// <summary>
	/// Slerp fraction per frame in ApplyRotation: at 0.2 the cart covers a fifth of the remaining
	/// tilt each frame.
	/// </summary>
	public float m_fYAxisSmoothing = 0.2f;
	/// <summary>
	/// Measured from the displacement Move actually produced, after collisions, rather than the
	/// requested move; ApplyWheelRoll spins the wheels by its x.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3Velocity = Vector3.zero;
	[System.NonSerialized] public float m_fHorizontalSpeed;		// 橫移速度
	[System.NonSerialized] public float m_fVerticalSpeed;		// 垂直速度
	
	
	/// <summary>
	/// ActionBeforeJump copies the last in-air velocity here, and ApplyGo zeroes it on landing.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3InAirVelocity = Vector3.zero;
	[System.NonSerialized] public Vector3 m_vec3LastInAirVelocity = Vector3.zero;
	/// <summary>
	/// While airborne, ApplyGo adds -m_fInAirAcceleration on x on top of the directional speed.
	/// </summary>
	public float m_fInAirAcceleration;		// 角色在空中的移動方式
	[System.NonSerialized] public float m_fLastJumpHeight;
	[System.NonSerialized] public float m_fLastJumpButtonTime;
	[System.NonSerialized] public float m_fHangTime;
	
	/// <summary>
	/// Flags returned by the last Move in ApplyGo.
	/// </summary>
	[System.NonSerialized] public CollisionFlags	m_CollisionFlag;
	
	// Crouch Control
	bool m_bCrouched;
	/// <summary>
	/// Capsule sizes for SetCrouchState; the bottom stays near the same height, 10 - 20/2 = 0
	/// standing against 7 - 14.38/2 ≈ -0.19 crouched.
	/// </summary>
	float m_fBeforeCrouchHeight = 20f;
	Vector3 m_vec3BefroeCrouchCenter = new Vector3( -1f, 10f, 4.25f);
	float m_fAfterCrouchHeight = 14.38f;
	Vector3 m_vec3AfterCrouchCenter = new Vector3( -1f, 7f, 4.25f);
	
	public float m_fDieHoldTime = 3f;
	
	//Other Opjects
	public GameObject[] m_objWheels;
	/// <summary>
	/// Parallel to m_mineCar: Start fills m_mineCar[i] from m_gMineCar[i], so m_mineCar must
	/// already be at least as long.
	/// </summary>
	public GameObject[] m_gMineCar;
	public MineCar[] m_mineCar;
	/// <summary>
	/// Found under a child named Light in Start; its colour signals state, green at rest and red
	/// when flashing.
	/// </summary>
	Light m_Light;
	
	/// <summary>
	/// Changed only through SetActive; Update does nothing while it is false.
	/// </summary>
	private bool m_bActive = true;
	
	private bool m_bOtherControl;
	/// <summary>
	/// m_bFlashLight turns the red pulse in Update on, and m_bFlashColor records whether red is
	/// currently rising.
	/// </summary>
	private bool m_bFlashLight = false;
	private bool m_bFlashColor = false;
	
	/// <summary>
	/// Offsets for the two downward probes in ApplyRotation, added in world space so they do not
	/// turn with the cart; OnDrawGizmos draws the same points.
	/// </summary>
	public Vector3 m_vec3ForwardDetectOffset = new Vector3(-8f, 7f, 4.45f);
	public Vector3 m_vec3BackDetectOffset = new Vector3(6.58f, 7f, 4.5f);
	

    private void Start()
    {
		// The loop runs over m_gMineCar's length, so a missing MineCar component leaves a null
		// that Update's Flash loop will hit.
		for(int i=0; i<m_gMineCar.Length; ++i){
			m_mineCar[i] = m_gMineCar[i].transform.GetComponent<MineCar>();
		}
		
        m_Controller = GetComponent<CharacterController>();
		m_Light = transform.FindChild("Light").GetComponent<Light>();
		
		m_vec3Direcion = transform.InverseTransformDirection(Vector3.zero);
		m_Light.color = Color.green;
    }
	
	/// <summary>
	/// 鎖死控制器
	/// </summary>
	/// <param name="_enabled">If set to <c>true</c> enabled.</param>
	void SetActive(bool _enabled)
	{
		m_bActive = _enabled;
	}
	
	/// <summary>
	/// Sets the state of the crouch.
	/// </summary>
	/// <param name='_bFlag'>
	/// 是否為下蹲狀態
	/// </param>
	void SetCrouchState(bool _bFlag)
	{
		// True (crouched) gives the lower capsule (height 14.38, centre y 7); false gives the
		// taller one (height 20, centre y 10).
		if( !_bFlag ){
			m_Controller.height = m_fBeforeCrouchHeight;
			m_Controller.center = m_vec3BefroeCrouchCenter;
		}else{
			m_Controller.height = m_fAfterCrouchHeight;
			m_Controller.center = m_vec3AfterCrouchCenter;
		}
	}
	
	/// <summary>
	/// Red also sets m_bFlashLight so Update starts pulsing the red channel; false returns to
	/// steady green and stops the pulse.
	/// </summary>
	public void FlashLight(bool _toRed)
	{
		if( _toRed ){
			m_Light.color = Color.red;
			m_bFlashLight = true;
		}else{
			m_Light.color = Color.green;
			m_bFlashLight = false;
		}
	}
	
	private void StopFlashLight()
	{
		m_Light.color = Color.red;
		m_bFlashLight = false;
	}
	
	private void FixedUpdate()
	{
		if( m_bOtherControl ){
			return;
		}
		// Runs in the physics step, undoing any z drift from Move while keeping x and y.
		if( m_bFixZorder ){
			transform.position = new Vector3(
				transform.position.x,
				transform.position.y,
				m_fFixZorder );
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere( transform.position + m_vec3ForwardDetectOffset, 1f );
		Gizmos.DrawRay( transform.position + m_vec3ForwardDetectOffset, Vector3.down );
		
		Gizmos.DrawSphere( transform.position + m_vec3BackDetectOffset, 1f );
		Gizmos.DrawRay( transform.position + m_vec3BackDetectOffset, Vector3.down );
	}
	
	private void Update()
	{
		if( m_bOtherControl || !m_bActive){
			return;
		}
		
		// Red rises or falls at 6 per second and turns around at 1 and 0, so one full pulse takes
		// about a third of a second; from red 1 with m_bFlashColor false it falls first.
		if( m_bFlashLight ){
			Color l_color = m_Light.color;
			if( m_bFlashColor ){
				l_color.r += Time.deltaTime * 6f;
				m_bFlashColor = l_color.r >= 1f ? false : true;	
			}else{
				l_color.r -= Time.deltaTime * 6f;
				m_bFlashColor = l_color.r <= 0f ? true : false;					
			}
			
			m_Light.color = l_color;
		}
		
		if( m_fLocationLock > 0f ){
			m_fLocationLock -= Time.deltaTime;
		}else{
			m_fLocationLock = 0f;
		}
		
		// Order matters: ApplyMove and ApplyGravity set the speeds that ApplyGo consumes, and
		// ApplyMovePlatform shifts the cart before ApplyGo stores the new platform-local point.
		if( m_bCanControl ){
			ApplyMove();
			ApplyJump();
		}
		ApplyRotation();
		ApplyGravity();
		ApplyMovePlatform();
		ApplyGo();
		ApplyWheelRoll();
		
		// Each trailing car flashes every active frame.
		for(int i=0; i<m_gMineCar.Length; ++i){
			m_mineCar[i].Flash();
		}
		
	}
	
	private void ApplyMove()
	{
		float l_fInputX = 0f;
		float l_fInputY = 0f;
		
		if( m_bLockHorizonalSpeed ){
			l_fInputX = -1f;
		}
		
		// In Rush or Die the previous direction is kept unchanged.
		if( eMotion.e_Motion_Stand == m_eMotion || eMotion.e_Motion_Move == m_eMotion ){
			m_vec3Direcion = new Vector3( l_fInputX, 0f, 0f );
			
			if( m_Controller.isGrounded){
				m_eJump = eJump.e_Jump_Ground;

				if( l_fInputY != -1 ){
					
					// 地面上 橫衝直撞
					m_eGroundMove = eGroundMove.e_GroundMove_Running;

					// With speed 100 this gives 0 and the lerp below restores 100, while a speed
					// of 250 drops to 150 and skips the lerp, so higher speeds decay by one walk
					// speed per frame.
					m_fHorizontalSpeed -= m_fWalkSpeed;
					if( m_fHorizontalSpeed < m_fWalkSpeed ){
						// Mathf.Lerp clamps its factor to 1, and m_fWalkSmooth * Time.time reaches
						// 1 after 0.02 s at the default 50, so from then on this assigns |inputX|
						// * m_fWalkSpeed, 100 with the locked input.
						m_fHorizontalSpeed = Mathf.Lerp(	m_fHorizontalSpeed,
														Mathf.Min( Mathf.Abs( l_fInputX), 1f) * m_fWalkSpeed,
														m_fWalkSmooth*Time.time );
					}
					
				}else{
					// 地面上 蹲下
					m_eGroundMove = eGroundMove.e_GroundMove_Crouch;
				}
				
			}else{
				// 跳躍中 Running左右的速度調整
				m_eGroundMove = eGroundMove.e_GroundMove_None;
			}
			
		}
	}

	private void ApplyJump()
	{
		// 跳躍按鍵必須要重新按下一次才會重新調整跳躍
		if( m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time )
			return;
	}
	
	private void ApplyGravity()
	{
		// 當角色達到跳躍最高點
		if( ( eJump.e_Jump_Up_Low == m_eJump || eJump.e_Jump_Up_High == m_eJump) &&		// 上升
			!m_bReachApex &&
			m_fVerticalSpeed < 0f)
		{
			m_bReachApex = true;
			m_fFallHeight = transform.position.y;
			m_eJump = eJump.e_Jump_Down;
		}

		// 下降滯留時間
		m_fHangTime += Time.deltaTime;
		
		// The faster or slower rate applies only while falling from a jump in Move; elsewhere,
		// including on the ground, plain gravity accumulates, so at rest the speed hits the -200
		// clamp after about one second and keeps pressing the controller down.
		if( eMotion.e_Motion_Move == m_eMotion &&
			eJump.e_Jump_Down == m_eJump){
			// 下落時能快點達到地面
			if( m_bFTurbo ){
				// At the default gravity 200 this is 100 per second squared, against 400 without
				// turbo.
				m_fVerticalSpeed -= 0.5f * m_fGravity * Time.deltaTime;
			}else{
				m_fVerticalSpeed -= 2f * m_fGravity * Time.deltaTime;
			}
		}else{
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;		// 垂直速度 = 重力 X 時間	增減垂直速度
		}
			
			// For example, with a maximum of 200 a speed of -260 becomes -200; upward speeds pass
			// unchanged.
			m_fVerticalSpeed = Mathf.Max( m_fVerticalSpeed, -m_fMaxFallSpeed ); // m_fVerticalSpeed中取最大落下速度
	}
	
	private void ApplyMovePlatform()
	{
		if( null != m_tfPlatformStandOn ){
			Vector3 l_vec3NewPlatformPosition = m_tfPlatformStandOn.TransformPoint( m_vec3PlatformStandOnLocalPoint ); // 新的平台座標 = 角色返回局部座標
			// How far the platform carried the point that ApplyGo recorded last frame.
			Vector3 l_vec3Move = l_vec3NewPlatformPosition - m_vec3PlatformStandOnGlobalPoint;
			transform.position += l_vec3Move; // 角色座標 + 返回的平台座標
			m_vec3LastPosition += l_vec3Move;
			m_vec3PlatformVelocity = l_vec3Move / Time.deltaTime; // 角色返回的平台速度座標 = 返回的平台座標 / 時間
		}else{
			m_vec3PlatformVelocity = Vector3.zero;
		}
		
		//為嚴重問題檢查toppest surface的走法
		m_tfPlatformStandOn = null;
	}
	
	private void ApplyGo()
	{
		// ------------------------- 角色的總體速度 ---------------------------
		// ------------------------- xz橫移 垂直 ------------------------------
		// delta transform = direction * horizonalSpeed + verticalSpeed
		Vector3 l_vec3NewGo = Vector3.zero;
		
		if( m_Controller.isGrounded ){
			// Units per second, scaled by frame time below; direction (-1,0,0), speed 100 and
			// vertical -200 give (-100,-200,0).
			l_vec3NewGo = m_vec3Direcion * m_fHorizontalSpeed + new Vector3( 0, m_fVerticalSpeed, 0);
			
		}else{
			
			l_vec3NewGo = m_vec3Direcion * m_fHorizontalSpeed + new Vector3( -1f * m_fInAirAcceleration, m_fVerticalSpeed, 0f);
		}
		
		// ------------------------- delta X Y Z  ------------------------------
		l_vec3NewGo *= Time.deltaTime;
		
		// 角色Position
		Vector3 l_vec3StandOn = transform.position;
		
		// ------------------------- 角色Controller移動 ------------------------------
		m_CollisionFlag = m_Controller.Move( l_vec3NewGo);	// 使角色移動
		// A cart blocked by collision reports a velocity near zero even if a large move was
		// requested.
		m_vec3Velocity = ( transform.position - l_vec3StandOn) / Time.deltaTime;
		// 移動時 flag給true
		if( this.m_vec3Direcion.sqrMagnitude > 0.1f ){
			m_eMotion = eMotion.e_Motion_Move;
		}

		// 角色返回局部座標
		if( null != m_tfPlatformStandOn ){
			// Stored after moving so next frame's ApplyMovePlatform can see where the platform has
			// taken this local point.
			m_vec3PlatformStandOnGlobalPoint = transform.position;
			m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint( m_vec3PlatformStandOnGlobalPoint );
		}
		
		if( m_Controller.isGrounded ){
			// 清除空中的停滯時間
			m_vec3InAirVelocity = Vector3.zero;
			
			// Restores unit length with the sign of the speed, e.g. (-1,0,0) times 100 gives
			// (-100,0,0) and back to (-1,0,0); a zero vector is left alone because it cannot be
			// normalised.
			Vector3 l_vec3Direction = m_vec3Direcion * m_fHorizontalSpeed;
			if( l_vec3Direction.sqrMagnitude > 0 ){
				m_vec3Direcion = l_vec3Direction.normalized;
			}
		}
	}
	
	/// <summary>
	/// 角色跳躍前的動作， 角色的起始速度
	/// </summary>
	/// <param name='_fHeight'>
	/// 角色離開地面的垂直起始速度
	/// </param>
	private void ActionBeforeJump( float _fHeight )
	{
		// From v = sqrt(2gh): height 15 with gravity 200 gives sqrt(6000) ≈ 77.5, which gravity
		// brings to zero 15 units up.
		m_fVerticalSpeed = Mathf.Sqrt( 2 * _fHeight * m_fGravity );
			
		m_vec3InAirVelocity = m_vec3LastInAirVelocity;
		
		m_eMotion = eMotion.e_Motion_Move;
		m_eJump = eJump.e_Jump_Up_Low;
		m_bReachApex = false;
				
		// 設定上次跳躍的高度、時間
		m_fLastJumpButtonTime = Time.time;
		m_fLastJumpHeight = transform.position.y;
	}
	
	private void ApplyRotation()
	{
		// Tilt is adjusted only for a moving cart in the Ground jump phase.
		if( eJump.e_Jump_Ground == m_eJump && eMotion.e_Motion_Move == m_eMotion ){
			// The raycasts give no normal; the tilt target comes from the last RailRay hit. If
			// only the back probe finds ground within 20 units, vertical speed is zeroed instead
			// of tilting.
			if(Physics.Raycast(transform.position + m_vec3ForwardDetectOffset, Vector3.down, 20f))
			{
				//Had Ground
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, m_vec3HitNormal), m_fYAxisSmoothing);
			}else if( Physics.Raycast( transform.position + m_vec3BackDetectOffset, Vector3.down, 20f) ){
				m_fVerticalSpeed = 0f;
			}
			
		}
	}
	
	private void ApplyWheelRoll()
	{ 
		for( int i=0; i<m_objWheels.Length; ++i ){
			// Rotates each wheel about local z by half the x velocity in degrees per frame, so at
			// x velocity -100 each wheel turns 50 degrees.
			m_objWheels[i].transform.Rotate( 0,0, -m_vec3Velocity.x * 0.5f );
		}
	}
	
	private void OnControllerColliderHit( ControllerColliderHit _hit )
	{
		// MovePlatform counts only when normal y exceeds 0.9, a surface within about 26 degrees of
		// flat, so platform sides do not carry the cart.
		if( _hit.collider.gameObject.CompareTag("Untagged") ){
			return;
		}else if( _hit.collider.gameObject.CompareTag("RailRay") ){
			if( _hit.normal.y > 0 ){
				// 角色撞到物體，反彈
				m_vec3HitNormal = _hit.normal;
			}
		}else if( _hit.collider.gameObject.CompareTag("MovePlatform") && _hit.normal.y > 0.9f ){
			// Standing on a moving platform: ApplyMovePlatform carries the cart by it next frame.
			m_tfPlatformStandOn = _hit.collider.transform;
		}
	}
}
