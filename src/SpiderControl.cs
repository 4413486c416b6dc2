/*
 * Drives a patrolling enemy that walks along x between its start position and the child
 * "moveLimitPoint_01". It pauses and turns at each end, and it can fire silk objects along its
 * facing. The script starts disabled, and setActive switches Update on or off, resetting the
 * spider when switched off. BeAttack makes it dizzy, and Attack plays the attack clip until an
 * animation event calls ReturnWalk. BeHurt kills it: damage of 9999 sends it along the
 * "BalloonbirdDeath" path, other damage plays the death clip. FinishDeath then destroys it or
 * hides and resets it, and setActiveEnter can revive it after rebirthTime.
 */
using UnityEngine;

public class SpiderControl : MonoBehaviour {
	public enum MoveDir{
		moveLeft,
		moveRight,
		moveUp,
		moveDown,
		
	}
	public MoveDir moveDir;
	/// <summary>
	/// Copy of the Inspector direction that init restores on every reset.
	/// </summary>
	private MoveDir originDir;
	
	CharacterController controller;
	
	private Transform spiderTransform;
	private Vector3 point1;
	private Vector3 point2;
	private Vector3 targetPoint;

	/// <summary>
	/// Start of the pause at a patrol end; -100 means no pause is running.
	/// </summary>
	private float m_fStartStopTime = -100;
	public float s_fStopTime = 1f;
	public float s_fRotateTime = 0.5f;
	
	private float m_fStartDizzyTime = -100f;
	public float s_fDizzyTime = 2f;
	
	private Vector3 originScale;
	
	public float m_fDeathFlyOutTime = 2f;
	
	public GameObject silkPrefab;
	public float silkInterval = 3;
	/// <summary>
	/// Stays at -100, which blocks firing, until setActive(true) with canSilking sets it.
	/// </summary>
	private float startSilkTime = -100;
	public float silkDistance = 6;
	public float silkSpeed = 5;
	
	public bool canSilking = false;
	private Transform firePoint;

	private bool isDizzy = false;
	private bool isDead = false;
	private bool isSilking = false;
	private bool isAttack = false;
	
	public float moveSpeed = 3f;
	
	public GameObject m_gBeAttackEffect;//脚底被攻击时的强化效果
	public GameObject deadEffPrefab;
	private Vector3 velocity = Vector3.zero;
	private EnemyAttack m_enemyAttack;
	
	public bool canRebirth = true;//是否可以复活
	public float rebirthTime = 2f;//复活时间
	/// <summary>
	/// Set by SetCanReInstall rebirthTime seconds after FinishDeath and cleared again by
	/// setActiveEnter.
	/// </summary>
	private bool canReInstanll = false;	//是否可以复活
	/// <summary>
	/// Walking direction with x of +1 or -1, used both for turning and for the silk's travel.
	/// </summary>
	private Vector3 facing = Vector3.zero;
	
	//音频
	// 碎裂音频
	public AudioClip audioClipBeTread;
	public float volumeBeTread = 1.0f;
	// 滚轮音频
	public AudioClip audioClipBeRoll;
	public float volumeBeRoll = 1.0f;
	
	// 眩晕音频
	public AudioClip audioClipDizzy;
	public float volumeDizzy = 1.0f;
	private bool dizzysoundPlaying = false;
 
	// Use this for initialization
	void Start () {
		enabled = false;
		transform.tag =	"Enemy";
		
		spiderTransform = transform;
		point1 = spiderTransform.position;
		point2 = spiderTransform.FindChild("moveLimitPoint_01").position;
		originScale = spiderTransform.localScale;
		originDir = moveDir;
		if(transform.FindChild("FirePoint")){
			firePoint = transform.FindChild("FirePoint").transform;
		}
		controller =  GetComponent<CharacterController>();
		
		init();
		m_enemyAttack = spiderTransform.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1,EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
		
		// An event at the end of the attack clip calls ReturnWalk, so each Attack call plays the
		// clip once and then lets walking resume.
		AnimationEvent t_evnet = new AnimationEvent();
		t_evnet.functionName = "ReturnWalk";
		t_evnet.floatParameter = 1f;
		t_evnet.time = animation["act_spiderAttack"].clip.length;
		animation["act_spiderAttack"].clip.AddEvent(t_evnet);
	}
	
	/// <summary>
	/// Puts the spider back at point1, disabled, facing its starting way. Only moveLeft and
	/// moveRight set velocity and facing, and moveLeft moves toward +x.
	/// </summary>
	void init () {
		enabled = false;
		spiderTransform.position = point1;
		targetPoint = point2;
		moveDir = originDir;
		if(originDir == MoveDir.moveLeft){
			velocity = new Vector3(moveSpeed,0f,0f);
			facing = new Vector3(1f,0,0);
		}else if (originDir == MoveDir.moveRight){
			velocity = new Vector3(-moveSpeed,0f,0f);
			facing = new Vector3(-1f,0,0);
		}
		spiderTransform.rotation = Quaternion.LookRotation(facing);
	}
	
	void Update () {					
		if(GameState.isPause() == true)
			return;
		
		if(isDead == true){
			// While dead, gravity of 13 pulls down the upward speed BeHurt gave, moving the body
			// with Translate in its own space and bypassing the disabled CharacterController.
			velocity.y -= 13 * Time.deltaTime;
			spiderTransform.Translate(velocity * Time.deltaTime);
		}else{
			if(isDizzy == true && (m_fStartDizzyTime + s_fDizzyTime) <= Time.time){
				isDizzy = false;
			}
			if (silkPrefab) {
				// Repeats every silkInterval seconds. addSilk fires halfway through the gun clip,
				// and isSilking holds the spider still and keeps the gun animation up until then.
				if (startSilkTime + silkInterval <= Time.time && startSilkTime > 0) {
					startSilkTime = Time.time;
					Invoke("addSilk", animation["act_spiderGun"].clip.length/2);
					isSilking = true;
				}
			}
			// With the defaults, movement stops for 1 + 0.5 = 1.5 seconds after each turn while
			// the rotation below swings around.
			if(m_fStartStopTime > 0){
				if((m_fStartStopTime + s_fStopTime + s_fRotateTime) <= Time.time){
					m_fStartStopTime = -100;
				}
				
			}else if(isAttack == false && isDizzy == false && !isSilking){
				// Gravity of 30 builds up in velocity.y, and z is pinned to point1.z so the
				// CharacterController can't push the spider off its plane.
				velocity.y -= 30 * Time.deltaTime;
				controller.Move(velocity * Time.deltaTime);
				spiderTransform.position = new Vector3(spiderTransform.position.x,spiderTransform.position.y,point1.z);
			}
			
			if(moveDir == MoveDir.moveUp && spiderTransform.position.y >= targetPoint.y){
				
				moveDir = MoveDir.moveDown;			
				targetPoint = point1;
				
			}
			if(moveDir == MoveDir.moveDown && spiderTransform.position.y <= targetPoint.y){
				moveDir = MoveDir.moveUp;
				targetPoint = point1;
			}
			// With point1.x=0 and point2.x=10, the spider walks toward +x until x >= 10. It then
			// reverses and targets whichever end has the smaller x.
			if(moveDir == MoveDir.moveLeft && spiderTransform.position.x >= targetPoint.x){
				moveDir = MoveDir.moveRight;
				m_fStartStopTime = Time.time;
				velocity.x = -moveSpeed;
				facing = new Vector3(-1,0,0);
				if(point1.x < point2.x){
					targetPoint = point1;
				}else{
					targetPoint = point2;
				}
				
			}
			if(moveDir == MoveDir.moveRight && spiderTransform.position.x <= targetPoint.x){
				moveDir = MoveDir.moveLeft;
				m_fStartStopTime = Time.time;
				velocity.x = moveSpeed;
				facing = new Vector3(1,0,0);
				if(point1.x < point2.x){
					targetPoint = point2;
				}else{
					targetPoint = point1;
				}
			}
			if(isDead == false){
				// The blend factor is deltaTime·π/s_fRotateTime, about 6.3·deltaTime per frame
				// with 0.5, so the turn mostly finishes within the pause.
				spiderTransform.rotation = Quaternion.Lerp(transform.rotation,Quaternion.LookRotation(facing),Time.deltaTime * 3.14f/s_fRotateTime);
				applyAnimation();
			}
		}
	}
	
	
	/// <summary>
	/// Spawns silk at FirePoint, rotated by facing, and grows it from zero to its prefab scale over
	/// 0.5 seconds. After a 0.2-second delay it moves silkDistance along facing at a linear rate.
	/// With the defaults, requestTime is 6/5 = 1.2 seconds and the object is destroyed at 1.1
	/// seconds.
	/// </summary>
	void addSilk(){
		
		isSilking = false;
		Quaternion t_quaternion = Quaternion.Euler(0,90,90);
		if(facing.x == 1){
			t_quaternion = Quaternion.Euler(0,-90,-90);
		}
		
		GameObject silkObj = Instantiate(silkPrefab,firePoint.position,t_quaternion)as GameObject;
		Vector3 tempScale = silkObj.transform.localScale;
		silkObj.transform.localScale = Vector3.zero;
		float requestTime = silkDistance/silkSpeed;
		iTween.ScaleTo(silkObj,tempScale,0.5f);
		iTween.MoveTo(silkObj,iTween.Hash("position",firePoint.position + facing * silkDistance,"time",requestTime ,"delay",0.2f,"easetype",iTween.EaseType.linear));
		Destroy(silkObj,requestTime - 0.1f);
	}
	/// <summary>
	/// Priority order is silk, then attack, then dizzy, then run.
	/// </summary>
	void applyAnimation(){
		if(isSilking){
			animation.CrossFade("act_spiderGun");
		}else if(isAttack){
			animation.CrossFade("act_spiderAttack");
		}else if(isDizzy){
			animation.CrossFade("act_spiderDizzy");
		}else{
			animation.CrossFade("act_spiderRun");
		}
	}
	
	/// <summary>
	/// Ends any attack and restarts the dizzy timer on every hit, but gates the dizzy sound to once
	/// per second.
	/// </summary>
	public void BeAttack(){
		isDizzy = true;
		isAttack = false;
		m_fStartDizzyTime = Time.time;
		if(!dizzysoundPlaying){
			dizzysoundPlaying = true;
			Invoke ("dizzysoundLength",1);
			NGUITools.PlaySound(audioClipDizzy, volumeDizzy);
		}
	}
	
	private void dizzysoundLength(){
		dizzysoundPlaying = false;
	}
	
	private void resetColor(){
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renders){
			r.material.color = new Color(1,1,1,1);
		}
	}
	
	/// <summary>
	/// Marks the spider dead, stops its controller, and cancels all pending Invokes, including any
	/// silk shot or sound-gate reset. A value of 9999 selects the fly-out; otherwise the death clip
	/// plays, Broke runs 0.5 seconds before its end and FinishDeath 0.3 seconds before its end, and
	/// velocity.y of 8 makes it hop up before falling.
	/// </summary>
	public void BeHurt (int _subBlood) {
		isDead = true;
		velocity = new Vector3(0,0,0);
		controller.enabled = false;
		CancelInvoke();
		if(_subBlood == 9999)
		{
			Invoke("Death",0f);
			NGUITools.PlaySound(audioClipBeRoll, volumeBeRoll);
		}
		else
		{
			animation.CrossFade("act_spiderDead");
			Invoke("FinishDeath" , animation["act_spiderDead"].length - 0.3f);
			Invoke("Broke" , animation["act_spiderDead"].length - 0.5f);
			velocity.y = 8f;
			if(m_gBeAttackEffect != null) {
	            Vector3 t_effectPos = new Vector3(transform.position.x,transform.position.y + 3f,transform.position.z);
	            GameObject t_effect = (GameObject)Instantiate(m_gBeAttackEffect, t_effectPos, Quaternion.identity);
	            t_effect.transform.Rotate(90.0f, 0, 0);
	            Destroy(t_effect, 0.5f);
	        }
			NGUITools.PlaySound(audioClipBeTread, volumeBeTread);
		}
		
		BoxCollider t_collider = GetComponent<BoxCollider>();
		t_collider.enabled = false;
		spiderTransform.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = false;
		
		// Tints every child renderer red, and resetColor restores white 0.5 seconds later.
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renders){
			r.material.color = Color.red;
		}
		Invoke("resetColor",0.5f);
	}
	
	/// <summary>
	/// Shifts the named path so its first point sits at the spider's x and y while keeping the
	/// path's z values, then puts the current position in front of it. For example, a spider at
	/// (5,2) and a path starting at (1,1) give an offset of (4,1).
	/// </summary>
	public void Death(){
			Vector3[] t_backPoints = iTweenPath.GetPath("BalloonbirdDeath");
			int t_len = t_backPoints.Length;
			Vector3[] t_points = new Vector3[t_len+1];
			t_points[0] = this.transform.position;
			float xOffset = transform.position.x - t_backPoints[0].x;
			float yOffset = transform.position.y - t_backPoints[0].y;
			for(int i = 0;i < t_len; i++){
				t_points[i+1] =new Vector3(t_backPoints[i].x + xOffset,t_backPoints[i].y + yOffset,t_backPoints[i].z);	
			}	
			iTween.MoveTo(this.gameObject,iTween.Hash("path",t_points,"time", m_fDeathFlyOutTime ,"movetopath",false,"easetype", iTween.EaseType.linear));
		Invoke("FinishDeath" , (m_fDeathFlyOutTime + 0.5f));
	}
	
	private void Broke(){
		if (deadEffPrefab)
		{
			GameObject effect = Instantiate(deadEffPrefab, spiderTransform.position + new Vector3(0,-2,0.8f), Quaternion.Euler(0, 90, 0))as GameObject;
			Destroy(effect,2f);
		}
	}
	
	/// <summary>
	/// When rebirth is allowed, the spider is hidden and moved back by init but isDead stays true,
	/// so setActive ignores it until setActiveEnter runs after the rebirth delay.
	/// </summary>
	private void FinishDeath(){
		if(!canRebirth)//不可复活
		{
			Destroy(gameObject, 0);
		}
		else
		{
			//隐藏
			Renderer[] _rendersTemp = GetComponentsInChildren<Renderer>();
			foreach(Renderer render in _rendersTemp){
			render.enabled = false;
			}
			init();
			Invoke ("SetCanReInstall",rebirthTime);
		}
	}
	
	//判断是否可以复活
	private void SetCanReInstall(){
		canReInstanll = true;
	}
	
	private void ReturnWalk()
	{
		isAttack = false;
	}
	
	public void Attack(){
		if(!isDizzy){
			isAttack = true;		
		}
	}
	
	/// <summary>
	/// Only acts once the rebirth delay has passed. It restores renderers, colliders and the
	/// controller but leaves the script disabled until a later setActive(true).
	/// </summary>
	public void setActiveEnter(){
		if(canReInstanll)
		{
			canReInstanll = false;
			isDead = false;
			//显现
			Renderer[] _rendersTemp = GetComponentsInChildren<Renderer>();
			foreach(Renderer render in _rendersTemp)
			{
				render.enabled = true;
			}
			BoxCollider t_collider = GetComponent<BoxCollider>();
			t_collider.enabled = true;
			spiderTransform.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = true;
			controller.enabled = true;
		}
	}
	
	/// <summary>
	/// Ignored while dead. Switching off resets the patrol, and switching on from disabled starts
	/// the silk timer, so the first shot comes silkInterval seconds later.
	/// </summary>
	public void setActive (bool isEnabled) {
		if(!isDead){
			if(isEnabled == false){
				init();
			}else{
				if(enabled == false && canSilking){
					startSilkTime = Time.time;
				}
			}
			enabled = isEnabled;
		}
	}
}
