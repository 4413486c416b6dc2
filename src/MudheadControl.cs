/*
 * Drives a patrolling enemy that emerges, walks between its spawn point and a child limit point,
 * throws fireballs, can be stunned, and dies and respawns. It starts disabled. setActive(true)
 * plays a short appear phase. An animation event at the end of the show clip calls showFinish,
 * which starts the fireball timer. Update then handles patrol, turn pauses, dizziness and attack
 * animation. BeHurt begins one of two death sequences. Both end in FinishDeath, which either
 * destroys the object or resets it. After rebirthTime it sets canReInstanll, and setActiveEnter
 * revives the enemy.
 */
using UnityEngine;

public class MudheadControl : MonoBehaviour {
	private Transform selfTf;
	/// <summary>
	/// moveLeft moves the body toward +x and moveRight toward −x, as set in init and Update.
	/// </summary>
	public enum MoveDir{moveLeft,moveRight}
	public MoveDir moveDir;
	private MoveDir originDir;
	private Vector3 point1;
	private Vector3 point2;
	private Vector3 targetPoint;
	public GameObject fireballPrefab;
	private Transform firePoint;
	public GameObject m_gBeAttackEffect;
	public GameObject awaveEffPrefab;
	public GameObject deadEffPrefab;
	private Vector3 originScale;
	private bool isShowing = false;
	private bool isDizzy = false;
	private bool isDead = false;
	private bool isAttack = false;
	/// <summary>
	/// Set true rebirthTime seconds after a death reset; setActiveEnter only revives the enemy
	/// while it is true and clears it again.
	/// </summary>
	private bool canReInstanll;
	private EnemyAttack m_enemyAttack;
	private CharacterController controller;
	[System.NonSerialized]
	public bool isAttackEnabled = false;
	public AudioClip audioClipBeTread;
	public AudioClip audioClipBeRoll;
	public AudioClip audioClipDizzy;
	public AudioClip audioClipFire;

	public float moveSpeed = 3.0f;
	public float fireballInterval = 3.0f;
	public float fireballSpeed = 5.0f;
	public float fireballLifeTime = 5.0f;
	/// <summary>
	/// Stays negative until showFinish runs, and Update needs it positive, so no fireball is thrown
	/// before the show animation ends.
	/// </summary>
	float startFireballTime = -100.0f;
	
	public float s_fStopTime = 1.0f;
	public float s_fRotateTime = 0.5f;
	public float s_fDizzyTime = 2.0f;
	/// <summary>
	/// Positive only while the enemy is pausing at a patrol end; Update sets it back to −100 when
	/// the pause ends.
	/// </summary>
	float m_fStartStopTime = -100.0f;
	float m_fStartDizzyTime = -100.0f;
	Vector3 velocity = Vector3.zero;
	float showStartTime = -100.0f;
	float showDelayTime = 0.2f;
	public bool canRebirth = true;
	public float rebirthTime = 2.0f;
	public float m_fDeathFlyOutTime = 2.0f;
	Vector3 facing = Vector3.zero;

	public float volumeBeTread = 1f;
	public float volumeBeRoll = 1f;
	public float volumeDizzy = 1f;
	public float volumeFire = 1f;

	// Use this for initialization
	void Start () {
		this.enabled = false;
		transform.tag = "Enemy";
		selfTf = transform;
		point1 = selfTf.position;
		// The patrol runs between the spawn position and this child; the child's world position is
		// read once, here.
		point2 = selfTf.FindChild("moveLimitPoint_01").position;
		originScale = selfTf.localScale;
		originDir = moveDir;
		firePoint = transform.FindChild("FirePoint");
		controller = GetComponent<CharacterController>();
		// init runs before the animation setup below, so the init clip plays and the component
		// stays disabled.
		init();
		
		m_enemyAttack = selfTf.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
		
		// Layer 1 lets the attack clip blend over the base-layer move, dizzy and show clips.
		animation["act_mudheadAttack"].layer = 1;
		AnimationEvent eventFinish = new AnimationEvent();
		eventFinish.functionName = "showFinish";
		eventFinish.floatParameter = 1;
		// The event fires at the last frame of the show clip, so showFinish runs each time that
		// clip finishes.
		eventFinish.time = animation["act_mudheadShow"].clip.length;
		animation["act_mudheadShow"].clip.AddEvent(eventFinish);
	}
	
	void init ()
	{
		this.enabled = false;
		selfTf.position = point1;
		// targetPoint always starts at the limit point, whatever moveDir says.
		targetPoint = point2;
		moveDir = originDir;
		if(moveDir == MoveDir.moveLeft)
		{
			velocity = new Vector3(moveSpeed,0,0);
			facing = new Vector3(0, -90, 0);
		}
		else if (moveDir == MoveDir.moveRight) 
		{
			velocity = new Vector3(-moveSpeed,0,0);
			facing = new Vector3(0, 90, 0);
		}
		selfTf.rotation = Quaternion.Euler(facing);
		animation.Play("act_mudheadInit");
	}
	
	void showFinish ()
	{
		isShowing = false;
		// The first fireball follows fireballInterval later: with the default 3 s and the show
		// ending at t = 10, Update fires at t = 13.
		startFireballTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameState.isPause())
			return;
		if(isDead)return;
		if(isShowing)
		{
			// CrossFade to the show clip waits showDelayTime (0.2 s) after setActive(true).
			if(showDelayTime + showStartTime <= Time.time) 
			{
				applyAnimation();
			}
			return;
		}
		if(fireballPrefab && !isDizzy)
		{
			if(startFireballTime + fireballInterval <= Time.time && startFireballTime > 0)
			{
				startFireballTime = Time.time;
				animation.CrossFade("act_mudheadAttack");
				// The fireball spawns halfway through the attack clip, not when the attack starts.
				Invoke("addFireball",animation["act_mudheadAttack"].clip.length/2);
			}
		}
		if(isDizzy)
		{
			if (m_fStartDizzyTime + s_fDizzyTime <= Time.time ) 
			{
				isDizzy = false;
				isAttackEnabled = false;
			}
		}
		// While pausing, the enemy does not move for s_fStopTime + s_fRotateTime (1.5 s by
		// default) while it rotates.
		if(m_fStartStopTime > 0)
		{
			if(m_fStartStopTime + s_fStopTime + s_fRotateTime <= Time.time)
			{
				m_fStartStopTime = -100.0f;
			}
		}
		else
		{
			if(!isAttack && !isDizzy)
			{
				velocity.y -= 30 * Time.deltaTime;
				controller.Move(velocity * Time.deltaTime);
				// z is pinned to the spawn lane after each Move.
				selfTf.position = new Vector3(selfTf.position.x,selfTf.position.y,point1.z);
			}
		}
		
		if(moveDir == MoveDir.moveLeft)
		{
			// Reaching the far end starts a pause, reverses velocity.x, and aims at the point with
			// the smaller x.
			if(selfTf.position.x >= targetPoint.x)
			{
				moveDir = MoveDir.moveRight;
				m_fStartStopTime = Time.time;
				velocity.x = -moveSpeed;
				facing = new Vector3(0, 90, 0);
				if(point1.x<point2.x)
					targetPoint = point1;
				else 
					targetPoint = point2;
			}
		}
		if(moveDir == MoveDir.moveRight)
		{
			// The mirror case targets the point with the larger x, so the patrol works whichever
			// side the limit point is on.
			if(selfTf.position.x <= targetPoint.x)
			{
				moveDir = MoveDir.moveLeft;
				m_fStartStopTime = Time.time;
				velocity.x = moveSpeed;
				facing = new Vector3(0, -90, 0);
				if(point1.x<point2.x)
					targetPoint = point2;
				else 
					targetPoint = point1;
			}
		}
		if(!isDead)
		{
			// The lerp factor is Time.deltaTime·π/s_fRotateTime; at 60 fps with 0.5 s that is
			// about 0.105 of the remaining angle per frame.
			selfTf.rotation = Quaternion.Lerp(selfTf.rotation, Quaternion.Euler(facing),Time.deltaTime * 3.14f / s_fRotateTime);
			applyAnimation();
		}
	}
	
	void applyAnimation ()
	{
		// The order sets priority: show beats attack, attack beats dizzy, and dizzy beats move.
		if(isShowing)
		{
			animation.CrossFade("act_mudheadShow");
		}
		else if(isAttack)
		{
			animation.CrossFade("act_mudheadAttack");
		}
		else if(isDizzy)
		{
			animation.CrossFade("act_mudheadDizzy");
		}
		else
		{
			animation.CrossFade("act_mudheadMove");
		}
	}
	
	void addFireball () {
		GameObject fireball = Instantiate(fireballPrefab,firePoint.position,Quaternion.Euler(90,0,0)) as GameObject;
		// moveDis is computed but not passed to the fireball, so only speed and lifetime reach it.
		float moveDis = fireballSpeed * fireballLifeTime;
		Vector3 fireballScale = fireball.transform.localScale;
		float selfMoveSpeed = fireballSpeed;
		// Facing −x flips both the speed sign and the x scale, so the ball flies and faces the way
		// the enemy walks.
		if(moveDir == MoveDir.moveRight) {
			moveDis = -moveDis;
			selfMoveSpeed = -selfMoveSpeed;
			fireballScale.x = -fireballScale.x;
		}
		fireball.SendMessage("setSpeed",selfMoveSpeed);
		fireball.SendMessage("setLifeTime",fireballLifeTime);
		// The ball grows from zero to its prefab scale over 0.5 s.
		fireball.transform.localScale = Vector3.zero;
		iTween.ScaleTo(fireball,fireballScale,0.5f);
		NGUITools.PlaySound(audioClipFire,volumeFire);
	}
	
	public void BeAttack () {
		isAttackEnabled = true;
		isDizzy = true;
		isAttack = false;
		m_fStartDizzyTime = Time.time;
		// The dizzy sound plays at most once per second; dizzysoundLength clears the flag after 1
		// s.
		if(!dizzysoundPlaying)
		{
			dizzysoundPlaying = true;
			Invoke("dizzysoundLength",1f);
			NGUITools.PlaySound(audioClipDizzy,volumeDizzy);
		}
	}

	bool dizzysoundPlaying = false;
	void dizzysoundLength ()
	{
		dizzysoundPlaying = false;
	}
	
	void resetColor ()
	{
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renders)
			r.material.color = new Color(1,1,1,1);
		if(deadEffPrefab)
		{
			GameObject deadEffect = Instantiate(deadEffPrefab,selfTf.position + new Vector3(0,1.5f,1.0f),Quaternion.Euler(90,0,0)) as GameObject;
			Destroy(deadEffect,1.0f);
		}
	}
	
	public void BeHurt (int _subBlood)
	{
		isDead  = true;
		velocity = new Vector3(0,0,0);
		controller.enabled = false;
		// Cancels pending fireballs, init calls and sound resets so none run on a dead enemy, so
		// the dizzy sound throttle is cleared here.
		CancelInvoke();
		dizzysoundPlaying = false;
		
		// The value 9999 picks the fly-out death through Death; any other value plays the die clip
		// in place.
		if(_subBlood == 9999){
			Invoke("Death",0.0f);
			NGUITools.PlaySound(audioClipBeRoll,volumeBeRoll);
		}else{
			animation.CrossFade("act_mudheadDie");
			// The die clip length plus 0.3 s gives the body time to finish the clip before it is
			// hidden or destroyed.
			Invoke("FinishDeath",animation["act_mudheadDie"].length + 0.3f);
			if(m_gBeAttackEffect) 
			{ 
				Vector3 pos = new Vector3(transform.position.x, transform.position.y + 3.0f, transform.position.z); 
				GameObject effgo = Instantiate(m_gBeAttackEffect, pos, Quaternion.identity) as GameObject; 
				effgo.transform.Rotate(90.0f,0.0f,0.0f); 
				Destroy(effgo, 0.5f); 
			}
			NGUITools.PlaySound(audioClipBeTread,volumeBeTread);
		}
		// Both the body collider and the child attack collider are turned off so the dead enemy
		// neither blocks nor hurts; setActiveEnter turns them back on.
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if(boxCollider)boxCollider.enabled = false;
		selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = false;

		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renders)
			r.material.color = Color.red;

		// After 0.5 s the colour goes back to white and the death effect spawns; the renderers are
		// only hidden later, in FinishDeath.
		Invoke("resetColor",0.5f);
	}

	public void Death ()
	{
		// The "BalloonbirdDeath" path is moved so its first point sits on the enemy: at position
		// (10, 2) with path[0] at (1, 0), each point moves by (9, 2). The path's own z values are
		// kept.
		Vector3[] movePath = iTweenPath.GetPath("BalloonbirdDeath");
		int MoveCnt = movePath.Length;
		Vector3[] dest_path = new Vector3[MoveCnt + 1];
		dest_path[0] = transform.position;
		float x = transform.position.x - movePath[0].x;
		float y = transform.position.y - movePath[0].y;
		for (int i = 0; i < MoveCnt; ++i )  
		{
			dest_path[i + 1] = new Vector3(movePath[i].x + x, movePath[i].y + y, movePath[i].z);
		}
		iTween.MoveTo(gameObject,iTween.Hash("path",dest_path,"time",m_fDeathFlyOutTime,"movetopath",false,"easetype",iTween.EaseType.linear));
		animation.CrossFade("rot");
		// FinishDeath runs one second after the fly-out tween ends.
		Invoke("FinishDeath",m_fDeathFlyOutTime + 1.0f);
		return;
	}
	
	void FinishDeath ()
	{
		if(!canRebirth)
			Destroy(gameObject,0.0f);
		else
		{
			Renderer[] renders = GetComponentsInChildren<Renderer>();
			foreach(Renderer r in renders)
				r.enabled = false;
			// init puts the body back at the spawn point, still hidden and disabled, until
			// setActiveEnter shows it.
			init();
			Invoke("SetCanReInstall",rebirthTime);
		}
	}
	
	void SetCanReInstall () {
		canReInstanll = true;
	}
	
	void ReturnWalk () {
		isAttack = false;
	}
	
	public void Attack () {
		if(!isDizzy)
		{
			isAttack = true;
		}
	}
	
	public void setActiveEnter ()
	{
		// Calls that come before the rebirth delay ends do nothing, so the enemy cannot reappear
		// too early.
		if(canReInstanll)
		{
			canReInstanll = false;
			isDead = false;
			isAttack = false;
			Renderer[] renders = GetComponentsInChildren<Renderer>();
			foreach(Renderer r in renders)
				r.enabled = true;
			BoxCollider boxCollider = GetComponent<BoxCollider>();
			// GetComponent is not null-checked here, unlike in BeHurt.
			boxCollider.enabled = true;
			selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = true;
			controller.enabled = true;
		}
	}
	
	public void setActive (bool isEnabled)
	{
		if(!isDead)
		{
			if(!isEnabled){
				Debug.Log("init");
				// Deactivation resets the enemy after 0.5 s. Reactivating within that time cancels
				// the reset through the CancelInvoke below.
				Invoke("init",0.5f);
			}else{
				// The appear sequence only starts on a change from disabled to enabled; repeated
				// true calls do nothing.
				if(!this.enabled)
				{
					CancelInvoke();
					isShowing = true;
					showStartTime = Time.time;
					if(awaveEffPrefab)
					{
						Vector3 pos = new Vector3(transform.position.x,transform.position.y + 0.3f, transform.position.z);
						GameObject eff = Instantiate(awaveEffPrefab, pos, Quaternion.identity) as GameObject;
						Destroy(eff,2.0f);
					}
				}
			}
			this.enabled = isEnabled;
		}
	}
}
