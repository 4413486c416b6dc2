/*
 * Drives a side-scrolling player character through a CharacterController, using touch input from a
 * PlayerTouchKeys pad. Each Update first counts down the shared timers. It then hands the frame to
 * one of three paths: a controlling object, the grab or death branch, or a fixed chain of Apply
 * methods. The chain reads input, applies gravity, carries the hero on platforms, moves the
 * controller, and then updates crouch, blow, attack, rush and grab state. CheckStandState and
 * SendStateMessage run after the move and turn changes in m_eMotion and m_eJump into animation
 * clips. Collision and trigger callbacks, and animation events registered in
 * SetAllAnimationParams, write the same fields (push-up height, platform, motion flags), and the
 * next frame's Apply chain reads them.
 */
#define AADebugger
#undef AADebugger_FULL

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 角色的控制.
/// 
/// 使用此脚本时，尽量用ApplyXXX函数，和需保留的Update()中的内容.
/// 
/// </summary>
[RequireComponent(typeof (CharacterController))]
[RequireComponent(typeof (SaveList))]
[AddComponentMenu("MELBEVIA/Player/HeroController")]
public class HeroController : MonoBehaviour
{
	#region SingleVar

	/// <summary>
	/// Root of the level; on every birth after the first, DidBorn broadcasts ReInstanll through it.
	/// </summary>
	public Transform m_tfMap;

	#endregion

	#region ::Obj
	
	private GameObject m_ObjRocket;
	/// <summary>
	/// Start reads the SaveList component from this object, so it must be assigned before Start
	/// runs; DidBorn takes the spawn position and camera view from it.
	/// </summary>
	public GameObject m_ObjSaveList;

	#endregion

	#region ::Data Section

	#region ::m_bXXXX bool Var

	/// <summary>
	/// While true, Update does nothing at all. DidInjury sets it and SetTimeScale clears it;
	/// FixedUpdate does not check it, so the z pin keeps working.
	/// </summary>
	private bool m_bUpdateMustReturn = false;

	/// <summary>
	/// Set by GetControl and cleared by ReleaseControl; while true, FixedUpdate stops pinning z and
	/// Update only forwards jump presses to a Barrel-tagged controller.
	/// </summary>
	private bool m_bOtherControl = false;	// 被其它物体控制.

	/// <summary>
	/// Becomes true in ApplyGravity on the first frame a rising jump's vertical speed turns
	/// negative; landing and every new jump clear it.
	/// </summary>
	[System.NonSerialized]
	public bool m_bReachApex = false;

	/// <summary>
	/// Only the DidCrouched animation event sets this, when the grovel clip ends, so ApplyBlow
	/// cannot start until the crouch clip has finished.
	/// </summary>
	private bool m_bCrouched = false;

	/// <summary>
	/// Asks for one more attack swing; ApplyAttack sets it during an attack, and DidAttackKeepping
	/// consumes it at the end of the clip.
	/// </summary>
	[System.NonSerialized]
	public bool m_bKeepAttack = false;

	/// <summary>
	/// True once the looping huff clip has started; OnTriggerStay sends BeBlow only while it is
	/// set. Every motion change clears it in SendStateMessage.
	/// </summary>
	private bool m_bBlowed = false;

	/// <summary>
	/// Makes the first DidBorn skip releasing enemies and rebuilding the map, so those steps happen
	/// only on rebirth.
	/// </summary>
	private bool m_bFirstTimeEnterGame = true;

	#endregion

	#region ::m_XXXXXXX Script Object

	/// <summary>
	/// These component references are resolved once in Start from this object, its children, and
	/// the scene objects named ControlPad and PlayingGUI.
	/// </summary>
	private SaveList m_SaveList;
	private CharacterController m_Controller;
	private PlayerTouchKeys m_TouchKeys;
	private GameCollection m_GameCollection;
	private HeroDetectEnemy m_DetectEnemy;
	private CameraScrolling m_camera;

	#endregion

	#region ::m_nXXXXXX Intger Var

	/// <summary>
	/// Grab raycasts hit only colliders on layer 9.
	/// </summary>
	private int m_iRayLayerMask = 1 << 9;

	/// <summary>
	/// Counts enemy stomps in one airborne stretch; it goes up in OnControllerColliderHit and is
	/// reset to 0 on every grounded frame in ApplyGravity.
	/// </summary>
	public int m_iAttackCombo;

	/// <summary>
	/// Damage passed to AttackScopeEnemy and to BeHurt on stomps; Restart puts it back to 1.
	/// </summary>
	public int m_iAttackPower = 1;

	#endregion

	#region ::m_tfXXXXXX Transform Var

	/// <summary>
	/// Set by OnControllerColliderHit when the hero lands on a MovePlatform during Move.
	/// ApplyMovePlatform uses it and then clears it, so carrying lasts only while the platform
	/// keeps being hit every frame.
	/// </summary>
	[System.NonSerialized]
	private Transform m_tfPlatformStandOn;

	private Transform m_tfOtherControl;

	#endregion

	#region ::m_vec3XXXX Vector3 Var

	/// <summary>
	/// ApplyGo stores the hero's position after Move, in the platform's local space and in world
	/// space; next frame, ApplyMovePlatform turns the local point back to world and takes the
	/// difference as the platform's movement.
	/// </summary>
	[System.NonSerialized]
	private Vector3 m_vec3PlatformStandOnLocalPoint = Vector3.zero;

	[System.NonSerialized]
	private Vector3 m_vec3PlatformStandOnGlobalPoint = Vector3.zero;

	/// <summary>
	/// Platform displacement divided by deltaTime, computed in ApplyMovePlatform; it is zero when
	/// no platform is held.
	/// </summary>
	[System.NonSerialized]
	private Vector3 m_vec3PlatformVelocity = Vector3.zero;

	/// <summary>
	/// Normal and point of the surface currently grabbed. ApplyGrab and ActionGrab set them from
	/// raycast hits, and leaving the grab by jumping zeroes them.
	/// </summary>
	public Vector3 m_vec3GrabLastRayNormal = Vector3.zero;

	public Vector3 m_vec3GrabLastRayPoint = Vector3.zero;

	/// <summary>
	/// The grab normal as last seen by SendStateMessage; a mismatch with m_vec3GrabLastRayNormal
	/// makes it choose a new standby clip.
	/// </summary>
	public Vector3 m_vec3LastGrabLastRayNormal = Vector3.zero;

	#endregion

	#region ::m_fXXXX Float Var

	/// <summary>
	/// Input lock in seconds, counted down in Update. While it is above zero, GetDirectPadPos
	/// returns zero, so steering, crouch and rush start all ignore the pad.
	/// </summary>
	[System.NonSerialized]
	public float m_fLocationLock = 0f;

	/// <summary>
	/// Flags returned by the last m_Controller.Move; ApplyGravity ends a held jump early when the
	/// Above flag is set.
	/// </summary>
	[System.NonSerialized]
	public CollisionFlags m_CollisionFlag;

	/// <summary>
	/// Horizontal speed when jumping off a grab, scaled by |normal.x|: a wall normal (1,0,0) gives
	/// 70, and a floor or ceiling normal gives 0.
	/// </summary>
	private float m_fGrabLeaveSpeed = 70f;

	/// <summary>
	/// Fixed Slerp fraction used on each ApplyGrabRotation call, so each frame covers 20% of the
	/// remaining tilt whatever the frame time.
	/// </summary>
	private float m_fGrabRotationSmooth = 0.2f;

	/// <summary>
	/// Refilled to m_fFlyTimeLimit on each landing and spent only while gliding with equipment in
	/// ApplyGravity.
	/// </summary>
	[System.NonSerialized]
	public float m_fFlyTimeCounter = 0f;	// 飞行时计剩下的时间.

	/// <summary>
	/// Set to m_fTurnRoundTimeLimit when a grounded turn starts; while it is above zero, ApplyMove
	/// zeroes the direction and plays the brake clip.
	/// </summary>
	[System.NonSerialized]
	public float m_fTurnRoundCounter = 0f;	// 转身时的时间计数.

	[System.NonSerialized]
	public float m_fTurnRoundX = 0f;	// 转身时输入的x.

	/// <summary>
	/// Height at which the current fall began. SendStateMessage subtracts the landing height from
	/// it to decide on the hard-landing clip, and gliding keeps resetting it.
	/// </summary>
	private float m_fFallHeight = 0f;	// 开始下落时的高度.

	/// <summary>
	/// Used twice: ApplyGo adds -pad.x times this value straight into the airborne x velocity, and
	/// ApplyMove adds sign(h) times it per second into m_vec3InAirVelocity.
	/// </summary>
	public float m_fInAirAcceleration;	// 空中移动的加速度.

	/// <summary>
	/// Bounce height requested by a stomp or a JumpPlatform; ApplyJump turns it into a jump on the
	/// next frame and sets it back to 0.
	/// </summary>
	private float m_fPushUpHeight = 0f;	// 被向上推起的高度.

	/// <summary>
	/// Set to 0.3 s after a push-up jump. While it is above zero, ApplyGravity does not treat
	/// grounded frames as landings, so the launch speed is not overwritten while the controller
	/// still reports ground.
	/// </summary>
	private float m_fPushUpHeightProtect = 0f;	// 被推起后的保护时间.

	/// <summary>
	/// World y where the last jump started; ApplyGravity measures the min and max jump heights from
	/// it.
	/// </summary>
	[System.NonSerialized]
	public float m_fLastJumpHeight = 0f; // 上次起跳时的高度.

	[System.NonSerialized]
	public float m_fHorizontalSpeed = 0f;	// 水平方向的速度.

	[System.NonSerialized]
	public float m_fVerticalSpeed = 0f;	// 垂直方向的速度.

	/// <summary>
	/// Time of the last jump; ApplyJump uses it both for the repeat gate and for the ground-press
	/// timeout.
	/// </summary>
	[System.NonSerialized]
	public float m_fLastJumpButtonTime = 0f;	// 上次起跳键被按下的时间.

	[System.NonSerialized]
	public float m_fLastFireButtonTime = 0f;	// 上次攻击键被按下的时间.

	/// <summary>
	/// Grows every frame ApplyGravity runs past the held-jump check; it resets only when a landing
	/// is processed.
	/// </summary>
	[System.NonSerialized]
	public float m_fHangTime = 0f;	// 在空中停留的时间..

	/// <summary>
	/// DidDeath schedules DidRelived this many seconds after dying.
	/// </summary>
	public float m_fDieHoldTime = 3f; // 死亡后多久才消失.

	/// <summary>
	/// Push-up height given by touching a JumpPlatform from above.
	/// </summary>
	public float FlowerJumpHeight = 8f;

	/// <summary>
	/// Stomp bounce heights: the high one if jump is newly pressed in the frame of the stomp, the
	/// low one otherwise.
	/// </summary>
	public float m_fAttackHigh = 20f;

	public float m_fAttackLow = 10f;

	/// <summary>
	/// ''''''''''''''''''''-New- 以下代码为新实现的代码。
	/// 
	/// </summary>

	public float m_fRushTimeLimitNone = 0.6f;

	/// <summary>
	/// Rush durations and speeds. Without equipment a rush lasts m_fRushTimeLimitNone; with the
	/// rocket it lasts m_fRushTimeLimitRocket and refills while assist is held. After
	/// m_fRushTimeReturnAble seconds with equipment, reversing the pad ends it.
	/// </summary>
	public float m_fRushTimeLimitRocket = 1f;

	public float m_fRushTimeReturnAble = 0.3f;

	public float m_fRushSpeed = 60f;

	public float m_fRushTimeCoolDown = 1f;

	/// <summary>
	/// Seconds the current rush has lasted; it is cleared on any motion change and when a rush
	/// ends.
	/// </summary>
	public float m_fRushTime = 0f;

	[System.NonSerialized]
	public float m_fRushTimeCounter = 0f;		// v1.1.380 冲刺时的时间计数.

	[System.NonSerialized]
	public float m_fRushTimeCoolDownCounter = 0f;	// v1.1.481 冲刺冷却时间.

	/// <summary>
	/// Ray lengths for grab detection, set in Start from the controller size: height for up and
	/// down, twice the radius for sideways.
	/// </summary>
	private float m_fGrabUpDownDetectDistance;

	private float m_fGrabLeftRightDetectDistance;


	/// <summary>
	/// Yaw of 0, 90 or 270 degrees chosen from the grab normal; ApplyGrabRotation turns by it
	/// before tilting, and SendStateMessage uses it to pick the standby clip.
	/// </summary>
	[System.NonSerialized]
	public float m_fGrabNormalDirectArgY = 0f;

	/// <summary>
	///  游戏规则
	/// </summary>

	public	float m_fInjuryProtectTimeCounter = 0f;

	/// <summary>
	/// Number of visibility toggles HeroBlink has left; the coroutine starts it from s_iBlinkTimes.
	/// </summary>
	private	int		m_iBlinkTimes;

	/// <summary>
	/// Enemy last touched and its EnemyAttack, looked up again only when a different enemy is hit.
	/// The send time limits repeated hits from the same enemy to one per m_fAttackEnemyInterval.
	/// </summary>
	private GameObject	m_objLastHitEnemy;
	private EnemyAttack	m_LastEnemyAttack;
	private float m_fAttackMessageSendTime = 0f;

	#endregion

	#region ::m_XXXXXX GameObject Var

	/// <summary>
	/// Created in Start around this GameObject with the two inspector colours; HeroBlink switches
	/// visibility through it.
	/// </summary>
	private SHFade	m_HeroFade;

	#endregion

	#endregion

	#region ::Public Section

	#region ::Inspecter Varible

	/// <summary>
	/// When true, FixedUpdate pins the z position to s_fFixZorder.
	/// </summary>
	public bool m_bFixZorder = true;
	/// <summary>
	/// When false, Update skips ApplyMove and ApplyJump but the rest of the chain still runs;
	/// entering the death motion sets it false and Restart sets it true again.
	/// </summary>
	public bool m_bCanControl = true; // 控制标志.

	/// <summary>
	/// Seconds of gliding allowed per airborne stretch.
	/// </summary>
	public float m_fFlyTimeLimit = 1f;

	/// <summary>
	/// Length of a grounded turn, during which horizontal direction is zero.
	/// </summary>
	public float m_fTurnRoundTimeLimit = 0.5f;

	public float m_fWalkSpeed = 25f;	// 行走速度.
	/// <summary>
	/// Used as the interpolation factor in ApplyMove's grounded speed update.
	/// </summary>
	public float m_fWalkSmooth = 50f;	// 行走速度变化平滑度.
	/// <summary>
	/// Rotation Slerp rates per second in ApplyRotation, used on the ground and in the air.
	/// </summary>
	public float m_fRotationSmooth = 10f; // 行走时旋转平滑度.
	public float m_fInAirRotationSmooth = 5f; // 空中行走旋转平滑度.

	/// <summary>
	/// Jump phase. ActionBeforeJump sets Up_Low; Up_High follows once a held jump passes the min
	/// height. Down follows at the apex, or after a drop of more than 1 unit in one frame off the
	/// ground, and Ground follows on landing.
	/// </summary>
	[System.NonSerialized]
	public eJump m_eJump = eJump.e_Jump_Ground; //	v1.1.222

	/// <summary>
	/// Previous jump phase; SendStateMessage compares it with m_eJump to play phase-change clips
	/// once.
	/// </summary>
	private eJump m_eLastJump = eJump.e_Jump_Ground;

	/// <summary>
	/// Heights above m_fLastJumpHeight. The launch speed is sqrt(2 * m_fMinHeight * m_fGravity);
	/// holding jump keeps that speed until the hero is m_fMaxHeight above the start.
	/// </summary>
	public float m_fMinHeight = 10f;	// 短按时起跳的距离.
	public float m_fMaxHeight = 15f;	// 长按时起跳的距离.

	/// <summary>
	/// Drop that makes a landing in Move play the hard-landing clip; a landing in Stand uses a
	/// fixed 40 instead.
	/// </summary>
	public float m_fFallHeightAnimation = 30;

	/// <summary>
	/// ApplyJump ignores jumps within 0.05 s of the last one, and a ground press only counts 0.15 s
	/// after it.
	/// </summary>
	[System.NonSerialized]
	public float m_fJumpButtonRepeatTime = 0.05f;	// 按一次起跳按钮多久响应一次.
	[System.NonSerialized]
	public float m_fJumpButtonTimeOut = 0.15f;	// 起跳按钮按下后的响应超时时间.
	[System.NonSerialized]
	public float m_fFireButtonRepeatTime = 0.05f;	// 按一次攻击按钮多久响应一次.

	/// <summary>
	/// Position at the end of the last frame, written by CheckStandState. ApplyMovePlatform shifts
	/// it with the platform, so a hero carried on a platform without walking still compares equal
	/// and counts as standing.
	/// </summary>
	private Vector3 m_vec3LastPosition = Vector3.zero;

	/// <summary>
	/// Shared z plane for every instance. DidBorn sets it to the save point's z plus 8, and the
	/// death branch raises it by 10 per second.
	/// </summary>
	public static float s_fFixZorder = 0f;

	/// <summary>
	/// Gravity in units per second squared and the fastest allowed fall; ApplyGravity clamps
	/// vertical speed to -m_fMaxFallSpeed.
	/// </summary>
	public float m_fGravity = 200f;	// 重力大小.
	public float m_fMaxFallSpeed = 100f;	// 下落最大速度.


	/// <summary>
	/// Horizontal move direction, set from the negated pad x, zeroed during a turn, and rescaled to
	/// unit length on the ground by ApplyGo.
	/// </summary>
	[System.NonSerialized]
	public Vector3 m_vec3Direcion = Vector3.zero;	// 移动方向.

	/// <summary>
	/// Velocity measured from the actual displacement of the last Move; GetVelocity returns it.
	/// </summary>
	[System.NonSerialized]
	public Vector3 m_vec3Velocity = Vector3.zero;

	/// <summary>
	/// Airborne velocity built up in ApplyMove and zeroed on ground. ActionBeforeJump restores it
	/// from m_vec3LastInAirVelocity when a jump starts.
	/// </summary>
	[System.NonSerialized]
	public Vector3 m_vec3InAirVelocity = Vector3.zero;	// 空中上下移动时可改变的速度.
	[System.NonSerialized]
	public Vector3 m_vec3LastInAirVelocity = Vector3.zero;	// 上次空中上下移动时可改变的速度.
	#endregion

	#region ::eJump

	/// <summary>
	/// 跳跃的状态.
	/// </summary>
	public enum eJump
	{
		e_Jump_Up_Low = 0,	// 短按起跳.
		e_Jump_Up_High = 1,	// 长按起跳.
		e_Jump_Down = 2,	// 下落.
		e_Jump_Ground = 3,	// 在地面.
	}

	#endregion

	#region ::eFlyEquipment

	/// <summary>
	/// 分为 None, Rocket
	/// </summary>
	public enum eFlyEquipment
	{
		e_FlyEquipment_None = 0,
		/// <summary>
		/// ApplyGravity reads this value as a number while gliding: vertical speed becomes -300 *
		/// deltaTime, about -4.8 at a 0.016 s frame.
		/// </summary>
		e_FlyEquipment_Rocket = -300,
	}

	/// <summary>
	/// Decides rush length, whether the rush can be refilled or reversed, the rush clip, and
	/// whether gliding is possible.
	/// </summary>
	public eFlyEquipment m_eFlyEquipment;

	#endregion

	#region ::eMotion

	/// <summary>
	/// 指导动画的播放.
	///
	/// </summary>
	public enum eMotion
	{
		e_Motion_Stand = 0,    // 站立.
		e_Motion_Move = 1,    // 移动.
		e_Motion_Crouch = 2,   // 蹲下.
		e_Motion_Attack = 3,   // 攻击.
		e_Motion_Rush = 4,		// 冲刺.
		e_Motion_Blow = 5,	// 吐气.
		e_Motion_Throw = 6,	// 扔东西.
		e_Motion_Grab = 7,		// 抓取.
		e_Motion_Die = 8,	// 死亡.
	}

	/// <summary>
	/// Main state. debugSetMotion writes it, and ActionBeforeJump writes it directly;
	/// SendStateMessage acts when it differs from m_eLastMotion.
	/// </summary>
	[System.NonSerialized]
	public eMotion m_eMotion = eMotion.e_Motion_Stand;

	/// <summary>
	/// Motion seen by the previous SendStateMessage, so entry clips play only once per change.
	/// </summary>
	private eMotion m_eLastMotion = eMotion.e_Motion_Stand;

	#endregion

	#region ::eGroundMove

	/// <summary>
	/// 地面移动的同时,播放相关动作
	/// </summary>
	public enum eGroundMove
	{
		e_GroundMove_None = 0,
		e_GroundMove_Running = 1,
		e_GroundMove_Turnning = 2,
		e_GroundMove_Slowwing = 3,
	}

	/// <summary>
	/// Ground sub-state set by ApplyMove; it only selects animations in SendStateMessage, and
	/// DidTurningBrake clears it.
	/// </summary>
	[System.NonSerialized]
	public eGroundMove m_eGroundMove = eGroundMove.e_GroundMove_None;

	private eGroundMove m_eLastGroundMove = eGroundMove.e_GroundMove_None;

	#endregion Public Init

	#region ::Direct Enum XXX

	/// <summary>
	/// 按键的方向.
	/// </summary>
	public enum eDirect
	{
		e_Direct_Left = 0,
		e_Direct_Right,
		e_Direct_Up,
		e_Direct_Down,
		e_Direct_Center,
		e_Direct_None = 5,
	}

	[System.NonSerialized]
	public eDirect m_eDirect = eDirect.e_Direct_None;

	#endregion

	#region ::eGrab

	/// <summary>
	/// The names follow the hero's flipped x convention, since pad x is negated everywhere: Left is
	/// world +x and Right is world -x.
	/// </summary>
	private static Vector3 s_vec3Left = new Vector3(1,0,0);
	private static Vector3 s_vec3Right = new Vector3(-1,0,0);
	private static Vector3 s_vec3Up = new Vector3(0,1,0);
	private static Vector3 s_vec3Down = new Vector3(0,-1,0);
	public enum eGrab
	{
		e_Grab_None = 0,
		e_Grab_Box,
		e_Grab_Wall,
		e_Grab_Rope,
	}

	[System.NonSerialized]
	public eGrab m_eGrab;

	#endregion

	#region ::Grab Section

	/// <summary>
	/// The offsets are added to transform.position and are built in Start from the controller's
	/// radius and height.
	/// </summary>
	private Vector3[] m_vec3GrabDetectPoint;  // *0：右边的中点  *1：左边的中点  *2：上面的中点  *3：下面的中点  *4：中间的位置

	#endregion

	/// <summary>
	/// Current blink visibility, toggled by HeroBlink and reset to true by Restart.
	/// </summary>
	public bool m_bHeroVisible = true;
	/// <summary>
	/// Number of toggles per injury blink; 8 is even, so a blink that starts visible ends visible.
	/// </summary>
	private int s_iBlinkTimes = 8;
	public float m_fBlinkInterval = 0.3f;
	/// <summary>
	/// Minimum gap before the same enemy can hurt the hero again in OnControllerColliderHit.
	/// </summary>
	public float m_fAttackEnemyInterval = 1f;

	/// <summary>
	/// Colours copied into the SHFade helper in Start for the hidden and shown states.
	/// </summary>
	public Color m_colorUnvisible = new Color(0,0,0,0);
	public Color m_colorVisible = new Color(1,1,1,1);

	#endregion Puclic Section

	#region Static API

	#region ::SetZOrder

	/// <summary>
	/// 在编辑器里编辑好后,将XXXX.unity.XML删除,HeroControl也可以运行.
	/// </summary>
	/// <param name="_fZOrder"></param>
	public static void SetZOrder(float _fZOrder)
	{
		// Sets the shared z plane that FixedUpdate pins every hero to.
		s_fFixZorder = _fZOrder;
	}

	#endregion

	#endregion


	#region ::Start Section

	void Start()
	{
		// The order matters: every reference must be resolved before SetAllAnimationParams and
		// DidBorn, which use the animation, the save list and the camera.
		m_camera = UnityEngine.Object.FindObjectOfType(typeof(CameraScrolling)) as CameraScrolling;
		m_SaveList = m_ObjSaveList.GetComponent<SaveList>();
		m_DetectEnemy = GetComponentInChildren<HeroDetectEnemy>();
		m_TouchKeys = GameObject.Find("ControlPad").GetComponent<PlayerTouchKeys>();
		m_Controller = GetComponent<CharacterController>();
		m_GameCollection= GameObject.Find("PlayingGUI").GetComponent<GameCollection>();
		// InverseTransformDirection of the zero vector is zero, so the hero starts with no move
		// direction.
		m_vec3Direcion = this.transform.InverseTransformDirection(Vector3.zero);

		SetAllAnimationParams();
		m_HeroFade = new SHFade(this.gameObject);
		m_HeroFade.m_colorUnvisible = m_colorUnvisible;
		m_HeroFade.m_colorVisible = m_colorVisible;

		// Example with radius 2 and height 8: side points (±2,4,0), top (0,8,0), bottom (0,0,0),
		// centre (0,4,0), up/down ray length 8 and side ray length 4.
		this.m_vec3GrabDetectPoint = new Vector3[5];
		this.m_vec3GrabDetectPoint[0] = new Vector3(m_Controller.radius, m_Controller.height/2, 0);
		this.m_vec3GrabDetectPoint[1] = new Vector3(-m_Controller.radius, m_Controller.height/2, 0);
		this.m_vec3GrabDetectPoint[2] = new Vector3(0, m_Controller.height, 0);
		this.m_vec3GrabDetectPoint[3] = new Vector3(0, 0, 0);
		this.m_vec3GrabDetectPoint[4] = new Vector3(0, m_Controller.height/2, 0);

		this.m_fGrabUpDownDetectDistance = m_Controller.height * 1f;
		this.m_fGrabLeftRightDetectDistance = m_Controller.radius * 2f;
		// Places the hero at the last save point and sets the camera view.
		DidBorn();
	}

	#endregion

	#region ::Restart Section

	/// <summary>
	/// 重置角色
	/// </summary>
	void Restart()
	{
		// Resets all per-life state to spawn values; DidRelived calls it just before DidBorn
		// repositions the hero.
		m_tfPlatformStandOn = null;
		m_vec3PlatformStandOnLocalPoint = Vector3.zero;
		m_vec3PlatformStandOnGlobalPoint = Vector3.zero;
		m_vec3PlatformVelocity = Vector3.zero;

		m_bFixZorder = true;

		m_fLocationLock = 0f;
		// 初始化
		m_CollisionFlag = 0;
		m_bCanControl = true;

		m_bOtherControl = false;
		m_tfOtherControl = null;

		m_eFlyEquipment = eFlyEquipment.e_FlyEquipment_None;
		m_fFlyTimeCounter = 0f;

		m_fTurnRoundCounter = 0f;
		m_fTurnRoundX = 0f;

		m_eMotion = eMotion.e_Motion_Stand;
		m_eLastMotion = eMotion.e_Motion_Stand;

		m_eGroundMove = eGroundMove.e_GroundMove_None;
		m_eLastGroundMove = eGroundMove.e_GroundMove_None;

		m_eJump = eJump.e_Jump_Ground;
		m_eLastJump = eJump.e_Jump_Ground;

		m_bReachApex = false;
		m_fFallHeight = 0f;
		m_fPushUpHeight = 0f;
		m_fPushUpHeightProtect = 0f;
		m_fLastJumpHeight = 0f;

		m_fHorizontalSpeed = 0f;
		m_fVerticalSpeed = 0f;
		m_fLastJumpButtonTime = 0f;
		m_vec3LastPosition = Vector3.zero;

		m_fHangTime = 0f;

		m_vec3Direcion = Vector3.zero;

		m_vec3Velocity = Vector3.zero;

		m_vec3InAirVelocity = Vector3.zero;
		m_vec3LastInAirVelocity = Vector3.zero;

		// v1.1.45 Attack
		m_bCrouched = false;

		// v1.1.463 Attack
		m_iAttackPower = 1;
		m_bKeepAttack = false;

		// v1.1.9 Rush

		m_fRushTimeCounter = 0f;
		m_fRushTime = 0f;
		m_fRushTimeCoolDownCounter = 0f;
		m_bBlowed = false;

		// v1.2.0 Grab
		m_eGrab = eGrab.e_Grab_None;

		// v1.2.37
		m_eDirect = eDirect.e_Direct_None;
		m_vec3GrabLastRayNormal = Vector3.zero; //  v2.2.0
		m_vec3GrabLastRayPoint = Vector3.zero;  //  v2.2.0
		m_vec3LastGrabLastRayNormal = Vector3.zero;
		m_fGrabNormalDirectArgY = 0f;

		// v1.3.6
		m_fInjuryProtectTimeCounter = 0f;
		m_bHeroVisible = true;
		m_iBlinkTimes = 0;
		m_objLastHitEnemy = null;
		m_LastEnemyAttack = null;
		m_fAttackMessageSendTime = 0f;
	}

	#endregion

	#region ::FixedUpdate Section
	
	// 完成由物理引擎驱动的操作.

	void FixedUpdate()
	{
		// While another object controls the hero, its z is left free.
		if (this.m_bOtherControl)
		{
			return;
		}

		if (this.m_bFixZorder)
		{
			// Keeps the hero on one z plane; the controller can push it off that plane on any
			// frame.
			this.transform.position = new Vector3(
				this.transform.position.x,
				this.transform.position.y,
				s_fFixZorder);
		}
	}

	#endregion

	#region ::Update Section

	void Update()
	{
		// Frozen during the injury slow-motion until the injury clip's event calls SetTimeScale.
		if (this.m_bUpdateMustReturn)
		{
			return;
		}

		// Each timer snaps to exactly 0 on the frame after it goes negative. Checks such as
		// DidInjury's and ApplyRush's compare with 0, so they wait for that snap; for example 0.01
		// left minus a 0.016 frame gives -0.006, then 0 on the next frame.
		if (m_fInjuryProtectTimeCounter > 0)
		{
			m_fInjuryProtectTimeCounter -= Time.deltaTime;
		}
		else
		{
			m_fInjuryProtectTimeCounter = 0;
		}

		if (m_fPushUpHeightProtect > 0)
		{
			m_fPushUpHeightProtect -= Time.deltaTime;
		}
		else
		{
			m_fPushUpHeightProtect = 0f;
		}

		if (m_fLocationLock > 0)
		{
			m_fLocationLock -= Time.deltaTime;
		}
		else
		{
			m_fLocationLock = 0f;
		}


		// When controlled, the only input handled is a new jump press, which is forwarded as Fire
		// to a Barrel-tagged controller.
		if (m_bOtherControl)
		{
			if (m_tfOtherControl.gameObject.CompareTag("Barrel"))
			{
				if (m_TouchKeys.m_touchJump.IsFingerNewDown())
				{
					m_tfOtherControl.gameObject.SendMessage("Fire");
				}
			}

			return;
		}

		// Grab and death replace the whole Apply chain, so neither gravity nor Controller.Move
		// runs while grabbing or dying.
		if (m_eMotion == eMotion.e_Motion_Grab)
		{
			ActionGrab();
		}
		else if (m_eMotion == eMotion.e_Motion_Die)
		{
			// Death fall: SendStateMessage starts the fall at 100 upward. With gravity 200, it
			// takes 1.5 s to reach -200, then speed restarts from 0 while z keeps drifting by 10
			// per second.
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
			if (m_fVerticalSpeed > -200f)
			{
				Vector3 pos = this.transform.position;
				pos.y += m_fVerticalSpeed * Time.deltaTime;
				s_fFixZorder += 10f * Time.deltaTime;
				this.transform.position = pos;
			}
			else
			{
				m_fVerticalSpeed = 0f;
			}
		}
		else
		{
			if(m_bCanControl)
			{
				// Input first, then gravity, then the platform shift before ApplyGo so Move starts
				// from the carried position. Crouch, blow, attack, rush and grab run after
				// movement, and SendStateMessage handles their motion changes in the same frame.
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
		// Runs after all movement because it records this frame's final position for the next
		// frame's comparisons.
		CheckStandState ();
		SendStateMessage();
	}

	#endregion
	
	#region ::ApplyMove Section

	// 控制动作的转换.
	void ApplyMove()
	{
		// While the turn counter runs, the ground sub-state stays Turnning; once it ends, the
		// sub-state returns to None.
		if (m_fTurnRoundCounter > 0)
		{
			// 更新转身时间计数.
			m_fTurnRoundCounter -= Time.deltaTime;
		}
		else
		{
			// 转身完成,可接收左右移动指令.
			m_eGroundMove = eGroundMove.e_GroundMove_None;
			m_fTurnRoundCounter = 0f;
		}

		// Pad x is negated: pressing right gives h = -1 and pressing left gives 1.
		float h = -GetDirectPadPos().x;

		// Facing follows the sign of h by flipping localScale.x; during a rush the facing is kept.
		if (m_eMotion != eMotion.e_Motion_Rush)
		{
			// 改变朝向.
			Vector3 scale = transform.localScale;
			if(h < 0 && scale.x > 0)
			{
				scale.x = -scale.x;
			}
			else if(h > 0 && scale.x < 0)
			{
				scale.x = -scale.x;
			}
			transform.localScale = scale;
		}

		// 完成最终移动前的一些操作
		if(m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move)
		{
			// 移动指令.
			if (h != 0)
			{
				// 当转身动作播放过程时,按转身前方向按移动键,则停止转身动作较后继续转身前方向.
				if (m_eMotion == eMotion.e_Motion_Move)
				{
					// Pressing against the current direction while moving starts a timed turn on
					// the ground; in the air it only caps speed at walk speed.
					if(h > 0 && m_vec3Direcion.x < 0 || h < 0 && m_vec3Direcion.x > 0)
					{
                        if (m_Controller.isGrounded)
                        {
                            m_eGroundMove = eGroundMove.e_GroundMove_Turnning;
                            m_fTurnRoundCounter = m_fTurnRoundTimeLimit;
                            m_fTurnRoundX = h;	// 右移动键是-1, 左移动键是1.
                        }
                        else
                        {
                            if (m_fHorizontalSpeed > m_fWalkSpeed)
                            {
                                m_fHorizontalSpeed = m_fWalkSpeed;
                            }
                        }
					}
				}

				// 转身动作播放时，运动量为0.
				if (m_fTurnRoundCounter > 0)
				{
					// During a turn, direction is zeroed so ApplyGo moves the hero only
					// vertically, and ApplyRotation does nothing.
					animation.Play("act_brinono_move_04");
					m_vec3Direcion = new Vector3(0,0,0);
				}
				else
				{
					// 地面转身过程中不接收新的移动指令。这里状态是持续的。
					if (m_Controller.isGrounded)
					{
						// Running is only recorded on the ground; in the air the sub-state is
						// cleared.
						m_eGroundMove = eGroundMove.e_GroundMove_Running;
					}
					else	// 空中，停止滑行结束
					{
						m_eGroundMove = eGroundMove.e_GroundMove_None;
					}
					m_vec3Direcion = new Vector3(h,0,0);
				}

				if (m_Controller.isGrounded)
				{
					m_fHorizontalSpeed -= m_fWalkSpeed;

					if (m_fHorizontalSpeed < m_fWalkSpeed)
					{
						m_fHorizontalSpeed = Mathf.Lerp(m_fHorizontalSpeed,
							Mathf.Min(Mathf.Abs(h), 1f) * m_fWalkSpeed, m_fWalkSmooth * Time.time);

					}

				}
				else	// 空中移动的处理。（当角色的属性为空中移动时，再按移动键不应该重置角色的速度。）
				{
					// In the air, a faster carried speed is kept and only raised to walk speed if
					// it is below it. The in-air velocity grows by m_fInAirAcceleration per second
					// toward sign(h).
					if (m_fHorizontalSpeed < m_fWalkSpeed)
					{
						m_fHorizontalSpeed = m_fWalkSpeed;
					}
					m_vec3InAirVelocity += new Vector3(Mathf.Sign(h), 0, 0) * Time.deltaTime * m_fInAirAcceleration;
				}
			}
			// 停止指令.
			else
			{
				// With no input, a grounded hero is first capped to walk speed and then slows by 2
				// * m_fWalkSpeed per second; 25 reaches 0 in 0.5 s. In the air there is no cap.
				if (m_Controller.isGrounded)
				{
					if (m_fHorizontalSpeed > m_fWalkSpeed)
					{
						m_fHorizontalSpeed = m_fWalkSpeed;
					}
				}
				m_fHorizontalSpeed -= 2*m_fWalkSpeed * Time.deltaTime;
				// Reaching zero ends the Slowwing sub-state, which SendStateMessage uses for the
				// slowdown clip.
				if (m_fHorizontalSpeed < 0)
				{
					m_fHorizontalSpeed = 0;
					m_eGroundMove = eGroundMove.e_GroundMove_None;
				}
				else
				{
					m_eGroundMove = eGroundMove.e_GroundMove_Slowwing;
				}
			}
		}
		else
		{
			// In any other motion, only the measured velocity is cleared; horizontal speed keeps
			// its value.
			m_vec3Velocity = Vector3.zero;
		}
	}

	#endregion

	#region ::ApplyJump Section

	/// <summary>
	/// At most one jump source fires per call, in this order: a ground press, a press while rushing
	/// (even airborne), then a pending push-up.
	/// </summary>
	void ApplyJump()
	{
		// Prevent jumping too fast aftet each other
		if (m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time)
			return;

		// A ground jump needs a new press, contact with the ground, and 0.15 s since the last
		// jump.
		if (m_Controller.isGrounded && m_TouchKeys.m_touchJump.IsFingerNewDown()
			&& m_fLastJumpButtonTime + m_fJumpButtonTimeOut < Time.time)
		{
			// 按键操作
			ActionBeforeJump(m_fMinHeight);
		}
		else if (m_eMotion == eMotion.e_Motion_Rush && m_TouchKeys.m_touchJump.IsFingerNewDown())
		{
			// 冲刺时响应.
			ActionBeforeJump(m_fMinHeight);
		}
		else if (m_fPushUpHeight > 0)
		{
			// A push-up jump happens whatever the input. Its height is used once, and the 0.3 s
			// protect window keeps ApplyGravity from cancelling it as a landing.
			ActionBeforeJump(m_fPushUpHeight);
			m_fPushUpHeight = 0;
			m_fPushUpHeightProtect = 0.3f;
		}
	}

	#endregion

	#region ::ApplyGridity Section
	
	void ApplyGravity()
	{

		// 记更高的那一点.
		if (m_eJump == eJump.e_Jump_Up_Low || m_eJump == eJump.e_Jump_Up_High)
		{
			// Apex: the first frame a rising jump's speed turns negative marks the fall start
			// height and switches to Down.
			if (!m_bReachApex && m_fVerticalSpeed < 0f)
			{
				m_bReachApex = true;
				m_fFallHeight = transform.position.y;
				m_eJump = eJump.e_Jump_Down;
			}
		}

		m_fHangTime += Time.deltaTime;

		// While jump is held, the hero is rising, is below the max height over the start, and has
		// not hit a ceiling, the method returns before gravity, so upward speed stays constant.
		// With heights 10/15 and gravity 200, the hero rises at about 63.2 to 15 above the start,
		// then coasts about 10 more.
		if (m_TouchKeys.m_touchJump.IsFingerDown() && m_fVerticalSpeed > 0f && transform.position.y < m_fMaxHeight + m_fLastJumpHeight
			&& ((m_CollisionFlag & CollisionFlags.Above)!=CollisionFlags.Above))
		{
			// 跳跃(长按)。如果碰到上面碰撞区域，就停止(p3d里叫做跳跳车，ry3d里无法取配置参数，默认是停止).
			if (m_eJump == eJump.e_Jump_Up_Low)
			{
				// Passing the min height while still held makes the jump a high jump.
				if (transform.position.y > m_fMinHeight + m_fLastJumpHeight)
				{
					m_eJump = eJump.e_Jump_Up_High;
				}
			}

			return;
		}

		// Every grounded frame sets vertical speed to one frame of gravity downward, so the next
		// Move still presses into the ground; landing handling runs only when the phase was not
		// already Ground.
		if (m_Controller.isGrounded && m_fPushUpHeightProtect <= 0)
		{
			// 预防站在斜坡移动时会弹跳的现象.
			// 实现转变动作：跳完落地.

			// v1.1.0
			// 在改变motion.m_eMotion前，让m_fVerticalSpeed重置.在改变后，m_fVerticalSpeed就会错误读取运动当前值.
			m_fVerticalSpeed = -(m_fGravity * Time.deltaTime);

			// The stomp combo lasts only until the hero touches ground.
			m_iAttackCombo = 0;

			if(m_eJump != eJump.e_Jump_Ground)
			{
				m_bReachApex = false;
				// Landing refills glide time and clears the apex and hang time.
				m_fFlyTimeCounter = m_fFlyTimeLimit;
				m_fHangTime = 0f;
				m_eJump = eJump.e_Jump_Ground;
			}
		}
		else // 接近最高点的处理
		{
            // Glide: needs a falling phase, equipment, glide time left and jump held. Vertical
            // speed is replaced rather than added to, horizontal speed is capped to walk speed,
            // and the fall start keeps moving up so a glide never counts as a hard-landing fall.
            if (m_eJump == eJump.e_Jump_Down && m_eFlyEquipment != eFlyEquipment.e_FlyEquipment_None
                && m_fFlyTimeCounter > 0 && m_TouchKeys.m_touchJump.IsFingerDown())
            {
                m_fVerticalSpeed = (float)m_eFlyEquipment * Time.deltaTime;
                m_fFlyTimeCounter -= Time.deltaTime;

                if (m_fHorizontalSpeed > m_fWalkSpeed)
                {
                    m_fHorizontalSpeed = m_fWalkSpeed;
                }

                m_fFallHeight = transform.position.y;
                animation.Play("act_brinono_float_01");
            }
            else
            {
                // Otherwise normal gravity builds up; at 200 a 0.016 s frame adds -3.2 to the
                // speed.
                m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
            }
		}

		
		// Limits falling speed to -100 at the default setting; upward speed is not limited.
		m_fVerticalSpeed = Mathf.Max(m_fVerticalSpeed, -m_fMaxFallSpeed);
	}

	#endregion
	
	#region ::ApplyMovePlatform Section
	
	void ApplyMovePlatform()
	{
		// Apply the manipulation of hero position by the collision object speed.
		if (null != m_tfPlatformStandOn)
		{
			// Where last frame's contact point is now, minus where it was, gives the platform's
			// movement; for example, a platform that moved 0.5 in x shifts both the hero and the
			// last position by 0.5.
			Vector3 tempPos = m_tfPlatformStandOn.TransformPoint (m_vec3PlatformStandOnLocalPoint);
			Vector3 vec3PosMpv = tempPos - m_vec3PlatformStandOnGlobalPoint; // Mpv = Movement per velocity
			transform.position+=vec3PosMpv;
			m_vec3LastPosition+=vec3PosMpv;
			m_vec3PlatformVelocity = vec3PosMpv / Time.deltaTime;
		} else {
			m_vec3PlatformVelocity = Vector3.zero;
		}

		// Cleared every frame; it stays active only if this frame's Move hits the platform top
		// again and sets it through OnControllerColliderHit.
		m_tfPlatformStandOn = null;
	}

	#endregion

	#region ::ApplyGo Section
	
	void ApplyGo()
	{
		// Calculate the speed to vector3d speed and apply it to character.
		// By the motion of character the direction is different.
		Vector3 vec3SpeedDelta = Vector3.zero;
		if(m_Controller.isGrounded)
		{
			// On the ground, velocity is the direction times speed plus the vertical speed.
			vec3SpeedDelta = m_vec3Direcion * m_fHorizontalSpeed
				+ new Vector3 (0, m_fVerticalSpeed, 0);
		} else {
			// 空中时 GetDirectPadPos().x 会把正负刮一下
			vec3SpeedDelta = m_vec3Direcion * m_fHorizontalSpeed
				+ new Vector3 (-GetDirectPadPos().x*m_fInAirAcceleration, m_fVerticalSpeed, 0);
		}

		// Converts velocity to this frame's displacement for Controller.Move.
		vec3SpeedDelta *= Time.deltaTime;
		

		// v1.1.382 Rush at there can return
		// Set move state
		if (vec3SpeedDelta.sqrMagnitude > 0.001f)
		{
			// Any displacement above the small threshold, including vertical movement, switches to
			// Move unless the hero is attacking, in an active rush, grabbing or blowing.
			// CheckStandState later returns a hero who did not actually move to Stand.
			if (m_eMotion!=eMotion.e_Motion_Attack && !(m_eMotion == eMotion.e_Motion_Rush && m_fRushTimeCounter > 0)
				&& m_eMotion!=eMotion.e_Motion_Grab && m_eMotion!=eMotion.e_Motion_Blow)
			{
				if (m_eMotion!=eMotion.e_Motion_Move)
				{
					debugSetMotion(eMotion.e_Motion_Move, "ApplyGo");
					// Entering Move drops any queued attack repeat.
					m_bKeepAttack = false;
				}
			}
		}

		// 记上次坐标.
		Vector3 vec3LastFramePosition = transform.position;


		// 移动
		m_CollisionFlag = m_Controller.Move(vec3SpeedDelta);


		// Velocity comes from the position change after collisions, so walls reduce it.
		m_vec3Velocity = (transform.position-vec3LastFramePosition)/Time.deltaTime;
		

		// Set m_vec3PlatformStandOnLocalPoint by the global point.
		if (null != m_tfPlatformStandOn)
		{
			// Stored only when a platform top was hit during this Move; ApplyMovePlatform reads
			// these on the next frame.
			m_vec3PlatformStandOnGlobalPoint = transform.position;
			m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint (m_vec3PlatformStandOnGlobalPoint);
		}

		// Rotation uses the direction after this frame's move.
		ApplyRotation();

		// 当在地面时, 将角色接近于地面的方向与移动方向同向时i,再将当前速度与空中速度归零掉.
		if (m_Controller.isGrounded)
		{
			// On the ground, in-air velocity is dropped and the direction is rescaled to unit
			// length whenever speed is nonzero, which keeps its sign.
			m_vec3InAirVelocity = Vector3.zero;
			Vector3 vec3HorizontalVelocity = m_vec3Direcion * m_fHorizontalSpeed;
			if (vec3HorizontalVelocity.sqrMagnitude > 0f)
			{
				m_vec3Direcion = vec3HorizontalVelocity.normalized;
			}
		}
	}

	#endregion

	#region ::ApplyRotation Section

	void ApplyRotation()
	{
		// Rotation is skipped when the direction is near zero, for example during a turn;
		// otherwise it turns toward the direction at rate 10 on the ground and 5 in the air.
		if (m_vec3Direcion.sqrMagnitude > 0.01f)
		{
			if (m_Controller.isGrounded)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation,
					Quaternion.LookRotation(m_vec3Direcion), Time.deltaTime * m_fRotationSmooth);
			}
			else
			{
				transform.rotation = Quaternion.Slerp(transform.rotation,
					Quaternion.LookRotation(m_vec3Direcion), Time.deltaTime * m_fInAirRotationSmooth);
			}
		}
	}

	#endregion

	#region ::ApplyCrouch Section

	void ApplyCrouch()
	{
		// Holding down while standing or moving on the ground stops the hero and crouches; any
		// other down press is ignored.
		if (GetDirectPadPos().y < 0)
		{
			if ((m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move) )
			{
				// This condition used for to avoid the inprop things in water and air.
				if(m_eJump == eJump.e_Jump_Ground)
				{
					m_fHorizontalSpeed = 0f;
					debugSetMotion(eMotion.e_Motion_Crouch, "ApplyCrouch 1");
				}
			}
		}
		else if ( m_eMotion == eMotion.e_Motion_Crouch || m_eMotion == eMotion.e_Motion_Blow)	// v1.1.444
		{
			if (GetDirectPadPos().y >= 0)
			{
				// Releasing down leaves crouch or blow for Stand.
				debugSetMotion(eMotion.e_Motion_Stand, "ApplyCrouch 2");
			}
		}
	}

	#endregion

	#region ::	ApplyBlow

	void ApplyBlow()
	{
		// Blow needs a new assist press, the crouch motion, and a finished crouch clip.
		if (m_TouchKeys.m_touchAssist.IsFingerNewDown() && m_eMotion == eMotion.e_Motion_Crouch
			&& m_bCrouched)
		{
			debugSetMotion(eMotion.e_Motion_Blow, "ApplyBlow");
		}
	}



	#endregion

	#region ::ApplyAttack Section

	void ApplyAttack()
	{
		if(m_eMotion != eMotion.e_Motion_Attack)
		{
			// A double tap on assist starts an attack only from stand, crouch or move, and only on
			// the ground. Horizontal speed is zeroed before the ground check, so an airborne
			// double tap still stops the hero.
			if  (m_TouchKeys.m_touchAssist.m_iTapCount >= 2)
			{
				if ( (m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Crouch
						|| m_eMotion == eMotion.e_Motion_Move) )
				{
					m_fHorizontalSpeed = 0;
					if (m_Controller.isGrounded)
					{
						m_fHorizontalSpeed = 0f;
						m_eLastMotion = eMotion.e_Motion_Stand;
						// The hit happens at once, when the attack starts, through the detector
						// child; the attack clip only shows it.
						debugSetMotion(eMotion.e_Motion_Attack, "ApplyAttack 1");

						m_bKeepAttack = false;
						m_TouchKeys.m_touchAssist.ReleaseFingerDown();
						m_DetectEnemy.AttackScopeEnemy(m_iAttackPower);
					}
				}
			}
		}
		else
		{
			// During an attack, double taps on both the assist and direction pads queue one
			// repeat: another immediate hit, and DidAttackKeepping replays the clip when it ends.
			if(!m_bKeepAttack && m_TouchKeys.m_touchAssist.m_iTapCount >= 2 && m_TouchKeys.m_touchDirect.m_iTapCount >= 2)
			{
				m_bKeepAttack = true;
				m_DetectEnemy.AttackScopeEnemy(m_iAttackPower);
			}
		}
	}

	#endregion

	#region ::ApplyRush Section

	void ApplyRush()
	{

		// Display the animation
		if (m_eMotion == eMotion.e_Motion_Rush && transform.position == m_vec3LastPosition && m_fLocationLock == 0)
		{
			// A rush that did not move the hero since last frame counts as blocked; it plays the
			// rebound clip and locks the pad for 1 s. Checking for a zero lock keeps it from
			// retriggering every frame.
			animation.Play ("act_brinono_rebound_01");
			m_fLocationLock = 1f;
		}

		// Apply rush
		if (m_fRushTimeCounter > 0)
		{
			// With the rocket, holding assist keeps refilling the rush timer, so the rush lasts
			// while held; without equipment it ends after its fixed time.
			if (m_TouchKeys.m_touchAssist.IsFingerDown())
			{
				switch (m_eFlyEquipment)
				{
				case eFlyEquipment.e_FlyEquipment_None:

					break;
				case eFlyEquipment.e_FlyEquipment_Rocket:
					m_fRushTimeCounter = m_fRushTimeLimitRocket;
					break;
				}
			}

			m_fRushTimeCounter -= Time.deltaTime;
			m_fRushTime += Time.deltaTime;	// v1.1.384

			// Cooldown is held at full during the rush so it counts down only afterwards.
			m_fRushTimeCoolDownCounter = m_fRushTimeCoolDown;
		}
		else if (m_eMotion == eMotion.e_Motion_Rush)
		{
			// The rush timer ran out while still rushing: back to Move, and the cooldown starts.
			debugSetMotion(eMotion.e_Motion_Move, "ApplyRush 1");
			m_fRushTimeCounter = 0f;
			m_fRushTime = 0f;	// v1.1.384
			m_fRushTimeCoolDownCounter = m_fRushTimeCoolDown;
		}

		if (m_fRushTimeCoolDownCounter > 0)
		{
			m_fRushTimeCoolDownCounter -= Time.deltaTime;
		}
		else
		{
			m_fRushTimeCoolDownCounter = 0f;
		}

		// Locate the time when start the rush.
		if(m_fRushTimeCoolDownCounter == 0)
		{
			// Rush start needs the cooldown at exactly 0, pad x pressed, the Move motion on the
			// ground, and assist held. It sets speed 60 and returns so the reverse check below
			// cannot end the rush on its first frame.
			if (GetDirectPadPos().x != 0
				&& m_eMotion==eMotion.e_Motion_Move && m_eJump == eJump.e_Jump_Ground
				&& m_TouchKeys.m_touchAssist.IsFingerDown())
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
				debugSetMotion(eMotion.e_Motion_Rush, "ApplyRush 2");
				return;
			}
		}

		// Stop the rush.
		if (m_eMotion == eMotion.e_Motion_Rush && m_fRushTime > m_fRushTimeReturnAble && m_eFlyEquipment!=eFlyEquipment.e_FlyEquipment_None)
		{
			// With equipment, after 0.3 s of rushing, pressing against the current direction ends
			// the rush; ApplyMove handles the reversal next frame.
			float h = -GetDirectPadPos().x;
			if(h > 0 && m_vec3Direcion.x < 0 || h < 0 && m_vec3Direcion.x > 0)
			{
				//motion will change in applymove().
				debugSetMotion(eMotion.e_Motion_Move, "ApplyRush 3");
			}
		}


	}

	#endregion

	#region ::ApplyGrab Section

	void ApplyGrab()
	{
		// Grab is tried while standing, or while moving in the air, with assist held.
		if ((m_eMotion == eMotion.e_Motion_Move && m_eJump != eJump.e_Jump_Ground)
			|| m_eMotion == eMotion.e_Motion_Stand)
		{
			if (m_TouchKeys.m_touchAssist.IsFingerDown())
			{
				// Reset the falg at first
				Boolean bHasPath = false;

				// Analysis whether the Raycast is touch the wall
				RaycastHit hit = new RaycastHit();

				// Left right than up down than down up.
				// Not support left right up down together.

				Vector3 sourcePoint = transform.position+this.m_vec3GrabDetectPoint[4]; // Center point.

				Vector3 targetPoint = Vector3.zero;
				// Rays come from the body centre: first along the move direction for twice the
				// radius, then up, then down for the full height. The first hit wins and only
				// layer 9 counts.
				if(Physics.Raycast(sourcePoint,
					m_vec3Direcion, out hit, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
				{
					targetPoint = hit.point;
					bHasPath = true;
				}
				else if(Physics.Raycast(sourcePoint,
					s_vec3Up, out hit, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
				{
					targetPoint = hit.point;
					bHasPath = true;
				}
				else if(Physics.Raycast(sourcePoint,
					s_vec3Down, out hit, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
				{
					targetPoint = hit.point;
					bHasPath = true;
				}

				if (bHasPath)
				{
					debugSetMotion(eMotion.e_Motion_Grab,"ApplyGrab 1");

					// Grabbing stops all speed; from here on, ActionGrab sets the position
					// directly each frame.
					m_vec3GrabLastRayNormal = hit.normal;
					m_vec3GrabLastRayPoint = hit.point;

					m_fVerticalSpeed = 0;
					m_fHorizontalSpeed = 0;

					// Set direct.
					if (m_vec3GrabLastRayNormal.x < -0.1f)
					{
						// Yaw comes from the normal's x: 270 for normals pointing to -x, 90 for
						// +x, and 0 for floors and ceilings.
						m_fGrabNormalDirectArgY = 270f;
					}
					else if (m_vec3GrabLastRayNormal.x > 0.1f)
					{
						m_fGrabNormalDirectArgY = 90f;
					}
					else
					{
						m_fGrabNormalDirectArgY = 0f;
					}

					// Snaps the hero so its body centre sits on the hit point.
					transform.position = targetPoint-this.m_vec3GrabDetectPoint[4];


				}
			}


		}


	}

	void ActionGrab()
	{
		// The grab action also contained the Rotation and forward move.
		// And it found the next path automatically.

		if (m_eMotion == eMotion.e_Motion_Grab)
		{
			// Holding jump leaves the grab with speed taken from how wall-like the normal is, and
			// clears the stored normal and point.
			if (m_TouchKeys.m_touchJump.IsFingerDown())
			{
				// Jump to left or right when no have path.
				m_fHorizontalSpeed = Mathf.Abs(m_vec3GrabLastRayNormal.x) * m_fGrabLeaveSpeed;
				debugSetMotion(eMotion.e_Motion_Move,"ActionGrab 1");
				this.m_vec3GrabLastRayNormal = Vector3.zero; //  v2.2.0
				this.m_vec3GrabLastRayPoint = Vector3.zero;  //  v2.2.0

				return;
			}

			// Direction follows the pad each frame so ceiling and floor grabs can pick their yaw
			// from it.
			m_vec3Direcion = new Vector3(-GetDirectPadPos().x, 0, 0);

			// Reset hero to grab pos.
			RaycastHit hit = new RaycastHit();

			// The step is the pad vector with x negated, times walk speed per second; pad (1,0)
			// with walk speed 25 and a 0.02 s frame moves the probe by (-0.5,0,0).
			Vector2 vec2DiretPos = m_TouchKeys.m_touchDirect.m_vec2Position;
			vec2DiretPos.x = -vec2DiretPos.x;	// fix the direct
			Vector3 translateVector = new Vector3(vec2DiretPos.x, vec2DiretPos.y, 0)
				* Time.deltaTime * m_fWalkSpeed;

			Vector3 targetPoint = transform.position + translateVector;
			Vector3 sourcePoint = Vector3.zero;
			// fix 卡住
			Boolean bHasPath = false;

			// Horizontal input is handled first and only on floor or ceiling grabs, casting down
			// from the top point or up from the bottom point above or below the target. Vertical
			// input is handled only on wall grabs, casting sideways toward the wall from the side
			// points.
			if (vec2DiretPos.x != 0)
			{
				if (m_vec3GrabLastRayNormal.y > 0)
				{
					if(Physics.Raycast(targetPoint + this.m_vec3GrabDetectPoint[2], s_vec3Down
						, out hit, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
					{
						sourcePoint = hit.point - this.m_vec3GrabDetectPoint[3];
						bHasPath = true;
					}
				}
				else if (m_vec3GrabLastRayNormal.y < 0)
				{
					if(Physics.Raycast(targetPoint + this.m_vec3GrabDetectPoint[3], s_vec3Up
						, out hit, m_fGrabUpDownDetectDistance, m_iRayLayerMask))
					{
						sourcePoint = hit.point;
						bHasPath = true;
					}
				}

			}
			else if (vec2DiretPos.y != 0)
			{
				if (m_vec3GrabLastRayNormal.x > 0)
				{
					if(Physics.Raycast(targetPoint + this.m_vec3GrabDetectPoint[0], s_vec3Right
						, out hit, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
					{
						sourcePoint = hit.point;
						bHasPath = true;
					}
				}
				else if (m_vec3GrabLastRayNormal.x < 0)
				{
					if(Physics.Raycast(targetPoint + this.m_vec3GrabDetectPoint[1], s_vec3Left
						, out hit, m_fGrabLeftRightDetectDistance, m_iRayLayerMask))
					{
						sourcePoint = hit.point;
						bHasPath = true;
					}

				}

			}

			// When no ray hits, the hero keeps its position, so moving past the end of a surface
			// stops instead of dropping off.
			if (bHasPath)
			{
				// Same centre-on-hit placement as ApplyGrab, followed by the new normal and point.
				transform.position = sourcePoint - this.m_vec3GrabDetectPoint[4];
				m_vec3GrabLastRayNormal = hit.normal;
				m_vec3GrabLastRayPoint = hit.point;

				// Set direct.
				this.ApplyGrabRotation();
				if (m_vec3GrabLastRayNormal.x < -0.1f)
				{
					m_fGrabNormalDirectArgY = 270f;
					animation.Play("act_brinono_catchwall_move_02");
				}
				else if (m_vec3GrabLastRayNormal.x > 0.1f)
				{
					m_fGrabNormalDirectArgY = 90f;
					animation.Play("act_brinono_catchwall_move_02");
				}
				else if (m_vec3GrabLastRayNormal.y < -0.9f)
				{
					// On ceilings and floors, yaw comes from the direction, and only exact ±1
					// values change it; a partial pad tilt keeps the previous yaw.
					if (m_vec3Direcion.x == 1)
					{
						m_fGrabNormalDirectArgY = 270f;
					}
					else if (m_vec3Direcion.x == -1)
					{
						m_fGrabNormalDirectArgY = 90f;
					}
					animation.Play("act_brinono_catchwall_move_01");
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
					animation.Play("act_brinono_catchwall_move_02");
				}
				else
				{
					m_fGrabNormalDirectArgY = 270f;
					animation.Play("act_brinono_catchwall_move_02");
				}

			}
		}


	}

	void ApplyGrabRotation()
	{
		// Turns to the grab yaw, tilts part of the way so a reference axis lines up with the
		// surface normal, and then turns the yaw back.
		transform.Rotate(new Vector3(0, m_fGrabNormalDirectArgY, 0));

		if (m_vec3GrabLastRayNormal.y > 0.9f)
		{
			// Near-flat floors (normal y above 0.9) align (-direction.x, 1, 0) with the normal.
			// Sloped floors and ceilings align ±x depending on the normal's x, and near-flat
			// ceilings align -y.
			transform.rotation = Quaternion.Slerp(transform.rotation
				, Quaternion.FromToRotation(new Vector3(-m_vec3Direcion.x, 1, 0)
					, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
		}
		else if (m_vec3GrabLastRayNormal.y > 0)
		{
			if (m_vec3GrabLastRayNormal.x > 0)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation
					, Quaternion.FromToRotation(new Vector3(1, 0, 0)
						, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
			else if (m_vec3GrabLastRayNormal.x < 0)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation
					, Quaternion.FromToRotation(new Vector3(-1, 0, 0)
						, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
		}
		else if (m_vec3GrabLastRayNormal.y < -0.9f)
		{
			transform.rotation = Quaternion.Slerp(transform.rotation
				, Quaternion.FromToRotation(new Vector3(0, -1, 0)
					, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
		}
		else if (m_vec3GrabLastRayNormal.y < 0)
		{
			if (m_vec3GrabLastRayNormal.x > 0)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation
					, Quaternion.FromToRotation(new Vector3(1, 0, 0)
						, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
			else if (m_vec3GrabLastRayNormal.x < 0)
			{
				transform.rotation = Quaternion.Slerp(transform.rotation
					, Quaternion.FromToRotation(new Vector3(-1, 0, 0)
						, m_vec3GrabLastRayNormal), m_fGrabRotationSmooth);
			}
		}

		// Undoes the yaw turn; a normal with y exactly 0 matches no branch above, so the two yaw
		// turns cancel and rotation is unchanged.
		transform.Rotate(new Vector3(0, -m_fGrabNormalDirectArgY, 0));
	}

	#endregion

	#region ::Collision Section

	void OnControllerColliderHit(ControllerColliderHit _hit)
	{
		// Untagged objects are ignored in all collision and trigger callbacks.
		if (_hit.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if (_hit.gameObject.CompareTag("MovePlatform"))
		{
			// Platform hits from below are ignored. A top hit with the normal's y above 0.9
			// records the platform for carrying and sends colliderPlayer with the hero's x offset
			// from the platform centre.
			if (_hit.normal.y < -0.5f)
			{
				return;
			}

			if (_hit.normal.y > 0.9f)
			{
				m_tfPlatformStandOn = _hit.collider.transform;
				_hit.gameObject.SendMessage("colliderPlayer", transform.position.x - _hit.transform.position.x, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (_hit.gameObject.CompareTag("Enemy"))
		{
			// A different enemy always gets through and has its EnemyAttack looked up; the same
			// enemy again within m_fAttackEnemyInterval is ignored.
			if (m_objLastHitEnemy == null || !m_objLastHitEnemy.Equals(_hit.gameObject))
			{
				m_objLastHitEnemy = _hit.gameObject;
				m_LastEnemyAttack = _hit.gameObject.GetComponentInChildren<EnemyAttack>();
			}
			else
			{
				// 只有绕到敌人周围才反复计算.
				if (Time.time - m_fAttackMessageSendTime < m_fAttackEnemyInterval)
				{
					return;
				}
			}

			m_fAttackMessageSendTime = Time.time;
			// The attack mask holds one 4-bit code per contact side, chosen by the hit normal:
			// bits 0-3 from above (y above 0.7), bits 4-7 from the side, and bits 8-11 from below.
			int iMask = m_LastEnemyAttack.GetAttackMask();
			int iMove = 0;
			if (_hit.normal.y > 0.7f)
			{
				iMove = iMask & 0xf;
			}
			else if (_hit.normal.y > -0.7f)
			{
				iMove = (iMask & 0xf0) >> 4;
			}
			else
			{
				iMove = (iMask & 0xf00) >> 8;
			}

			if (m_eMotion == eMotion.e_Motion_Rush)
			{
				// While rushing, any enemy contact sends BeHurt 9999 and the hero takes no damage,
				// whatever the mask says.
				m_objLastHitEnemy.SendMessage("BeHurt", 9999
					, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				// Code 0 is a stomp: the enemy takes the attack power, the combo grows, and a
				// push-up height is queued for ApplyJump.
				if (iMove == 0)
				{
					m_objLastHitEnemy.SendMessage("BeHurt", this.m_iAttackPower
						, SendMessageOptions.DontRequireReceiver);
					m_iAttackCombo ++;	// v1.1.47
					if (m_TouchKeys.m_touchJump.IsFingerNewDown())
					{
						m_fPushUpHeight = m_fAttackHigh;
					}
					else
					{
						m_fPushUpHeight = m_fAttackLow;
					}

				}
				else if (iMove >= 8
					&& iMove <= 12)
				{
					// Codes 8 to 12 deal 1 to 5 damage. Code 13 passes 9999, code 14 does nothing,
					// and any other code deals its own value; for example, mask 0x0A0 hit from the
					// side gives code 10 and 3 damage.
					DidInjury(iMove - 7);
				}
				else if (14 == iMove)
				{
					// Ignore.
				}
				else if (13 == iMove)
				{
					DidInjury(9999);
				}
				else
				{
					DidInjury(iMove);
				}
				Debug.Log(m_objLastHitEnemy.gameObject.name + "Hurt Hero:" + iMove);
			}
		}
		else if (_hit.gameObject.CompareTag("SupperEnemy"))
		{
			Debug.Log("SuperEnemy:" + _hit.gameObject.name);
			// Contact with these enemies deals 1 damage each time, with no interval; only
			// DidInjury's protection timer limits it.
			DidInjury(1);
		}
		else if (_hit.gameObject.CompareTag("JumpPlatform"))
		{
			if (_hit.normal.y > 0)
			{
				_hit.gameObject.SendMessage("PlayJumpAnimation", SendMessageOptions.DontRequireReceiver);
				// Any contact with an upward normal queues the flower bounce height for ApplyJump.
				m_fPushUpHeight = this.FlowerJumpHeight;
			}
		}
	}

	void OnTriggerEnter(Collider _collider)
	{
		// v1.2.34 orig
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if (_collider.gameObject.CompareTag("DeathArea"))
		{
			// Death areas pass 9999 to DidInjury.
			DidInjury(9999);
		}
		else if (_collider.gameObject.CompareTag("CameraArea"))
		{
			// Camera areas receive the current camera offset on entry and LeaveCamera on exit.
			_collider.SendMessage("EnterCamera", CameraScrolling.GetCameraOffset(), SendMessageOptions.DontRequireReceiver);
		}
		else if (_collider.CompareTag("SupperEnemy"))
		{
			Debug.Log("SuperEnemy:" + _collider.gameObject.name);
			DidInjury(1);
		}
	}

	void OnTriggerStay(Collider _collider)
	{
		// v1.2.34 orig
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if (_collider.gameObject.CompareTag("BeAttack"))
		{
			// While overlapping a BeAttack object, it gets BeAttack with the hero's transform if
			// the hero is attacking, or StopAttack otherwise, on every physics step.
			if (m_eMotion == eMotion.e_Motion_Attack)
			{
				_collider.gameObject.SendMessage("BeAttack", transform, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				_collider.gameObject.SendMessage("StopAttack", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (_collider.gameObject.CompareTag("BeBlow") && m_eMotion == eMotion.e_Motion_Blow
			&& m_bBlowed)
		{
			// BeBlow is sent only while the looping huff is active and the direction points toward
			// the object; the bool is true when the hero is on the +x side.
			if ((
				transform.position.x > _collider.gameObject.transform.position.x
				&& m_vec3Direcion.x < 0) ||
				(
				transform.position.x < _collider.gameObject.transform.position.x
				&& m_vec3Direcion.x > 0))
				_collider.gameObject.SendMessage("BeBlow",
					(transform.position.x > _collider.gameObject.transform.position.x), SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerExit(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}

		if (_collider.gameObject.CompareTag("CameraArea"))
		{
			_collider.SendMessage("LeaveCamera", SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	#region ::CheckStandState Region

	void CheckStandState ()
	{
		// A grounded phase and exactly the same position as last frame demote motions not in the
		// list, such as Move, to Stand.
		if (m_eJump == eJump.e_Jump_Ground && transform.position == m_vec3LastPosition)
		{
			// v1.1.45 减小资源消耗.
			if (m_eMotion!=eMotion.e_Motion_Stand &&
				    m_eMotion!=eMotion.e_Motion_Crouch && m_eMotion!=eMotion.e_Motion_Blow &&
				    m_eMotion!=eMotion.e_Motion_Attack &&
				    m_eMotion!=eMotion.e_Motion_Rush && m_eMotion!=eMotion.e_Motion_Grab)
			{
				debugSetMotion(eMotion.e_Motion_Stand, "CheckStandState 1");
			}
		}
		else
		{
			if (!m_Controller.isGrounded)
			{
				// Walking off a ledge without jumping switches to Down only after a drop of more
				// than 1 unit in one frame; at 60 fps that needs a fall speed above 60.
				if (transform.position.y < m_vec3LastPosition.y - 1)
				{
					m_eJump = eJump.e_Jump_Down;
				}
			}
		}
		// Recorded after all movement; ApplyMovePlatform, ApplyRush and this method compare
		// against it next frame.
		m_vec3LastPosition = transform.position;
	}

	#endregion

	#region ::SendStateMessage Section

	// 根据motion的变化对动画状态进行转换

	void SendStateMessage()
	{
		// motion变化.
		if (m_eLastMotion != m_eMotion)
		{
			// A motion change clears the blow flag and rush time, plays the new motion's entry
			// clip, and records the motion so the clip plays once.
			m_bBlowed = false;

			m_fRushTime = 0f;	// v1.1.384
			switch (m_eMotion)
			{
			case eMotion.e_Motion_Stand:
				m_bCrouched = false;
				animation.Stop("act_brinono_catch_01");
				animation.Play("act_brinono_standby_01");
			break;
			case eMotion.e_Motion_Move:
				m_bCrouched = false;
				// Entering Move in the air keeps the jump clips instead of the walk loop.
				if(m_eJump == eJump.e_Jump_Ground)
				{
					animation.CrossFade("act_brinono_move_02");
				}
			break;
			case eMotion.e_Motion_Crouch:
				// Coming back to crouch from blow leaves m_bCrouched set, so the grovel clip is
				// not replayed.
				if (!m_bCrouched)
					animation.Play("act_brinono_grovel_01");
			break;
			case eMotion.e_Motion_Attack:
				m_bCrouched = false;
				animation.Play("act_brinono_attack_01");
			break;
			case eMotion.e_Motion_Rush:
				m_bCrouched = false;
				if (m_eFlyEquipment == eFlyEquipment.e_FlyEquipment_None)
				{
					animation.Play("act_brinono_rush_01");
				}
				else if (m_eFlyEquipment == eFlyEquipment.e_FlyEquipment_Rocket)
				{
					animation.Play("act_brinono_rush_02");
				}
			break;
			case eMotion.e_Motion_Blow:
				animation.Play("act_brinono_huff_01");
			break;
			case eMotion.e_Motion_Throw:
				m_bCrouched = false;
				// 暂时没有动作.
			break;
			case eMotion.e_Motion_Grab:
				m_bCrouched = false;
				// 动作添加在m_eStateInAir特殊动作里.
			break;
			case eMotion.e_Motion_Die:
				m_bCrouched = false;
				animation.Play("act_brinono_death_01");
				// Death takes away control, launches the hero upward at 100, and stops horizontal
				// speed; Update's death branch then handles the fall.
				m_bCanControl = false;	// v1.2.45
				m_fVerticalSpeed = 100f;
				m_fHorizontalSpeed = 0f;
			break;

			}
			m_eLastMotion = m_eMotion;
		}
		else
		{
			// When the motion is unchanged, sub-states and jump-phase changes pick the clips
			// instead.
			switch (m_eMotion)
			{

			case eMotion.e_Motion_Stand:
				if (m_eGroundMove == eGroundMove.e_GroundMove_Running)
				{
					Vector2 dpPos = GetDirectPadPos();
					if (dpPos.x != 0)
					{
						animation.CrossFade("act_brinono_rebound_03");
					}
				}

				if (m_eJump != m_eLastJump)
				{
					switch (m_eJump)
					{
					case eJump.e_Jump_Up_Low:
					case eJump.e_Jump_Up_High:
						break;
					case eJump.e_Jump_Down:
						break;
					case eJump.e_Jump_Ground:
						// Landing while standing after a drop of more than 40 plays the
						// hard-landing clip and locks the pad for 0.3 s.
						if (m_fFallHeight - transform.position.y > 40)
						{
							animation.Play("act_brinono_jump_07");
							m_fLocationLock = 0.3f;
						}
						m_fFallHeight = transform.position.y;
						break;
					}

					m_eLastJump = m_eJump;
				}
			break;

			case eMotion.e_Motion_Move:
				//成员m_eGroundMove只是(在空中)控制动作的播放哦.
				if (m_eGroundMove != eGroundMove.e_GroundMove_None
					    && m_eGroundMove != m_eLastGroundMove)
				{
					// Turnning is only recorded; Slowwing also crossfades to the slowdown clip.
					if (m_eGroundMove == eGroundMove.e_GroundMove_Turnning)
					{
						m_eLastGroundMove = m_eGroundMove;
					}
					else if (m_eGroundMove == eGroundMove.e_GroundMove_Slowwing)
					{
						m_eLastGroundMove = m_eGroundMove;
						animation.CrossFade("act_brinono_move_03");
					}
				}

				if (m_eJump != m_eLastJump)
				{
					switch (m_eJump)
					{
					case eJump.e_Jump_Up_Low:
						animation.Play("act_brinono_jump_02");
						break;
					case eJump.e_Jump_Up_High:
						break;
					case eJump.e_Jump_Down:
						animation.Play("act_brinono_jump_05");
						break;
					case eJump.e_Jump_Ground:
						// A landing in Move after a drop above 30 plays the hard-landing clip,
						// halves speed (12.5 at walk speed 25) and locks the pad for 0.3 s; a
						// shorter drop crossfades back to walking.
						if (m_fFallHeight - transform.position.y > m_fFallHeightAnimation)
						{
							animation.Play("act_brinono_jump_07");
							m_fHorizontalSpeed = m_fWalkSpeed / 2f;	// v1.1.48
							m_fLocationLock = 0.3f;
						}
						else
						{
							animation.CrossFade("act_brinono_move_02");
						}

						m_fFallHeight = transform.position.y;
						break;
					}

					m_eLastJump = m_eJump;
				}
			break;
			
			case eMotion.e_Motion_Grab:
				if (m_vec3LastGrabLastRayNormal != m_vec3GrabLastRayNormal)
				{
					// A ceiling grab with yaw 270 uses standby_01; every other grab normal uses
					// standby_02.
					if (m_vec3GrabLastRayNormal.y < -0.9f
						&& m_fGrabNormalDirectArgY == 270f)
					{
						animation.Play("act_brinono_catchwall_standby_01");
					}
					else
					{
						animation.Play("act_brinono_catchwall_standby_02");
					}

					m_vec3LastGrabLastRayNormal = m_vec3GrabLastRayNormal;
				}
			break;
			}

		}
		

	}
	
	#endregion
	
	#region ::SetAllAnimationParams Section
	
	void SetAllAnimationParams()
	{
		// Configures each clip by name, and each named clip is expected on the Animation
		// component. Events added at clip length call the named method on this GameObject when the
		// clip ends.
		animation.Stop();

#region ::Stand

		// Stand
		animation["act_brinono_standby_01"].wrapMode = WrapMode.Loop;
		animation ["act_brinono_standby_01"].layer = 0;

#endregion

#region ::Injury

		// Injury
		animation["act_brinono_injury_01"].wrapMode = WrapMode.Once;
		animation ["act_brinono_injury_01"].layer = 3;
		// Injury plays on layer 3 at speed 10. Under the 0.1 time scale that DidInjury sets, 10 ×
		// 0.1 makes it run at about normal speed in real time.
		animation ["act_brinono_injury_01"].speed = 10f;
		AnimationEvent injuryEvent1 = new AnimationEvent();
		injuryEvent1.functionName = "SetTimeScale";
		injuryEvent1.floatParameter = 1f;
		injuryEvent1.time = animation["act_brinono_injury_01"].clip.length;
		animation ["act_brinono_injury_01"].clip.AddEvent(injuryEvent1);
#endregion

#region ::Death

		// Death
		animation["act_brinono_death_01"].wrapMode = WrapMode.Once;
#endregion

#region ::Move
		// Move
		animation["act_brinono_move_02"].wrapMode = WrapMode.Loop;
		animation ["act_brinono_move_02"].layer = 0;
		animation["act_brinono_move_03"].wrapMode = WrapMode.Once;
		animation["act_brinono_move_04"].wrapMode = WrapMode.Once;
		// v1.1.309
		AnimationEvent moveEvent = new AnimationEvent();    // runing just only once
		// The turn brake clips move_04, move_06 and move_07 all end in DidTurningBrake.
		moveEvent.functionName = "DidTurningBrake";
		moveEvent.time = animation["act_brinono_move_04"].clip.length;
		animation["act_brinono_move_04"].clip.AddEvent(moveEvent);
#endregion

#region ::Jump

		// Jump
		animation["act_brinono_jump_02"].wrapMode = WrapMode.Once;
		animation["act_brinono_jump_04"].wrapMode = WrapMode.Once;
		animation["act_brinono_jump_05"].wrapMode = WrapMode.Once;
		animation["act_brinono_jump_07"].wrapMode = WrapMode.Once;
		// orig v1.1.13
		AnimationEvent jumpEvent = new AnimationEvent();    // landing
		// The hard-landing clip ends in PlayAnimationOnLand, which returns to the stand or walk
		// loop.
		jumpEvent.functionName = "PlayAnimationOnLand";
		jumpEvent.time = animation["act_brinono_jump_07"].clip.length;
		animation["act_brinono_jump_07"].clip.AddEvent(jumpEvent);
#endregion

#region ::Crouch

		// Crouch
		// v1.1.30
		animation["act_brinono_grovel_01"].wrapMode = WrapMode.Once;
		AnimationEvent crouchAnimationEvent = new AnimationEvent();    // runing just only once
		// The crouch clip ends by setting m_bCrouched, which unlocks blowing.
		crouchAnimationEvent.functionName = "DidCrouched";
		crouchAnimationEvent.time = animation["act_brinono_grovel_01"].clip.length;
		animation["act_brinono_grovel_01"].clip.AddEvent(crouchAnimationEvent);
		// v1.2.13
		animation["act_brinono_grovel_03"].wrapMode = WrapMode.Once;
#endregion

#region ::Huff

		animation["act_brinono_huff_01"].wrapMode = WrapMode.Once;
		animation["act_brinono_huff_01"].speed = 2.5f;
		AnimationEvent crouchBlowAnimationEvent1 = new AnimationEvent();    // runing just only once
		// huff_01 and each pass of the looping huff_02 end in DidBlowKeepping, which checks input
		// again each time.
		crouchBlowAnimationEvent1.functionName = "DidBlowKeepping";
		crouchBlowAnimationEvent1.time = animation["act_brinono_huff_01"].clip.length;
		animation["act_brinono_huff_01"].clip.AddEvent(crouchBlowAnimationEvent1);

		animation["act_brinono_huff_02"].wrapMode = WrapMode.Loop;
		AnimationEvent crouchBlowAnimationEvent2 = new AnimationEvent();    // runing just only once
		crouchBlowAnimationEvent2.functionName = "DidBlowKeepping";
		crouchBlowAnimationEvent2.time = animation["act_brinono_huff_02"].clip.length;
		animation["act_brinono_huff_02"].clip.AddEvent(crouchBlowAnimationEvent2);

		animation["act_brinono_huff_03"].wrapMode = WrapMode.Once;

#endregion

#region ::Attack

		// Attack
		animation["act_brinono_attack_01"].wrapMode = WrapMode.Once;
		animation["act_brinono_attack_01"].speed = 2f;
		AnimationEvent attackAnimationEvent1 = new AnimationEvent();    // runing just only once
		// attack_01 ends in DidAttackKeepping, which either repeats it or plays attack_02;
		// attack_02 ends in ChangeMotionToStandBy.
		attackAnimationEvent1.functionName = "DidAttackKeepping";
		attackAnimationEvent1.time = animation["act_brinono_attack_01"].clip.length;
		animation["act_brinono_attack_01"].clip.AddEvent(attackAnimationEvent1);

		animation["act_brinono_attack_02"].wrapMode = WrapMode.Once;
		AnimationEvent attackAnimationEvent2 = new AnimationEvent();    // runing just only once
		attackAnimationEvent2.functionName = "ChangeMotionToStandBy";
		attackAnimationEvent2.time = animation["act_brinono_attack_02"].clip.length;
		animation["act_brinono_attack_02"].clip.AddEvent(attackAnimationEvent2);
#endregion

#region ::Rush
		animation["act_brinono_rush_01"].wrapMode = WrapMode.Loop;
		animation["act_brinono_rush_02"].wrapMode = WrapMode.Loop;
#endregion

#region ::Grab

		// Catch
		animation["act_brinono_catch_01"].wrapMode = WrapMode.Once;
		// The catch clip sits on layer 2; entering Stand stops it.
		animation["act_brinono_catch_01"].layer = 2;
		animation["act_brinono_catch_01"].speed = 2;

		animation["act_brinono_catchwall_01"].wrapMode = WrapMode.Once;
		animation["act_brinono_catchwall_standby_01"].wrapMode = WrapMode.Loop;
		animation["act_brinono_catchwall_move_01"].wrapMode = WrapMode.Once;
		animation["act_brinono_catchwall_move_01"].layer = 2;

		animation["act_brinono_catchwall_standby_02"].wrapMode = WrapMode.Loop;
		animation["act_brinono_catchwall_move_02"].wrapMode = WrapMode.Once;
		animation["act_brinono_catchwall_move_02"].layer = 2;
#endregion

#region ::act_brinono_float_01

		animation ["act_brinono_float_01"].wrapMode = WrapMode.Loop;

#endregion

#region ::rebound

		animation ["act_brinono_rebound_01"].wrapMode = WrapMode.Once;
		animation ["act_brinono_rebound_02"].wrapMode = WrapMode.Once;
		animation ["act_brinono_rebound_03"].wrapMode = WrapMode.Loop;
#endregion

#region ::act_brinono_move_06, 07

		animation ["act_brinono_move_06"].wrapMode = WrapMode.Once;
		AnimationEvent moveEvent2 = new AnimationEvent();
		moveEvent2.functionName = "DidTurningBrake";
		moveEvent2.time = animation["act_brinono_move_06"].clip.length;
		animation["act_brinono_move_06"].clip.AddEvent(moveEvent2);

		animation ["act_brinono_move_07"].wrapMode = WrapMode.Once;
		AnimationEvent moveEvent3 = new AnimationEvent();
		moveEvent3.functionName = "DidTurningBrake";
		moveEvent3.time = animation["act_brinono_move_07"].clip.length;
		animation["act_brinono_move_07"].clip.AddEvent(moveEvent3);
#endregion

#region ::Go Out

		// Loop used by PlayAnimationBarrelOut.
		animation ["act_brinono_barrel_out_1"].wrapMode = WrapMode.Loop;
		animation ["act_brinono_barrel_out_1"].speed = 3;
#endregion

	}

	#endregion

	#region ::LockLocation Section

	void LockLocation(float _fTime)
	{
		// Starts the pad lock countdown that Update runs down.
		m_fLocationLock = _fTime;
	}

	#endregion


	#region ::ReleaseLocation Section

	void ReleaseLocation()
	{
		// Ends the pad lock at once.
		m_fLocationLock = 0f;
	}

	#endregion

#region ::XXX

	void DidCrouched()
	{
		// Called by the grovel clip's end event.
		m_bCrouched = true;
	}

#endregion

	#region ::	DidBlowKeepping

	void DidBlowKeepping()
	{
		// At the end of a huff pass, while blowing and holding down: assist held starts the loop
		// the first time; assist released plays the closing clip and returns to Crouch. Releasing
		// down ends the blow into Stand and clears the crouch flag.
		if (m_eMotion == eMotion.e_Motion_Blow)
		{
			if (GetDirectPadPos().y < 0)
			{
				if(m_TouchKeys.m_touchAssist.IsFingerDown())
				{
					if (!m_bBlowed)
					{
						m_bBlowed = true;
						animation.Play("act_brinono_huff_02");
					}
				}
				else
				{
					animation.Play("act_brinono_huff_03");
					debugSetMotion(eMotion.e_Motion_Crouch, "DidBlowKeepping 1");
				}
			}
			else
			{
				// The blow is be stop.
				m_bCrouched = false;
				debugSetMotion(eMotion.e_Motion_Stand, "DidBlowKeepping 2");
			}
		}
	}

	#endregion
	void DidTurningBrake()
	{
		// v1.1.309
		animation.Play("act_brinono_standby_01");
		// Negates the Euler angles at the end of the brake clip; for example, (0,90,0) becomes
		// (0,-90,0).
		transform.eulerAngles = -transform.eulerAngles;
		m_eGroundMove = eGroundMove.e_GroundMove_None;
	}

	void DidAttackKeepping()
	{
		// Replays the attack when a repeat was queued in ApplyAttack; otherwise plays the closing
		// clip.
		if (m_eMotion == eMotion.e_Motion_Attack && m_bKeepAttack)
		{
			animation.Stop(); // v1.1.493
			animation.Play("act_brinono_attack_01");
			m_bKeepAttack = false;
		}
		else
		{
			animation.Play("act_brinono_attack_02");
		}
	}

	#region ::Injury

	void DidInjury(int _iBlood)
	{
		// Negative damage is ignored, and damage is applied only when the protection timer is
		// exactly 0.
		if (_iBlood < 0)
		{
			return;
		}

		if (m_fInjuryProtectTimeCounter == 0)
		{
			GameCollection.BloodSub(_iBlood);
			// While lives remain, the hero gets 4 s of protection, the injury clip and blinking;
			// otherwise the hero dies.
			if (0 < GameCollection.GetLifeCount())
			{
				m_fInjuryProtectTimeCounter = s_InjuryProtextTime;
				animation.Stop(); // v1.1.493
				animation.Play("act_brinono_injury_01");
				// Injury slows the whole game to one tenth speed and freezes Update; the event
				// added on act_brinono_injury_01 calls SetTimeScale(1) at the end of the clip, which
				// restores the speed and clears m_bUpdateMustReturn. If that clip or its event
				// goes away, Update stays frozen.
				SetTimeScale(0.1f);
				m_bUpdateMustReturn = true;
				// HeroBlink runs on scaled time, so its first 1 s wait stretches while the game is
				// slowed.
				StartCoroutine("HeroBlink");
			}
			else
			{
				DidDeath();
			}
		}
	}

	/// <summary>
	/// Shared injury protection length in seconds.
	/// </summary>
	private static float s_InjuryProtextTime = 4f;

	#endregion

	#region ::Death

	void DidDeath()
	{
		// Death
		if (m_eMotion != eMotion.e_Motion_Die)
		{
			// Runs only once per death: stops camera scrolling and schedules revival after
			// m_fDieHoldTime.
			debugSetMotion(eMotion.e_Motion_Die, "DidDeath 1");
			CameraScrolling.s_bCameraUpdate = false;
			Invoke("DidRelived", m_fDieHoldTime);
		}
	}

	#endregion
	#region ::Relived

	void DidBorn()
	{
		// Starts the game state, then places the hero 8 above the last save position and pins z 8
		// in front of it.
		GameCollection.StartGame();
		// Reset Transform
		Vector3 vec3Pos = m_SaveList.GetLastSavePos();
		s_fFixZorder = vec3Pos.z+8;
		vec3Pos.y += 8;

		this.transform.position = vec3Pos;
		this.m_camera.SetView(m_SaveList.GetLastSaveViewIndex());

		// Change the collision and monster.
		if (!m_bFirstTimeEnterGame)
		{
			// On rebirths, held enemies are released and the map objects get ReInstanll.
			m_DetectEnemy.ReleaseAllObject();
			m_tfMap.BroadcastMessage("ReInstanll",SendMessageOptions.DontRequireReceiver);
		}
		else
		{
			m_bFirstTimeEnterGame = false;
		}
	}

	bool DidRelived()
	{
		// Ask to relived
		if (GameCollection.s_iBamboo <= 0)
		{
			// Called through Invoke, so the result is ignored; with no bamboo left it returns
			// without reviving.
			return false;
		}
		// One bamboo pays for a revival, which restarts game state, resets the hero, respawns it,
		// and resumes the camera.
		GameCollection.s_iBamboo --;
		// Starct the game after the animation over.
		GameCollection.StartGame();

		// Reset character and gamee.
		this.Restart();
		this.animation.Stop();

		// Reset transform and other resources
		DidBorn();

		CameraScrolling.s_bCameraUpdate = true;
		return true;
	}


	#endregion

	#region ::BeforeJump Section

	/// <summary>
	/// v1.1.4
	///   功能点:
	///     设置跳跃动作
	///     设置查询滞空状态
	///     设置初速度
	/// 
	/// </summary>
	void ActionBeforeJump(float _fHeight)
	{
		// The launch speed that rises exactly _fHeight under constant gravity; for example, sqrt(2
		// * 10 * 200) ≈ 63.2.
		m_fVerticalSpeed = Mathf.Sqrt(2 * _fHeight * m_fGravity);

		// The jump restores the saved in-air velocity, drops any queued attack, and sets Move and
		// Up_Low directly.
		m_vec3InAirVelocity = m_vec3LastInAirVelocity;
		m_bKeepAttack = false;
		m_eMotion = eMotion.e_Motion_Move;

		this.m_eJump = eJump.e_Jump_Up_Low;
		m_bReachApex = false;

		m_fLastJumpButtonTime = Time.time;
		// Start time and height are used by ApplyJump's timing gates and ApplyGravity's height
		// limits.
		this.m_fLastJumpHeight = transform.position.y;
	}

	#endregion

	#region ::ChangeMotionStandBy Section

	void ChangeMotionToStandBy()
	{
		// 此方法专为动作而用.
		debugSetMotion(eMotion.e_Motion_Stand, "ChangeMotionToStandBy");
	}

	#endregion

	#region ::PlayAnimationLanding Section

	void PlayAnimationOnLand()
	{
		// At the end of the hard-landing clip, the loop for the current motion is resumed; other
		// motions are left alone.
		switch (m_eMotion)
		{
		case eMotion.e_Motion_Stand:
			animation.CrossFade("act_brinono_standby_01");
			break;
		case eMotion.e_Motion_Move:
			animation.CrossFade("act_brinono_move_02");
			break;
		}
	}

	#endregion
	
	// v1.1.4
	#region ::PlayAnimationBarrelOut Section

	public void PlayAnimationBarrelOut()
	{
		// Resets scale to one, which makes the hero visible again after GetControl and also resets
		// facing to +x.
		gameObject.transform.localScale = Vector3.one;
		animation.Play("act_brinono_barrel_out_1");
	}

	#endregion



	#region ::API Section

	#region ::ControlOther

	public void GetControl(Transform _tfOtherControl)
	{
		// Any previous controller is released first, then the hero is hidden by zero scale and
		// handed over.
		ReleaseControl();
		gameObject.transform.localScale = Vector3.zero;	// v1.2.37
		m_bOtherControl = true;
		m_tfOtherControl = _tfOtherControl;
	}
	
	public void ReleaseControl()
	{
		// Notifies the controlling object, restores scale (and +x facing), and gives control back
		// to Update.
		if(m_tfOtherControl)
		{
			m_tfOtherControl.gameObject.SendMessage("ReleaseControl", SendMessageOptions.DontRequireReceiver);
			m_tfOtherControl = null;
		}
		gameObject.transform.localScale = Vector3.one;	// v1.2.37
		m_bOtherControl = false;
	}

	#endregion

	#region ::SetPosition

	public void SetPosition(Vector3 _vec3)
	{
		// Teleports the hero with speeds cleared; jump phase and motion are left as they were.
		m_fHorizontalSpeed = 0;
		m_fVerticalSpeed = 0f;
		transform.position = _vec3;
	}

	#endregion

	public Vector3 GetVelocity()
	{
		// Velocity measured by the last ApplyGo.
		return m_vec3Velocity;
	}
#endregion


	#region ::XXXXX

	void OnDrawGizmos()
	{
		// Draws the grab probe ray chosen by the current normal (red sideways, blue vertical), the
		// last hit point, and the hero position.
		Gizmos.color = Color.red;

		// Draw horizontal lines
		Ray ray;
		// Draw r and d
		if (m_vec3GrabLastRayNormal.x > 0)
		{
			ray = new Ray(transform.position + this.m_vec3GrabDetectPoint[0],
			s_vec3Right);
			Gizmos.DrawRay(ray);
		}
		else if (m_vec3GrabLastRayNormal.x < 0)
		{
			ray = new Ray(transform.position + this.m_vec3GrabDetectPoint[1],
			s_vec3Left);
			Gizmos.DrawRay(ray);
		}
		

		// Draw up and down lines
		Gizmos.color = Color.blue;
		if (m_vec3GrabLastRayNormal.y > 0)
		{
			ray = new Ray(transform.position + this.m_vec3GrabDetectPoint[2],
				s_vec3Down);
			Gizmos.DrawRay(ray);
		}
		else if (m_vec3GrabLastRayNormal.y < 0)
		{
			ray = new Ray(transform.position + this.m_vec3GrabDetectPoint[3],
				s_vec3Up);
			Gizmos.DrawRay(ray);
		}

		// Draw Hit position
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(this.m_vec3GrabLastRayPoint, 1f);

		Gizmos.DrawSphere(this.transform.position, 0.5f);
	}

	IEnumerator HeroBlink()
	{
		// Waits 1 s, then toggles visibility 8 times, 0.3 s apart; that takes 3.4 s of game time,
		// inside the 4 s protection.
		m_iBlinkTimes = s_iBlinkTimes;

		yield return new WaitForSeconds(1f);
		while(m_iBlinkTimes>0)
		{
			if(m_bHeroVisible)
			{
				m_bHeroVisible = false;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}
			else
			{
				m_bHeroVisible = true;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}
			--m_iBlinkTimes;
			yield return new WaitForSeconds(m_fBlinkInterval);
		}
	}

	Vector2 GetDirectPadPos()
	{
		// While the pad lock runs, all directional input reads as zero.
		if (m_fLocationLock > 0)
		{
			return Vector2.zero;
		}

		return m_TouchKeys.m_touchDirect.m_vec2Position;
	}

	void SetTimeScale(float _fScale)
	{
		// Target of the injury clip's end event: sets the time scale and lets Update run again.
		Time.timeScale = _fScale;
		m_bUpdateMustReturn = false;
	}

	/// <summary>
	/// v1.1.309 方便调试，隔离.
	/// </summary>
	/// <param name="_motion"></param>
	/// <param name="_strDebugInfo"></param>
	void debugSetMotion(eMotion _motion, string _strDebugInfo)
	{
		// Only sets the motion; the label is not used.
		m_eMotion = _motion;
	}

	public bool IsGrounded()
	{
		// Grounded state from the controller's last Move.
		return m_Controller.isGrounded;
	}

	#endregion XXXXXXX
}
