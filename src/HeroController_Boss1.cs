/*
 * Drives a side-view player character on a CharacterController from touch-pad input. Update counts
 * down shared timers and then runs a fixed chain of Apply steps: move, jump, gravity, platform
 * carry, the physical move, crouch, blow, attack, rush and grab. These steps adjust shared speed
 * and state fields, and CheckStandState and SendStateMessage then turn state changes into
 * animation plays. Clip-end events registered in SetAllAnimationParams call back into the Did...
 * methods, which advance the motion state. Collision and trigger callbacks deal or take damage,
 * pick up moving platforms, queue push-up jumps and relay camera-area messages. Death waits
 * m_fDieHoldTime, after which DidRelived resets the fields and respawns the hero at the last save
 * position.
 */
using UnityEngine;
using System.Collections;


[AddComponentMenu("MELBEVIA/Player/HeroController_Boss1")]
[RequireComponent(typeof(CharacterController))]

public class HeroController_Boss1 : MonoBehaviour
{
	private GameObject m_ObjRocket;

	/// <summary>
	/// Must carry a SaveList component. Start reads it before DidBorn, and both DidBorn and
	/// DidRelived take the respawn position from it.
	/// </summary>
	public GameObject m_ObjSaveList;
	private SaveList m_SaveList;

    // 控制腳色移動方式，方塊為本身，球體為確實正面方向
    public bool m_bFixZorder = true;

	/// <summary>
	/// When false, Update skips ApplyMove and ApplyJump, but gravity, the physical move and the
	/// other steps keep running. Entering the Die motion clears it, and Restart sets it back.
	/// </summary>
	public bool m_bCanControl = true;

	public float m_fFlyTimeLimit = 1f;					//飛行時間限制
	public float m_fTurnRoundTimeLimit = 0.5f;			//回正時間限制
	public float m_fWalkSpeed = 25f;						//跑步速度
	public float m_fWalkSmooth = 50f;						//跑步提速時間
	public float m_fRotationSmooth = 10f;				//轉向平順時間
	public float m_fInAirRotationSmooth = 5f;			//空中轉向平順時間
	/// <summary>
	/// Normally cycles Up_Low, then Up_High once the jump is held past the minimum height, then
	/// Down at the apex or on a fall, then Ground on landing. m_eLastJump trails it so that
	/// SendStateMessage reacts to each change only once.
	/// </summary>
	[System.NonSerialized] public eJump m_eJump = eJump.e_Jump_Ground;	// 跳躍動作
	private eJump m_eLastJump = eJump.e_Jump_Ground;		// 上個跳躍動作
	public float m_fMinHeight = 10.0f;					//跳躍最小高度
	public float m_fMaxHeight = 15.0f;					//跳躍最大高度
	public float m_fFallHeightAnimation = 30.0f;			//跌落時間距限制
	/// <summary>
	/// ApplyJump ignores everything within the repeat time of the last jump, and a grounded press
	/// only counts after the timeout. Example with a jump at 2.00 s: a press at 2.03 s is ignored,
	/// a press at 2.10 s is checked but refused, and a press at 2.16 s jumps.
	/// </summary>
	[System.NonSerialized] public float m_fJumpButtonRepeatTime = 0.05f;	//按跳躍鍵時,偵測到幾秒會執行動作.
	[System.NonSerialized] public float m_fJumpButtonTimeOut = 0.15f;		//按跳躍鍵時,多久後不相信是否有執行動作.
	[System.NonSerialized] public float m_fFireButtonRepeatTime = 0.05f;	//按攻鍵時,偵測到幾秒會執行動作.

	/// <summary>
	/// Holds the position at the end of the previous frame, written by CheckStandState and
	/// ApplyMovePlatform. Exact equality with the current position is how standing still and a
	/// blocked rush are detected.
	/// </summary>
	private Vector3 m_vec3LastPosition = Vector3.zero;
    /// <summary>
    /// Set when the hero lands on top of a MovePlatform. ApplyMovePlatform clears it on the first
    /// frame the controller is not grounded.
    /// </summary>
    [System.NonSerialized] private Transform m_tfPlatformStandOn;
    /// <summary>
    /// Seconds of input lockout, counted down in Update and clamped to 0. While it is positive,
    /// GetDirectPadPos returns zero, so steering, crouching and rush triggers by pad stop.
    /// ApplyRush relies on it being exactly 0.
    /// </summary>
    [System.NonSerialized] public float m_fLocationLock = 0f;
	[System.NonSerialized] public CollisionFlags m_CollisionFlag = 0;

	/// <summary>
	/// Vertical speed loses m_fGravity per second and is clamped at -m_fMaxFallSpeed. With 200 and
	/// 100, a fall from rest reaches the cap after 0.5 s.
	/// </summary>
	public float m_fGravity = 200.0f;										//重力
	public float m_fMaxFallSpeed = 100.0f;									//重力最大力量
	/// <summary>
	/// Horizontal heading that ApplyGo multiplies by m_fHorizontalSpeed. It is zeroed during a
	/// turn-round so that no horizontal motion happens.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3Direcion = Vector3.zero;						//移動方向
	/// <summary>
	/// The real displacement per second measured around Controller.Move, so it includes blocking by
	/// collisions. GetVelocity returns it.
	/// </summary>
	[System.NonSerialized] public Vector3 m_vec3Velocity = Vector3.zero;						//總移動速度
	/// <summary>
	/// Platform carry works in two halves. After each move, ApplyGo stores the hero's position both
	/// in world space and in the platform's local space. Next frame, ApplyMovePlatform transforms
	/// the local point again, and the difference from the stored world point is how far the
	/// platform moved.
	/// </summary>
	[System.NonSerialized] private Vector3 m_vec3MoveDistance = Vector3.zero;							//平台移動距離
	[System.NonSerialized] private Vector3 m_vec3PlatformVelocity = Vector3.zero;						//平台的速度
	[System.NonSerialized] private Vector3 m_vec3PlatformStandOnLocalPoint = Vector3.zero;				//在平台上時,本身相對於平台的座標
	[System.NonSerialized] private Vector3 m_vec3PlatformStandOnGlobalPoint = Vector3.zero;				//紀錄本身是否有在平台上

    //垂直方向的飛行，使用控制飛行升力來達到移動效果

	[System.NonSerialized] public float m_fFlyTimeCounter = 0f;									//飛行時間
	/// <summary>
	/// Selects the rush length and rush clip, and enables floating while falling with jump held.
	/// </summary>
	public eFlyEquipment m_eFlyEquipment = eFlyEquipment.e_FlyEquipment_None;	//飛行器種類
	/// <summary>
	/// While positive, ApplyMove holds the direction at zero and plays the turning clip. When it
	/// runs out, the ground move state resets to None.
	/// </summary>
	[System.NonSerialized] public float m_fTurnRoundCounter = 0f;									//回正時間
	[System.NonSerialized] public float m_fTurnRoundX = 0f;										//Rotaion.y與方向鍵相反
	[System.NonSerialized] public eMotion m_eMotion = eMotion.e_Motion_Stand;			// 動作
	private eMotion m_eLastMotion = eMotion.e_Motion_Stand;						//上次動作
	[System.NonSerialized] public eGroundMove m_eGroundMove = eGroundMove.e_GroundMove_None;	// 地面動作
	private eGroundMove m_eLastGroundMove = eGroundMove.e_GroundMove_None;	//上次地面動作
	/// <summary>
	/// Set once per jump, on the first frame the vertical speed turns negative in an up state. That
	/// moment also records m_fFallHeight.
	/// </summary>
	[System.NonSerialized] public bool m_bReachApex = false;						// 頂點判斷
	/// <summary>
	/// While airborne, ApplyGo adds the pad's x value times this to the per-second horizontal
	/// motion.
	/// </summary>
	public float m_fInAirAcceleration;										//移動加速度,此數值大於等於走路速度(m_fWalkSpeed)不然無效果
	/// <summary>
	/// The height at which descent began. On landing, the drop from it is compared with 40 in Stand
	/// or with m_fFallHeightAnimation in Move to choose the hard-landing clip.
	/// </summary>
	private float m_fFallHeight = 0f;										//墜落時所在高度,判斷目前高度不及於此高度加上範圍就播放正常落下動畫

	/// <summary>
	/// A pending jump height, set by stomping an enemy or touching a JumpPlatform and consumed by
	/// ApplyJump. After consuming it, ApplyJump sets m_fPushUpHeightProtect to 0.3 s, so the
	/// grounded branch of ApplyGravity does not overwrite the new upward speed while the controller
	/// still reports ground contact.
	/// </summary>
	private float m_fPushUpHeight = 0f;									//有受影響的高度判斷
	private float m_fPushUpHeightProtect = 0f;								//為了保護機制,使上面判斷保養冬數冬寧後把跳躍設定為零
	/// <summary>
	/// The y position at jump start. The held-jump limits m_fMinHeight and m_fMaxHeight are
	/// measured above it.
	/// </summary>
	[System.NonSerialized] public float m_fLastJumpHeight = 0f;					//上次跳躍高度重設-本身益度位置
	[System.NonSerialized] public float m_fHorizontalSpeed = 0f;					//跑步方向速度
	[System.NonSerialized] public float m_fVerticalSpeed = 0f;					//重力方向速度
	[System.NonSerialized] public float m_fLastJumpButtonTime = 0f;				//上次施行跳躍時間
	[System.NonSerialized] public Vector3 m_vec3InAirVelocity = Vector3.zero;					//空中速度
	[System.NonSerialized] public Vector3 m_vec3LastInAirVelocity = Vector3.zero;				//離地時空中速度
	[System.NonSerialized] public float m_fLastFireButtonTime = 0f;			//上次施行攻擊時間
	[System.NonSerialized] public float m_fHangTime = 0f;					//在空中的累計時間

	/// <summary>
	/// Set only by the end event of the grovel clip. ApplyBlow requires it, so blowing waits until
	/// the crouch animation has finished.
	/// </summary>
	private bool m_bCrouched = false;						//是否有趴在地上,判斷是否要施行趴下吹氣還是一般吹氣

	/// <summary>
	/// Records a second double-tap made during an attack. The attack clip's end event then replays
	/// the attack once instead of moving on to the closing clip.
	/// </summary>
	[System.NonSerialized] public bool m_bKeepAttack = false;
	public int m_iAttackPower = 1;
	/// <summary>
	/// Raised by each stomp on an enemy and reset to 0 on every grounded frame of ApplyGravity.
	/// </summary>
	public int m_iAttackCombo = 0;					//可以造成連擊數
	/// <summary>
	/// Push-up heights after a stomp: the high one if jump is newly pressed on the contact frame,
	/// otherwise the low one.
	/// </summary>
	public float m_fAttackHigh = 20f;
	public float m_fAttackLow = 10f;

	//衝刺相關參數
	public float m_fRushTimeLimitNone = 0.6f;				//衝刺時間限制 非火箭時
	public float m_fRushTimeLimitRocket = 1f;				//衝刺時間限制 火箭時
	/// <summary>
	/// Elapsed rush time must exceed this before a pad reversal can cancel the rush, and that
	/// cancel only happens with fly equipment.
	/// </summary>
	public float m_fRushTimeReturnAble = 0.3f;			//衝刺時間不能反轉時間
	public float m_fRushSpeed = 60f;						//衝刺速度
	public float m_fRushTimeCoolDown = 1f;				//衝刺冷卻時間
	/// <summary>
	/// Time since the current rush started. It is reset when the rush ends and on every motion
	/// change.
	/// </summary>
	public float m_fRushTime = 0f;						//衝刺智時間
	[System.NonSerialized] public float m_fRushTimeCounter = 0f;					//衝刺紀錄時間
	/// <summary>
	/// Counts down after a rush. A new rush can only start once it is exactly 0, and Update-style
	/// clamping in ApplyRush guarantees that exact value.
	/// </summary>
	[System.NonSerialized] public float m_fRushTimeCoolDownCounter = 0f;		//衝刺冷卻時間
	/// <summary>
	/// Set once per blow, when the blow is held through the first huff clip. BeBlow triggers only
	/// react while it is set, and any motion change clears it.
	/// </summary>
	private bool m_bBlowed = false;

	[System.NonSerialized] public eGrab m_eGrab = eGrab.e_Grab_None;
	[System.NonSerialized] public eDirect m_eDirect = eDirect.e_Direct_None;	//面向方向
	/// <summary>
	/// Grab raycasts only hit colliders on physics layer 9.
	/// </summary>
	private int m_iRayLayerMask = 1 << 9;									//判斷玩家可抓的區域

	/// <summary>
	/// Offsets from the transform position, built in Start from the controller size: [0] at +radius
	/// x and half height, [1] at -radius x and half height, [2] at the top, [3] at the feet and [4]
	/// at the centre.
	/// </summary>
	private Vector3[] m_vec3GrabDetectPoint;									//偵測方向點
	private float m_fGrabUpDownDetectDistance;								//上下偵測長度
	private float m_fGrabLeftRightDetectDistance;							//左右偵測長度
	/// <summary>
	/// Surface normal of the current grab. SendStateMessage compares it with
	/// m_vec3LastGrabLastRayNormal to switch the standby clip only when the surface changes.
	/// </summary>
	public Vector3 m_vec3GrabLastRayNormal = Vector3.zero;					//紀錄當抓取時的normal
	public Vector3 m_vec3GrabLastRayPoint = Vector3.zero;						//紀錄抓取的座標
	public Vector3 m_vec3LastGrabLastRayNormal = Vector3.zero;					//紀錄抓取的normal
	/// <summary>
	/// A yaw of 0, 90 or 270 degrees, picked from the sign of the grab normal. ApplyGrabRotation
	/// adds it before aligning to the surface and removes it afterwards.
	/// </summary>
	[System.NonSerialized] public float m_fGrabNormalDirectArgY = 0f;							//紀錄normal y軸轉動角度
	private float m_fGrabLeaveSpeed = 70f;									//離開
	private float m_fGrabRotationSmooth = 0.2f;							//往上爬行時轉向速度

    public float m_fDieHoldTime = 3f;                   			//死亡後屍體保持時間
    /// <summary>
    /// DidInjury applies damage only while this is exactly 0. Update counts it down from
    /// s_InjuryProtextTime and snaps it to 0.
    /// </summary>
    public float m_fInjuryProtectTimeCounter = 0f;				//受到傷害反應保護時間
	public bool m_bHeroVisible = true;										//腳色是否可視
	private int m_iBlinkTimes = 0;											//規定無敵閃爍次數	
	/// <summary>
	/// HeroBlink copies this into m_iBlinkTimes. Eight toggles leave the hero visible at the end,
	/// and with a 0.3 s interval the blinking lasts 1 + 8 × 0.3 = 3.4 s, inside the 4 s protection.
	/// </summary>
	private int s_iBlinkTimes = 8;										//規定無敵閃爍次數	
	public float m_fBlinkInterval = 0.3f;									//規定無敵閃爍間隔	
	/// <summary>
	/// Together with m_fAttackMessageSendTime, this limits contact handling to once per
	/// m_fAttackEnemyInterval for the same enemy. Touching a different enemy is handled
	/// immediately.
	/// </summary>
	private GameObject m_objLastHitEnemy = null;	//紀錄接觸的物件
	private EnemyAttack m_LastEnemyAttack = null;	//紀錄接觸的物件的attackScript
	private float m_fAttackMessageSendTime = 0f;		//間隔偵測相撞時間
	public float m_fAttackEnemyInterval = 1f;		//間隔偵測相撞時間
	private SHFade m_HeroFade;	//fade控制
	
	/// <summary>
	/// While set, movement and gravity stop and only jump presses are forwarded to a Barrel-tagged
	/// controller as Fire. GetControl and ReleaseControl switch it.
	/// </summary>
	private bool m_bOtherControl = false;
	private Transform m_tfOtherControl = null;
	
	private PlayerTouchKeys m_TouchKeys;
	private CharacterController m_Controller;
	private GameCollection m_GameCollection;
	private HeroDetectEnemy m_DetectEnemy;

	/// <summary>
	/// s_vec3Left points along +x and s_vec3Right along -x, matching the negated pad x used for
	/// movement everywhere in this class.
	/// </summary>
	private static Vector3 s_vec3Left = new Vector3(1f, 0f, 0f);
	private static Vector3 s_vec3Right = new Vector3(-1f, 0f, 0f);
	private static Vector3 s_vec3Up = new Vector3(0f, 1f, 0f);
	private static Vector3 s_vec3Down = new Vector3(0f, -1f, 0f);
	private static float s_InjuryProtextTime = 4f;			//受到傷害反應保護時間

	#region public function
	/// <summary>
	/// The z plane shared by every instance. FixedUpdate pins the hero to it, and DidBorn and
	/// DidRelived set it to the save point's z plus 8.
	/// </summary>
	public static float s_fFixZorder = 0f;

	/// <summary>
	/// Lets other objects move the hero's z plane.
	/// </summary>
	static public void SetZOrder( float _fZOrder )
	{
		s_fFixZorder = _fZOrder;
	}
	#endregion

	#region Unity function
	// Use this for initialization
	void Start()
	{
		// Order matters here: m_SaveList has to be set before DidBorn on the last line reads the
		// spawn position from it.
		m_SaveList = m_ObjSaveList.GetComponent<SaveList>();
		m_DetectEnemy = GetComponentInChildren<HeroDetectEnemy>();
		m_TouchKeys = GameObject.Find("ControlPad").GetComponent<PlayerTouchKeys>();
		m_Controller = GetComponent<CharacterController>();
		m_GameCollection = GameObject.Find("PlayingGUI").GetComponent<GameCollection>();
		// The inverse transform of a zero vector is zero, so the hero starts with no heading.
		m_vec3Direcion = this.transform.InverseTransformDirection(Vector3.zero);
		SetAllAnimationParams();
		m_HeroFade = new SHFade(gameObject);
		// These points need the CharacterController from the lines above. Up/down rays reach one
		// controller height, and side rays reach one diameter.
		m_vec3GrabDetectPoint = new Vector3[5];
		m_vec3GrabDetectPoint[0] = new Vector3(m_Controller.radius, m_Controller.height / 2, 0);
		m_vec3GrabDetectPoint[1] = new Vector3(-m_Controller.radius, m_Controller.height / 2, 0);
		m_vec3GrabDetectPoint[2] = new Vector3(0, m_Controller.height, 0);
		m_vec3GrabDetectPoint[3] = new Vector3(0, 0, 0);
		m_vec3GrabDetectPoint[4] = new Vector3(0, m_Controller.height / 2, 0);
		m_fGrabUpDownDetectDistance = m_Controller.height * 1.0f;
		m_fGrabLeftRightDetectDistance = m_Controller.radius * 2;
		DidBorn();
	}
    // 當物件回復為初始狀態時，做的特別動作。比方說變數的重整
    private void Restart()
	{
		// Returns the runtime state to spawn defaults before DidRelived repositions the hero.
		// Tuning fields stay as they are, except m_iAttackPower, which goes back to 1, and
		// m_bFixZorder, which goes back to true.
		m_tfPlatformStandOn = null;					//是否有和任何Platform接觸到
		m_vec3PlatformStandOnLocalPoint = Vector3.zero;
		m_vec3PlatformStandOnGlobalPoint = Vector3.zero;
		m_vec3PlatformVelocity = Vector3.zero;

        // 控制腳色移動方式，方塊為本身，球體為確實正面方向
        m_bFixZorder = true;
		m_fLocationLock = 0f;							//停止操控時間
		m_CollisionFlag = 0;							//是否有碰撞到地板
		m_bCanControl = true;

		m_bOtherControl = false;
		m_tfOtherControl = null;
		
		m_eFlyEquipment = eFlyEquipment.e_FlyEquipment_None;
		m_fFlyTimeCounter = 0f;						//飛行時間
		m_fTurnRoundCounter = 0f;						//回正時間
		m_fTurnRoundX = 0f;							//Rotaion.y與方向鍵相反
		m_eMotion = eMotion.e_Motion_Stand;				// 一般走路
		m_eLastMotion = eMotion.e_Motion_Stand;			//上次動作
		m_eGroundMove = eGroundMove.e_GroundMove_None;				// 地面動作
		m_eLastGroundMove = eGroundMove.e_GroundMove_None;	//上次地面動作
		m_eJump = eJump.e_Jump_Ground;							// 跳躍動作
		m_eLastJump = eJump.e_Jump_Ground;				// 上個跳躍動作
		m_bReachApex = false;							// 頂點判斷
		m_fFallHeight = 0f;							//墜落時所在高度,判斷目前高度不及於此高度加上範圍就播放正常落下動畫
		m_fPushUpHeight = 0f;							//有受影響的高度判斷
		m_fPushUpHeightProtect = 0f;					//為了保護機制,使上面判斷保養冬數冬寧後把跳躍設定為零
		m_fLastJumpHeight = 0f;						//上次跳躍高度重設-本身益度位置
		m_fHorizontalSpeed = 0f;						//跑步方向速度
		m_fVerticalSpeed = 0f;							//重力方向速度
		m_fLastJumpButtonTime = 0f;					//上次施行跳躍時間

		m_vec3LastPosition = Vector3.zero;				//上個物件座標
		m_fHangTime = 0f;								//在空中的累計時間
		m_vec3Direcion = Vector3.zero;					//移動方向
		m_vec3Velocity = Vector3.zero;					//總移動速度
		m_vec3InAirVelocity = Vector3.zero;			//空中速度
		m_vec3LastInAirVelocity = Vector3.zero;			//離地時空中速度
		m_bCrouched = false;							//是否有趴下
		m_iAttackPower = 1;
		m_bKeepAttack = false;
		m_fRushTime = 0f;								//衝刺智時間
		m_fRushTimeCounter = 0f;						//衝刺紀錄時間
		m_fRushTimeCoolDownCounter = 0f;				//衝刺冷卻時間
		m_bBlowed = false;
		m_eGrab = eGrab.e_Grab_None;
		m_eDirect = eDirect.e_Direct_None;				//面向方向

		m_vec3GrabLastRayNormal = Vector3.zero;		//紀錄當抓取時的normal
		m_vec3GrabLastRayPoint = Vector3.zero;			//紀錄抓取的座標
		m_vec3LastGrabLastRayNormal = Vector3.zero;	//紀錄抓取的normal
		m_fGrabNormalDirectArgY = 0f;						//紀錄normal y軸轉動角度

		m_fInjuryProtectTimeCounter = 0f;				//受到傷害反應保護時間
		m_bHeroVisible = true;							//腳色是否可視
		m_iBlinkTimes = 0;								//規定無敵閃爍次數
		m_objLastHitEnemy = null;						//紀錄接觸的物件
		m_LastEnemyAttack = null;						//紀錄接觸的物件
		m_fAttackMessageSendTime = 0f;					//間隔偵測相撞時間
	}

	// 固定相同時間下判斷位置圖元狀況
	void FixedUpdate()
	{
		// While another object controls the hero, its z is not pinned, so the controller can place
		// it freely.
		if(m_bOtherControl) { return; }

		if (m_bFixZorder)
		{
			// 平面方式，保留Z軸。
			transform.position = new Vector3(transform.position.x, transform.position.y, s_fFixZorder);
		}
	}

	void Update()
	{
		// These three timers count down by frame time and snap to exactly 0. That lets later
		// checks such as DidInjury and the rush rebound compare against 0 directly.
		if ( m_fInjuryProtectTimeCounter > 0f )
		{
			m_fInjuryProtectTimeCounter -= Time.deltaTime;
		}
		else
		{
			m_fInjuryProtectTimeCounter = 0f;
		}

		if (m_fPushUpHeightProtect > 0f)
		{
			m_fPushUpHeightProtect -= Time.deltaTime;
		}
		else
		{
			m_fPushUpHeightProtect = 0f;
		}

		if(m_fLocationLock>0f)
		{
			m_fLocationLock -= Time.deltaTime;
		}
		else
		{
			m_fLocationLock = 0f;
		}
		
		if(m_bOtherControl)
		{
			// Only jump presses are handled, and only when the controlling object is tagged
			// Barrel.
			if(m_tfOtherControl.gameObject.CompareTag("Barrel"))
			{
				if(m_TouchKeys.m_touchJump.IsFingerNewDown())
					m_tfOtherControl.gameObject.SendMessage("Fire");
			}
			
		}
		else
		{
			if (m_eMotion == eMotion.e_Motion_Grab)
			{
				// Grabbing replaces the whole Apply chain: ActionGrab alone moves the hero along
				// the surface.
				ActionGrab();
			}
			else if (m_eMotion == eMotion.e_Motion_Die)
			{
				// The death hop starts from the 100 set in SendStateMessage and falls under
				// gravity while z drifts 10 units per second. With gravity 200 the speed passes
				// -200 after 1.5 s, is then reset to 0, and the fall starts again from rest.
				m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
				if (m_fVerticalSpeed > -200.0f)
				{
					Vector3 vec3Pos = transform.position;
					vec3Pos.y += m_fVerticalSpeed * Time.deltaTime;
					s_fFixZorder += 10f * Time.deltaTime;
					transform.position = vec3Pos;
				}
				else
				{
					m_fVerticalSpeed = 0.0f;
				}
			}
			else
			{
				// ApplyGo does the only Controller.Move of the frame. Speed changes made by the
				// steps after it (crouch, attack, rush and grab) therefore move the hero on the
				// next frame.
				if (m_bCanControl)
				{
					ApplyMove();
					ApplyJump();
				}
				ApplyGravity();
				ApplyMovePlatform();
				ApplyGo();
				ApplyCrouch();
				ApplyBlow();
				ApplyAttack();
				ApplyRush();
				ApplyGrab();
			}
			
			// These run even while grabbing or dead, so landing and grab clips keep being chosen
			// in those states too.
			CheckStandState();
			SendStateMessage();
		}
	}
	#endregion

	private void ApplyMove()
	{
		//方向停滯時，進行左右轉時的反衝時間
		if (m_fTurnRoundCounter > 0f)
		{
			// When the turn-round time runs out, the ground move state returns to None.
			m_fTurnRoundCounter -= Time.deltaTime;
		}
		else
		{
			m_eGroundMove = eGroundMove.e_GroundMove_None;
			m_fTurnRoundCounter = 0f;
		}

		// Pad x is negated, so pushing left gives a positive value and world +x. Facing is shown
		// by mirroring localScale.x rather than by rotation, and the flip is skipped during a
		// rush.
		float fPadPos = -GetDirectPadPos().x;	//取得方向軸值
		//轉換行進方向
		if (m_eMotion != eMotion.e_Motion_Rush)
		{
			Vector3 scale = transform.localScale;

			if (fPadPos < 0)
			{
				if (scale.x > 0)
				{
					scale.x = -scale.x;
				}
			}
			else if (fPadPos > 0)
			{
				if (scale.x < 0)
				{
					scale.x = -scale.x;
				}
			}

			transform.localScale = scale;
		}
		
		//一般或跑步
		if (m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move)
		{
			if (fPadPos != 0f)
			{
				if(m_eMotion == eMotion.e_Motion_Move)
				{
					//轉換行進方向時
					if (fPadPos > 0f && m_vec3Direcion.x < 0f || fPadPos < 0f && m_vec3Direcion.x > 0f)
					{
						//手勢與方向相反時,停滯該方向,設定回正時間，和在地面時設定回正動作否則作正常轉向
						if (m_Controller.isGrounded)
						{
							m_eGroundMove = eGroundMove.e_GroundMove_Turnning;
							m_fTurnRoundCounter = m_fTurnRoundTimeLimit;
							m_fTurnRoundX = fPadPos;
						}
						else
						{
							if(m_fHorizontalSpeed>m_fWalkSpeed)
							{
								m_fHorizontalSpeed = m_fWalkSpeed;
							}
						}
					}
				}
				
				//回正時間時,先把方向設定為0, 不然會被以下方向設定蓋掉
				if(m_fTurnRoundCounter>0f)
				{
					this.animation.Play( "act_brinono_move_04" );
					m_vec3Direcion = new Vector3(0, 0, 0);
				}
				else
				{
					//一般轉向
					//設定為行進中智狀態
					if(m_Controller.isGrounded)
					{
						m_eGroundMove = eGroundMove.e_GroundMove_Running;
					}
					else
					{
						m_eGroundMove = eGroundMove.e_GroundMove_None;
					}

					//移動操控
					m_vec3Direcion = new Vector3(fPadPos, 0, 0);
				}

				//慢慢提速
				//在地面上才否則修改空氣中速度
				if(m_Controller.isGrounded)
				{
					m_fHorizontalSpeed -= m_fWalkSpeed;
					if (m_fHorizontalSpeed < m_fWalkSpeed)
					{
						m_fHorizontalSpeed = Mathf.Lerp(m_fHorizontalSpeed, Mathf.Min(Mathf.Abs(fPadPos), 1) * m_fWalkSpeed, m_fWalkSmooth * Time.time);
					}
				}
				else
				{
					if(m_fHorizontalSpeed<m_fWalkSpeed)
					{
						m_fHorizontalSpeed = m_fWalkSpeed;
					}
					m_vec3InAirVelocity += new Vector3(Mathf.Sign(fPadPos), 0, 0) * Time.deltaTime * m_fInAirAcceleration;
				}
			}
			else
			{
				// With the pad released, speed is capped at walking speed on the ground and then
				// drops by twice the walking speed per second. At 25 it falls from 25 to 0 in 0.5
				// s, and Slowwing is reported during that time.
				if(m_Controller.isGrounded && m_fHorizontalSpeed > m_fWalkSpeed)
				{
					m_fHorizontalSpeed = m_fWalkSpeed;
				}
				m_fHorizontalSpeed -= 2 * m_fWalkSpeed * Time.deltaTime;
				if (m_fHorizontalSpeed < 0)
				{
					m_fHorizontalSpeed = 0;
					m_eGroundMove = eGroundMove.e_GroundMove_None;
				}
				else
				{
					//較慢速度設定為wing動作
					m_eGroundMove = eGroundMove.e_GroundMove_Slowwing;
				}
			}
		}
		else
		{
			m_vec3Velocity = Vector3.zero;
		}
	}

	private void ApplyJump()
	{
		// Inside the repeat window after a jump, neither a press nor a pending push-up is handled.
		if (m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time)
		{
			return;
		}
		//按下時偵測是否在地面
		if (m_Controller.isGrounded && m_TouchKeys.m_touchJump.IsFingerNewDown() && m_fLastJumpButtonTime + m_fJumpButtonTimeOut < Time.time
            || m_eMotion == eMotion.e_Motion_Rush && m_TouchKeys.m_touchJump.IsFingerNewDown())
		{
			ActionBeforeJump(m_fMinHeight);
		}
		else if (m_fPushUpHeight > 0f)
		{
			// A pending push-up from a stomp or a jump platform launches to its stored height even
			// without a press.
			ActionBeforeJump(m_fPushUpHeight);
			m_fPushUpHeight = 0;
			m_fPushUpHeightProtect = 0.3f;
		}
	}

	private void ApplyGravity()
	{
		// Apex detection: the first frame with negative speed in an up state switches to Down and
		// records where the descent began.
		if (m_eJump == eJump.e_Jump_Up_Low || m_eJump == eJump.e_Jump_Up_High)
		{
			if (!m_bReachApex && m_fVerticalSpeed < 0)
			{
				m_bReachApex = true;
				m_fFallHeight = transform.position.y;
				m_eJump = eJump.e_Jump_Down;
			}	
		}
		//目前停留於空中的累計時間
		m_fHangTime += Time.deltaTime;
		
		// While jump is held, the hero is rising, the height is under m_fMaxHeight above the start
		// and Move reported no ceiling contact, gravity is skipped, so the rise continues at
		// constant speed. Example with a start at y=0, min 10 and max 15: the jump becomes High
		// above 10, and gravity resumes at 15 or on release.
		if(m_TouchKeys.m_touchJump.IsFingerDown() 
		   && m_fVerticalSpeed > 0
		   && transform.position.y < m_fMaxHeight + m_fLastJumpHeight
		   && (m_CollisionFlag & CollisionFlags.Above) == 0)
		{
			if(m_eJump == eJump.e_Jump_Up_Low)
			{
				if(transform.position.y > m_fMinHeight + m_fLastJumpHeight)
				{
					m_eJump = eJump.e_Jump_Up_High;
				}
			}
			return;
		}
		if (m_Controller.isGrounded && m_fPushUpHeightProtect <= 0)
		{
			// On ground the speed is set to one frame's worth of gravity, a small downward push
			// that keeps the controller touching the floor. This branch is skipped while the
			// push-up protection runs.
			m_fVerticalSpeed = -(m_fGravity * Time.deltaTime);
			m_iAttackCombo = 0;
			// The first grounded frame after a jump clears the apex flag, refills the fly time and
			// resets the hang time.
			if(m_eJump != eJump.e_Jump_Ground)
			{
				m_bReachApex = false;
				m_fFlyTimeCounter = m_fFlyTimeLimit;
				m_fHangTime = 0f;
				m_eJump = eJump.e_Jump_Ground;
			}
		}
		else
		//飛行器狀態判斷，不為0 且 時間有剩餘 且 按下跳躍鍵（愛麗絲狀態開啟飛行）
		if(m_eJump == eJump.e_Jump_Down 
		   && m_eFlyEquipment != eFlyEquipment.e_FlyEquipment_None 
		   && m_fFlyTimeCounter > 0
		   && m_TouchKeys.m_touchJump.IsFingerDown())
		{
			m_fVerticalSpeed = (int)(m_eFlyEquipment) * Time.deltaTime;
			m_fFlyTimeCounter -= Time.deltaTime;

			if (m_fHorizontalSpeed > m_fWalkSpeed)
			{
				m_fHorizontalSpeed = m_fWalkSpeed;
			}

			m_fFallHeight = transform.position.y;
			this.animation.Play( "act_brinono_float_01" );
		}
		else
		{
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
		}
		//重力極值
		m_fVerticalSpeed = Mathf.Max(m_fVerticalSpeed, -m_fMaxFallSpeed);
	}

	//平台移動
	private void ApplyMovePlatform()
	{
		if (null != m_tfPlatformStandOn)
		{
			// The stored local point is transformed by the platform's current pose, showing where
			// the hero's footing moved since last frame.
			Vector3 vec3StandOnPoint = m_tfPlatformStandOn.TransformPoint(m_vec3PlatformStandOnLocalPoint);
			
			m_vec3MoveDistance = vec3StandOnPoint - m_vec3PlatformStandOnGlobalPoint;
			// Only horizontal platform motion is carried. Vertical motion reaches the hero through
			// collision and the grounded check.
			m_vec3MoveDistance.y = 0;
			
			transform.position += m_vec3MoveDistance;
			m_vec3LastPosition = transform.position;
			m_vec3PlatformVelocity = m_vec3MoveDistance / Time.deltaTime;
			
			if (!m_Controller.isGrounded)
			{
				// Leaving the ground drops the platform, so a jump from a moving platform is not
				// carried further.
				m_tfPlatformStandOn = null;
			}
		}
		else
		{
			// Off a platform nothing carries the hero.
			m_vec3MoveDistance = Vector3.zero;
		}
	}

	//依速度移動
	private void ApplyGo()
	{
		//根據在地面上與否,使用不同移動計算方式
		Vector3 moveDistance = Vector3.zero;
		if (m_Controller.isGrounded)
		{
			// Both terms are in units per second, and they are scaled by frame time below. In the
			// air, the pad adds direct steering on top of the heading speed.
			moveDistance = m_vec3Direcion * m_fHorizontalSpeed + new Vector3(0, m_fVerticalSpeed, 0);
		}
		else
		{
			moveDistance = m_vec3Direcion * m_fHorizontalSpeed + new Vector3(-GetDirectPadPos().x * m_fInAirAcceleration, m_fVerticalSpeed, 0);
		}
		
		moveDistance *= Time.deltaTime;
		
		// The threshold applies to the per-frame displacement, so it is about 0.32 units per
		// frame. At 25 units per second and 60 fps a step is 0.42 units (squared 0.17), so walking
		// counts as Move. Attack, an active rush, grab and blow keep their motion.
		if (moveDistance.sqrMagnitude > 0.1f)
		{
			if(m_eMotion != eMotion.e_Motion_Attack
			   && !(m_eMotion == eMotion.e_Motion_Rush && m_fRushTimeCounter > 0)
			   && m_eMotion != eMotion.e_Motion_Grab 
			   && m_eMotion != eMotion.e_Motion_Blow)
			{
				m_eMotion = eMotion.e_Motion_Move;
				m_bKeepAttack = false;
			}
		}
		
		
		Vector3 oldPosition = transform.position;
		// The returned flags are kept for the ceiling test in the next ApplyGravity. Velocity is
		// measured from the real change in position, so walls that block the hero reduce it.
		m_CollisionFlag = m_Controller.Move(moveDistance);
		m_vec3Velocity = (transform.position - oldPosition) / Time.deltaTime;
		
		if (null != m_tfPlatformStandOn)
		{
			// Re-anchors the hero on the platform after this frame's move, which gives
			// ApplyMovePlatform its reference for the next frame.
			m_vec3PlatformStandOnGlobalPoint = transform.position;
			m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint(m_vec3PlatformStandOnGlobalPoint);
		}

		//可以轉向
		ApplyRotation();

		//在地面激活時,停止空中移動速度
		if (m_Controller.isGrounded)
		{
			// Landing discards in-air velocity. A non-zero heading is then normalised so that the
			// speed alone sets how fast the hero moves.
			m_vec3InAirVelocity = Vector3.zero;
			Vector3 vec3HorizontalVelocity = m_vec3Direcion * m_fHorizontalSpeed;
			if (vec3HorizontalVelocity.sqrMagnitude > 0f)
			{
				m_vec3Direcion = vec3HorizontalVelocity.normalized;
			}
		}
	}

	// 腳色方向轉向應用
	private void ApplyRotation()
	{
		// Each frame turns the hero by a fraction of the remaining angle, equal to frame time
		// times the smoothing value. With 10 at 60 fps that is one sixth, and less in the air.
		if (m_vec3Direcion.sqrMagnitude > 0.01f)
		{
			if (m_Controller.isGrounded)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(m_vec3Direcion), Time.deltaTime * m_fRotationSmooth);
			}
			else
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(m_vec3Direcion), Time.deltaTime * m_fInAirRotationSmooth);
			}
		}
	}

	private void ApplyCrouch()
	{
		float fPadPos = GetDirectPadPos().y;	//取得方向軸值
		// Holding down on the pad while standing or moving on the ground crouches and stops
		// horizontal speed. Releasing down returns crouch or blow to Stand.
		if (fPadPos < 0 && (m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move) && m_eJump == eJump.e_Jump_Ground)
		{
			m_fHorizontalSpeed = 0;
			m_eMotion = eMotion.e_Motion_Crouch;
		}
		if ((m_eMotion == eMotion.e_Motion_Crouch || m_eMotion == eMotion.e_Motion_Blow) && fPadPos >= 0)
		{
			m_eMotion = eMotion.e_Motion_Stand;
		}
	}

	private void ApplyBlow()
	{
		// Blowing requires the crouch clip to have finished (m_bCrouched) and a fresh press of the
		// assist key.
		if (m_TouchKeys.m_touchAssist.IsFingerNewDown() 
			&& m_eMotion == eMotion.e_Motion_Crouch
			&& m_bCrouched)
		{
			m_eMotion = eMotion.e_Motion_Blow;
		}
	}

	private void ApplyAttack()
	{
		if (m_eMotion != eMotion.e_Motion_Attack)
		{
			//點按兩下攻擊
			if (m_TouchKeys.m_touchAssist.m_iTapCount >= 2
                && m_TouchKeys.m_touchDirect.m_iTapCount >= 2 )
			{
				if (m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Crouch)
				{
					if (m_Controller.isGrounded)
					{
						m_fHorizontalSpeed = 0;
						m_eMotion = eMotion.e_Motion_Attack;
						m_bKeepAttack = false;
						m_DetectEnemy.SendToScopeEnemy("BeAttack");
					}
				}
			}
		}
		else
		{
			// During an attack, one more double-tap is accepted and sent as a second hit; the
			// clip-end event replays it.
			if (!m_bKeepAttack)
			{
				if (m_TouchKeys.m_touchAssist.m_iTapCount >= 2
                    && m_TouchKeys.m_touchDirect.m_iTapCount >= 2)
				{
					m_bKeepAttack = true;
					m_DetectEnemy.SendToScopeEnemy("BeAttack");
				}
			}
		}
	}

	private void ApplyRush()
	{
		// A rush that left the position exactly unchanged since last frame has hit something. It
		// plays the rebound clip and locks input for 1 s, and the lock stops this from repeating
		// until it expires.
		if (m_eMotion == eMotion.e_Motion_Rush && this.transform.position == m_vec3LastPosition && m_fLocationLock == 0f)
		{
			this.animation.Play("act_brinono_rebound_01");
			m_fLocationLock = 1f;
		}

		if (m_fRushTimeCounter > 0f)
		{
			// With the rocket, holding assist refills the rush time every frame, so the rush lasts
			// as long as the key is held. Cooldown stays full throughout.
			if (m_TouchKeys.m_touchAssist.IsFingerDown())
			{
				switch (m_eFlyEquipment)
				{
					case eFlyEquipment.e_FlyEquipment_Rocket:
						m_fRushTimeCounter = m_fRushTimeLimitRocket;
						break;
				}
			}
			m_fRushTimeCounter -= Time.deltaTime;
			m_fRushTime += Time.deltaTime;
			m_fRushTimeCoolDownCounter = m_fRushTimeCoolDown;
		}
		else if (m_eMotion == eMotion.e_Motion_Rush)
		{
			m_eMotion = eMotion.e_Motion_Move;
			m_fRushTimeCounter = 0f;
			m_fRushTime = 0f;
			m_fRushTimeCoolDownCounter = m_fRushTimeCoolDown;
		}
		//設定衝刺冷卻時間
		if (m_fRushTimeCoolDownCounter > 0f)
		{
			m_fRushTimeCoolDownCounter -= Time.deltaTime;
		}
		else { m_fRushTimeCoolDownCounter = 0f; }
		//當條件滿足觸發衝刺
		if (m_fRushTimeCoolDownCounter == 0f)
		{
			// A rush needs pad input while moving on the ground with assist held. Its length
			// depends on the equipment, and returning here skips the reversal check for that
			// frame.
			if (GetDirectPadPos().x != 0f &&
				m_eMotion == eMotion.e_Motion_Move && m_eJump == eJump.e_Jump_Ground &&
				m_TouchKeys.m_touchAssist.IsFingerDown())
			{
				m_fHorizontalSpeed = m_fRushSpeed;
				switch (m_eFlyEquipment)
				{
					case eFlyEquipment.e_FlyEquipment_None:
						m_fRushTimeCounter = m_fRushTimeLimitNone;
						break;
					case eFlyEquipment.e_FlyEquipment_Rocket:
						m_fRushTimeCounter = m_fRushTimeLimitRocket;
						break;
				}
				m_eMotion = eMotion.e_Motion_Rush;
				return;
			}
		}
		//當速度快要歸零時，可以改變方向
		if (m_eMotion == eMotion.e_Motion_Rush && m_fRushTime > m_fRushTimeReturnAble && m_eFlyEquipment != eFlyEquipment.e_FlyEquipment_None)
		{
			float fPadPos = -GetDirectPadPos().x;
			if (fPadPos > 0f && m_vec3Direcion.x < 0f || fPadPos < 0f && m_vec3Direcion.x > 0f)
			{
				m_eMotion = eMotion.e_Motion_Move;
			}
		}
	}

	//空中抓取
	private void ApplyGrab()
	{
		// Grabbing is tried while moving in the air or while standing, as long as assist is held.
		if ((m_eMotion == eMotion.e_Motion_Move && m_eJump != eJump.e_Jump_Ground)
			|| m_eMotion == eMotion.e_Motion_Stand)
		{
			if (m_TouchKeys.m_touchAssist.IsFingerDown())
			{
				bool bIsGrab = false;
				RaycastHit hitInfo = new RaycastHit();
				Vector3 vec3CenterPoint = this.transform.position + m_vec3GrabDetectPoint[4];
				Vector3 vec3ColliderPoint = Vector3.zero;
				// Rays go from the body centre in order: along the heading (one diameter), then
				// up, then down (one height each). The first hit wins.
				if (Physics.Raycast(vec3CenterPoint, m_vec3Direcion, out hitInfo, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
				{
					vec3ColliderPoint = hitInfo.point;
					bIsGrab = true;
				}
				else if (Physics.Raycast(vec3CenterPoint, s_vec3Up, out hitInfo, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
				{
					vec3ColliderPoint = hitInfo.point;
					bIsGrab = true;
				}
				else if (Physics.Raycast(vec3CenterPoint, s_vec3Down, out hitInfo, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
				{
					vec3ColliderPoint = hitInfo.point;
					bIsGrab = true;
				}

				if (bIsGrab)
				{
					m_eMotion = eMotion.e_Motion_Grab;
					m_vec3GrabLastRayNormal = hitInfo.normal;
					m_vec3GrabLastRayPoint = hitInfo.point;
					m_fVerticalSpeed = 0;
					m_fHorizontalSpeed = 0;
					// The horizontal part of the normal picks the grab yaw: 270 for surfaces
					// facing -x, 90 for surfaces facing +x and 0 for floors and ceilings.
					if (m_vec3GrabLastRayNormal.x < -0.1f)
						m_fGrabNormalDirectArgY = 270f;
					else if (m_vec3GrabLastRayNormal.x > 0.1f)
						m_fGrabNormalDirectArgY = 90f;
					else m_fGrabNormalDirectArgY = 0f;
					// Snaps the body centre onto the hit point and zeroes both speeds, so the hero
					// sticks to the surface.
					this.transform.position = vec3ColliderPoint - m_vec3GrabDetectPoint[4];
				}
			}
		}
	}

	//目前抓取狀態動作執行
	private void ActionGrab()
	{
        
		if (m_eMotion == eMotion.e_Motion_Grab)
		{
			if (m_TouchKeys.m_touchJump.IsFingerDown())
			{
				//離開動作
				m_fHorizontalSpeed = Mathf.Abs(m_vec3GrabLastRayNormal.x) * m_fGrabLeaveSpeed;
				m_eMotion = eMotion.e_Motion_Move;
				//reset
				m_vec3GrabLastRayNormal = Vector3.zero;
				m_vec3GrabLastRayPoint = Vector3.zero;
			}
			else
			{
				// The next crawl step is pad times walking speed times frame time. Horizontal
				// input is tried first and vertical input only without it, so one axis moves per
				// frame.
				m_vec3Direcion = new Vector3(-GetDirectPadPos().x, 0, 0);
				RaycastHit hitInfo = new RaycastHit();
				Vector2 vec2PadPos = m_TouchKeys.m_touchDirect.m_vec2Position;
				vec2PadPos.x = -vec2PadPos.x;
				Vector3 vec3MoveDirection = new Vector3(vec2PadPos.x, vec2PadPos.y, 0) * Time.deltaTime * m_fWalkSpeed;
				Vector3 vec3NextPos = transform.position + vec3MoveDirection;
				Vector3 vec3ColliderPoint = Vector3.zero;
				bool bIsGrab = false;
				if (vec2PadPos.x != 0f)
				{
					// On a floor the ray goes down from the top point of the next position; on a
					// ceiling it goes up from the feet point.
					if (m_vec3GrabLastRayNormal.y > 0f)
					{
						if (Physics.Raycast(vec3NextPos + m_vec3GrabDetectPoint[2], s_vec3Down, out hitInfo, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
						{
							vec3ColliderPoint = hitInfo.point - m_vec3GrabDetectPoint[3];
							bIsGrab = true;
						}
					}
					else if (m_vec3GrabLastRayNormal.y < 0f)
					{
						if (Physics.Raycast(vec3NextPos + m_vec3GrabDetectPoint[3], s_vec3Up, out hitInfo, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
						{
							vec3ColliderPoint = hitInfo.point;
							bIsGrab = true;
						}
					}
				}
				else if (vec2PadPos.y != 0f)
				{
					// On a wall the ray is cast from the side point and pointed at that wall.
					if (m_vec3GrabLastRayNormal.x > 0f)
					{
						if (Physics.Raycast(vec3NextPos + m_vec3GrabDetectPoint[0], s_vec3Right, out hitInfo, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
						{
							vec3ColliderPoint = hitInfo.point;
							bIsGrab = true;
						}
					}
					else if (m_vec3GrabLastRayNormal.x < 0f)
					{
						if (Physics.Raycast(vec3NextPos + m_vec3GrabDetectPoint[1], s_vec3Left, out hitInfo, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
						{
							vec3ColliderPoint = hitInfo.point;
							bIsGrab = true;
						}
					}
				}

				// If the probe misses, the hero does not move that frame, which keeps a crawl from
				// running off the surface.
				if (bIsGrab)
				{
					this.transform.position = vec3ColliderPoint - m_vec3GrabDetectPoint[4];
					m_vec3GrabLastRayNormal = hitInfo.normal;
					m_vec3GrabLastRayPoint = hitInfo.point;
					ApplyGrabRotation();
					if (m_vec3GrabLastRayNormal.x < -0.1f)
					{
						m_fGrabNormalDirectArgY = 270f;
						this.animation.Play("act_brinono_catchwall_move_02");
					}
					else if (m_vec3GrabLastRayNormal.x > 0.1f)
					{
						m_fGrabNormalDirectArgY = 90f;
						this.animation.Play("act_brinono_catchwall_move_02");
					}
					else if (m_vec3GrabLastRayNormal.y < -0.9f)
					{
						// On ceilings and floors the yaw follows the heading. It changes only when
						// the heading x is exactly ±1, which happens with a full pad push;
						// otherwise it keeps its previous value.
						if (m_vec3Direcion.x == 1)
						{
							m_fGrabNormalDirectArgY = 270f;
						}
						else if (m_vec3Direcion.x == -1)
						{
							m_fGrabNormalDirectArgY = 90f;
						}
						this.animation.Play("act_brinono_catchwall_move_01");
					}
					else if (m_vec3GrabLastRayNormal.y > 0.9f)
					{
						if (m_vec3Direcion.x == 1)
						{
							m_fGrabNormalDirectArgY = 270f;
						}
						else if (m_vec3Direcion.x == -1)
						{
							m_fGrabNormalDirectArgY = 90f;
						}
						this.animation.Play("act_brinono_catchwall_move_02");
					}
					else
					{
						m_fGrabNormalDirectArgY = 270f;
						this.animation.Play("act_brinono_catchwall_move_02");
					}
				}
			}
		}
	}

	//抓取時旋轉碰撞點
	private void ApplyGrabRotation()
	{
		// The grab yaw is applied first, then the rotation is slerped 20% toward one that maps a
		// reference axis onto the surface normal, and the yaw is removed at the end. Repeated
		// calls converge on the surface.
		this.transform.Rotate(0, m_fGrabNormalDirectArgY, 0);
		if(m_vec3GrabLastRayNormal.y>0.9f)
		{
	        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(-m_vec3Direcion.x, 1, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
		}
		else if (m_vec3GrabLastRayNormal.y > 0f)
		{
			if (m_vec3GrabLastRayNormal.x > 0f)
			{
		        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(1, 0, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
			else if (m_vec3GrabLastRayNormal.x < 0f)
			{
		        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(-1, 0, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
		}
		else if (m_vec3GrabLastRayNormal.y < -0.9f)
		{
	        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(0, -1, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
		}
		else if (m_vec3GrabLastRayNormal.y < 0f)
		{
			if (m_vec3GrabLastRayNormal.x > 0f)
			{
		        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(1, 0, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
			else if (m_vec3GrabLastRayNormal.x < 0f)
			{
		        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.FromToRotation(new Vector3(-1, 0, 0), m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
		}
		this.transform.Rotate(0, -m_fGrabNormalDirectArgY, 0);
	}

	#region event handling

	// 碰撞處理
	void OnControllerColliderHit( ControllerColliderHit _hit )
	{
		// Untagged contacts are ignored before any tag checks.
		if(_hit.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		//飛行平台停留
		if (_hit.gameObject.CompareTag("MovePlatform"))
		{
			//從底部撞
			if (_hit.normal.y < -0.5f)
			{
				return;
			}
			//上面撞到Platform時
			if (_hit.normal.y > 0.9f)
			{
				m_tfPlatformStandOn = _hit.collider.transform;
			}
		}
		else if (_hit.gameObject.CompareTag("Enemy"))
		{
			//現行撞擊物不同時,偵測撞擊物的相對角度來判斷受到的造成傷害.
			if (!m_objLastHitEnemy || !m_objLastHitEnemy.Equals(_hit.gameObject))
			{
				m_objLastHitEnemy = _hit.gameObject;
				m_LastEnemyAttack = _hit.gameObject.GetComponentInChildren<EnemyAttack>();
			}
			else if (Time.time - m_fAttackMessageSendTime < m_fAttackEnemyInterval)
			{
				//在現行相同撞擊物,且間隔時間內不會再次發送攻擊訊號.
				return;
			}
			
			//更新間隔發送時間
			m_fAttackMessageSendTime = Time.time;

			// The mask holds three 4-bit values chosen by contact angle: bits 0–3 when landing on
			// top (normal y above 0.7), bits 4–7 for side hits, and bits 8–11 from below. Example:
			// a mask of 0xA0 hit from the side gives 10.
			int iAttackMask = m_LastEnemyAttack.GetAttackMask();
			int iAttackValue = 0;
			if (_hit.normal.y > 0.7f)
			{
				iAttackValue = iAttackMask & 0xf;
			}
			else if (_hit.normal.y > -0.7f)
			{
				iAttackValue = (iAttackMask & 0xf0) >> 4;
			}
			else
			{
				iAttackValue = (iAttackMask & 0xf00) >> 8;
			}
			// A value of 0 hurts the enemy: 9999 during a rush, otherwise the attack power plus a
			// queued push-up bounce.
			if (iAttackValue == 0)
			{
				if (m_eMotion == eMotion.e_Motion_Rush)
				{
					m_objLastHitEnemy.SendMessage("BeHurt", 9999, SendMessageOptions.DontRequireReceiver);
				}
				else 
				{
					//just like attack
					m_objLastHitEnemy.SendMessage("BeHurt", m_iAttackPower, SendMessageOptions.DontRequireReceiver);
					m_iAttackCombo++;
					if(m_TouchKeys.m_touchJump.IsFingerNewDown()) m_fPushUpHeight = m_fAttackHigh;
					else m_fPushUpHeight = m_fAttackLow;
				}
			}

			//受傷判辯
			else if (iAttackValue >= 8 
				&& iAttackValue <= 12)
			{
				//受傷方向可在此理
				DidInjury(iAttackValue - 7);
			}
			//非受傷判辯
			else if (iAttackValue != 14)
			{
				//受傷方向可在此理
				if (iAttackValue == 13)
				{
					DidInjury(9999);
				}
				//普通一格傷害,和不明數字
				else
				{
					DidInjury(iAttackValue);
				}
			}
			Debug.Log(m_objLastHitEnemy.gameObject.name + "Hurt Hero:" + iAttackValue);
		}
		else if (_hit.gameObject.CompareTag("SupperEnemy"))
		{
			// This tag costs 1 on any contact angle.
			DidInjury(1);
		}

		//跳躍設施
		else if (_hit.gameObject.CompareTag("JumpPlatform"))
		{
			// Any contact from above queues a 20-unit push-up jump.
			if (_hit.normal.y > 0.0f)
			{
				_hit.gameObject.SendMessage("PlayJumpAnimation", SendMessageOptions.DontRequireReceiver);

				m_fPushUpHeight = 20;
			}	
		}
	}

	//進入死亡區域判斷用-掉落地板-trigger
	private void OnTriggerEnter( Collider _collider )
	{
		if(_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if (_collider.gameObject.CompareTag("DeathArea"))
		{
			// A DeathArea deals 9999, but DidInjury still ignores it while injury protection is
			// running.
			DidInjury(9999);
		}
		else if (_collider.gameObject.CompareTag("CameraArea"))
		{
			//將本身target改變,讓相機跟隨進入此區域的target物件xy位置
			_collider.SendMessage("EnterCamera", CameraScrolling.GetCameraOffset(), SendMessageOptions.DontRequireReceiver);
		}
	}

	//進入trigger偵測,此較合適
	void OnTriggerStay(Collider _collider)
	{
		if(_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if(_collider.gameObject.CompareTag("BeAttack"))
		{
			// This runs for every physics step the hero stays inside: attacking sends BeAttack
			// with this transform, any other motion sends StopAttack.
			if(m_eMotion == eMotion.e_Motion_Attack)
			{
				_collider.gameObject.SendMessage("BeAttack", transform, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				_collider.gameObject.SendMessage("StopAttack", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if(_collider.gameObject.CompareTag("BeBlow"))
		{
			if(m_eMotion == eMotion.e_Motion_Blow && m_bBlowed)
			{
				// A blow reaches the object only when the hero faces it. The bool sent is true
				// when the hero is on its +x side.
				if(transform.position.x>_collider.gameObject.transform.position.x && m_vec3Direcion.x < 0f
					|| transform.position.x<_collider.gameObject.transform.position.x && m_vec3Direcion.x > 0f)
				{
					_collider.gameObject.SendMessage("BeBlow",transform.position.x>_collider.gameObject.transform.position.x, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	//離開相機區域物件trigger觸發
	void OnTriggerExit(Collider _collider)
	{
		if(_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		//將本身target剛迅撤銷,由於相機會在一直在相同區域,使用一般方式函數即可.
		if(_collider.gameObject.CompareTag("CameraArea"))
		{
			_collider.SendMessage("LeaveCamera", SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion

	//每幀執行偵測是否只能行走跳躍動作.
	private void CheckStandState()
	{
		// Grounded and exactly unmoved since last frame returns the hero to Stand, unless crouch,
		// blow, attack, rush or grab hold the motion.
		if (m_eJump == eJump.e_Jump_Ground && transform.position == m_vec3LastPosition)
		{
			if (m_eMotion != eMotion.e_Motion_Crouch 
				&& m_eMotion != eMotion.e_Motion_Blow 
				&& m_eMotion != eMotion.e_Motion_Attack 
				&& m_eMotion != eMotion.e_Motion_Rush
				&& m_eMotion != eMotion.e_Motion_Grab)
			{
				m_eMotion = eMotion.e_Motion_Stand;
			}
		}
		else if (!m_Controller.isGrounded)
		{
			// A drop of more than 1 unit in one frame while airborne counts as falling. At 60 fps
			// that is faster than 60 units per second.
			if (transform.position.y < m_vec3LastPosition.y - 1f)
			{
				m_eJump = eJump.e_Jump_Down;
			}
		}
		m_vec3LastPosition = transform.position;
	}

	//當改變當下或者當下動作值時,進行更改下一動作或當下動作
	private void SendStateMessage()
	{
		//0 or other,but not need change
		if (m_eLastMotion == m_eMotion)
		{
			switch(m_eMotion)
			{
			case eMotion.e_Motion_Stand:
				if(m_eGroundMove == eGroundMove.e_GroundMove_Running)
				{
					float fPadPos = GetDirectPadPos().x;	//取得方向軸值
					if (fPadPos != 0)
					{
						this.animation.CrossFade("act_brinono_rebound_03");
					}
				}

				//下降動畫
				if(m_eJump != m_eLastJump)
				{
					//跳躍動作
					switch(m_eJump)
					{
						case eJump.e_Jump_Ground:
							// A landing in Stand after a drop of more than 40 plays the
							// hard-landing clip and locks input for 0.3 s.
							if(m_fFallHeight - this.transform.position.y > 40)
							{
								this.animation.Play( "act_brinono_jump_07" );
								m_fLocationLock = 0.3f;
							}
							m_fFallHeight = this.transform.position.y;
							break;
					}
					m_eLastJump = m_eJump;
				}
				break;
			case eMotion.e_Motion_Move:
				//左右控制
				if(m_eGroundMove != eGroundMove.e_GroundMove_None 
					&& m_eGroundMove != m_eLastGroundMove)
				{ 
					//地面上才可以轉向
					if(m_eGroundMove == eGroundMove.e_GroundMove_Turnning)
					{
						m_eLastGroundMove = m_eGroundMove;
					}
					else if(m_eGroundMove == eGroundMove.e_GroundMove_Slowwing)
					{
						m_eLastGroundMove = m_eGroundMove;
						this.animation.CrossFade( "act_brinono_move_03" );
					}
				}

				//跳躍動作
				if(m_eJump != m_eLastJump)
				{
					//跳躍動作
					switch(m_eJump)
					{
						case eJump.e_Jump_Up_Low:
							this.animation.Play( "act_brinono_jump_02" );
							break;
						case eJump.e_Jump_Up_High:
							break;
						case eJump.e_Jump_Down:
							this.animation.Play( "act_brinono_jump_05" );
							break;
						case eJump.e_Jump_Ground:
							// Example with m_fFallHeightAnimation at 30: falling from y=50 to y=15
							// drops 35, which is over 30. The hero plays the hard-landing clip,
							// slows to half walking speed and locks input for 0.3 s; smaller drops
							// blend back into running.
							if(m_fFallHeight - this.transform.position.y > m_fFallHeightAnimation)
							{
								this.animation.Play( "act_brinono_jump_07" );
								m_fHorizontalSpeed = m_fWalkSpeed / 2;
								m_fLocationLock = 0.3f;
							}
							else
							{
								this.animation.CrossFade( "act_brinono_move_02" );
							}
							m_fFallHeight = this.transform.position.y;
							break;
					}
					m_eLastJump = m_eJump;
				}
				break;
			case eMotion.e_Motion_Grab:
				//change direction , not change normal break
				if (m_vec3LastGrabLastRayNormal != m_vec3GrabLastRayNormal)
				{
					if (m_vec3GrabLastRayNormal.y < -0.9f && m_fGrabNormalDirectArgY == 270)
					{
						this.animation.Play("act_brinono_catchwall_standby_01");
					}
					else this.animation.Play("act_brinono_catchwall_standby_02");
					m_vec3LastGrabLastRayNormal = m_vec3GrabLastRayNormal;
				}
				break;
			}

		}
		//target motion 但和上一動作不同,在此更改上一動作,以及施行其他動作
		else
		{
			// Any motion change ends a held blow and resets rush time before the new motion's
			// entry actions run.
			m_bBlowed = false;
			m_fRushTime = 0f;
			switch(m_eMotion)
			{
			case eMotion.e_Motion_Stand:
				m_bCrouched = false;
				this.animation.Stop( "act_brinono_catch_01" );
				this.animation.Play( "act_brinono_standby_01" );
				break;
			case eMotion.e_Motion_Move:
				m_bCrouched = false;
				//地面行走才可轉向
				if (m_eJump == eJump.e_Jump_Ground)
				{
					this.animation.CrossFade( "act_brinono_move_02" );
				}
				break;
			case eMotion.e_Motion_Crouch:
				// Re-entering Crouch from Blow, with the crouch already finished, skips replaying
				// the grovel clip.
				if(!m_bCrouched) { this.animation.Play( "act_brinono_grovel_01" ); }
				break;
			case eMotion.e_Motion_Attack:
				m_bCrouched = false;
				//攻擊動畫
				this.animation.Play( "act_brinono_attack_01" );
				break;
			case eMotion.e_Motion_Rush:
				m_bCrouched = false;
				//衝刺動畫  
				if( m_eFlyEquipment == eFlyEquipment.e_FlyEquipment_None )
				{
					this.animation.Play( "act_brinono_rush_01" );
				}
				else if( m_eFlyEquipment == eFlyEquipment.e_FlyEquipment_Rocket)
				{
					this.animation.Play( "act_brinono_rush_02" );
				}
				break;
			case eMotion.e_Motion_Blow:
				this.animation.Play( "act_brinono_huff_01" );
				break;
			case eMotion.e_Motion_Throw:
				m_bCrouched = false;
				break;
			case eMotion.e_Motion_Grab:
				m_bCrouched = false;
				break;
			case eMotion.e_Motion_Die:
				m_bCrouched = false;
                this.animation.Play("act_brinono_death_01");
				// Entering Die removes control and sets the upward speed that starts the death hop
				// run by Update.
				m_bCanControl = false;
				m_fVerticalSpeed = 100f;
				m_fHorizontalSpeed = 0f;
				break;
			default:
				break;

			}
			//所有情況都會做的動作
			m_eLastMotion = m_eMotion;
		}
	}



	/// <summary>
	/// Sets loop mode, layer and speed for each clip. It also adds end-of-clip events that call
	/// back into this class by name: turning clips call DidTurningBrake, the landing clip
	/// PlayAnimationOnLand, the crouch clip DidCrouched, the huff clips DidBlowKeepping, the first
	/// attack DidAttackKeepping, and the closing attack ChangeMotionToStandBy. Clips on layers 2
	/// and 3 play over the base layer 0.
	/// </summary>
	private void SetAllAnimationParams()
	{
		//Stop all animation
		this.animation.Stop();
		//static standby
		var act_brinono_standby_01 = this.animation[ "act_brinono_standby_01" ];
		act_brinono_standby_01.wrapMode = WrapMode.Loop;
		act_brinono_standby_01.layer = 0;
		
		//injury
		var act_brinono_injury_01 = this.animation[ "act_brinono_injury_01" ];
		act_brinono_injury_01.wrapMode = WrapMode.Once;
		act_brinono_injury_01.layer = 3;

		//die
		var act_brinono_death_01 = this.animation[ "act_brinono_death_01" ];
		act_brinono_death_01.wrapMode = WrapMode.Once;

		//run step
		var act_brinono_move_02 = this.animation[ "act_brinono_move_02" ];
		act_brinono_move_02.wrapMode = WrapMode.Loop;
		act_brinono_move_02.layer = 0;

		//turning
		var act_brinono_move_03 = this.animation[ "act_brinono_move_03" ];
		act_brinono_move_03.wrapMode = WrapMode.Once;
		//left
		var act_brinono_move_04 = this.animation[ "act_brinono_move_04" ];
		act_brinono_move_04.wrapMode = WrapMode.Once;
		//detect motion change by looking rotation change
		AnimationEvent evt_brinono_move_04 = new AnimationEvent();
		// Each event fires at the clip's length, so the callback runs once the clip has fully
		// played.
		evt_brinono_move_04.functionName = "DidTurningBrake";
		evt_brinono_move_04.time = act_brinono_move_04.clip.length;
		act_brinono_move_04.clip.AddEvent( evt_brinono_move_04 );

		//normal up
		var act_brinono_jump_02 = this.animation[ "act_brinono_jump_02" ];
		act_brinono_jump_02.wrapMode = WrapMode.Once;
		//injury
		var act_brinono_jump_04 = this.animation[ "act_brinono_jump_04" ];
		act_brinono_jump_04.wrapMode = WrapMode.Once;
		//down
		var act_brinono_jump_05 = this.animation[ "act_brinono_jump_05" ];
		act_brinono_jump_05.wrapMode = WrapMode.Once;
		//landing
		var act_brinono_jump_07 = this.animation[ "act_brinono_jump_07" ];
		act_brinono_jump_07.wrapMode = WrapMode.Once;
		//animation play on land
		AnimationEvent evt_brinono_jump_07 = new AnimationEvent();
		evt_brinono_jump_07.functionName = "PlayAnimationOnLand";
		evt_brinono_jump_07.time = act_brinono_jump_07.clip.length;
		act_brinono_jump_07.clip.AddEvent( evt_brinono_jump_07 );
		
		//Grovel - down
		var act_brinono_grovel_01 = this.animation[ "act_brinono_grovel_01" ];
		act_brinono_grovel_01.wrapMode = WrapMode.Once;
		AnimationEvent evt_brinono_grovel_01 = new AnimationEvent();
		evt_brinono_grovel_01.functionName = "DidCrouched";
		evt_brinono_grovel_01.time = act_brinono_grovel_01.clip.length;
		act_brinono_grovel_01.clip.AddEvent( evt_brinono_grovel_01 );
		//up from crouch
		var act_brinono_grovel_03 = this.animation[ "act_brinono_grovel_03" ];
		act_brinono_grovel_03.wrapMode = WrapMode.Once;
		
		//blow
		var act_brinono_huff_01 = this.animation[ "act_brinono_huff_01" ];
		act_brinono_huff_01.wrapMode = WrapMode.Once;
		act_brinono_huff_01.speed = 2.5f;
		AnimationEvent evt_brinono_huff_01 = new AnimationEvent();
		evt_brinono_huff_01.functionName = "DidBlowKeepping";
		evt_brinono_huff_01.time = act_brinono_huff_01.clip.length;
		act_brinono_huff_01.clip.AddEvent( evt_brinono_huff_01 );
		//Crouched animation
		var act_brinono_huff_02 = this.animation[ "act_brinono_huff_02" ];
		act_brinono_huff_02.wrapMode = WrapMode.Loop;
		AnimationEvent evt_brinono_huff_02 = new AnimationEvent();
		evt_brinono_huff_02.functionName = "DidBlowKeepping";
		evt_brinono_huff_02.time = act_brinono_huff_02.clip.length;
		act_brinono_huff_02.clip.AddEvent( evt_brinono_huff_02 );
		//cancel Crouched
		var act_brinono_huff_03 = this.animation[ "act_brinono_huff_03" ];
		act_brinono_huff_03.wrapMode = WrapMode.Once;
		
		//攻擊單次used
		var act_brinono_attack_01 = this.animation[ "act_brinono_attack_01" ];
		act_brinono_attack_01.wrapMode = WrapMode.Once;
		act_brinono_attack_01.speed = 2f;
		

		AnimationEvent evt_brinono_attack_01 = new AnimationEvent();
		evt_brinono_attack_01.functionName = "DidAttackKeepping";
		evt_brinono_attack_01.time = act_brinono_attack_01.clip.length;
		act_brinono_attack_01.clip.AddEvent( evt_brinono_attack_01 );

		var act_brinono_attack_02 = this.animation[ "act_brinono_attack_02" ];
		act_brinono_attack_02.wrapMode = WrapMode.Once;
		AnimationEvent evt_brinono_attack_02 = new AnimationEvent();
		evt_brinono_attack_02.functionName = "ChangeMotionToStandBy";
		evt_brinono_attack_02.time = act_brinono_attack_02.clip.length;
		act_brinono_attack_02.clip.AddEvent( evt_brinono_attack_02 );

		//rush 
		var act_brinono_rush_01 = this.animation[ "act_brinono_rush_01" ];
		act_brinono_rush_01.wrapMode = WrapMode.Loop;
		//with Rocket
		var act_brinono_rush_02 = this.animation[ "act_brinono_rush_02" ];
		act_brinono_rush_02.wrapMode = WrapMode.Loop;

		//catch short
		var act_brinono_catch_01 = this.animation[ "act_brinono_catch_01" ];
		act_brinono_catch_01.wrapMode = WrapMode.Once;
		act_brinono_catch_01.layer = 2;
		act_brinono_catch_01.speed = 2f;
		//catch wall normal
		var act_brinono_catchwall_01 = this.animation[ "act_brinono_catchwall_01" ];
		act_brinono_catchwall_01.wrapMode = WrapMode.Once;
		var act_brinono_catchwall_standby_01 = this.animation[ "act_brinono_catchwall_standby_01" ];
		act_brinono_catchwall_standby_01.wrapMode = WrapMode.Loop;
		var act_brinono_catchwall_move_01 = this.animation[ "act_brinono_catchwall_move_01" ];
		act_brinono_catchwall_move_01.wrapMode = WrapMode.Once;
		act_brinono_catchwall_move_01.layer = 2;
		var act_brinono_catchwall_standby_02 = this.animation[ "act_brinono_catchwall_standby_02" ];
		act_brinono_catchwall_standby_02.wrapMode = WrapMode.Loop;
		var act_brinono_catchwall_move_02 = this.animation[ "act_brinono_catchwall_move_02" ];
		act_brinono_catchwall_move_02.wrapMode = WrapMode.Once;
		act_brinono_catchwall_move_02.layer = 2;

		//floaty
		var act_brinono_float_01 = this.animation[ "act_brinono_float_01" ];
		act_brinono_float_01.wrapMode = WrapMode.Loop;

		//collision
		var act_brinono_rebound_01 = this.animation[ "act_brinono_rebound_01" ];
		act_brinono_rebound_01.wrapMode = WrapMode.Once;
		var act_brinono_rebound_02 = this.animation[ "act_brinono_rebound_02" ];
		act_brinono_rebound_02.wrapMode = WrapMode.Once;
		var act_brinono_rebound_03 = this.animation[ "act_brinono_rebound_03" ];
		act_brinono_rebound_03.wrapMode = WrapMode.Loop;

		//turning in air
		var act_brinono_move_06 = this.animation[ "act_brinono_move_06" ];
		act_brinono_move_06.wrapMode = WrapMode.Once;
		AnimationEvent evt_brinono_move_06 = new AnimationEvent();
		evt_brinono_move_06.functionName = "DidTurningBrake";
		evt_brinono_move_06.time = act_brinono_move_06.clip.length;
		act_brinono_move_06.clip.AddEvent( evt_brinono_move_06 );
		//turning in air
		var act_brinono_move_07 = this.animation[ "act_brinono_move_07" ];
		act_brinono_move_07.wrapMode = WrapMode.Once;
		AnimationEvent evt_brinono_move_07 = new AnimationEvent();
		evt_brinono_move_07.functionName = "DidTurningBrake";
		evt_brinono_move_07.time = act_brinono_move_07.clip.length;
		act_brinono_move_07.clip.AddEvent( evt_brinono_move_07 );
		
		//barrel getout
		var act_brinono_barrel_out_1 = this.animation[ "act_brinono_barrel_out_1" ];
		act_brinono_barrel_out_1.wrapMode = WrapMode.Loop;
		act_brinono_barrel_out_1.speed = 3;
	}

	//public function setting
	//離開物體時進行的動作-地板地圖、圓木等
	void LockLocation( float _fTime )
	{
		// Private, so only this class or Unity messaging can call it. It sets the same lockout
		// that Update counts down.
		m_fLocationLock = _fTime;
	}

	void ReleaseLocation()
	{
		m_fLocationLock = 0f;
	}
	
#region extend function using by animation
	//以下為可被動畫執行的方法

	void DidCrouched()
	{
		m_bCrouched = true;
	}

	//when did blow, Blowed
	void DidBlowKeepping()
	{
		// Runs at the end of each huff clip. With down held and assist held, the first pass marks
		// the blow as active and loops the held huff clip. Letting go of assist plays the closing
		// clip and returns to Crouch; releasing down stands up.
		if(m_eMotion == eMotion.e_Motion_Blow )
		{
            float fPadPos = GetDirectPadPos().y; //取得方向軸值
			if(fPadPos<0f)
			{
				if(m_TouchKeys.m_touchAssist.IsFingerDown())
				{
					if(!m_bBlowed)
					{
						m_bBlowed = true;
						this.animation.Play( "act_brinono_huff_02" );
					}
				}
				else
				{
					this.animation.Play( "act_brinono_huff_03" );
					m_eMotion = eMotion.e_Motion_Crouch;
				}
			}
			else
			{
				m_bCrouched = false;
				m_eMotion = eMotion.e_Motion_Stand;
			}
		}
	}

	void DidTurningBrake()
	{
		this.animation.Play( "act_brinono_standby_01" );
		// Negating every Euler angle flips the facing, for example turning a yaw of 90 into -90.
		transform.eulerAngles = -transform.eulerAngles;
		m_eGroundMove = eGroundMove.e_GroundMove_None;
	}

	void DidAttackKeepping()
	{
		// A queued second attack restarts the attack clip once; otherwise the closing clip plays,
		// and its end event returns the hero to Stand.
		if(m_eMotion==eMotion.e_Motion_Attack && m_bKeepAttack)
		{
			this.animation.Stop();
			this.animation.Play( "act_brinono_attack_01" );
			m_bKeepAttack = false;
		}
		else
		{
			this.animation.Play( "act_brinono_attack_02" );
		}
	}

	//二維傷害判斷  受傷時
	void DidInjury(int _iBlood)
	{
		// Negative damage is ignored, and damage taken during protection is dropped. Otherwise one
		// life is lost, or the hero starts 4 s of protection with the injury clip and blinking.
		if(_iBlood<0)
		{
			return;
		}
		
		if( m_fInjuryProtectTimeCounter == 0 )
		{
			GameCollection.BloodSub(_iBlood);
			if (0 >= GameCollection.GetLifeCount())
			{
				DidDeath();
			}
			else
			{
				m_fInjuryProtectTimeCounter = s_InjuryProtextTime;
				this.animation.Stop();
				this.animation.Play("act_brinono_injury_01");
				StartCoroutine("HeroBlink");
			}
		}
	}




	//死亡
	void DidDeath()
	{
		// The guard keeps repeated fatal hits from scheduling more than one revival.
		if( m_eMotion != eMotion.e_Motion_Die )
		{
			m_eMotion = eMotion.e_Motion_Die;
			Invoke("DidRelived", m_fDieHoldTime);
		}
	}

	//出生
	void DidBorn()
	{
        // Spawns 8 units above the save point, with the z plane 8 beyond the save point's z.
        GameCollection.StartGame();

        Vector3 vNewPos = m_SaveList.GetLastSavePos();

        s_fFixZorder = vNewPos.z + 8.0f;
        vNewPos.y += 8f;
        this.transform.position = vNewPos;
    }

    // return 是否能繼續遊戲。
    bool DidRelived()
	{
        // Each revival costs one from GameCollection.s_iBamboo. With none left it returns at once,
        // and the hero stays in the Die state.
        if ((int)GameCollection.s_iBamboo <= 0)
            return false;

        GameCollection.s_iBamboo--;
        GameCollection.StartGame();
        Restart();
        this.animation.Stop();
        Vector3 vNewPos = m_SaveList.GetLastSavePos();
        s_fFixZorder = vNewPos.z + 8.0f;
        vNewPos.y += 8f;
        this.transform.position = vNewPos;
        return true;
    }

	//一般地面跳躍
	private void ActionBeforeJump( float _fHeight )
	{
		// v = sqrt(2·h·g) is the speed that rises exactly h under constant gravity. With h=10 and
		// g=200 it gives sqrt(4000) ≈ 63.2 units per second.
		m_fVerticalSpeed = Mathf.Sqrt(2 * _fHeight * m_fGravity);
		m_vec3InAirVelocity = m_vec3LastInAirVelocity;
		m_bKeepAttack = false;
		m_eMotion = eMotion.e_Motion_Move;
		// Every jump starts as Low and at the current height. ApplyGravity upgrades it while the
		// key is held.
		m_eJump = eJump.e_Jump_Up_Low;
		m_bReachApex = false;
		m_fLastJumpButtonTime = Time.time;
		m_fLastJumpHeight = transform.position.y;
	}

	//更改動作為站立
	void ChangeMotionToStandBy()
	{
		m_eMotion = eMotion.e_Motion_Stand;
	}

	//跳躍到地上落地動畫,給予動畫方法讓其執行
	void PlayAnimationOnLand()
	{
		// After the hard-landing clip, blends into the clip for the current motion. Other motions
		// keep whatever is playing.
		switch( m_eMotion )
		{
			case eMotion.e_Motion_Stand:
				this.animation.CrossFade( "act_brinono_standby_01" );
				break;
			case eMotion.e_Motion_Move:
				this.animation.CrossFade( "act_brinono_move_02" );
				break;
		}
	}
	
	public void PlayAnimationBarrelOut()
	{
		//Scaling自身為一,讓砲台所設定scaling為零時自己能縮放回1
		this.gameObject.transform.localScale = new Vector3(1f,1f,1f);
		this.animation.Play( "act_brinono_barrel_out_1" );
	}

	//讓本身腳色被控制
	public void GetControl( Transform _tfOtherControl )
	{
		// Any previous holder is released first. Scale 0 then hides the hero while the new holder
		// controls it.
		ReleaseControl();
		this.gameObject.transform.localScale = new Vector3(0f,0f,0f);
		m_bOtherControl = true;
		m_tfOtherControl = _tfOtherControl;
	}

	//取消腳色被控制--物件砲台中斷
	public void ReleaseControl()
	{
		if(m_tfOtherControl)
		{
			m_tfOtherControl.gameObject.SendMessage("ReleaseControl", SendMessageOptions.DontRequireReceiver);
			m_tfOtherControl = null;
		}
		// Restoring scale to (1,1,1) also resets the mirrored facing kept in localScale.x.
		this.gameObject.transform.localScale = new Vector3(1f,1f,1f);
		m_bOtherControl = false;
	}
#endregion	
	
	public void SetPosition( Vector3 _vec3 )
	{
		// Zeroing both speeds keeps the hero from carrying momentum into the new position.
		m_fHorizontalSpeed = 0f;
		m_fVerticalSpeed = 0f;
		this.transform.position = _vec3;
	}

	public Vector3 GetVelocity()
	{
		return m_vec3Velocity;
	}
	
	//test abosut rayCast
	void OnDrawGizmos()
	{
		// Draws the probe rays ActionGrab would cast for the current grab normal, plus spheres at
		// the last grab point and the hero's position.
		Gizmos.color = Color.red;
		if (m_vec3GrabLastRayNormal.x > 0)
		{
			Ray r = new Ray(transform.position + m_vec3GrabDetectPoint[0], s_vec3Right);
			Gizmos.DrawRay(r);
		}
		else if (m_vec3GrabLastRayNormal.x < 0)
		{
			Ray r = new Ray(transform.position + m_vec3GrabDetectPoint[1], s_vec3Left);
			Gizmos.DrawRay(r);
		}
		Gizmos.color = Color.blue;
		if (m_vec3GrabLastRayNormal.y > 0)
		{
			Ray r = new Ray(transform.position + m_vec3GrabDetectPoint[2], s_vec3Down);
			Gizmos.DrawRay(r);
		}
		else if (m_vec3GrabLastRayNormal.y < 0)
		{
			Ray r = new Ray(transform.position + m_vec3GrabDetectPoint[3], s_vec3Up);
			Gizmos.DrawRay(r);
		}
		Gizmos.color = Color.red;
		Gizmos.DrawSphere( m_vec3GrabLastRayPoint , 1f );
		Gizmos.DrawSphere( this.transform.position , 0.5f );
	}
	IEnumerator HeroBlink()
	{
		// Waits 1 s, then toggles visibility through SHFade every m_fBlinkInterval until the count
		// runs out.
		m_iBlinkTimes = s_iBlinkTimes;
		yield return new WaitForSeconds(1f);
		while (m_iBlinkTimes > 0)
		{
			if (m_bHeroVisible)
			{
				m_bHeroVisible = false;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}
			else
			{
				m_bHeroVisible = true;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}
			m_iBlinkTimes--;
			yield return new WaitForSeconds(m_fBlinkInterval);
		}
	}
    // 取得方向朝負座標
    private Vector2 GetDirectPadPos()
    {
        // During the input lockout the pad reads as centred, so every pad-driven step sees no
        // input.
        if( m_fLocationLock > 0 )
        { 
            return Vector2.zero; 
        }
        else
            return m_TouchKeys.m_touchDirect.m_vec2Position; 
    }

	public enum eDirect
	{
		e_Direct_Left = 0,
		e_Direct_Right = 1,
		e_Direct_Up = 2,
		e_Direct_Down = 3,
		e_Direct_Center = 4,
		e_Direct_None = 5,
	}

	/// <summary>
	/// ApplyGravity casts this value to int and uses it directly as the vertical speed while
	/// floating.
	/// </summary>
	public enum eFlyEquipment
	{
		e_FlyEquipment_None = 0,
		e_FlyEquipment_Rocket = -300,
	}

	public enum eGrab
	{
		e_Grab_None = 0,
		e_Grab_Box = 1,
		e_Grab_Wall = 2,
		e_Grab_Rope = 3,
	}

	public enum eGroundMove
	{
		e_GroundMove_None = 0,
		e_GroundMove_Running = 1,
		e_GroundMove_Turnning = 2,
		e_GroundMove_Slowwing = 3,
	}

	/// <summary>
	/// Ground is the resting state, and the other three members are the stages of a single jump.
	/// </summary>
	public enum eJump
	{
		e_Jump_Up_Low = 0,
		e_Jump_Up_High = 1,
		e_Jump_Down = 2,
		e_Jump_Ground = 3,
	}

	public enum eMotion
	{
		e_Motion_Stand = 0,
		e_Motion_Move = 1,
		e_Motion_Crouch = 2,
		e_Motion_Attack = 3,
		e_Motion_Rush = 4,
		e_Motion_Blow = 5,
		e_Motion_Throw = 6,
		e_Motion_Grab = 7,
		e_Motion_Die = 8,
	}
}
