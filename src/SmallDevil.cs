/*
 * Runs a flying enemy that stays disabled until setActive(true), waits startMoveDelay, then flies
 * in straight lines between up to three points read from child markers. Normal and Variation2
 * shuttle between the first two points. Variation2 also stops to play a fire animation and
 * launches a pair of fireballs in opposite x directions. Variation1 makes a single trip through
 * all three points and then ends its life. BeHurt kills it by fly-off or break-apart, and
 * FinishDeath hides it at its start until setActiveEnter revives it.
 */
using UnityEngine;

public class SmallDevil : MonoBehaviour {
    
    ////////////////////public
    public enum Type
    {
        Normal = 0,
        Variation1,
        Variation2,
    }

    public Type type;

    /// <summary>
    /// 攻击间隔时间
    /// </summary>
    public float fireballInterval = 3f;
    /// <summary>
    /// 火球的速度
    /// </summary>
    public float fireballSpeed = 5f;
    /// <summary>
    /// 火球消失的时间，到了就会消失了
    /// </summary>
    public float fireballLifeTime = 5f;
    
    /// <summary>
    /// Starts negative, so no fireball is launched until setActive stamps the activation time.
    /// </summary>
    private float startFireballTime = -100f;// 上次开始发射火球的时间

    public GameObject fireballPrefab; // 火球预设体
	
	private Transform firePoint01; 	  // 火球由哪里射出
	private Transform firePoint02;
	private bool isFiring;			  // 是否处于射击状态，由此来设置是否处于射击动画
	
	public float startMoveDelay = 5.0f; // 延迟多久开始动
	private float startMoveTime = 0;    // 开始移动的时间
	
	/// <summary>
	/// 移动速度
	/// </summary>
	public float moveSpeed = 4.0f;

    public float rebirthTime = 2.0f;

	//被攻击时的特效
	public GameObject m_gBeAttackEffect;

	//破裂特效
	public GameObject deadEffPrefab;

	/// <summary>
	/// 是否可以重生
	/// </summary>
	public bool canRebirth = true;
    //消失时间
    public float m_fDeathFlyOutTime = 1f;
	
	////////////////////private
	
	Vector3 direction = Vector3.zero;
	Transform selfTransform;
	/// <summary>
	/// World positions read in Start: the spawn point, then the MoveLimitPoint01 and
	/// MoveLimitPoint02 markers; only Variation1 uses index 2.
	/// </summary>
	Vector3[] point;
	int targetIndex;
	bool isDead;
	bool canReInstanll = false;
	bool isMoving;
	bool isAttacking;
	
	Transform player;
    
    /// <summary>
    /// Variation1 pauses at point 1 for stopTimeAtPoint1; -100 marks that no pause is running.
    /// </summary>
    private float stopStartTime = -100f;	// 开始停留的时间
	private float stopTimeAtPoint1 = 1f;	// 在指定地点停留的时间
	
	[System.NonSerialized]
    public bool isAttackEnabled = true;

    //各种音效
    public AudioClip audioClipBeTread;
    public float volumeBeTread = 1.0f;

    public AudioClip audioClipBeRoll;
    public float volumeBeRoll = 1.0f;

    public AudioClip audioClipDizzy;
    public float volumeDizzy = 1.0f;

    bool dizzysoundPlaying = false;

    public AudioClip audioClipFire;
    public float volumeFire = 1.0f;

	void Start () {
		enabled = false;
		selfTransform = transform;
		
		point = new Vector3[3];
		point[0] = selfTransform.position;
		point[1] = selfTransform.FindChild("MoveLimitPoint01").position;
		point[2] = selfTransform.FindChild("MoveLimitPoint02").position;
		targetIndex = 0;
		
		direction = (point[1] - point[0]).normalized;
		
		player = GameObject.FindWithTag("Player").transform;

		firePoint01 = transform.FindChild("FirePoint01").transform;
		firePoint02 = transform.FindChild("FirePoint02").transform;

        // Fire plays on layer 1, so it overrides the layer 0 flight clips while firing.
        animation["fire"].layer = 1;

		// The event at the end of the attack clip calls finishAttack, which drops that clip back
		// to layer 0.
		AnimationEvent evt = new AnimationEvent();
		evt.functionName = "finishAttack";
		evt.floatParameter = 1.0f;
		evt.time = animation["attack"].clip.length;
		animation["attack"].clip.AddEvent(evt);
	}
	
    /// <summary>
    /// A tween-driven shuttle between points 0 and 1: each call switches the target, tweens there
    /// over distance / moveSpeed seconds (8 units at speed 4 take 2 s) and schedules itself again
    /// for when the tween ends; isDead and CancelInvoke stop the chain.
    /// </summary>
    void startMove()
    {
        if (isDead)
        {
            return;
        }
		targetIndex = (targetIndex + 1) % 2;
		
		
		float moveTime = Vector3.Distance(point[0], point[1]) / moveSpeed;
		iTween.MoveTo(gameObject, iTween.Hash("position", point[targetIndex], "time", moveTime, "easetype", iTween.EaseType.easeOutSine));
		if (point[0].y == point[1].y){
		    animation.CrossFade("flyFoward");
		}else if(selfTransform.position.y < point[targetIndex].y){
			animation.CrossFade("flyUp");
		}else{
			animation.CrossFade("flyDown");
		}
        Invoke("startMove", moveTime);
    }
    

    void FixedUpdate()
    {
        if (GameState.isPause() || isDead)
        {
            return;
        }
		
		// Nothing moves until startMoveDelay has passed since activation; activated at t = 10 with
		// a delay of 5, it starts at t = 15.
		if (startMoveTime + startMoveDelay > Time.time){
			return;
		}
		
		// While firing the devil holds still; otherwise it moves at moveSpeed along direction,
		// with the flight clip chosen by whether points 0 and 1 differ in height by 3 or more and
		// whether it is below its target.
		if (isFiring){
			animation.CrossFade("fire");
		}else{
			selfTransform.position += direction * moveSpeed * Time.fixedDeltaTime;
			
			//确定其动画
			if (Mathf.Abs(point[0].y - point[1].y) < 3){
			   animation.CrossFade("flyFoward");
			}else if(selfTransform.position.y < point[targetIndex].y){
				animation.CrossFade("flyUp");
			}else{
				animation.CrossFade("flyDown");
			}
		}
		

        if (type == Type.Normal)
        {
			// The devil starts on point 0, its first target, so the first step switches the target
			// to point 1; from then on it turns around within 0.2 of each end.
			if (Vector3.Distance(selfTransform.position, point[targetIndex]) <= 0.2f){
				targetIndex = (targetIndex + 1) % 2;
				direction = (point[targetIndex] - selfTransform.position).normalized;
			}
        }else if (type == Type.Variation1){
			// Reaching point 1 moves the target to 2 but holds still first; reaching point 2
			// pushes the index past 2, which marks the devil dead and hands it to FinishDeath, so
			// the route is flown once per life.
			if (Vector3.Distance(selfTransform.position, point[targetIndex]) <= 0.2f){
				targetIndex ++;
				if (targetIndex > 2){
					targetIndex = 0;
					isDead = true;
					FinishDeath();
				} else if(targetIndex == 2 && stopStartTime < 0){
					stopStartTime = Time.time;
					
					direction = Vector3.zero;
				}else{
					direction = (point[targetIndex] - selfTransform.position).normalized;
				}
			}
			
			// The pause is over: head for point 2 and clear the marker so this test stops
			// matching.
			if (stopStartTime > 0 && stopStartTime + stopTimeAtPoint1 <= Time.time){
				stopStartTime = -100;
				direction = (point[targetIndex] - selfTransform.position).normalized;
			}
		}else{
			if (Vector3.Distance(selfTransform.position, point[targetIndex]) <= 0.2f){
				targetIndex = (targetIndex + 1) % 2;
				direction = (point[targetIndex] - selfTransform.position).normalized;
			}
			
            // startFireballTime is stamped when the fire clip begins, so activated at t = 10 with
            // a 5 s delay and a 3 s interval, clips start at 15, 18 and so on, each releasing
            // fireballs a clip length later through addFireball.
            if (fireballPrefab && startFireballTime + fireballInterval <= Time.time && startFireballTime > 0)
            {
                startFireballTime = Time.time;
                Invoke("addFireball", animation["fire"].clip.length);
				isFiring = true;
            }
        }
    }

    /// <summary>
    /// Ends the firing pause and spawns one fireball per existing fire point, the first moving
    /// toward -x and the second toward +x, each growing from zero to its prefab scale over 0.5 s;
    /// speed and lifetime reach the fireball through SendMessage.
    /// </summary>
    void addFireball()
    {
		isFiring = false;
		if (firePoint01){
        	GameObject _fireball = Instantiate(fireballPrefab, firePoint01.position,  firePoint01.rotation) as GameObject;
			
			Vector3 _scale = _fireball.transform.localScale;
			_fireball.transform.localScale = Vector3.zero;
			
			iTween.ScaleTo(_fireball, _scale, 0.5f);
			
        	_fireball.SendMessage("setSpeed", new Vector3(-fireballSpeed, 0, 0), SendMessageOptions.DontRequireReceiver);
            _fireball.SendMessage("setLifeTime", fireballLifeTime);
		}
		
		if (firePoint02){
        	GameObject _fireball = Instantiate(fireballPrefab, firePoint02.position,  firePoint02.rotation) as GameObject;
			
			Vector3 _scale = _fireball.transform.localScale;
			_fireball.transform.localScale = Vector3.zero;
			
			iTween.ScaleTo(_fireball, _scale, 0.5f);
			
        	_fireball.SendMessage("setSpeed", new Vector3(fireballSpeed, 0, 0), SendMessageOptions.DontRequireReceiver);
            _fireball.SendMessage("setLifeTime", fireballLifeTime);
		}
		
		NGUITools.PlaySound(audioClipFire, volumeFire);
    }

    /// <summary>
    /// Layer 10 lets the attack clip override the flight and fire clips until finishAttack resets
    /// it.
    /// </summary>
    public void attack()
    {
        animation["attack"].layer = 10;
        animation.CrossFade("attack");
    }
	
	void finishAttack(){
		animation["attack"].layer = 0;
	}

    /// <summary>
    /// CancelInvoke drops any pending startMove, addFireball, colour or rebirth timer, and isDead
    /// stops FixedUpdate and blocks setActive. 9999 leads to the fly-off Death; other values play
    /// the dead clip, break apart at its end and call FinishDeath 0.3 s later. The hit effect
    /// spawns in both cases, raised 3 units and tilted 90 degrees about x.
    /// </summary>
    public void BeHurt(int _subBlood)
    {
        isMoving = false;
        isDead = true;
        CancelInvoke();
        if (_subBlood == 9999)
        {
            Invoke("Death", 0);
            NGUITools.PlaySound(audioClipBeRoll, volumeBeRoll);
        }
        else
        {
            animation.CrossFade("dead");
            Invoke("FinishDeath", animation["dead"].length + 0.3f); 
            Invoke("Broke", animation["dead"].length);
            NGUITools.PlaySound(audioClipBeTread, volumeBeTread);
        }
        BoxCollider b = selfTransform.GetComponent<BoxCollider>();
        b.enabled = false;
		
		BoxCollider bc = selfTransform.FindChild("EnemyAttack").GetComponent<BoxCollider>();
		bc.enabled = false;
		
        if (m_gBeAttackEffect)
        {
            Vector3 _position = new Vector3(transform.position.x, transform.position.y + 3, transform.position.z + 1);
            GameObject _beAttackEffect = Instantiate(m_gBeAttackEffect, _position, new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
            _beAttackEffect.transform.Rotate(90, 0, 0);
            Destroy(_beAttackEffect, 1.0f);
        }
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
                                             transform.position + new Vector3(0, -1, 0.5f),
                                             new Quaternion(0f, 0f, 0f, 0f)) as GameObject;
            Destroy(_effect, 2f);
        }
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
    /// The named path is shifted so its first point matches the devil's x and y, and it is followed
    /// linearly over m_fDeathFlyOutTime, with FinishDeath half a second after.
    /// </summary>
    public void Death()
    {
        Vector3[] p = iTweenPath.GetPath("BalloonbirdDeath");
        int l = p.Length;
        Vector3[] newP = new Vector3[l + 1];
        newP[0] = selfTransform.position;
        float deltaX = selfTransform.position.x - p[0].x;
        float deltaY = selfTransform.position.y - p[0].y;
        for (int i = 0; i < l; i++)
        {
            newP[i + 1] = new Vector3(p[i].x + deltaX, p[i].y + deltaY, p[i].z);
        }
        iTween.MoveTo(gameObject, iTween.Hash("path", newP, "time", m_fDeathFlyOutTime, "movetopath", false, "easetype", iTween.EaseType.linear));
        animation.Play("rot");
        Invoke("FinishDeath", m_fDeathFlyOutTime + 0.5f);
    }

    /// <summary>
    /// Also called directly at the end of a Variation1 trip; with rebirth it hides the devil,
    /// disables its colliders and the component, returns it to point 0 and arms canReInstanll after
    /// rebirthTime.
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
            BoxCollider b = selfTransform.GetComponent<BoxCollider>();
            b.enabled = false;
			
			BoxCollider bc = selfTransform.FindChild("EnemyAttack").GetComponent<BoxCollider>();
			bc.enabled = false;
            enabled = false;
            selfTransform.position = point[0];

            Invoke("SetCanReInstall", rebirthTime);
        }
    }
    void SetCanReInstall()
    {
        canReInstanll = true;
    }

    /// <summary>
    /// Revives only after the rebirth timer has armed it: clears isDead and shows renderers and
    /// colliders again; movement resumes once setActive(true) enables the component.
    /// </summary>
    public void setActiveEnter()
    {
        if (canReInstanll)
        {
            canReInstanll = false;
            isDead = false;
            Renderer[] rs = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rs)
            {
                r.enabled = true;
            }

            BoxCollider b = GetComponent<BoxCollider>();
            b.enabled = true;
			
			BoxCollider attackBc = selfTransform.FindChild("EnemyAttack").GetComponent<BoxCollider>();
			attackBc.enabled = true;
        }
    }

    /// <summary>
    /// Ignored while dead. Disabling returns the devil to point 0 with zero rotation, and enabling
    /// from the disabled state restarts the target and stamps the times that gate movement and
    /// firing.
    /// </summary>
    public void setActive(bool isEnabled)
    {
        if (!isDead)
        {
            if (!isEnabled)
            {
                targetIndex = 0;
                selfTransform.position = point[0];
                selfTransform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if(!enabled)
            {
                targetIndex = 0;
                startMoveTime = Time.time;
                startFireballTime = Time.time;
            }

            enabled = isEnabled;
        }
        
    }
}
