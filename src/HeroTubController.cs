/*
 * Drives a tub vehicle that a separate player object boards, moving it leftward under gravity with
 * a CharacterController. Start turns the component and controller off, and a "Player"-tagged
 * trigger arriving from above calls BrinonoTakeInCar, which switches them back on. Each Update
 * then reads touch input (ApplyMove, ApplyJump) when control is allowed, applies gravity and
 * moving-platform carry, and moves the controller in ApplyGo. It then spins the wheels, detects
 * standing or falling, and lets SendStateMessage play animations and sounds on state changes.
 * Collision and trigger callbacks handle enemies, death areas, speed-up zones and save points,
 * whose positions persist in PlayerPrefs and are restored by DidBorn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (CharacterController))]
[AddComponentMenu ("MELBEVIA/Player/HeroTubController")]

public class HeroTubController : MonoBehaviour {
	/// <summary>
	/// Player object that is hidden on boarding, placed beside the tub on leaving, and shown again
	/// when the leave animation ends.
	/// </summary>
	public Transform player;
	/// <summary>
	/// Start reads the car, progress bar and part data only when this is set.
	/// </summary>
	private Transform m_tfReferenceCar=null;
	//How far from reference car
	public float m_fLongFromCar;
	/// <summary>
	/// Rewritten by SetRunningPart on each part change. The inspector value is kept in
	/// m_fShortFromCarConst.
	/// </summary>
	public float m_fShortFromCar;
	public float m_fCloseFormCar;

	private float m_fShortFromCarConst;

	//num of part
	public int m_iPart=4;
	private int m_iPartNow=1;
	//function sending message the part active
	public string[] m_strPartActiveFunction;
	public int m_iPartActive=3;
	/// <summary>
	/// Step between long and short distance, taken as a quarter of their gap. For example, long 100
	/// and short 60 give 10.
	/// </summary>
	private float m_fPartDistance;

	private float m_fCarSpeed;
	private bool m_bCarCG=false;
	MineCarHead m_car;
	ProgressBarGUI m_progress;
	public bool m_bIsBrinonoInCar;
	private CharacterController m_Controller;
	private PlayerTouchKeys2 m_TouchKeys;

	/// <summary>
	/// Static, so it is shared by every instance. Start overwrites it with this object's z, and
	/// FixedUpdate snaps z to it while m_bFixZorder is set.
	/// </summary>
	public static float s_fFixZorder=0;
	[System.NonSerialized]
	public bool m_bFixZorder=true;

	/// <summary>
	/// Gates only ApplyMove and ApplyJump. Gravity, platform carry and the controller move still
	/// run each frame when it is false.
	/// </summary>
	public bool m_bCanControl = true;

	[System.NonSerialized]
	private Transform m_tfPlatformStandOn = null;
	
	[System.NonSerialized]
	private Vector3 m_vec3PlatformStandOnLocalPoint = Vector3.zero;
	
	[System.NonSerialized]
	private Vector3 m_vec3PlatformStandOnGlobalPoint = Vector3.zero;
	
	[System.NonSerialized]
	private Vector3 m_vec3PlatformVelocity = Vector3.zero;
	
	
	/// <summary>
	/// Seconds left of input lock. While it is positive, Update releases all four touch keys every
	/// frame, so held fingers read as up.
	/// </summary>
	[System.NonSerialized]
	public float m_fLocationLock=0.0f;
	
	/// <summary>
	/// Flags returned by the last controller Move. ApplyGravity stops the held-jump rise when Above
	/// is set.
	/// </summary>
	[System.NonSerialized]
	public CollisionFlags m_CollisionFlag;

	//Speed of walking horizonally
	public float m_fWalkSpeed = 75.0f;
	//Smooth of accelerating speed
	public float m_fWalkSmooth = 50.0f;
	//Smooth of rotation speed in air
	public float m_fInAirRotationSmooth = 5.0f;/*optional*/
	/// <summary>
	/// When true, Update stops after the injury countdown and FixedUpdate stops before the z snap.
	/// </summary>
	bool m_bOtherControl=false;

	//Brinono's state
	[System.NonSerialized]
	public eMotion m_eMotion;
	/// <summary>
	/// Previous-frame copies like this one let SendStateMessage act only when a state changes.
	/// </summary>
	eMotion m_eLastMotion = eMotion.e_Motion_Stand;
	
	[System.NonSerialized]
	public eGroundMove m_eGroundMove;
	eGroundMove m_eLastGroundMove = eGroundMove.e_GroundMove_None;
	
	[System.NonSerialized]
	public eJump m_eJump = eJump.e_Jump_Ground;
	eJump m_eLastJump = eJump.e_Jump_Ground;
	
	public bool m_bLockHorizonalSpeed=false;
	
	/// <summary>
	/// Set when the tub starts falling straight from the ground. In that case ApplyGravity uses
	/// half gravity instead of double while moving.
	/// </summary>
	bool m_bFTurbo;
	
	[System.NonSerialized]
	public bool m_bReachApex = false;

	//Minimum Height of jump
	public float m_fMinHeight = 15.0f;
	//Maixmun Height of jump
	public float m_fMaxHeight = 18.0f;
	/// <summary>
	/// Height recorded at the apex of a jump.
	/// </summary>
	float m_fFallHeight;

	//Horizontal Acceleration speed while jumping
	public float m_fInAirAcceleration=2.0f;

	//Height of push up while attack
	float m_fPushUpHeight;
	/// <summary>
	/// Set to 0.3 seconds after a push-up jump and counted down to zero in Update.
	/// </summary>
	float m_fPushUpHeightProtect;

	/// <summary>
	/// Y at jump start. The min and max jump heights are measured above it.
	/// </summary>
	[System.NonSerialized]
	public float m_fLastJumpHeight;
	
	//Horizontal Running Speed
	[System.NonSerialized]
	public float m_fHorizontalSpeed = 0.0f;

	//Verticle Speed while jumping
	[System.NonSerialized]
	public float m_fVerticalSpeed = 0.0f;

	//Time of last pressing down Jump button
	[System.NonSerialized]
	public float m_fLastJumpButtonTime = 0.0f;
	
	//Time enable repeated pressing Jump button 
	[System.NonSerialized]
	public float m_fJumpButtonRepeatTime = 0.05f;

	//Timeout after a jump 
	[System.NonSerialized]
	public float m_fJumpButtonTimeOut = 0.15f;

	//Last position of player
	Vector3 m_vec3LastPosition = Vector3.zero;
	
	//Time of hanging in the air
	[System.NonSerialized]
	public float m_fHangTime = 0.0f;
	
	// The gravity in units per second
	public float m_fGravity = 200.0f;

	// What's the max speed should it be while falling
	public float m_fMaxFallSpeed = 200.0f;

	// Backup Direction
	[System.NonSerialized]
	public Vector3 m_vec3Direcion = Vector3.zero;
	
	// Normal of the rail hit
	[System.NonSerialized]
	public Vector3 m_vec3HitNormal = Vector3.zero;
	
	// Use this for smoothing step
	public float m_fYAxisSmoothing = 0.2f;
	
	//************************************************************************
	//	Current velocity
	[System.NonSerialized]
	public Vector3 m_vec3Velocity = Vector3.zero;
	
	//	Backup Velocity While flying in the sky
	[System.NonSerialized]
	public Vector3 m_vec3InAirVelocity = Vector3.zero;
	
	
	//	Backup Velocity While flying in the sky
	[System.NonSerialized]
	public Vector3 m_vec3LastInAirVelocity = Vector3.zero;

	//Is Brinono is squashing down
	bool m_bCrouched;
	
	//cHight before squashing
	private float m_fBeforeCrouchHeight=5.0f;
	//Center before squashing
	private Vector3 m_vec3BefroeCrouchCenter=new Vector3(1.1f, 2.4f,0.0f);
	//cHight After squashing
	private float m_fAfterCrouchHeight=5.0f;
	//Center After squashing
	private Vector3 m_vec3AfterCrouchCenter=new Vector3(1.1f, 2.4f,0.0f);

	//Time hold when Brinono died
	public float m_fDieHoldTime=3.0f;
	
	//Object generate while dead
	public GameObject m_gDieEffect;
	
	//Wheels rolling with the velocity
	public GameObject[] m_objWheels;
	
	/// <summary>
	/// Ray probe offsets used by ApplyRotation and drawn in OnDrawGizmos.
	/// </summary>
	public Vector3 m_vec3ForwardDetectOffset=new Vector3(-8.0f, 7, 4.45f);
	public Vector3 m_vec3BackDetectOffset=new Vector3(6.58f, 7, 4.5f);
	[System.NonSerialized]
	public bool m_bKeepAttack;
	//Attack power while jumping
	public int m_iAttackPower = 1;
	/// <summary>
	/// Counts successful enemy hits. Restart puts it back to zero.
	/// </summary>
	public int m_iAttackCombo=0;
	//Push up height when hitting enemy
	public float m_fAttackHigh=30.0f;
	//Push up height when missing enemy
	public float m_fAttackLow=20.0f;
	
	//Hitting enemy info
	private GameObject m_objLastHitEnemy =null;
	//Enemy attacking info
	private EnemyAttack m_LastEnemyAttack=null;
	//Time of each combo hitting
	public float m_fAttackEnemyInterval=1.0f;
	//Time of sending attack message
	private float m_fAttackMessageSendTime=0;

	//IniuryProtextTime
	private static float s_InjuryProtextTime = 4.0f;
	//Can't be hurt in this time;
	public float m_fInjuryProtectTimeCounter;
	/// <summary>
	/// Toggled by HeroBlink and passed to m_HeroFade to show or hide the model.
	/// </summary>
	public bool m_bHeroVisible = true;
	private int m_iBlinkTimes = 0;
	private int s_iBlinkTimes = 8;
	public float m_fBlinkInterval = 0.3f;
	SHFade m_HeroFade;

	//Store Position of Save Point
	private Vector3 savepoint;
	//Store Position of SaveCar Point
	private Vector3 savecarpoint;
	/// <summary>
	/// Stays null when no "GameGUI" object exists, and every use checks it first.
	/// </summary>
	private GameUI m_gameUI;

	private AudioSource audioSourceMove;
	//Sound while moving
	public AudioClip audioClipCarMove;
	private bool walksoundPlaying;
	/// <summary>
	/// Tag result of the latest controller hit; it chooses which landing and move sounds play.
	/// </summary>
	private bool standonGround;

	//Sound while landing
	public AudioClip audioClipCarGround;
	public float volumeCarMove=1.0f;
	//Sound while landing on ground
	public AudioClip audioClipCarGround2;
	public float volumeCarGround=1.0f;
	//Sound while crashing
	public AudioClip audioClipCarBroken;
	public float volumeCarGround2=1.0f;
	//Sound while moving on ground
	public AudioClip audioClipCarMove2;
	public float volumeCarBroken=1.0f;

	public float volumeCarMove2=1.0f;
	
	public enum eMotion
	{
		e_Motion_Stand,
		e_Motion_Move,
		e_Motion_Rush,
		e_Motion_Die,
	};
	/// <summary>
	/// Up_Low is set at jump start, Up_High once above the minimum height, Down after the apex or a
	/// drop of over one unit, and Ground when grounded.
	/// </summary>
	public enum eJump
	{
		e_Jump_Up_Low,
		e_Jump_Up_High,
		e_Jump_Down,
		e_Jump_Ground,
	};
	public enum eGroundMove
	{
		e_GroundMove_None,
		e_GroundMove_Running,
		e_GroundMove_Slowwing,
		e_GroundMove_Crouch,
	};
	
	/// <summary>
	/// Changes the shared z that every instance is snapped to in FixedUpdate.
	/// </summary>
	public static void SetZOrder(float _fZOrder)
	{
		s_fFixZorder = _fZOrder;
	}
	void Start()
	{
		// Find runs twice here; the component is read only if the object exists.
		if (GameObject.Find("GameGUI")) {
			m_gameUI=GameObject.Find("GameGUI").GetComponent<GameUI>();
		}

		m_TouchKeys=GameObject.Find("ControlIos").GetComponent<PlayerTouchKeys2>();

		m_Controller = GetComponent<CharacterController>();
		// The controller stays off until the rider boards. BrinonoTakeInCar turns it on, together
		// with this component.
		m_Controller.enabled=false;

		// Any transform maps the zero vector to zero, so this starts the direction at zero.
		m_vec3Direcion = transform.InverseTransformDirection(Vector3.zero);

		SetAllAnimationParams();

		// Each Start replaces the shared z with this tub's own depth.
		s_fFixZorder = transform.position.z;
		m_HeroFade=new SHFade(gameObject);

		// The rider model stays hidden until BrinonoTakeInCar shows it.
		transform.FindChild("mo").gameObject.SetActiveRecursively(false);

		enabled=false;
		// Runs before savecarpoint is set below, so a restored save position is what gets stored
		// there.
		DidBorn();
		if(m_tfReferenceCar){
			m_car=m_tfReferenceCar.GetComponent<MineCarHead>();
			m_progress=GetComponent<ProgressBarGUI>();
			m_fCarSpeed=m_car.m_fWalkSpeed;
			
			// Splits the gap into four fixed steps. With long 100 and short 60, each part brings
			// the tub 10 units closer.
			m_fPartDistance=(m_fLongFromCar-m_fShortFromCar)/4.0f;
			m_fShortFromCarConst=m_fShortFromCar;
			
			// Applies part 1 at once: progress reads 0 and that part's message is sent.
			SetRunningPart(m_iPartNow);
		}
		savecarpoint = transform.position;

		audioSourceMove=GetComponent<AudioSource>();
		audioSourceMove.clip=audioClipCarMove;
		// Move audio stays off until Update turns it on while grounded.
		audioSourceMove.enabled=false;
	}
	private void setSavePoint(Vector3 p){
		// Stored 5 units above the trigger. Z comes from the previous save point, and only x and y
		// are persisted.
		savepoint = new Vector3(p.x,p.y+5.0f,savepoint.z);
		PlayerPrefs.SetFloat("savePointX", savepoint.x);
		PlayerPrefs.SetFloat("savePointY", savepoint.y);
	}
	/// <summary>
	/// DidBorn reads these two keys to place the tub at its next start.
	/// </summary>
	private void setSaveCarPoint(Vector3 p){
		savecarpoint=p;
		PlayerPrefs.SetFloat("savePointCarX", savecarpoint.x);
		PlayerPrefs.SetFloat("savePointCarY", savecarpoint.y);
	}
	private void SetRunningPart(int _iPart){
		// Parts are 1-based, so zero or negative values are ignored.
		if (_iPart<1) {
			return;
		}

		m_iPartNow=_iPart;
		
		// Progress shows completed parts. With m_iPart 4 and part 2 it reads (2-1)/4 = 0.25.
		m_progress.m_fPercent=(float)(m_iPartNow-1)/m_iPart;

		// For example, long 100, step 10 and part 3 give a short distance of 70.
		m_fShortFromCar=m_fLongFromCar-m_iPartNow*m_fPartDistance;

		// The array is indexed by part number, so it needs an entry at every part index reached.
		// Empty entries send nothing.
		if(m_strPartActiveFunction[_iPart]!=string.Empty){
			Debug.Log("SendMessage:"+m_strPartActiveFunction[_iPart]);
			SendMessage(m_strPartActiveFunction[_iPart], SendMessageOptions.DontRequireReceiver);		
		}
	}
	void Restart()
	{
		// Puts motion, jump, attack and injury state back to defaults. The enabled flags,
		// controller and position are left as they are.
		m_bIsBrinonoInCar = false;
		m_tfPlatformStandOn = null;
		m_vec3PlatformStandOnLocalPoint = Vector3.zero;
		m_vec3PlatformStandOnGlobalPoint = Vector3.zero;
		m_vec3PlatformVelocity = Vector3.zero;
		m_fLocationLock = 0.0f;
		m_CollisionFlag=0;
		m_bCanControl=true;
		m_bOtherControl=false;
		m_eMotion=eMotion.e_Motion_Stand;
		m_eLastMotion = eMotion.e_Motion_Stand;
		m_eGroundMove=eGroundMove.e_GroundMove_None;
		m_eLastGroundMove = eGroundMove.e_GroundMove_None;
		m_eJump=eJump.e_Jump_Ground;
		m_eLastJump = eJump.e_Jump_Ground;
		m_bFTurbo=false;
		m_bReachApex = false;
		m_fFallHeight=0.0f;
		m_fLastJumpHeight=0.0f;
		m_fHorizontalSpeed=0.0f;
		m_fVerticalSpeed=0.0f;
		m_fLastJumpButtonTime=0.0f;
		m_vec3LastPosition = Vector3.zero;
		m_fHangTime=0.0f;
		m_vec3Direcion = Vector3.zero;
		m_vec3HitNormal = Vector3.zero;
		m_vec3Velocity = Vector3.zero;
		m_vec3InAirVelocity = Vector3.zero;
		m_vec3LastInAirVelocity = Vector3.zero;
		m_bCrouched=false;
		m_iAttackPower = 1;
		m_bKeepAttack=false;
		m_iAttackCombo=0;
		m_objLastHitEnemy=null;
		m_LastEnemyAttack=null;
		m_fAttackMessageSendTime=0;
		m_fInjuryProtectTimeCounter=0.0f;
		m_bHeroVisible=true;
		m_iBlinkTimes=0;
	}
	private void SetCrouchState(bool _bFlag)
	{
	}

	void FixedUpdate()
	{
		if (GameState.isPause()) {
			return;
		}		
		if (m_bOtherControl)
		{
			return;
		}
		if (m_bFixZorder) {
			// Locks the tub to a single depth plane so sideways pushes from collisions cannot
			// drift it in z.
			transform.position=new Vector3(transform.position.x,transform.position.y,s_fFixZorder);
		}
	}

	void OnDrawGizmos() 
	{ 
		Gizmos.DrawSphere(transform.position+m_vec3ForwardDetectOffset,  1); 
		Gizmos.DrawRay(transform.position+m_vec3ForwardDetectOffset,Vector3.down); 
		Gizmos.DrawSphere(transform.position+m_vec3BackDetectOffset,  1); 
		Gizmos.DrawRay(transform.position+m_vec3BackDetectOffset,Vector3.down); 
	} 
	
	//Register of Animation info
	void SetAllAnimationParams(){
		// Moving loops, while every jump, crouch, board, leave and hurt clip plays once and stops.
		animation["act_brinono_tub_move_01"].wrapMode=WrapMode.Loop;
		animation["act_brinono_tub_jump_01"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_jump_03"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_jump_05"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_grovel_1"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_grovel_2"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_in_1"].wrapMode=WrapMode.Once;

		animation["act_brinono_tub_out_1"].wrapMode=WrapMode.Once;
		animation["act_brinono_tub_out_1"].speed=1;
		// An event at the very end of the leave clip calls heroOutCarFinish. It is added to the
		// clip each time Start runs.
		AnimationEvent evt1 = new AnimationEvent();
		evt1.functionName="heroOutCarFinish";
		evt1.floatParameter=1.0f;
		evt1.time=animation["act_brinono_tub_out_1"].clip.length;
		animation["act_brinono_tub_out_1"].clip.AddEvent(evt1);

		animation["act_brinono_tub_hurt_1"].wrapMode=WrapMode.Once;

	}
	void CheckStandState()
	{
		// Standing means grounded and not moved since the previous call. The platform and car
		// carry also shift m_vec3LastPosition, so being carried does not count as moving.
		if(m_eJump == eJump.e_Jump_Ground&&transform.position == m_vec3LastPosition)
		{
			m_eMotion = eMotion.e_Motion_Stand;
		}
		else if(!m_Controller.isGrounded)
		{
			// Dropping more than one unit in a frame while airborne turns walking off an edge into
			// a fall.
			if(transform.position.y < m_vec3LastPosition.y - 1.0f)
			{
				m_eJump = eJump.e_Jump_Down;
			}
		}
		m_vec3LastPosition = transform.position;
	}
	
	void SendStateMessage()
	{
		if(m_eLastMotion != m_eMotion)
		{
			// Entering Stand or Die clears turbo, and Move and Rush have no side effects.
			switch(m_eMotion)
			{
			case eMotion.e_Motion_Stand:
				m_bFTurbo=false;
				break;
			case eMotion.e_Motion_Move:
				break;
			case eMotion.e_Motion_Rush:
				break;
			case eMotion.e_Motion_Die:
				m_bFTurbo=false;
				break;
			}
			m_eLastMotion = m_eMotion;
		}

		if(m_eJump != m_eLastJump)
		{
			switch(m_eJump)
			{
			case eJump.e_Jump_Up_Low:
				m_bFTurbo=false;
				animation.Play("act_brinono_tub_jump_01");
				break;
			case eJump.e_Jump_Up_High:
				m_bFTurbo=false;
				break;
			case eJump.e_Jump_Down:
				// Turbo is only granted for a fall that starts straight from the ground, not after
				// a jump apex.
				if(m_eLastJump == eJump.e_Jump_Ground){
					m_bFTurbo=true;
				}
				animation.Play("act_brinono_tub_jump_03");
				break;
			case eJump.e_Jump_Ground:
				m_bFTurbo=false;
				animation.Play("act_brinono_tub_move_01");
				// The landing sound depends on whether the last collider hit was tagged "Ground".
				if(standonGround){
					NGUITools.PlaySound(audioClipCarGround2,volumeCarGround2);
				}else{
					NGUITools.PlaySound(audioClipCarGround,volumeCarGround);
				}
				// Clearing this lets Update choose and enable the move sound again after landing.
				walksoundPlaying=false;
				break;
			}
			m_eLastJump = m_eJump;
		}

		if(m_eLastGroundMove != m_eGroundMove)
		{	
			// Leaving crouch plays the rise clip before the new state's clip. A Running state then
			// plays move_01 over it.
			if(m_eLastGroundMove == eGroundMove.e_GroundMove_Crouch){
				SetCrouchState(true);
				animation.Play("act_brinono_tub_grovel_2");
			}
			switch(m_eGroundMove)
			{
			case eGroundMove.e_GroundMove_None:
				break;
			case eGroundMove.e_GroundMove_Running:
				animation.Play("act_brinono_tub_move_01");
				break;
			case eGroundMove.e_GroundMove_Slowwing:
				break;
			case eGroundMove.e_GroundMove_Crouch:
				SetCrouchState(false);
				animation.Play("act_brinono_tub_grovel_1");
				break;
			}
			m_eLastGroundMove = m_eGroundMove;
		}
	}
	
	void Update()
	{
		if (GameState.isPause()) {
			return;
		}		
		// The protection timer keeps running even under other control and is clamped to exactly
		// zero, which DidInjury checks for.
		if (m_fInjuryProtectTimeCounter > 0.0f)
		{
			m_fInjuryProtectTimeCounter-= Time.deltaTime;
		}
		else
		{
			m_fInjuryProtectTimeCounter = 0.0f;
		}
		if (m_bOtherControl)
		{
			return;
		}
		if (m_fLocationLock > 0.0f)
		{
			m_TouchKeys.m_touchDirectLeft.ReleaseFingerDown();
			m_TouchKeys.m_touchDirectRight.ReleaseFingerDown();
			m_TouchKeys.m_touchJump.ReleaseFingerDown();
			m_TouchKeys.m_touchAssist.ReleaseFingerDown();
			
			m_fLocationLock -= Time.deltaTime;
		}
		else
		{
			m_fLocationLock = 0.0f;
		}
		if (m_fPushUpHeightProtect > 0)
		{
			m_fPushUpHeightProtect -= Time.deltaTime;
		}
		else
		{
			m_fPushUpHeightProtect = 0;
		}
		// Order matters: input sets speeds, gravity adjusts them, the platform carry shifts
		// position, ApplyGo moves, and the stand and state checks read the result.
		if(m_bCanControl)
		{
			ApplyMove();
			ApplyJump();				
		}
		ApplyGravity();
		ApplyMovePlatform();
		ApplyGo();
		ApplyWheelRoll();
		CheckStandState();
		SendStateMessage();
		// Picks the ground or default move loop from the last hit's tag and enables it every
		// grounded frame.
		if(m_Controller.isGrounded&&!walksoundPlaying){
			Debug.Log("play walk sound");
			if(standonGround){
				audioSourceMove.clip=audioClipCarMove2;
				audioSourceMove.enabled=true;
			}else{
				audioSourceMove.clip=audioClipCarMove;
				audioSourceMove.enabled=true;
			}
		}
	}
	
	void ApplyMove()
	{
		
		// Direction is always -1 on x, so the tub only ever drives toward negative x.
		int Xdir = -1;
		if (m_bLockHorizonalSpeed)
		{
			Xdir = -1;
		}

		
		bool bCrouchDown = m_TouchKeys.m_touchAssist.IsFingerDown();
		// Only Stand or Move states take ground input. Rush and Die leave the ground state
		// unchanged.
		if (m_eMotion == eMotion.e_Motion_Stand || m_eMotion == eMotion.e_Motion_Move)
		{
			m_vec3Direcion = new Vector3(Xdir,0f,0f);

			if(m_Controller.isGrounded)
			{
				m_eJump=eJump.e_Jump_Ground;
				if(!bCrouchDown)
				{
					m_eGroundMove=eGroundMove.e_GroundMove_Running;
					//Acceleration Start
					m_fHorizontalSpeed -= m_fWalkSpeed;
					if (m_fHorizontalSpeed < m_fWalkSpeed)
					{
						m_fHorizontalSpeed = Mathf.Lerp(m_fHorizontalSpeed, m_fWalkSpeed, m_fWalkSmooth * Time.time);
					}
					//Acceleration End

					
				}
				else
				{
					m_eGroundMove=eGroundMove.e_GroundMove_Crouch;
				}
				

	
			}		//in air
			else
			{
				m_eGroundMove=eGroundMove.e_GroundMove_None;
			}
		}		
	}
	
	void ApplyJump()
	{		
		// Ignores input for m_fJumpButtonRepeatTime seconds (0.05 by default) after the last jump
		// started.
		if (m_fLastJumpButtonTime + m_fJumpButtonRepeatTime > Time.time)
		{
			return;
		}		
		
		{
			// && binds tighter than ||, so this means either (grounded, new press, timeout passed)
			// or (rushing and new press).
			if (m_Controller.isGrounded && (m_TouchKeys.m_touchJump.IsFingerNewDown() && m_fLastJumpButtonTime + m_fJumpButtonTimeOut < Time.time) || 
			    (m_eMotion == eMotion.e_Motion_Rush &&  m_TouchKeys.m_touchJump.IsFingerNewDown()))
			{
				ActionBeforeJump(m_fMinHeight);
			}
			else if (m_fPushUpHeight > 0.0f)
			{
				ActionBeforeJump(m_fPushUpHeight);
				m_fPushUpHeight = 0.0f;
				m_fPushUpHeightProtect = 0.3f;
			}
			
			return;
		}		
	}
	
	void ApplyGravity()
	{
		//Judge Reached the Max Height
		if(m_eJump == eJump.e_Jump_Up_Low || m_eJump == eJump.e_Jump_Up_High)
		{
			// The first frame of falling during a jump marks the apex and switches to Down.
			if (!m_bReachApex && m_fVerticalSpeed < 0.0f)
			{
				m_bReachApex = true;
				m_fFallHeight = transform.position.y;
				m_eJump = eJump.e_Jump_Down;
			}	
		}
		m_fHangTime += Time.deltaTime;
		// Holding jump while rising skips gravity entirely. From a start at y 10 with max 18, the
		// tub rises at constant speed until y 28, release, or a ceiling.
		if (m_TouchKeys.m_touchJump.IsFingerDown() &&m_fVerticalSpeed> 0.0f && transform.position.y < m_fMaxHeight + m_fLastJumpHeight && (m_CollisionFlag & CollisionFlags.Above) == 0)
		{
			if (m_eJump == eJump.e_Jump_Up_Low)
			{
				// With min 15 and start y 10, passing y 25 upgrades the jump to Up_High.
				if (transform.position.y >(m_fMinHeight + m_fLastJumpHeight))
				{
					m_eJump = eJump.e_Jump_Up_High;
				}
			}
			return;
		}
		if (m_eMotion == eMotion.e_Motion_Move && m_eJump == eJump.e_Jump_Down)
		{
			//while(Turbo)
			if(m_bFTurbo){
				// While moving and falling, gravity is halved with turbo and doubled without it.
				// Other states use plain gravity.
				m_fVerticalSpeed -= 0.5f * m_fGravity * Time.deltaTime;
			}else{
				m_fVerticalSpeed -= 2 * m_fGravity * Time.deltaTime;
			}

		}
		else
		{
			m_fVerticalSpeed -= m_fGravity * Time.deltaTime;
		}
		// Caps the fall speed, for example at -200 with the default maximum.
		m_fVerticalSpeed = Mathf.Max(m_fVerticalSpeed, -m_fMaxFallSpeed);
	}
	
	void ApplyMovePlatform()
	{
		if(null != m_tfPlatformStandOn)
		{
			// The platform moves the tub by how far its stand point has moved. If the platform
			// shifted 2 units, the tub shifts 2 and the platform velocity becomes 2/deltaTime.
			Vector3 vec3GlobalPos = m_tfPlatformStandOn.TransformPoint(m_vec3PlatformStandOnLocalPoint);
			Vector3 vec3Delta = vec3GlobalPos - m_vec3PlatformStandOnGlobalPoint;
			transform.position = transform.position + vec3Delta;
			m_vec3LastPosition += vec3Delta;
			m_vec3PlatformVelocity = vec3Delta / Time.deltaTime;
		}
		else
		{
			m_vec3PlatformVelocity = Vector3.zero;
		}
		// Cleared each frame. OnControllerColliderHit sets it again during ApplyGo's move while the
		// tub stands on the platform.
		m_tfPlatformStandOn = null;

	}
	void ApplyReferenceCar()
	{
		if(m_car){
			// Only the car's horizontal motion is copied. Y is zeroed so gravity still governs
			// height.
			Vector3 v=m_car.m_vec3Velocity*Time.deltaTime;
			v.y=0;
			m_Controller.Move(v);
			m_vec3LastPosition += v;
		}
	}
	private void walksoundLength(){
		walksoundPlaying=false;
	}
	/// <summary>
	/// Moves the controller once per frame and derives the actual velocity from the displacement.
	/// </summary>
	void ApplyGo()
	{
		Vector3 velocity = Vector3.zero;
		if (m_Controller.isGrounded)  
		{
			// Both branches use the same fixed leftward walk speed plus the current vertical
			// speed.
			velocity=new Vector3(-m_fWalkSpeed, m_fVerticalSpeed, 0);
		}
		else
		{
			velocity=new Vector3(-m_fWalkSpeed, m_fVerticalSpeed, 0);

		}
		velocity *= Time.deltaTime;
		if(!m_bIsBrinonoInCar){
			// Outside the car, horizontal motion drops to 30%. With walk 75 and deltaTime 0.02, x
			// moves -1.5 inside and -0.45 outside.
			velocity.x*=0.3f;
		}

		Vector3 prevPos = transform.position;
		m_CollisionFlag = m_Controller.Move(velocity);
		
		// Measured from real displacement, so blocking colliders reduce it. ApplyWheelRoll uses
		// its x.
		m_vec3Velocity = (transform.position - prevPos) / Time.deltaTime;
		if (m_vec3Direcion.sqrMagnitude > 0.1f)
		{
			m_eMotion = eMotion.e_Motion_Move;
		}
		// The stand point recorded here is compared against next frame in ApplyMovePlatform.
		if(null != m_tfPlatformStandOn)
		{
			m_vec3PlatformStandOnGlobalPoint = transform.position;
			m_vec3PlatformStandOnLocalPoint = m_tfPlatformStandOn.InverseTransformPoint(m_vec3PlatformStandOnGlobalPoint);
		}
		if (m_Controller.isGrounded)
		{
			m_vec3InAirVelocity = Vector3.zero;
			Vector3 TempDirection = m_vec3Direcion;
			TempDirection *= m_fHorizontalSpeed;
			if (TempDirection.sqrMagnitude > 0.0f)
			{
				m_vec3Direcion = TempDirection.normalized;
			}

		}
	}
	
	
	void ActionBeforeJump(float _fHeight)
	{
		audioSourceMove.enabled=false;
		// Launch speed reaching height h under gravity g is sqrt(2gh). For min height 15 and
		// gravity 200, that is sqrt(6000), about 77.5.
		m_fVerticalSpeed = Mathf.Sqrt(2.0f * _fHeight * m_fGravity);
		m_vec3InAirVelocity = m_vec3LastInAirVelocity;
		m_eMotion=eMotion.e_Motion_Move;
		m_eJump = eJump.e_Jump_Up_Low;
		m_bReachApex = false;
		m_fLastJumpButtonTime = Time.time;
		// The min and max heights in ApplyGravity are measured from this y.
		m_fLastJumpHeight = transform.position.y;
	}

	void ApplyRotation()
	{

		if ((m_eJump == eJump.e_Jump_Ground) && (m_eMotion == eMotion.e_Motion_Move))
		{
			// A forward probe hit tilts the tub part way (m_fYAxisSmoothing) toward the last rail
			// normal. If only the back probe hits, vertical speed is zeroed.
			if (Physics.Raycast(transform.position+m_vec3ForwardDetectOffset, Vector3.down, 20.0f))
			{
				transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector3.up, m_vec3HitNormal), m_fYAxisSmoothing);
			}
			else
			{
				if (Physics.Raycast(transform.position+m_vec3BackDetectOffset, Vector3.down, 20.0f))
				{
					m_fVerticalSpeed = 0.0f;
				}
			}
		}
	}
	void ApplyWheelRoll()
	{
		// Spins the first four wheels by the x velocity in degrees each frame, so m_objWheels
		// needs at least four entries.
		for(int i=0;i<4;i++){
			m_objWheels[i].transform.Rotate(0.0f,0.0f,m_vec3Velocity.x);
		}
	}


	void Crash(GameObject gObject)
	{
		// Disables updates, plays the break sound, tells the hit object and its parents, hides the
		// tub, shows a 2-second effect, and calls DidDeath one second later.
		enabled=false;
		NGUITools.PlaySound(audioClipCarBroken,volumeCarBroken);
		if (gObject) {
			gObject.SendMessageUpwards("Crash", SendMessageOptions.DontRequireReceiver);
		}
		gameObject.SetActiveRecursively(false);
		if(m_gDieEffect){
			GameObject objEffect = GameObject.Instantiate(m_gDieEffect,transform.position+new Vector3(0,0,1.0f),new Quaternion(0,0,0,0)) as GameObject;
			Destroy(objEffect,2.0f);
		}
		Invoke("DidDeath",1.0f);
	}
#region Message Hanled
	void OnControllerColliderHit (ControllerColliderHit _hit)
	{	
		// Set for every hit, including untagged ones, before the untagged early return.
		if(_hit.collider.CompareTag("Ground")){
			standonGround=true;
		}else{
			standonGround=false;
		}
		//Ignore Untagged Actor
		if (_hit.collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}
		if (_hit.collider.gameObject.CompareTag("RailRay"))		{
			if (_hit.normal.y > 0.0f)
			{
				m_vec3HitNormal = _hit.normal;
			}
		}
		else if (_hit.collider.gameObject.CompareTag("MovePlatform"))
		{
			// Standing on top of a moving platform: ApplyMovePlatform carries the tub by it next frame.
			if (_hit.normal.y > 0.9f)
			{
				m_tfPlatformStandOn = _hit.collider.transform;
			}
		}
		else if (_hit.collider.gameObject.CompareTag("SupperEnemy"))
		{
			Debug.Log("Hurt!SupperEnemy");
			Crash(null);
		}
		else if (_hit.gameObject.CompareTag("Enemy"))
		{
			// Repeated contact with the same enemy is ignored until m_fAttackEnemyInterval seconds
			// have passed. A new enemy has its EnemyAttack looked up once.
			if (m_objLastHitEnemy && m_objLastHitEnemy.Equals(_hit.gameObject))
			{
				if (Time.time - m_fAttackMessageSendTime < m_fAttackEnemyInterval)
				{
					return;
				}
			}
			else
			{
				m_objLastHitEnemy = _hit.gameObject;
				m_LastEnemyAttack = _hit.gameObject.GetComponentInChildren<EnemyAttack>();
			}
			m_fAttackMessageSendTime=Time.time;
			int iAttackInfo = m_LastEnemyAttack.GetAttackMask();
			int iHurtType = 0;
			// Hit direction picks a four-bit field of the mask: top contacts use bits 0-3, side
			// contacts 4-7, bottom contacts 8-11. For mask 0x120, a top hit gives 0 and a side hit
			// gives 2.
			if (_hit.normal.y > 0.7f)
			{
				iHurtType = (iAttackInfo & 0xf);
			}
			else if (_hit.normal.y > -0.7f)
			{
				iHurtType = (iAttackInfo & 0xf0) >> 4;
			}
			else
			{
				iHurtType = (iAttackInfo & 0xf00) >> 8;
			}
			
			// Type 0 means the enemy takes the hit. A rushing tub sends 9999; otherwise it sends
			// attack power and stores a push-up, higher if jump was just pressed.
			if (iHurtType == 0)
			{
				if (m_eMotion == eMotion.e_Motion_Rush)
				{
					m_objLastHitEnemy.SendMessage("BeHurt", 9999,SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					m_objLastHitEnemy.SendMessage("BeHurt", m_iAttackPower,SendMessageOptions.DontRequireReceiver);
					m_iAttackCombo++;
					//Attack Success
					if (m_TouchKeys.m_touchJump.IsFingerNewDown())
					{
						m_fPushUpHeight = m_fAttackHigh;
					}
					else
					{
						m_fPushUpHeight = m_fAttackLow;
					}
				}
			}
			else if (iHurtType != 14)
			{
				//Every hurt type but 14 crashes the car
				Crash(null);
			}
			Debug.Log(m_objLastHitEnemy.gameObject.name+"Hurt Hero:"+iHurtType);

		}
	}
	void OnTriggerEnter(Collider _collider)
	{
		//Ignore Untagged Actor	
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}
		// The player boards only when its trigger arrives from above the tub.
		if (_collider.gameObject.CompareTag("Player"))
		{
			Debug.Log("enter");
			if(_collider.transform.position.y>transform.position.y){
				BrinonoTakeInCar();
			}
			return;
		}
		else if (_collider.gameObject.CompareTag("DeathArea"))
		{						
			Crash(null);			
		}
		else if (_collider.gameObject.CompareTag("CameraArea"))
		{						
			//Entering camera area, send the camera offset to it
			_collider.SendMessage("EnterCamera",CameraScrolling.GetCameraOffset(),SendMessageOptions.DontRequireReceiver);		

			return;
		}
		else if (_collider.gameObject.CompareTag("SpeedUp"))
		{
			if(m_car){
				// Each speed-up zone advances one part, which brings the short distance closer to
				// the car.
				SetRunningPart(m_iPartNow+1);
			}
		}
		else if (_collider.gameObject.CompareTag("SupperEnemy"))
		{
			Debug.Log("Hurt!SupperEnemy");
			Crash(null);
		}
		else if (_collider.CompareTag("Enemy"))
		{
			// Airborne and above the enemy's parent means a stomp. Anything else crashes the tub
			// and notifies the enemy.
			if (!m_Controller.isGrounded)
			{
				if (transform.position.y > _collider.transform.parent.position.y)
				{
					_collider.gameObject.SendMessageUpwards("BeHurt",1,SendMessageOptions.DontRequireReceiver);

					//Attack Success
					m_iAttackCombo++;
					if (m_TouchKeys.m_touchJump.IsFingerNewDown())
					{
						m_fPushUpHeight = m_fAttackHigh;
					}
					else
					{
						m_fPushUpHeight = m_fAttackLow;
					}
					return;
				}
			}

			Crash(_collider.gameObject);
		}
		else if(_collider.gameObject.CompareTag("SavePoint")) {
			setSavePoint(_collider.transform.position);
		}else if(_collider.gameObject.CompareTag("SaveCarPoint")) {
			setSaveCarPoint(_collider.transform.position);
		}
	}
	
	void OnTriggerExit(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Untagged"))
		{
			return;
		}
		else if (_collider.gameObject.CompareTag("CameraArea"))
		{						
			_collider.SendMessage("LeaveCamera",SendMessageOptions.DontRequireReceiver);		
			return;
		}
	}
	
	//Sendee m_iInjuryValue takes damage
	void DidInjury(int _iBlood)
	{
		// Negative damage is ignored. Damage applies only when protection has counted down to
		// exactly zero.
		if (_iBlood < 0)
		{
			return;
		}
		if (m_fInjuryProtectTimeCounter ==0.0f)
		{
			// When the UI reports blood at or below zero the tub dies. Otherwise, and also with no
			// UI, it gets 4 seconds of protection, the hurt clip and blinking.
			if (m_gameUI && (m_gameUI.subBlood(_iBlood)<=0 )){
				Debug.Log("dead"); DidDeath();
			}else{
				m_fInjuryProtectTimeCounter = s_InjuryProtextTime;
				animation.Stop();
				animation.Play("act_brinono_tub_hurt_1");
				StartCoroutine("HeroBlink");
			}
		}
	}
	IEnumerator HeroBlink()
	{
		// After a one-second wait it toggles visibility eight times, m_fBlinkInterval apart. Eight
		// is even, so the model ends in the visibility it started with.
		m_iBlinkTimes=s_iBlinkTimes;
		yield return new WaitForSeconds(1.0f);
		while(m_iBlinkTimes>0)
		{
			if(m_bHeroVisible){
				m_bHeroVisible=false;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}else{
				m_bHeroVisible=true;
				m_HeroFade.SetVisible(m_bHeroVisible);
			}
			m_iBlinkTimes--;
			yield return new WaitForSeconds(m_fBlinkInterval);
		}
	}
#endregion
	
#region Hero State Changed Function
	//Hero is dead and  execute revive function
	void DidDeath()
	{
		// The Die state guards this, so later calls from Crash or injury act only once.
		if(m_eMotion!=eMotion.e_Motion_Die){
			gameObject.SetActiveRecursively(false);

			if(m_gameUI){
				// Drains the UI's blood counter completely on death.
				m_gameUI.subBlood(9999);
			}
			enabled=false;
			GetComponent<HeroCamera>().enabled=false;

			m_eMotion = eMotion.e_Motion_Die;
			Invoke("DidRelived",m_fDieHoldTime);
		}
	}
	/// <summary>
	/// Stops animation and lets the UI show its death screen. The return value is ignored when run
	/// through Invoke.
	/// </summary>
	bool DidRelived()
	{
		animation.Stop();
		if (m_gameUI) {
			m_gameUI.showDeadAnimate();
		}

		return true;
	}
	void DidBorn()
	{
		if (m_gameUI) {
			m_gameUI.startGame();
		}
		// Restores only x and y from the saved car point and keeps the scene's z.
		if (PlayerPrefs.HasKey("savePointCarX")) {
			Debug.Log("saveCARpoint");
			savecarpoint=transform.position;
			savecarpoint.x=PlayerPrefs.GetFloat("savePointCarX");
			savecarpoint.y=PlayerPrefs.GetFloat("savePointCarY");
			transform.position = savecarpoint;
		}
	}
	
	void ActiveCatchUpCar()
	{
		// Sets the horizontal lock and catch-up flags. ApplyMove's direction is -1 either way.
		m_bLockHorizonalSpeed=true;
		m_bCarCG = true;
	}

	private void CatchedUpCar(){
		// Finds the scene object named "Enemy" and asks it to go to its second stage.
		GameObject.Find("Enemy").SendMessage("GotoSecondStage",SendMessageOptions.DontRequireReceiver);
	}
#endregion
	public void BrinonoTakeInCar()
	{
		// Guarded so a second boarding trigger does nothing while already inside.
		if(!m_bIsBrinonoInCar)
		{
			iTween.Stop(player.gameObject);
			player.gameObject.SendMessage("ReleaseControl");
			player.gameObject.SetActiveRecursively(false);
			transform.Find("mo").gameObject.SetActiveRecursively(true);
			animation.Play("act_brinono_tub_move_01");
			m_bIsBrinonoInCar = true;
			// Turns off the box collider whose trigger detected boarding, and switches to the
			// controller for movement.
			GetComponent<BoxCollider>().enabled=false;
			m_Controller.enabled=true;

			// Update and the camera start 0.1 seconds later, after the boarding clip has begun.
			Invoke("heroInCarFinish",0.1f);
		}
	}
	private void heroInCarFinish(){
		// Starts the per-frame movement and the follow camera.
		enabled=true;
		GetComponent<HeroCamera>().enabled=true;
	}
	public void BrinonoTakeOffCar()
	{
		if (m_bIsBrinonoInCar)
		{				
			Debug.Log("out animate");

			// Stops the camera first, and clearing the in-car flag slows ApplyGo's x motion to 30%
			// while the clip plays.
			GetComponent<HeroCamera>().enabled=false;

			m_bIsBrinonoInCar = false;

			// Layer 10 at double speed puts the leave clip over the others. Its end event calls
			// heroOutCarFinish.
			animation["act_brinono_tub_out_1"].layer=10;
			animation["act_brinono_tub_out_1"].speed=2;
			animation.Play("act_brinono_tub_out_1");
			Debug.Log("playerPos:"+player.position);
			// Places the player 10 units toward negative x, the side the tub drives toward.
			player.position=transform.position+new Vector3(-10.0f,0,0);
			Debug.Log("playerPos:"+player.position);

		}	
	}
	void heroOutCarFinish()
	{
		Debug.Log("out finish");
		GameObject mo=transform.Find("mo").gameObject;
		// Hides the rider and tub, shows the player again, stops all sounds, then plays the break
		// sound and a 2-second effect.
		mo.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(false);

		enabled = false;
		player.gameObject.SetActiveRecursively(true);
		NGUITools.stop();
		NGUITools.PlaySound(audioClipCarBroken,volumeCarBroken);
		if(m_gDieEffect){
			GameObject objEffect = GameObject.Instantiate(m_gDieEffect,transform.position+new Vector3(0,0,1.0f),new Quaternion(0,0,0,0)) as GameObject;
			Destroy(objEffect,2.0f);
		}		
	}
}
