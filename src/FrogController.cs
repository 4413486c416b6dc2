/*
 * Drives a jumping enemy that stays disabled until activated. It then loops through a wait on the
 * ground, a ready animation, a ballistic hop and a landing animation, and clip events added in
 * setAnimation advance jumpState between physics steps. JumpUp hops in place and hangs at the top,
 * while JumpForward hops between its spawn point and a child marker, turning to face each leg. A
 * hit either stuns it through the dizzy chain in BeAttack or kills it through BeHurt. After death,
 * FinishDeath hides it, and if rebirth is allowed, setActiveEnter later restores it.
 */
using UnityEngine;

public class FrogController : MonoBehaviour{	
	////////////////////public
	public enum Type{
	    //leap upward
	    JumpUp, 
	    //leap forward
	    JumpForward,
	}

    public Type type;

    public enum moveDir
    {
        downDir = -1,
        upDir = 1,
    }
	
    /// <summary>
    /// Set to downDir at the top of a hop; a grounded physics step while it is downDir counts as a
    /// landing, which sets it back to upDir.
    /// </summary>
    private moveDir curDir = moveDir.upDir;

	Vector3 orinalPos;
	Quaternion originRot;
	Transform frogTransform;

    // 在最高点停留时间
    public float s_fStopTimeOnTop = 1.0f;
    // 在地面停留时间
    public float s_fStopTimeOnGround = 1.0f;
    // 重力
    public float s_fGravity = 100.0f;
    // 跳跃高度
    public float s_fJumpHeight = 4.0f;

	private float m_fOnGroundStartTime = 0; // 开始站在地面的时间
	private float m_fOnTopStartTime = 0;    // 开始站在极高点的时间
	private bool m_bIsJumping = false; // 是否正在跳
	private bool m_bIsReachTop = false; // 是否到达最高点

    ////////////////private
	bool isGrounded = true;
    /// <summary>
    /// Gravity only changes y; x is set once per hop in jumpReadyFinish, and the whole vector is
    /// cleared on landing or when stunned.
    /// </summary>
    Vector3 velocity = Vector3.zero;		//	速度

    bool isDizzy;
    Vector3 point1;
    Vector3 point2;
    int targetIndex;
    Vector3 targetPoint;

    /// <summary>
    /// Step 0 to 1 happens only in jumpReadyFinish and step 4 to -1 only in jumpGroundFinish, both
    /// fired by clip events; FixedUpdate makes the other steps.
    /// </summary>
    int jumpState = -1;     //-1:default 0:ready 1:up 2:top 3:down 4:reach ground
    /// <summary>
    /// Moves 0 to 1 on the start clip's event, 1 to 2 when the dizzyFinish timer fires, and 2 to -1
    /// on the end clip's event.
    /// </summary>
    int dizzyState = -1;    //-1:default 0:start 1:loop 2:end

    float s_fStartHeight;

	/// <summary>
	/// World positions read once in Start: index 0 is the spawn point and index 1 the marker
	/// child's position at that moment.
	/// </summary>
	Vector3[] movePoint = new Vector3[2];
	public float s_fJumpDistance = 15f;
	/// <summary>
	/// Yaw a grounded JumpForward frog turns toward; it is negated each time a target is reached,
	/// e.g. 90 becomes -90.
	/// </summary>
	float targetRotate = 0;
	public float rotateSpeed = 3f;
	/// <summary>
	/// Latched once x comes within 0.2 of the current target, and consumed by the next landing.
	/// </summary>
	private bool isReachTarget = false;
	
	bool isDead = false;

    public bool canRebirth = true;

    public float rebirthTime = 2.0f;
    //消失时间
    public float m_fDeathFlyOutTime = 1f;
    //眩晕时间
    public float s_fDizzyTime = 1f;
    
    [System.NonSerialized]
    public bool isAttackEnabled = true;

    /// <summary>
    /// Set rebirthTime seconds after FinishDeath; setActiveEnter only revives the frog while it is
    /// true.
    /// </summary>
    bool canReInstanll = false;

    //被攻击时的特效
    public GameObject m_gBeAttackEffect;

    //破裂特效
    public GameObject deadEffPrefab;

    // 用来移动的
    private CharacterController controller;

    //各种音效
    public AudioClip audioClipBeTread;
    public float volumeBeTread = 1.0f;

    public AudioClip audioClipBeRoll;
    public float volumeBeRoll = 1.0f;

    public AudioClip audioClipDizzy;
    public float volumeDizzy = 1.0f;

    bool dizzysoundPlaying = false;

    public AudioClip audioClipJump;
    public float volumeJump = 1.0f;

    public AudioClip audioClipGround;
    public float volumeGround = 1.0f;

    void Start(){
		// Starting disabled keeps FixedUpdate idle until setActive(true) is called.
		enabled = false;
		transform.tag = "Enemy";

		controller = GetComponent<CharacterController>();
		if (!controller){
			Debug.Log("controller not found");
		}

		frogTransform = transform;
		orinalPos = frogTransform.position;
		originRot = frogTransform.rotation;
		targetRotate = frogTransform.rotation.eulerAngles.y;
		movePoint[0] = frogTransform.position;
		movePoint[1] = frogTransform.FindChild("moveLimitPoint_01").position;

		// JumpForward first heads for the marker; JumpUp keeps its spawn point as its target, so
		// it hops in place.
		if (type == Type.JumpForward) {
			targetIndex = 1;
		}else{
			targetIndex = 0;
		}

		targetPoint = movePoint[targetIndex];
        curDir = moveDir.upDir;

        m_fOnGroundStartTime = Time.time;

        EnemyAttack theAttack = transform.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
        theAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, 
		                        EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, 
		                        EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
		setAnimation();
	}

    /// <summary>
    /// Undoes what BeHurt and FinishDeath hid or disabled and clears isDead, but leaves the
    /// component disabled; a later setActive(true) enables it again.
    /// </summary>
    void ReInstanll()
    {
        isDead = false;
        Renderer[] rs = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in rs)
        {
            r.enabled = true;
        }

        BoxCollider b = GetComponent<BoxCollider>();
        b.enabled = true;
		
		BoxCollider attackBc = transform.FindChild("EnemyAttack").GetComponent<BoxCollider>();
		attackBc.enabled = true;
    }

	/// <summary>
	/// Clip events call back when each clip ends and advance the jump and dizzy states. Events are
	/// appended to the shared clips, so only the first frog to start adds them.
	/// </summary>
	void setAnimation(){
		// The ready clip serves as the marker for all six clips: if it already carries the event,
		// the method adds nothing.
		foreach (AnimationEvent e in animation["act_frogJumpUp_ready"].clip.events){
			if (e.functionName == "jumpReadyFinish") return;
		}

		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "jumpReadyFinish";
		evt.floatParameter = 1.0f;
		// Placing each event at the clip's length makes it fire as the clip finishes, whatever
		// playback speed applyAnimation sets.
		evt.time = animation["act_frogJumpUp_ready"].clip.length;
		animation["act_frogJumpUp_ready"].clip.AddEvent(evt);
		
		AnimationEvent ev = new AnimationEvent();
		ev.functionName = "jumpReadyFinish";
		ev.floatParameter = 1.0f;
		ev.time = animation["act_frogJumpForward_ready"].clip.length;
		animation["act_frogJumpForward_ready"].clip.AddEvent(ev);

        AnimationEvent ev1 = new AnimationEvent();
        ev1.functionName = "jumpGroundFinish";
        ev1.floatParameter = 1.0f;
        ev1.time = animation["act_frogJumpUp_ground"].clip.length;
        animation["act_frogJumpUp_ground"].clip.AddEvent(ev1);

		AnimationEvent ev2 = new AnimationEvent();
		ev2.functionName = "jumpGroundFinish";
		ev2.floatParameter = 1.0f;
		ev2.time = animation["act_frogJumpForward_ground"].clip.length;
		animation["act_frogJumpForward_ground"].clip.AddEvent(ev2);
		
		AnimationEvent eve = new AnimationEvent();
		eve.functionName = "dizzyStartFinish";
		eve.floatParameter = 1.0f;
		eve.time = animation["act_frogDizzy_start"].clip.length;
		animation["act_frogDizzy_start"].clip.AddEvent(eve);
		
		AnimationEvent even = new AnimationEvent();
		even.functionName = "dizzyEndFinish";
		even.floatParameter = 1.0f;
		even.time = animation["act_frogDizzy_end"].clip.length;
		animation["act_frogDizzy_end"].clip.AddEvent(even);
	}

    public void setActiveEnter()
    {
        if (canReInstanll)
        {
            canReInstanll = false;
            ReInstanll();
        }
    }

    /// <summary>
    /// A dead frog ignores the enable request, but disabling still resets pose, target and heading
    /// even while dead.
    /// </summary>
    public void setActive(bool isEnabled)
    {
        if (!isDead)
        {
            enabled = isEnabled;
        }

        if (!isEnabled)
        {
            frogTransform.position = orinalPos;
            frogTransform.rotation = originRot;
			
			if (type == Type.JumpForward) {
				targetIndex = 1;
			}else{
				targetIndex = 0;
			}
			
			targetRotate = frogTransform.rotation.eulerAngles.y;
        }
    }

	
    void FixedUpdate(){
        if (GameState.isPause())
        {
            return;
        }
		
		// In the air the frog either waits at the top or falls under gravity; with
		// s_fStopTimeOnTop of 1, JumpUp hangs for a second at its peak, while JumpForward starts
		// falling on the next step.
		if (!isGrounded) {
			if (m_bIsReachTop){
				if ((Time.time - m_fOnTopStartTime >= s_fStopTimeOnTop) || (type == Type.JumpForward)){
					m_bIsReachTop = false;
					jumpState = 3;
					velocity.y = 0;
				}
			}else{
				velocity.y -= s_fGravity * Time.deltaTime;
				
				// The top is detected when upward speed runs out; y speed is zeroed so the hang or
				// fall starts from rest.
				if ((jumpState == 1) && m_bIsJumping && !m_bIsReachTop && velocity.y <=0 ){
					m_bIsReachTop = true;
					m_fOnTopStartTime = Time.time;

					jumpState = 2;
                    curDir = moveDir.downDir;
					velocity.y = 0;
				}
			}
		}else{
			// Heading only turns while grounded, by at most rotateSpeed degrees per physics step.
			if (type == Type.JumpForward) {
				frogTransform.rotation = Quaternion.RotateTowards(frogTransform.rotation, Quaternion.Euler(0, targetRotate, 0), rotateSpeed);
			}

			// A landing after a fall moves to state 4 once, so the ground clip and sound start a
			// single time.
			if (jumpState == 3){
				jumpState = 4;
                NGUITools.PlaySound(audioClipGround, volumeGround);
			}
		}
		

		// The ready phase begins once s_fStopTimeOnGround has passed since jumpGroundFinish; a
		// stun holds it back.
		if (!m_bIsJumping && !isDizzy && Time.time - m_fOnGroundStartTime >= s_fStopTimeOnGround)
		{
			m_bIsJumping = true;
			m_bIsReachTop = false;
			jumpState = 0;
		}
		
        // Move may shift z on contact, so z is put back to keep the frog in its plane.
        float z = frogTransform.position.z;
		
        controller.Move(velocity * Time.fixedDeltaTime);
        frogTransform.position = new Vector3(frogTransform.position.x, frogTransform.position.y, z);

		// Sampled after the move, so the airborne and landing checks at the top of the next step
		// see this result.
		isGrounded = controller.isGrounded;

		if (Mathf.Abs(frogTransform.position.x - movePoint[targetIndex].x) <= 0.2f){
			isReachTarget = true;
		}
		
        // On landing, JumpForward either switches to the other point and reverses its heading, or,
        // short of its target, goes straight back to state 0 to hop again toward the same point;
        // JumpUp just resets for its next cycle.
        if (curDir == moveDir.downDir && isGrounded)
        {
			if (type == Type.JumpForward){
				if (isReachTarget){
					isReachTarget = false;
				 	if(type == Type.JumpForward){
				 	   targetIndex = (targetIndex + 1) % 2;
				 	}
					isGrounded = true;
                	curDir = moveDir.upDir;
                	velocity = Vector3.zero;

					targetRotate = -targetRotate;
				}else{
					velocity = Vector3.zero;
					jumpState = 0;
				}
			}else{
				curDir = moveDir.upDir;
			    velocity = Vector3.zero;
			}
        }

		applyAnimation();
    }

	/// <summary>
	/// Launch speed sqrt(2·h·g) makes the hop peak at s_fJumpHeight, and time is the rise time;
	/// with h 4 and g 100, y speed is about 28.3 and rise time 0.283 s, so up and down take about
	/// 0.566 s.
	/// </summary>
	void jumpReadyFinish(){
		NGUITools.PlaySound(audioClipJump, volumeJump);

        jumpState = 1;
        isGrounded = false;

        // velocity.y 等于向上起跳
        velocity.y = Mathf.Sqrt(2 * s_fJumpHeight * s_fGravity);
        float time = Mathf.Sqrt( 2*s_fJumpHeight/s_fGravity);
		
		// Horizontal speed covers the gap over rise plus fall: a target 10 away gives about 17.7
		// per second, while one 20 away is capped at s_fJumpDistance 15, about 26.5 per second
		// toward the target.
		if (type == Type.JumpForward){
			if (Mathf.Abs(movePoint[targetIndex].x - frogTransform.position.x) <  s_fJumpDistance){
				velocity.x = (movePoint[targetIndex].x - frogTransform.position.x) / (time + time);
			}else{
				velocity.x = s_fJumpDistance/(time + time);
				if (movePoint[targetIndex].x - frogTransform.position.x < 0){
					velocity.x = -velocity.x;
				}
			}			
		}
		
		// JumpUp adds the top hang, e.g. 0.566 + 1 = 1.566 s, and speed = clip length / jumpTime
		// stretches the rising clip over the whole airborne time.
		float jumpTime = time + time;
		
		if (type == Type.JumpUp){
			jumpTime = jumpTime + s_fStopTimeOnTop;
		}
		
		animation["act_frogJumpUp_uping"].speed = animation["act_frogJumpUp_uping"].clip.length / jumpTime;
		animation["act_frogJumpForward_uping"].speed = animation["act_frogJumpForward_uping"].clip.length / jumpTime;
	}

	/// <summary>
	/// Restarts the ground wait that FixedUpdate measures before the next ready phase.
	/// </summary>
	void jumpGroundFinish(){
		jumpState = -1;
		m_bIsJumping = false;
		m_fOnGroundStartTime = Time.time;
	}

    /// <summary>
    /// Dizzy takes priority over jumping, and idle plays when neither applies; ready clips run at
    /// 0.2 speed, so a 0.4 s clip takes 2 s before its end event launches the hop, and ground clips
    /// at 0.5 take twice their length.
    /// </summary>
    void applyAnimation()
    {

        if (isDizzy)
        {

            if (dizzyState == 0)
            {
                animation.CrossFade("act_frogDizzy_start");
            }
            else if (dizzyState == 1)
            {
                animation.CrossFade("act_frogDizzy_loop");
            }
            else if (dizzyState == 2)
            {
                animation.CrossFade("act_frogDizzy_end");
            }
        }
        else if (m_bIsJumping)
        {
			if (type == Type.JumpForward){
				if (jumpState == 0){
					animation["act_frogJumpForward_ready"].speed = 0.2f;
					animation.CrossFade("act_frogJumpForward_ready");
				}else if(jumpState == 1 || jumpState == 2 || jumpState == 3){
					animation.CrossFade("act_frogJumpForward_uping");
				}else if (jumpState == 4){
					animation["act_frogJumpForward_ground"].speed = 0.5f;
					animation.CrossFade("act_frogJumpForward_ground");
				}
			}else{
			    if (jumpState == 0)
			    {
			        animation["act_frogJumpUp_ready"].speed = 0.2f;
			        animation.CrossFade("act_frogJumpUp_ready");
			    }
			    else if (jumpState == 1 || jumpState == 2 || jumpState == 3)
			    {
			        animation.CrossFade("act_frogJumpUp_uping");
			    }
			    else if (jumpState == 4)
			    {
			        animation["act_frogJumpUp_ground"].speed = 0.5f;
			        animation.CrossFade("act_frogJumpUp_ground");
			    }
			}
        }
        else
        {
            animation.CrossFade("act_frogIdle");
        }
    }

    /// <summary>
    /// Repeated hits restart the dizzy timer, so the stun lasts s_fDizzyTime from the latest hit,
    /// while the dizzy sound plays at most once per second; the ground timer is not reset, so a
    /// jump can start as soon as the stun ends.
    /// </summary>
    void BeAttack()
    {
        if (!isDizzy)
        {
            isDizzy = true;
            dizzyState = 0;

            velocity = Vector3.zero;
            isGrounded = true;
            m_bIsJumping = false;
        }
        
        if (!dizzysoundPlaying)
        {
            dizzysoundPlaying = true;
            Invoke("dizzysoundLength", 1f);
            NGUITools.PlaySound(audioClipDizzy,volumeDizzy);
        }

        CancelInvoke("dizzyFinish");
        Invoke("dizzyFinish", s_fDizzyTime);
    }
  
    void dizzysoundLength(){
        dizzysoundPlaying = false;
    }

	void dizzyFinish(){
		dizzyState = 2;
	}

	void dizzyEndFinish(){
		dizzyState = -1;
		isDizzy = false;
	}

	void dizzyStartFinish(){
		dizzyState = 1;
	}

    void resetColor()
    {
        Renderer[] rs = GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rs)
        {
            r.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }

    }

    /// <summary>
    /// 9999 is the value that selects the fly-off death. Any other value plays the break-apart
    /// death. CancelInvoke first drops every pending timer, including dizzy, colour reset and
    /// rebirth, so the dizzy state and its sound throttle are cleared here.
    /// </summary>
    public void BeHurt(int _subBlood)
    {
        CancelInvoke();
        isDizzy = false;
        dizzyState = -1;
        dizzysoundPlaying = false;
        if (_subBlood == 9999)
        {
            Invoke("Death", 0f);
            NGUITools.PlaySound(audioClipBeRoll, volumeBeRoll);
        }
        else
        {
            animation.CrossFade("act_frogDead");
            Invoke("FinishDeath", animation["act_frogDead"].length + 0.3f);
            Invoke("Broke", animation["act_frogDead"].length);
            NGUITools.PlaySound(audioClipBeTread, volumeBeTread);

            if (m_gBeAttackEffect)
            {
                Vector3 _position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                GameObject _beAttackEffect = Instantiate(m_gBeAttackEffect, _position, new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
                Destroy(_beAttackEffect, 1.0f);
            }
        }
        // Leaves the jump cycle in its falling state with no vertical speed, which FixedUpdate
        // picks up once the frog is revived and enabled.
        targetPoint = point1;
        curDir = moveDir.downDir;
        velocity.y = 0;
        jumpState = 3;

        BoxCollider b = GetComponent<BoxCollider>();
        b.enabled = false;
		
		BoxCollider bc = transform.FindChild("EnemyAttack").GetComponent<BoxCollider>();
		bc.enabled = false;
		
        // Clearing enabled halts FixedUpdate; the Invoke timers set above still run.
        enabled = false;
        isDead = true;
        Renderer[] rs = GetComponentsInChildren<Renderer>();

        foreach (Renderer r in rs)
        {
            r.material.color = Color.red;
        }
        Invoke("resetColor", 0.5f);
    }

    void Broke()
    {
        if (deadEffPrefab)
        {
            GameObject _effect = Instantiate(deadEffPrefab,
                                             transform.position + new Vector3(0, -2, 1),
                                             new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
            Destroy(_effect, 2f);
        }
    }

    /// <summary>
    /// Copies the named iTween path, shifted in x and y so its first point sits on the frog, and
    /// puts the current position in front of it while keeping the path's z values; the frog follows
    /// it linearly over m_fDeathFlyOutTime, and FinishDeath runs half a second after the flight
    /// ends.
    /// </summary>
    public void Death()
    {
        Vector3[] p = iTweenPath.GetPath("BalloonbirdDeath");
        int l = p.Length;
        Vector3[] newP = new Vector3[l + 1];
        newP[0] = frogTransform.position;
        float deltaX = frogTransform.position.x - p[0].x;
        float deltaY = frogTransform.position.y - p[0].y;
        for (int i = 0; i < l; i++)
        {
            newP[i + 1] = new Vector3(p[i].x + deltaX, p[i].y + deltaY, p[i].z);
        }
        Vector3[] path = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            path[i] = new Vector3(1.57f, 0f, 0f);
        }
        iTween.MoveTo(gameObject, iTween.Hash("path", newP, "time", m_fDeathFlyOutTime, "movetopath", false, "easetype", iTween.EaseType.linear));
        animation.CrossFade("rot");
        Invoke("FinishDeath", m_fDeathFlyOutTime + 0.5f);
    }

    /// <summary>
    /// Without rebirth the object is destroyed; otherwise it is hidden at its spawn pose, and after
    /// rebirthTime canReInstanll lets setActiveEnter bring it back.
    /// </summary>
    void FinishDeath()
    {
        if (!canRebirth)
        {

            Destroy(gameObject, 0.0f);
        }
        else
        {
            Renderer[] rs = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs)
            {
                r.enabled = false;
            }
            frogTransform.position = orinalPos;
            frogTransform.rotation = originRot;

            Invoke("SetCanReInstall", rebirthTime);
        }
    }
    void SetCanReInstall()
    {
        canReInstanll = true;
    }
}
