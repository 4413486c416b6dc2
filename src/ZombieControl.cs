/*
 * Drives a patrolling enemy between its start position and the child "moveLimitPoint_01", in one
 * of two modes. MoveType walks with gravity through a CharacterController, while FlashType jumps
 * straight to the far end each cycle. Both pause for s_fStopTime + s_fRotateTime at each end,
 * snapping to the new heading after s_fStopTime. setActive enables Update or resets the zombie,
 * and BeAttack makes it dizzy. BeHurt kills it by fly-out path or death clip, after which
 * FinishDeath destroys it or hides it for revival through setActiveEnter.
 */
using UnityEngine;

public class ZombieControl : MonoBehaviour {
	public enum Type{
		MoveType,
		FlashType,
	}
	
	public enum MoveDir{
		moveLeft,
		moveRight,
	}
	
	public Type type;
	public MoveDir moveDir;
	private MoveDir originDir;
	
	CharacterController controller;
	
	private Transform selfTf;
	private Vector3 point1;
	private Vector3 point2;
	private Vector3 targetPoint;
	
	/// <summary>
	/// Values at or below zero mean no pause is running.
	/// </summary>
	private float m_fStartStopTime = -100;//转向时停住不动的时刻记录
	public float s_fStopTime = 1f;			//静止的时间
	public float s_fRotateTime = 0.5f;		//转身时间
	
	private float m_fStartDizzyTime = -100;	//眩晕开始时间计时
	public float s_fDizzyTime = 2f;//眩晕时间
	
	private Vector3 originScale;
	
	public float m_fDeathFlyOutTime = 2f;
	
	private bool isShowing = false;
	private bool isDizzy = false;
	private bool isDead = false;
	private bool isAttack = false;
	
	public float moveSpeed = 3f;
	//动画播放速度
	public float moveAnimationSpeed = 1f;
	
	public GameObject m_gBeAttackEffect;//脚底被攻击时的强化效果
	public GameObject deadEffPrefab;
	private Vector3 velocity = Vector3.zero;
	private EnemyAttack m_enemyAttack;
	/// <summary>
	/// NonSerialized, so the Inspector never saves a value for this field.
	/// </summary>
	[System.NonSerialized]
	public bool isAttackEnabled = true;
	
	private float showStartTime = -100;
	private float showDelayTime = 1f;
	
	public bool canRebirth = true;//是否可以复活
	public float rebirthTime = 2f;//复活时间
	private bool canReInstanll = false;	//是否可以复活
	private Vector3 facing = Vector3.zero;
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
		
		selfTf = transform;
		point1 = selfTf.position;
		point2 = selfTf.FindChild("moveLimitPoint_01").position;
		originScale = selfTf.localScale;
		originDir = moveDir;
		controller =  GetComponent<CharacterController>();
		
		init();
		m_enemyAttack = selfTf.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1,EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
	}
	
	/// <summary>
	/// Resets position, target and direction and disables the script. Here facing holds Euler
	/// angles, so moveLeft moves toward +x with a yaw of 90.
	/// </summary>
	void init () {
		enabled = false;
		selfTf.position = point1;
		targetPoint = point2;
		moveDir = originDir;
		if(originDir == MoveDir.moveLeft){
			velocity = new Vector3(moveSpeed,0f,0f);
			facing = new Vector3(0f,90,0);
		}else if (originDir == MoveDir.moveRight){
			velocity = new Vector3(-moveSpeed,0f,0f);
			facing = new Vector3(0f,-90,0);
		}
		selfTf.rotation = Quaternion.Euler(facing);
	}
	
	void Update () {
		
		if(GameState.isPause() == true)
			return;

		if(isDead == true){
			//死亡则不执行
	
		}else{
			if(isDizzy == true && (m_fStartDizzyTime + s_fDizzyTime) <= Time.time){
				isDizzy = false;
			}
			// Inside the pause, the heading snaps to facing once s_fStopTime has passed. With
			// defaults, the zombie stands for 1 second, turns, and walks again at 1.5 seconds.
			if(m_fStartStopTime > 0){
				if((m_fStartStopTime + s_fStopTime + s_fRotateTime) <= Time.time){
					m_fStartStopTime = -100;
				}
				
				if((m_fStartStopTime + s_fStopTime) <= Time.time){
					selfTf.rotation = Quaternion.Euler(facing);
				}
				
			}else if(!isDizzy){
				if(type == Type.MoveType){
					velocity.y -= 30 * Time.deltaTime;
					controller.Move(velocity * Time.deltaTime);
					selfTf.position = new Vector3(selfTf.position.x,selfTf.position.y,point1.z);
				}else {
					// With point1.x=0 and point2.x=10, starting moveLeft, the zombie appears at
					// x=10 and then targets 0. The next jump happens as soon as the 1.5-second
					// pause ends.
					selfTf.position = new Vector3(targetPoint.x,targetPoint.y,point1.z);
					if(moveDir == MoveDir.moveLeft){
						moveDir = MoveDir.moveRight;
						m_fStartStopTime = Time.time;
						facing = new Vector3(0,-90,0);
						if(point1.x < point2.x){
							targetPoint = point1;
						}else{
							targetPoint = point2;
						}
					}else if(moveDir == MoveDir.moveRight){
						moveDir = MoveDir.moveLeft;
						m_fStartStopTime = Time.time;
						facing = new Vector3(0,90,0);
						if(point1.x < point2.x){
							targetPoint = point2;
						}else{
							targetPoint = point1;
						}
					}
				}
			}
			
			
			// Only MoveType needs end detection, since FlashType flips direction when it jumps.
			if(type == Type.MoveType){
				if(moveDir == MoveDir.moveLeft && selfTf.position.x >= targetPoint.x){
					
					moveDir = MoveDir.moveRight;
					m_fStartStopTime = Time.time;
					velocity.x = -moveSpeed;
					facing = new Vector3(0,-90,0);
					if(point1.x < point2.x){
						targetPoint = point1;
					}else{
						targetPoint = point2;
					}
					
				}else if(moveDir == MoveDir.moveRight && selfTf.position.x <= targetPoint.x){
					moveDir = MoveDir.moveLeft;
					m_fStartStopTime = Time.time;
					velocity.x = moveSpeed;
					facing = new Vector3(0,90,0);
					if(point1.x < point2.x){
						targetPoint = point2;
					}else{
						targetPoint = point1;
					}
				}
			}
		}
		// Runs outside the dead check above so that a living zombie still animates on paused-free
		// frames.
		if(isDead == false){
			applyAnimation();
		}
	}
	
	/// <summary>
	/// Attack and walking share act_zombieMove, and only walking sets its speed; that speed
	/// persists, so attacks play at moveAnimationSpeed as well.
	/// </summary>
	void applyAnimation(){
		if(isAttack){
			animation.CrossFade("act_zombieMove");
		}else if(isDizzy){
			animation.CrossFade("act_zombieDizzy_loop");
		}else{
			animation["act_zombieMove"].speed = moveAnimationSpeed;
			animation.CrossFade("act_zombieMove");
		}
	}
	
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
	/// Without an act_zombieDie clip, the break effect and FinishDeath use fixed delays of 0.5 and
	/// 1 second. The body collider is optional here, unlike the EnemyAttack child's collider.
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
			if(animation["act_zombieDie"] != null){
				animation.CrossFade("act_zombieDie");
				Invoke("FinishDeath" , animation["act_zombieDie"].length + 0.3f);
				Invoke("Broke" , animation["act_zombieDie"].length);
			}else {
				Invoke("Broke" , 0.5f);
				Invoke("FinishDeath",1f);
			}
			
			if(m_gBeAttackEffect != null) {
	            Vector3 t_effectPos = new Vector3(transform.position.x,transform.position.y + 3f,transform.position.z);
	            GameObject t_effect = (GameObject)Instantiate(m_gBeAttackEffect, t_effectPos, Quaternion.identity);
				t_effect.transform.Rotate(90.0f, 0, 0);
	            Destroy(t_effect, 0.5f);
	        }
			NGUITools.PlaySound(audioClipBeTread, volumeBeTread);
		}
		BoxCollider t_collider = GetComponent<BoxCollider>();
		if(t_collider) {
			t_collider.enabled = false;
		}
		selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = false;
		
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renders){
			r.material.color = Color.red;
		}
		
		Invoke("resetColor",0.5f);
	}
	
	
	/// <summary>
	/// The effect offset's x sign follows moveDir, placing it at +1 or -1 on x.
	/// </summary>
	private void Broke(){
		if (deadEffPrefab)
		{
			Vector3 offset =  new Vector3(1,-1,1);
			if(moveDir == MoveDir.moveRight){
				offset = new Vector3(-1,-1,1);
			}
			GameObject effect = Instantiate(deadEffPrefab, selfTf.position + offset, Quaternion.Euler(0,0,0))as GameObject;
			Destroy(effect,2f);
		}
	}
	
	/// <summary>
	/// Shifts the named path so it starts at the zombie's x and y, as in the spider's version, and
	/// plays "rot" during the flight when that clip exists.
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
		if(animation["rot"] != null){
			animation.CrossFade("rot");
		}
		
		Invoke("FinishDeath" , (m_fDeathFlyOutTime + 0.5f));
	}
	
	/// <summary>
	/// Rebirth keeps isDead true after init, so only setActiveEnter can bring the zombie back.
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
			foreach(Renderer render in _rendersTemp)
			{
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
	/// Also clears isAttack, so a revived zombie starts out walking rather than attacking.
	/// </summary>
	public void setActiveEnter(){
		if(canReInstanll)
		{
			canReInstanll = false;
			isDead = false;			
			
			isAttack = false;
			//显现
			Renderer[] _rendersTemp = GetComponentsInChildren<Renderer>();
			foreach(Renderer render in _rendersTemp)
			{
				render.enabled = true;
			}
			BoxCollider t_collider = GetComponent<BoxCollider>();
			if(t_collider) {
				t_collider.enabled = true;
			}
			selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = true;
			controller.enabled = true;
		}
	}
	
	/// <summary>
	/// Ignored while dead. Switching on from disabled records isShowing and showStartTime.
	/// </summary>
	public void setActive (bool isEnabled) {
		if(!isDead){
			if(isEnabled == false){					
					Debug.Log("init");
					init();
			}else{
				if(enabled == false){
					isShowing = true;
					showStartTime = Time.time;
				}
			}
			enabled = isEnabled;
		}
	}
}
