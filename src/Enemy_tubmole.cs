/*
 * Drives an enemy made of a car and a rider along the x axis with a CharacterController. Once the
 * enemy is active and alive, Update runs a fixed chain of steps each frame: pick a direction and
 * horizontal speed, start jumps, tilt the body to the rail normal, apply gravity, carry it with a
 * platform, move the controller, spin the wheels and refresh the stand and fall state. The steps
 * share the motion, jump, speed and velocity fields, so each one reads what earlier steps or the
 * previous frame wrote. BeHurt switches to a dying state in which iTween paths move the car and
 * rider away. OnCompleteDeath then hides everything, and ReInstanll puts all pieces back at the
 * spawn point.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class Enemy_tubmole: MonoBehaviour
{
    /// <summary>
    /// GetCanBeAttack treats Stop, e_EnemyStatMove and Jump as attackable, while Dying and Rebirth
    /// make Update skip all movement.
    /// </summary>
    public enum EnemyState
    {
        e_EnemyStateStop,
        e_EnemyStatMove,
        e_EnemyStateJump,
        e_EnemyStateBeAttack,
        e_EnemyStateDying,
        e_EnemyStateRebirth
    }
    
    /// <summary>
    /// Starts at e_EnemyStateStop, the enum's zero value; BeHurt sets Dying, OnCompleteDeath may
    /// set Rebirth, and ReInstanll sets e_EnemyStatMove.
    /// </summary>
    private EnemyState m_EnemyState;
    private CharacterController m_Controller;
    
    /// <summary>
    /// Car and rider child objects: Start records their local pose, BeHurt tweens each along its
    /// own fall path and ReInstanll restores them. Start reads both without a check, so both must
    /// be assigned.
    /// </summary>
    public GameObject m_gObjCar;
    public GameObject m_gObjTubomle;
    
    /// <summary>
    /// Facing sign; ApplyMove and ApplyGo use its negative, so the default 1 drives the enemy
    /// toward negative x.
    /// </summary>
    private int m_iDirection = 1;
    private Transform m_tfPlatformStandOn;
    private Vector3 m_vec3PlatformStandOnLocalPoint = Vector3.zero;
    private Vector3 m_vec3PlatformStandOnGlobalPoint = Vector3.zero;
    private Vector3 m_vec3PlatformVelocity = Vector3.zero;
    public bool m_bCanControl = true;
    /// <summary>
    /// Z value that FixedUpdate pins the enemy to on every physics step.
    /// </summary>
    public float m_fFixZorder;
    private float m_fLocationLock;

    public float m_fWalkSpeed = 60;
    public float m_fWalkSmooth = 50;
    public float m_fInAirRotationSmooth = 5.0f;

    /// <summary>
    /// Flags returned by the last CharacterController.Move; ApplyGravity reads the Above bit on the
    /// next frame to end a rise under a ceiling.
    /// </summary>
    public CollisionFlags m_CollisionFlag;
    /// <summary>
    /// When true, ApplyMove ignores m_iDirection and always heads toward negative x.
    /// </summary>
    public bool m_bLockHorizonalSpeed = true;


    #region Moving
    //人物运动状态
    public enum eMotion
    {
        e_Motion_Stand = 0,
        e_Motion_Move,
        e_Motion_Rush,
        e_Motion_Die
    }
    
    //跳跃状态
    public enum eJump
    {
        e_Jump_Up_Low = 0,
        e_Jump_Up_High,
        e_Jump_Down,
        e_Jump_Ground
    }
    
    //移动状态
    public enum eGroundMove
    {
        e_GroundMove_None = 0,
        e_GroundMove_Running,
        e_GroundMove_Slowwing,                //慢跑
        e_GroundMove_Crouch                    //下蹲
    }
    
    private eMotion m_eMotion = eMotion.e_Motion_Stand;
    private eMotion m_eLastMotion = eMotion.e_Motion_Stand;
    
    private eJump m_eJump = eJump.e_Jump_Ground;
    private eJump m_eLastJump = eJump.e_Jump_Ground;
    
    private eGroundMove m_eGroundMove = eGroundMove.e_GroundMove_None;
    private eGroundMove m_eLastGroundMove = eGroundMove.e_GroundMove_None;
    
    private bool m_bFTurbo = false;
    
    #endregion
    
    #region Jump
    
    public float m_fMinHeight = 15.0f;
    public float m_fMaxHeight = 18.0f;
    /// <summary>
    /// Minimum time in seconds after a jump start before ApplyJump may start another.
    /// </summary>
    private float m_fJumpButtonRepeatTime = 0.05f;
    private float m_fJumpButtonTimeOut = 0.15f;
    
    public bool m_bReachApex = false;
    
    //降落的最高点
    private float m_fFallHeight;
    
    private Vector3 m_vec3LastPosition = Vector3.zero;
    /// <summary>
    /// Extra x speed, signed by -m_iDirection, that ApplyGo adds only while the enemy is airborne.
    /// </summary>
    public float m_fInAirAcceleration;
    /// <summary>
    /// Y position at the last jump start; ApplyGravity measures both jump height limits from it.
    /// </summary>
    private float m_fLastJumpHeight;
    //移动速度
    private float m_fHorizontalSpeed;
    
    private float m_fVerticalSpeed;
    private float m_fLastJumpButtonTime;
    
    //移动方向
    private Vector3 m_vec3Direcion = Vector3.zero;
    
    /// <summary>
    /// Last upward-facing normal from a RailRay surface, set in OnControllerColliderHit and used by
    /// ApplyRotation to tilt the body.
    /// </summary>
    private Vector3 m_vec3HitNormal = Vector3.zero;
    
    //平滑修正
    private float m_fYAxisSmoothing = 0.2f;
    //滞空时间
    public float m_fHangTime;
    
    public float m_fGravity = 200.0f;
    //下降到的最大速度
    public float m_fMaxFallSpeed = 200.0f;
    
    /// <summary>
    /// Actual velocity measured from the displacement of the last Move, which drives the wheel
    /// spin.
    /// </summary>
    private Vector3 m_vec3Velocity = Vector3.zero;
    
    private Vector3 m_vec3InAirVelocity = Vector3.zero;
    private Vector3 m_vec3LastInAirVelocity = Vector3.zero;
    
    #endregion
    
    #region Crouch
    
    //下蹲时角色高度
    private float m_fBeforeCrouchHeight = 20.0f;
    //下蹲时角色中心坐标
    private Vector3 m_vec3BefroeCrouchCenter = new Vector3(-1, 10, 4.25f);
    //下蹲后角色高度
    private float m_fAfterCrouchHeight = 14.38f;
    //下蹲后角色中心坐标
    private Vector3 m_vec3AfterCrouchCenter = new Vector3(-1, 7.0f, 4.25f);
    private bool m_bCrouched = false;
    
    #endregion
    
    /// <summary>
    /// Offsets from the enemy's position where ApplyRotation starts its downward rail probes, one
    /// ahead and one behind; OnDrawGizmos shows them.
    /// </summary>
    public Vector3 m_vec3ForwardDetectOffset = new Vector3(-8, 7, 4.45f);
    public Vector3 m_vec3BackDetectOffset = new Vector3(6.58f, 7, 4.5f);
    
    /// <summary>
    /// ApplyWheelRoll indexes four entries, so the array needs at least four wheels.
    /// </summary>
    public GameObject[] m_objWheels;
    public GameObject m_gBeAttackEffect;
    
    public int m_iHealth = 1;
    private int m_iCurrentHealth = 1;
    public bool m_bCanRebirth = false;
    
    /// <summary>
    /// Cleared by the first accepted BeHurt so later hits are ignored until ReInstanll sets it
    /// again.
    /// </summary>
    private bool m_bCanAttack = true;
    private bool m_bReadToDeath = false;
    private bool m_bHadlayBeAttackEffect = false;
    public float m_fDeathFallDownTime = 5;
    /// <summary>
    /// Update does nothing while this is false; SetActive and ActiveEnemyTrigger set it, while
    /// ReInstanll and a death without rebirth clear it.
    /// </summary>
    private bool m_bActive = false;

    private Vector3 m_v3AwakePos = Vector3.zero;
    private Vector3 m_v3CarInitPos = Vector3.zero;
    private Vector3 m_v3TubomleInitPos = Vector3.zero;
    
    private Quaternion m_qCarInitRotion;
    private Quaternion m_qTubomleInitRotion;
    
    /// <summary>
    /// Captures the spawn position and the car's and rider's places once; ReInstanll later restores
    /// them but never the enemy's own rotation.
    /// </summary>
    void Start()
    {
        m_Controller = GetComponent<CharacterController>();
        m_Controller.slopeLimit = 90f;
        
        m_v3AwakePos = transform.position;
        m_v3CarInitPos = m_gObjCar.transform.localPosition;
        m_v3TubomleInitPos = m_gObjTubomle.transform.localPosition;
        m_qCarInitRotion = m_gObjCar.transform.localRotation;
        m_qTubomleInitRotion = m_gObjTubomle.transform.localRotation;
        m_vec3Direcion = transform.InverseTransformDirection(Vector3.zero);
    }
    
    /// <summary>
    /// Puts a dead or moved enemy back at its spawn point with full health, colliders, controller
    /// and renderers enabled and the e_EnemyStatMove state. It leaves the enemy inactive until
    /// SetActive or ActiveEnemyTrigger runs.
    /// </summary>
    void ReInstanll()
    {
        m_bCanAttack = true;
        transform.position = m_v3AwakePos;
        // Car and rider come back from the ends of their death paths.
        m_gObjCar.transform.localPosition = m_v3CarInitPos;
        m_gObjCar.transform.localRotation = m_qCarInitRotion;
        m_gObjTubomle.transform.localPosition = m_v3TubomleInitPos;
        m_gObjTubomle.transform.localRotation = m_qTubomleInitRotion;
        m_bActive = false;
        m_iCurrentHealth = m_iHealth;
        m_bReadToDeath = false;
        m_bHadlayBeAttackEffect = false;
        
        // Re-arms the activation trigger child; without a child of that name FindChild returns
        // null and the call throws.
        transform.FindChild("ActiveThis").GetComponent<BoxCollider>().enabled = true;
        
        m_EnemyState = EnemyState.e_EnemyStatMove;
        m_Controller.enabled = true;
        gameObject.GetComponent<BoxCollider>().enabled = true;
        Renderer[] renderers  = GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers)
        {
            rend.enabled = true;
        }
        animation.Play("Take 001");
    }
    
    void SetActive(bool _enabled)
    {
        m_bActive = _enabled;
    }
    
    void ActiveEnemyTrigger()
    {
        m_bActive = true;
    }
    
    void FixedUpdate()
    {
        // Keeps the enemy on the fixed z plane, so moves and collisions never push it out of
        // depth.
        transform.position = new Vector3(transform.position.x,transform.position.y,m_fFixZorder);
    }
    
    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position+m_vec3ForwardDetectOffset, 1);
        Gizmos.DrawRay(transform.position+m_vec3ForwardDetectOffset, Vector3.down);
        Gizmos.DrawSphere(transform.position+m_vec3BackDetectOffset, 1);
        Gizmos.DrawRay(transform.position+m_vec3BackDetectOffset, Vector3.down);
    }
    
    /// <summary>
    /// Runs last in Update so m_vec3LastPosition holds the end-of-frame position for the next
    /// comparison. A grounded enemy that did not move becomes Stand, and an airborne one that
    /// dropped more than one unit since the last frame becomes Down.
    /// </summary>
    void CheckStandState()
    {
        if(m_eJump == eJump.e_Jump_Ground && transform.position == m_vec3LastPosition)
        {
            m_eMotion = eMotion.e_Motion_Stand;
        }
        else if(m_Controller.isGrounded == false)//非接触地面的状态
        {
            if(transform.position.y < m_vec3LastPosition.y - 1)//下降状态
            {
                m_eJump = eJump.e_Jump_Down;
            }
        }
        m_vec3LastPosition = transform.position;
    }
    
    void Update()
    {
        // Debug keys: r respawns and h hurts. They are checked before the early return, so they
        // work even while the enemy is dying or inactive.
        if(Input.GetKeyDown("r"))
        {
            ReInstanll();
        }
        if(Input.GetKeyDown("h"))
        {
            BeHurt(0);
        }
        
        // While dying, the tween owns the transform; running movement here would fight iTween over
        // position. A dead enemy waiting for rebirth has its controller off and does not move.
        if(m_EnemyState == EnemyState.e_EnemyStateDying || m_EnemyState == EnemyState.e_EnemyStateRebirth || !m_bActive)
        {
            return;
        }
        
        if(m_fLocationLock > 0)
        {
            m_fLocationLock -= Time.deltaTime;
        }
        else
        {
            m_fLocationLock = 0;
        }
        
        // With control off, direction and jump start are skipped, while rotation, gravity,
        // movement and wheel spin still run.
        if(m_bCanControl)
        {
            ApplyMove();
            ApplyJump();
        }
        
        ApplyRotation();
        ApplyGravity();
        ApplyMovePlatform();
        ApplyGo();
        ApplyWheelRoll();
        CheckStandState();
    }
    
    /// <summary>
    /// Acts only in Stand or Move motion, where it sets a unit direction along x. When grounded it
    /// also resets the jump state to Ground and sets the ground move to Running with a new
    /// horizontal speed; in the air it only clears the ground move.
    /// </summary>
    void ApplyMove()
    {
        float fXDirection = -m_iDirection;
        float fYvelocityOffset = 0.0f;
        if(m_bLockHorizonalSpeed)
        {
            fXDirection = -1;
        }
        if(m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move)
        {
            m_vec3Direcion = new Vector3(fXDirection, 0 , 0);
            if(m_Controller.isGrounded)
            {
                m_eJump = eJump.e_Jump_Ground;
                if(fYvelocityOffset != -1)
                {
                    m_eGroundMove = eGroundMove.e_GroundMove_Running;
                    m_fHorizontalSpeed -= m_fWalkSpeed;
                    if(m_fHorizontalSpeed < m_fWalkSpeed)
                    {
                        m_fHorizontalSpeed = Mathf.Lerp(m_fHorizontalSpeed, Mathf.Min(Mathf.Abs(fXDirection), 1) * m_fWalkSpeed, m_fWalkSmooth * Time.time);
                    }
                }
                else
                {
                    m_eGroundMove = eGroundMove.e_GroundMove_Crouch;
                }
            }
            else
            {
                m_eGroundMove = eGroundMove.e_GroundMove_None;
            }
        }
    }
    
    /// <summary>
    /// Starts a jump of m_fMinHeight, and only in Rush motion. It never starts one within
    /// m_fJumpButtonRepeatTime (0.05 s) of the previous jump start.
    /// </summary>
    void ApplyJump()
    {
        if(m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time)
        {
            return;
        }

        if(m_eMotion == eMotion.e_Motion_Rush)
        {
            ActionBeforeJump(m_fMinHeight);
        }
    }
    
    /// <summary>
    /// While rising below the jump start y plus m_fMaxHeight with no ceiling hit, the vertical
    /// speed is held and the jump turns from Up_Low to Up_High once above start plus m_fMinHeight.
    /// Otherwise gravity applies: doubled when moving and falling, halved when that fall is in
    /// turbo, and clamped at -m_fMaxFallSpeed.
    /// </summary>
    void ApplyGravity()
    {
        if(m_eJump == eJump.e_Jump_Up_Low || m_eJump == eJump.e_Jump_Up_High)
        {
            // The first frame with negative speed in an up state marks the apex, records its
            // height and switches the jump to Down.
            if(!m_bReachApex && m_fVerticalSpeed < 0.0f)
            {
                m_bReachApex = true;
                m_fFallHeight = transform.position.y;
                m_eJump = eJump.e_Jump_Down;
            }
        }
        
        m_fHangTime += Time.deltaTime;
        
        if(m_fVerticalSpeed > 0.0f && transform.position.y < m_fMaxHeight + m_fLastJumpHeight && ((m_CollisionFlag & CollisionFlags.Above) == 0))
        {
            if(m_eJump == eJump.e_Jump_Up_Low)
            {
                if(transform.position.y > m_fMinHeight + m_fLastJumpHeight)
                {
                    m_eJump = eJump.e_Jump_Up_High;
                }
            }
        }
        else
        {
            if(m_eMotion == eMotion.e_Motion_Move && m_eJump == eJump.e_Jump_Down)
            {
                if(m_bFTurbo)//加速状态
                {
                    m_fVerticalSpeed -= 0.5f * m_fGravity * Time.deltaTime;
                }
                else
                {
                    m_fVerticalSpeed -= 2.0f * m_fGravity * Time.deltaTime;
                }
            }
            else
            {
                m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
            }
            // With m_fGravity 200 and a 0.02 s frame the step is 4, or 8 when doubled and 2 with
            // turbo; by default the clamp stops the fall at -200.
            m_fVerticalSpeed = Mathf.Max(m_fVerticalSpeed, -m_fMaxFallSpeed);
        }
    }
    
    /// <summary>
    /// Carries the enemy by however far its platform moved since ApplyGo stored the contact point
    /// in the platform's local space. The stored local point is mapped back to world space and the
    /// difference is added to the position. A 2-unit shift in a 0.02 s frame gives a platform
    /// velocity of 100 units per second.
    /// </summary>
    void ApplyMovePlatform()
    {
        if(null != m_tfPlatformStandOn)
        {
            Vector3 vec3NewGlobalPoint = m_tfPlatformStandOn.TransformPoint(m_vec3PlatformStandOnLocalPoint);
            Vector3 vec3Moveoffset = vec3NewGlobalPoint - m_vec3PlatformStandOnGlobalPoint;
            
            transform.position += vec3Moveoffset;
            // The same shift goes into the last position, so CheckStandState does not read the
            // platform's motion as the enemy's own.
            m_vec3LastPosition += vec3Moveoffset;
            m_vec3PlatformVelocity = vec3Moveoffset / Time.deltaTime;
            
        }
        else
        {
            m_vec3PlatformVelocity = Vector3.zero;
        }
        
        // The reference is cleared every frame, so it must be set again for the carry to continue.
        m_tfPlatformStandOn = null; 
        
    }
    
    /// <summary>
    /// Builds the frame velocity from direction times horizontal speed plus vertical speed, adding
    /// m_fInAirAcceleration along x while airborne, then scales it by the frame time and moves the
    /// controller. It keeps the collision flags for the next ApplyGravity and measures the real
    /// velocity from the position change, so a blocked move gives the wheels a smaller speed.
    /// </summary>
    void ApplyGo()
    {
        Vector3 vec3MoveOffset;
        if(m_Controller.isGrounded)
        {
            vec3MoveOffset = m_vec3Direcion*m_fHorizontalSpeed 
                + new Vector3(0, m_fVerticalSpeed, 0);
        }
        else
        {
            vec3MoveOffset = m_vec3Direcion*m_fHorizontalSpeed 
                + new Vector3(-m_iDirection*m_fInAirAcceleration, m_fVerticalSpeed, 0);
        }
        
        vec3MoveOffset *= Time.deltaTime;
        Vector3 vec3Position = transform.position;
        
        m_CollisionFlag = m_Controller.Move(vec3MoveOffset);
        
        
        m_vec3Velocity = (transform.position - vec3Position)/Time.deltaTime;
        
        // Any set direction switches the motion to Move, which ApplyMove, ApplyGravity and
        // ApplyRotation check.
        if(m_vec3Direcion.sqrMagnitude > 0.1f )
        {
            m_eMotion = eMotion.e_Motion_Move;
        }
        
        // Stores the new contact point in platform-local space for the next ApplyMovePlatform.
        if(null != m_tfPlatformStandOn)
        {
            m_vec3PlatformStandOnGlobalPoint = transform.position;
            m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint(m_vec3PlatformStandOnGlobalPoint);
        }
        
        if(m_Controller.isGrounded)
        {
            m_vec3InAirVelocity = Vector3.zero;
            Vector3 vec3MoveDis = m_vec3Direcion * m_fHorizontalSpeed;
            
            if(vec3MoveDis.sqrMagnitude > 0.0f)
            {
                // Keeps the direction a unit vector while grounded.
                m_vec3Direcion = vec3MoveDis.normalized;
            }
        }
    }
    
    /// <summary>
    /// The launch speed sqrt(2hg) is the speed that reaches height h under constant gravity g; with
    /// h 15 and g 200 it is sqrt(6000), about 77.5 units per second. The method also puts the jump
    /// in Up_Low and clears the apex flag. It records the start time for ApplyJump's repeat check
    /// and the start y for ApplyGravity's height limits.
    /// </summary>
    void ActionBeforeJump(float _fHeight)
    {
        m_fVerticalSpeed = Mathf.Sqrt(2.0f*_fHeight*m_fGravity);
        m_vec3InAirVelocity = m_vec3LastInAirVelocity;
        
        m_eMotion = eMotion.e_Motion_Move;
        m_eJump = eJump.e_Jump_Up_Low;
        m_bReachApex = false;
        
        m_fLastJumpButtonTime = Time.time;
        m_fLastJumpHeight = transform.position.y;
    }
    
    /// <summary>
    /// Acts only on the ground while moving. When the front probe finds anything within 20 units
    /// below, the rotation moves 20 percent of the way toward one whose up matches the last rail
    /// normal. When only the back probe finds something, the vertical speed is zeroed, and with
    /// neither nothing changes.
    /// </summary>
    void ApplyRotation()
    {
        if(m_eJump == eJump.e_Jump_Ground && m_eMotion == eMotion.e_Motion_Move)
        {
            if(Physics.Raycast(transform.position+ m_vec3ForwardDetectOffset,Vector3.down,20))
            {
                transform.rotation = Quaternion.Slerp(
                    transform.rotation,
                    Quaternion.FromToRotation(Vector3.up, m_vec3HitNormal),
                    m_fYAxisSmoothing);
            }
            else if(Physics.Raycast(transform.position+ m_vec3BackDetectOffset,Vector3.down,20))
            {
                m_fVerticalSpeed = 0;
            }
        }
    }
    
    /// <summary>
    /// Spins each wheel about its local z by the x velocity in degrees per frame, so faster
    /// movement spins faster and reversing reverses the spin.
    /// </summary>
    void ApplyWheelRoll()
    {
        for(int i =0;i< 4;i++)
        {
            m_objWheels[i].transform.Rotate(0,0,m_vec3Velocity.x);
        }
    }
    
    public bool GetCanBeAttack()
    {
        return m_EnemyState == EnemyState.e_EnemyStateJump
            || m_EnemyState == EnemyState.e_EnemyStateStop
            || m_EnemyState == EnemyState.e_EnemyStatMove;
    }
    
    /// <summary>
    /// Kills the enemy on the first accepted hit, whatever the argument. It cancels pending Invoke
    /// calls and disables the box collider and controller, so no more hits or moves happen. It
    /// plays the hit effect once and sends the car and rider down their named iTween paths over
    /// m_fDeathFallDownTime seconds; only the rider's tween calls OnCompleteDeath.
    /// </summary>
    public void BeHurt(int _subBlood)
    {
        if(!m_bCanAttack)
        {
            return;
        }
        CancelInvoke();
        m_bCanAttack = false;
        m_EnemyState = EnemyState.e_EnemyStateDying;
        GetComponent<BoxCollider>().enabled = false;
        
        CharacterController _controller = GetComponent<CharacterController>();
        _controller.enabled = false;
        // The effect is spawned at the EffectPos child, turned 90 degrees about x and removed
        // after 2 seconds.
        if(m_gBeAttackEffect && !m_bHadlayBeAttackEffect)
        {
            m_bHadlayBeAttackEffect = true;
            Vector3 eff_position =transform.FindChild("EffectPos").position;
            GameObject effect =  Instantiate(m_gBeAttackEffect, eff_position,
                                             new Quaternion(0.0f, 0.0f, 0.0f, 0.0f)) as GameObject;
            effect.transform.Rotate(90,0,0);
            Destroy(effect,2);
        }
        
        if(m_gObjCar)
        {
            // The path is shifted in x and y so its first point lands on the car, and the car's
            // position is prepended; z comes from the path. With the car at x 100, y 5 and a path
            // starting at 0, 0, the point 10, -20 becomes 110, -15.
            Vector3[] carPath = iTweenPath.GetPath("carFallDwon");
            int tCount = carPath.Length;
            Vector3[] pathPoints = new Vector3[tCount+1];
            pathPoints[0] = m_gObjCar.transform.position;
            float xoff = m_gObjCar.transform.position.x-carPath[0].x;
            float yoff = m_gObjCar.transform.position.y-carPath[0].y;
            for(int i=0;i<tCount;i++)
            {
                pathPoints[i+1] = new Vector3(carPath[i].x+xoff,carPath[i].y+yoff,carPath[i].z);
            }
            iTween.MoveTo(m_gObjCar,iTween.Hash("path",pathPoints,"time",m_fDeathFallDownTime,"movetopath",false,"easetype",iTween.EaseType.linear));
        }
        if(m_gObjTubomle)
        {
            Vector3[] tubmolePath = iTweenPath.GetPath("tubmoleFallDown");
            int tCount = tubmolePath.Length;
            Vector3[] pathPoints = new Vector3[tCount+1];
            pathPoints[0] = m_gObjTubomle.transform.position;
            float xoff = m_gObjTubomle.transform.position.x-tubmolePath[0].x;
            float yoff = m_gObjTubomle.transform.position.y-tubmolePath[0].y;
            for(int i=0;i<tCount;i++)
            {
                pathPoints[i+1] = new Vector3(tubmolePath[i].x+xoff,tubmolePath[i].y+yoff,tubmolePath[i].z);
            }
            // Same shift as the car's path; the equal duration makes both land together, and the
            // completion callback goes to this object.
            iTween.MoveTo(m_gObjTubomle,iTween.Hash("path",pathPoints,"time",m_fDeathFallDownTime,"movetopath",false,"easetype",iTween.EaseType.linear,
                                                    "looktarget",transform.position,"looktime",0,"oncomplete","OnCompleteDeath","oncompletetarget",gameObject));
        }
    }
    
    /// <summary>
    /// Hides every child renderer. With rebirth allowed the state becomes Rebirth; otherwise the
    /// enemy turns inactive while staying Dying. Either way Update stays idle until ReInstanll
    /// runs.
    /// </summary>
    void OnCompleteDeath()
    {
        Renderer[] renderers  = GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers)
        {
            rend.enabled = false;
        }
        if(m_bCanRebirth)
        {
            m_EnemyState = EnemyState.e_EnemyStateRebirth;
        }
        else
        {
            m_bActive = false;
        }
    }
    
    /// <summary>
    /// Only upward-facing normals from RailRay surfaces are kept, so walls and undersides do not
    /// tilt the body.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit _hit)
    {
        if(_hit.collider.gameObject.CompareTag("RailRay"))
        {
            if(_hit.normal.y > 0)
            {
                m_vec3HitNormal = _hit.normal;
            }
        }
    }
    
    /// <summary>
    /// Entering a DeathArea trigger destroys the whole enemy two seconds later.
    /// </summary>
    void OnTriggerEnter(Collider _collider)
    {
        if(_collider.gameObject.CompareTag("DeathArea"))
        {
            Destroy(gameObject,2);
        }
    }
}
