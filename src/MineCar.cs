/*
 * Drives a cart with a CharacterController. Each call to Flash runs one step in a fixed order:
 * light pulse, lock countdown, horizontal speed, slope rotation, gravity, moving-platform carry,
 * the Move itself, then wheel spin. FixedUpdate only pins the z coordinate.
 * OnControllerColliderHit is raised during Move and stores the slope normal and the platform
 * underfoot for the next step's ApplyRotation and ApplyMovePlatform. DestroyMineCar and
 * ShowMineCar switch the cart off and on through m_bActive and broadcast the change to its
 * children.
 */
using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class MineCar : MonoBehaviour {
	
	//====================================================================
	// Controller
	private CharacterController 	m_Controller;

	//====================================================================
	// Transform
	[System.NonSerialized]
	private Transform 				m_tfPlatformStandOn = null;
		
	//====================================================================
	// Public Variable
	public bool						m_bFixZorder = true;
	/// <summary>
	/// This is the z value FixedUpdate pins the cart to while m_bFixZorder is set.
	/// </summary>
	[System.NonSerialized]
	public float					m_fFixZorder = 0.0f;
	[System.NonSerialized]
	public float					m_fLocationLock = 0.0f;
	
	public bool						m_bCanControl = true;
	
	[System.NonSerialized]
	public CollisionFlags       	m_CollisionFlag;
	
	//====================================================================
	// T 控制權被拿走
	private bool					m_bOtherControl	= false;

	// Motion
	[System.NonSerialized]
	public eMotion					m_eMotion	= eMotion.e_Motion_Stand;
	private eMotion 				m_eLastMotion = eMotion.e_Motion_Stand;
	
	[System.NonSerialized]
	public eGroundMove				m_eGroundMove = eGroundMove.e_GroundMove_None;
	private eGroundMove				m_eLastGroundMove	= eGroundMove.e_GroundMove_None;
		
	//====================================================================
	// Move
	public bool						m_bLockHorizonalSpeed;

	public float					m_fWalkSpeed = 100.0f;
	/// <summary>
	/// ShowMineCar adds this to m_fWalkSpeed and ReSetWalkSpeed subtracts it, so each ShowMineCar
	/// call raises the speed by 50 until it is matched.
	/// </summary>
	private float					m_fFastWalkSpeed = 50;
	public float					m_fWalkSmooth = 50.0f;
	
	/// <summary>
	/// When set, falling while moving uses half gravity instead of double.
	/// </summary>
	private bool					m_bFTurbo;				// 旋移啟動了
	
	//====================================================================
	// Rotation Info
	public  float 					m_fInAirRotationSmooth = 5.0f;
	
	//====================================================================
	// J Jump Info
	[System.NonSerialized]
	public eJump					m_eJump = eJump.e_Jump_Ground;
	private eJump					m_eLastJump	= eJump.e_Jump_Ground;
	[System.NonSerialized]
	public bool						m_bReachApex = false;
	private float					m_fFallHeight;
	
	public float					m_fMinHeight = 15.0f;
	public float					m_fMaxHeight = 18.0f;
	public float					m_fInAirAcceleration;
	
	[System.NonSerialized]
	public float					m_fJumpButtonRepeatTime = 0.05f;
	[System.NonSerialized]
	public float					m_fJumpButtonTimeOut = 0.15f;
	
	[System.NonSerialized]
	public float					m_fLastJumpHeight = 0.0f;
	[System.NonSerialized]
	public float					m_fHorizontalSpeed = 0.0f;
	[System.NonSerialized]
	public float					m_fVerticalSpeed = 0.0f;
	[System.NonSerialized]
	public float					m_fLastJumpButtonTime = 0.0f;
	private Vector3					m_vec3LastPosition = Vector3.zero;

	[System.NonSerialized]
	public float					m_fHangTime = 0.0f;
	
	
	//====================================================================
	// Other Physics Control
	public float					m_fGravity = 200.0f;
	public float					m_fMaxFallSpeed = 200.0f;
	
	//====================================================================
	// Normal
	[System.NonSerialized]
	public Vector3 					m_vec3Direcion = Vector3.zero;
	[System.NonSerialized]
	public Vector3 					m_vec3HitNormal = Vector3.zero;
	[System.NonSerialized]
	private Vector3 				m_vec3PlatformStandOnLocalPoint    = Vector3.zero;
	[System.NonSerialized]
	private Vector3 				m_vec3PlatformStandOnGlobalPoint   = Vector3.zero;
	[System.NonSerialized]
	private Vector3 				m_vec3PlatformVelocity = Vector3.zero;
	public  float					m_fYAxisSmoothing			= 0.2f;
	[System.NonSerialized]
	public Vector3	 				m_vec3Velocity = Vector3.zero;
	[System.NonSerialized]
	public Vector3	 				m_vec3InAirVelocity = Vector3.zero;
	[System.NonSerialized]
	public Vector3	 				m_vec3LastInAirVelocity = Vector3.zero;
	//====================================================================
	// crouch
	private bool					m_bCrouched = false;
	/// <summary>
	/// Capsule sizes for the two crouch states; SetCrouchState(true) applies the lower "after"
	/// shape.
	/// </summary>
	private float 					m_fBeforeCrouchHeight = 20.0f;
	private Vector3					m_vec3BefroeCrouchCenter  = new Vector3(-1.0f , 10.0f , 4.25f);
	private float 					m_fAfterCrouchHeight  = 14.38f;
	private Vector3					m_vec3AfterCrouchCenter   = new Vector3(-1.0f , 7 , 4.25f);

	public float					m_fDieHoldTime = 3.0f;

	//====================================================================
	// wheel
	public GameObject[]				m_objWheels;
	
	//====================================================================
	//  入力
	public Vector3					m_vec3ForwardDetectOffset    = new Vector3(-8.00f , 7 , 4.45f);
	public Vector3					m_vec3BackDetectOffset   = new Vector3(6.58f , 7 , 4.5f);

	
	//====================================================================
	// effect
	public GameObject m_gDestroyEffect;

	//light
	private Light m_Light;
	/// <summary>
	/// m_bFlashLight turns on the red pulse in Flash; m_bFlashColor is the pulse direction, true
	/// while brightening.
	/// </summary>
	private bool m_bFlashLight;
	private bool m_bFlashColor;
	
	
	/// <summary>
	/// While false, Flash returns at once, freezing movement, gravity and the light pulse.
	/// </summary>
	private bool m_bActive = true;
	
	//====================================================================
	// Awaked
	void Start () {
		m_Controller = GetComponent<CharacterController>();
		// Requires a child named Light with a Light component; the light starts green.
		m_Light = transform.FindChild( "Light" ).GetComponent<Light>();
		m_vec3Direcion = transform.InverseTransformDirection(Vector3.zero);
		m_Light.color = Color.green;
	}

	/// <summary>
	/// Only the height and the center's y change. The capsule's top drops from y 20 to about 14.19,
	/// while its bottom moves from 0 to about -0.19.
	/// </summary>
	private void SetCrouchState(bool _bFlag)
	{
		if(!_bFlag)
		{
			m_Controller.height = m_fBeforeCrouchHeight;
			m_Controller.center = m_vec3BefroeCrouchCenter;	
		}else{
			m_Controller.height = m_fAfterCrouchHeight;
			m_Controller.center = m_vec3AfterCrouchCenter;
		}
	}
	
	// flash
	public void FlashLight(bool _toRed)
	{
		// true shows red and starts the pulse in Flash; false shows green and stops it.
		if(_toRed){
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
	
	//====================================================================
	// Calculate after update a frame
	void FixedUpdate() {
		//---------------------------------------------------------
		// 被拿走控制了
		if(m_bOtherControl)	return;
					
		if(m_bFixZorder)
			transform.position = new Vector3(transform.position.x , transform.position.y , m_fFixZorder);
	}
	
	// 偵測
	void OnDrawGizmos() {
	    // Shows the two ground probes ApplyRotation casts from. The offsets are added in world
	    // space, so the probes do not turn with the cart.
	    Gizmos.DrawSphere( transform.position+m_vec3ForwardDetectOffset , 1 );
	    Gizmos.DrawRay( transform.position+m_vec3ForwardDetectOffset , Vector3.down );
	    Gizmos.DrawSphere( transform.position+m_vec3BackDetectOffset , 1 );
	    Gizmos.DrawRay( transform.position+m_vec3BackDetectOffset , Vector3.down );
	}
		
	//====================================================================
	public void Flash() {
		// 如果小蟑螂控制權被搶走時的行為
		if(m_bOtherControl || 
			!m_bActive) return;
		
		// Only the red channel pulses, at 6 per second; at 60 fps it moves 0.1 a frame, so a sweep
		// between 0 and 1 takes about 10 frames. Green and blue keep FlashLight's values, so a red
		// light blinks between black and red.
		if(m_bFlashLight)
		{
			Color gCol = m_Light.color;
			if(m_bFlashColor)
			{
				gCol.r += Time.deltaTime*6;
				m_bFlashColor = (gCol.r >= 1) ? false : true;
			}else{
				gCol.r -= Time.deltaTime*6;

				m_bFlashColor = (gCol.r <= 0) ? true : false;
			}
			
			m_Light.color = gCol;
		}
		
		//---------------------------------------------------------
		// Update variable
		// Location Lock 
		if(m_fLocationLock > 0)
			m_fLocationLock -= Time.deltaTime;			
		else
			m_fLocationLock = 0;

		// When m_bCanControl is off, the input-derived steps are skipped. Rotation, gravity,
		// platform carry and the move still run, so the cart keeps falling and riding platforms.
		if(m_bCanControl){
			ApplyMove();
			ApplyJump();
		}
		ApplyRotation();		
		ApplyGravity();

		// ApplyMovePlatform must run before ApplyGo. It consumes the platform recorded during the
		// last Move and clears it, and ApplyGo's Move may set it again through
		// OnControllerColliderHit.
		ApplyMovePlatform();
		ApplyGo();		

		ApplyWheelRoll();
	}
	
	//====================================================================
	
	// horizon smooth
	private void ApplyMove()
	{
		float h = 0.0f;
		float v = 0.0f;
		
		// With the lock on, h is -1, so the cart is pushed along negative x; otherwise the
		// direction becomes zero.
		if(m_bLockHorizonalSpeed)
			h = -1.0f;
		
		if(m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move)
		{
			m_vec3Direcion = new Vector3(h , 0 , 0);
			
			// if in ground
			if(m_Controller.isGrounded)
			{
				m_eJump = eJump.e_Jump_Ground;
				
				if(v != -1)
				{
			  		m_eGroundMove = eGroundMove.e_GroundMove_Running;
			  		
			  		// With h = -1 and the defaults, speed 0 drops to -100, which is below 100.
			  		// Lerp's t of 50 * Time.time is clamped to 1 once Time.time passes 0.02, so
			  		// speed lands on 100. With h = 0 it lands on 0.
			  		m_fHorizontalSpeed -= m_fWalkSpeed;
			  		if(m_fHorizontalSpeed < m_fWalkSpeed)
				  		m_fHorizontalSpeed = Mathf.Lerp(m_fHorizontalSpeed , Mathf.Min(Mathf.Abs(h),1.0f)*m_fWalkSpeed,m_fWalkSmooth * Time.time);
			    }// 下蹲中
			    else
				{
				    m_eGroundMove = eGroundMove.e_GroundMove_Crouch;
				}

			}else{
				//巡軌中
				m_eGroundMove = eGroundMove.e_GroundMove_None;
			}
		}		
	}
		
	// jump
	private void ApplyJump()
	{
		//-----------------------------------------------------
		// check
		if(m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time)
			return;
	}
	
	// caculate direction
	private void ApplyGravity()
	{
		//  瞬間頭朝下轉換成落下
		if(m_eJump == eJump.e_Jump_Up_Low || m_eJump == eJump.e_Jump_Up_High)
		{	
			// A rising jump turns into a fall on the first step where vertical speed goes
			// negative, and the height at that apex is kept in m_fFallHeight.
			if(!m_bReachApex && m_fVerticalSpeed < 0)
			{
				m_bReachApex = true;
				m_fFallHeight = transform.position.y;
				
				m_eJump = eJump.e_Jump_Down;
			}
		}
		
		m_fHangTime += Time.deltaTime;
		
		// With m_fGravity 200 and a 0.02 s step, speed drops by 4 normally, by 8 when falling
		// while moving, and by 2 with m_bFTurbo.
		if(m_eMotion == eMotion.e_Motion_Move && m_eJump == eJump.e_Jump_Down)
		{
			if(m_bFTurbo)
				m_fVerticalSpeed -= m_fGravity/2  * Time.deltaTime;
			else
				m_fVerticalSpeed -= m_fGravity*2  * Time.deltaTime;
		}else{
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
		}
			
		// make sure adjust
		m_fVerticalSpeed = Mathf.Max(m_fVerticalSpeed , - m_fMaxFallSpeed);

	}

	private void ApplyMovePlatform()
	{
		//---------------------------------------------------------
		//Platform 
		if (null != m_tfPlatformStandOn)
		{
			// The stored local point is re-evaluated in the platform's current pose. If the
			// platform slid 3 units right since the last record, the cart moves 3 right and
			// m_vec3PlatformVelocity is 3 / deltaTime.
			Vector3 newGlobalPlatformPoint = m_tfPlatformStandOn.TransformPoint(m_vec3PlatformStandOnLocalPoint);
			Vector3 moveDistance = (newGlobalPlatformPoint - m_vec3PlatformStandOnGlobalPoint);
	
			transform.position += moveDistance;
			m_vec3LastPosition += moveDistance;
			m_vec3PlatformVelocity = (moveDistance) / Time.deltaTime;
		}
		else
		{
			m_vec3PlatformVelocity = Vector3.zero;
		}
		
		// Cleared each step, so the cart is only carried while Move keeps reporting a platform
		// contact.
		m_tfPlatformStandOn = null;
	}
	
	private void ApplyGo()
	{
	    Vector3 movement = Vector3.zero;
							
		// control on Ground
		if(m_Controller.isGrounded)
			movement = m_vec3Direcion * m_fHorizontalSpeed + new Vector3(0 , m_fVerticalSpeed , 0);
		else // control on air
		{
			// In the air, m_fInAirAcceleration pushes along negative x on top of the ground terms.
			movement = m_vec3Direcion * m_fHorizontalSpeed
				 + new Vector3(-1 * m_fInAirAcceleration , m_fVerticalSpeed , 0);
		}
		
		// 時間校正
		movement *= Time.deltaTime;
				
		// The position before Move is kept, so velocity is the distance actually travelled after
		// collisions, not the requested one.
		Vector3 movementPos = transform.position;

		// go
		m_CollisionFlag = m_Controller.Move(movement);
		
		// update velocity to next frame	
	    m_vec3Velocity = (transform.position - movementPos) / Time.deltaTime;
		
		if(m_vec3Direcion.sqrMagnitude > 0.1)
			m_eMotion = eMotion.e_Motion_Move;

		
		// record Platform position
		if (m_tfPlatformStandOn != null)
		{
			// Stored after the Move so that ApplyMovePlatform on the next step can see how far
			// this point moved with the platform.
			m_vec3PlatformStandOnGlobalPoint = transform.position;
			m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint(m_vec3PlatformStandOnGlobalPoint);
		}

		// 如果到達地面時
		if(m_Controller.isGrounded)
		{
		    // 不必空中速度
		    m_vec3InAirVelocity = Vector3.zero;
		    		
			// Direction is renormalized from direction times speed, so a negative speed flips it;
			// a zero product leaves it unchanged.
			Vector3 gTemDir = m_vec3Direcion*m_fHorizontalSpeed;
						
			// 重新定位真正朝角度
			if(gTemDir.sqrMagnitude > 0)
				m_vec3Direcion = gTemDir.normalized;
		}
	}
	
	private void ActionBeforeJump(float _fHeight)
	{
		// The launch speed for apex height h under constant gravity is sqrt(2 h g); for h 15 and g
		// 200 that is about 77.5.
		m_fVerticalSpeed = Mathf.Sqrt(2*_fHeight*m_fGravity);

		m_vec3InAirVelocity = m_vec3LastInAirVelocity;
		
		m_eMotion			= eMotion.e_Motion_Move;
		m_eJump				= eJump.e_Jump_Up_Low;
		m_bReachApex 		= false;
		m_fLastJumpButtonTime = Time.time;
		m_fLastJumpHeight = transform.position.y;
	}
	
	private void ApplyRotation()
	{
		// 在地上奔跑
		if(m_eJump == eJump.e_Jump_Ground && m_eMotion == eMotion.e_Motion_Move)
		{
			// The front probe casts 20 units down. On a hit, the rotation moves 20%
			// (m_fYAxisSmoothing) of the way toward aligning up with the last stored rail normal,
			// not the ray's own hit normal.
			if(Physics.Raycast(transform.position+m_vec3ForwardDetectOffset , Vector3.down , 20))
			{
		      //	如果角度沒在上面戳到則切換成朝自己角度
		      transform.rotation = Quaternion.Slerp(transform.rotation
		                                    , Quaternion.FromToRotation( Vector3.up , m_vec3HitNormal )
		                                    , m_fYAxisSmoothing);
			}
			else if(Physics.Raycast(transform.position+m_vec3BackDetectOffset , Vector3.down , 20))
			{
				// With no ground under the front probe but some under the back, vertical speed is
				// zeroed for this step.
				m_fVerticalSpeed = 0;
			}
		}
	}

	//====================================================================
	// other for interaction
	public void DestroyMineCar()
	{		
		// Needs a child named EffectPos; the spawned effect is destroyed after 3 seconds.
		Vector3 vec3EffectPos = transform.FindChild("EffectPos").position;
		
		GameObject newEffect = Instantiate(m_gDestroyEffect , vec3EffectPos , Quaternion.identity) as GameObject;
		
		Destroy(newEffect , 3);
			
		// BroadcastMessage reaches this object and all its children; setting m_bActive to false
		// then stops Flash.
		BroadcastMessage( "MineCarDestroy"  , SendMessageOptions.DontRequireReceiver );
		
		m_bActive = false;
	}
	
	public void ShowMineCar()
	{
		BroadcastMessage( "MineCarConnect"  , SendMessageOptions.DontRequireReceiver );
		m_fWalkSpeed += m_fFastWalkSpeed;
		
		m_bActive = true;
	}
	
	public void ReSetWalkSpeed()
	{
		m_fWalkSpeed -= m_fFastWalkSpeed;
	}
		
	private void ApplyWheelRoll()
	{
		for(int i = 0 ; i < m_objWheels.Length ; ++i)
		{
			// Each wheel turns about its local z by half the x velocity in degrees per step; at
			// -100 units/s that is -50 degrees.
			m_objWheels[i].transform.Rotate(0,0 ,m_vec3Velocity.x*0.5f);

		}// for
	}
	
	//====================================================================
	// Terrain and SceneObject
	void OnControllerColliderHit( ControllerColliderHit _hit ) {
		
		// 沒用的面
		if(_hit.collider.gameObject.CompareTag("Untagged"))
			return;
       // Only upward-facing rail normals are kept. A MovePlatform counts only when the contact
       // normal's y exceeds 0.9, within about 26 degrees of straight up.
       if ( _hit.collider.gameObject.CompareTag( "RailRay" ) ) {		
			// 切換法向量成自己的向量用來上坡
			if(_hit.normal.y > 0)
				m_vec3HitNormal = _hit.normal;
		}//if
		else if ( _hit.collider.gameObject.CompareTag( "MovePlatform" ) && _hit.normal.y > 0.9f )
			m_tfPlatformStandOn = _hit.collider.transform;	// ApplyMovePlatform carries the cart by it next step
    }
	
	//====================================================================
	// Enum
	public enum eGroundMove { e_GroundMove_None , e_GroundMove_Running , e_GroundMove_Slowwing , e_GroundMove_Crouch };
	public enum eJump { e_Jump_Up_Low ,e_Jump_Up_High , e_Jump_Down, e_Jump_Ground };
	public enum eMotion { e_Motion_Stand, e_Motion_Move, e_Motion_Rush, e_Motion_Die };
}
