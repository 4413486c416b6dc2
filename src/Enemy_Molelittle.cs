/*
 * Controls a small mole parented to a mine car: it rises out of the car, stands by, attacks on a
 * timer with shovels or bombs, and sinks back in when hurt or when its time out is over. A private
 * state enum drives per-frame motion in Update, while transitions are chained with Invoke by
 * method name, timed by animation clip lengths. The attack type decides which weapons Attack may
 * spawn, or whether the mole only pops out for a while and retreats; AttackTypeUp and
 * AttackTypeDown step through it. Attack masks go to a child EnemyAttack component, and kills and
 * prop requests go out with SendMessage.
 */
using UnityEngine;

public class Enemy_Molelittle : MonoBehaviour
{
	/// <summary>
	/// Ordered by value: AttackTypeUp and AttackTypeDown step through it, and the last value turns
	/// off every weapon attack.
	/// </summary>
	public enum AttackType
	{
		e_AttackType_OneShovel = 0,
		e_AttackType_Bomb,
		e_AttackType_Fourhovel,
		e_AttackType_GetOutMineCar,
	}

	private enum eEnemyState
	{
		e_EnemyState_GetOutUp,
		e_EnemyState_GetOutFall,
		e_EnemyState_Standby,
		e_EnemyState_StandbyInMainCar,
		e_EnemyState_GetInMineCar,
		e_EnemyState_Attack,
		e_EnemyState_BeHurt,
		e_EnemyState_Rebrith
	}
	
	public GameObject m_gMineCar;
	public GameObject m_gShovel;
	public GameObject m_gWeaponPos;
	public GameObject m_gBomb;
	public GameObject m_gBeAttackEffect;
	public bool m_bIsOuting;
	
	/// <summary>
	/// Counts attacks; every m_iAttackTimeToNewProp attacks it resets and asks parents for a
	/// speed-up prop.
	/// </summary>
	private int m_iAttackTime;
	public GameObject m_gTheNewProps;
	
	public float m_fHightPos = 4.0f;
	public float m_fLowPos = -4.0f;
	public float m_fLightFlashTime = 1.5f;
	public AttackType m_AttackType;
	
	private eEnemyState m_enemyState;	
	/// <summary>
	/// How long the get-out type stays out before retreating; GetOutMineCar overwrites it.
	/// </summary>
	private float m_fCanNotAttackStandbyTime = 3.0f;
	/// <summary>
	/// Height above InitPos where sinking stops in the get-in and hurt states.
	/// </summary>
	private float m_fRiseUpH = 5.0f;
	
	private EnemyAttack m_enemyAttack;
	public int m_iAttackTimeToNewProp = 6;
	
	public float m_fAttackInterval = 3.0f;
	/// <summary>
	/// Standby time since the last timed attack.
	/// </summary>
	private float m_fAttackTime;
	/// <summary>
	/// Set by SetIndex and sent with KillEnemyAddOne.
	/// </summary>
	private int m_iIndex;
	
	public bool m_bCanGetOut  = true;

	void Start () 
	{
		// Needs a child named EnemyAttack carrying that component.
		m_enemyAttack = transform.FindChild("EnemyAttack").GetComponent<EnemyAttack>();
		
		// As a child the mole rides with the car; the positions below come from the car's children
		// StandbyPos and InitPos.
		transform.parent = m_gMineCar.transform;
		// The attack clip plays at 80% of its speed.
		animation["Attack"].speed *= 0.8f;
		if (m_AttackType!= AttackType.e_AttackType_GetOutMineCar)
		{
			transform.eulerAngles = new Vector3(0.0f,270.0f,0.0f);
			transform.position = m_gMineCar.transform.FindChild("StandbyPos").position;
		}
		else
		{
			transform.position = m_gMineCar.transform.FindChild("InitPos").position;
			m_enemyState = eEnemyState.e_EnemyState_Standby;
		}
	}
	
	void Update () 
	{
		// Debug keys: h, b and t trigger attacks, e hurts the mole while it is out, g makes it get
		// out.
		if (Input.GetKeyDown("h"))
			Attack();
		if (Input.GetKeyDown("b"))
			BombAttack();
		if (Input.GetKeyDown("e") && m_bIsOuting)
			BeHurt(0);
		if (Input.GetKeyDown("t"))
			FourShovelAttack();
		if (Input.GetKeyDown("g") && m_AttackType != AttackType.e_AttackType_GetOutMineCar)
			GetOutMineCar(Random.Range(1.5f,3.0f));
			
		// Rises at 10 units per second until reaching StandbyPos height, then switches to the
		// fall.
		if (m_enemyState == eEnemyState.e_EnemyState_GetOutUp)
		{
			Vector3 standbyPos = m_gMineCar.transform.FindChild("StandbyPos").position;
			if (transform.position.y < standbyPos.y)
				transform.Translate(0.0f,10.0f*Time.deltaTime,0.0f);	
			else
				GetOutMineCarFall();
		}
		else if (m_enemyState == eEnemyState.e_EnemyState_GetInMineCar)
		{
			Vector3 initPos = m_gMineCar.transform.FindChild("InitPos").position;
			// Sinks at 3 units per second until within m_fRiseUpH of InitPos; e.g. with InitPos at
			// y 0 it stops at y 5.
			if (transform.position.y > initPos.y+m_fRiseUpH)
				transform.Translate(0.0f,-3.0f*Time.deltaTime,0.0f);	
			else
				FinishGetInMineCar();
		}
		else if (m_enemyState == eEnemyState.e_EnemyState_BeHurt)
		{
			// Same stop height as getting in, but sinks at 5 units per second.
			Vector3 initPos = m_gMineCar.transform.FindChild("InitPos").position;
			if (transform.position.y > initPos.y+m_fRiseUpH)
				transform.Translate(0.0f,-5.0f*Time.deltaTime,0.0f);	
			else
				FinishBeHurt();
		}
		
		// Timed attacks run only for weapon types and only in Standby; time spent in other states
		// is not counted.
		if (m_AttackType != AttackType.e_AttackType_GetOutMineCar)
		{
			if (m_enemyState == eEnemyState.e_EnemyState_Standby)
			{
				m_fAttackTime += Time.deltaTime;
				if (m_fAttackTime >= m_fAttackInterval)
				{
					// Subtracted rather than reset, so overshoot carries over; e.g. 3.02 s with
					// interval 3 leaves 0.02.
					m_fAttackTime -= m_fAttackInterval;
					Attack();
				}
			}
		}
		
		// Keeps the spawned prop 25 units above the car each frame while the reference is set.
		if (m_gTheNewProps)
		{
			Vector3 NewPos = new Vector3(m_gMineCar.transform.position.x,m_gMineCar.transform.position.y+25.0f,0.0f);
			m_gTheNewProps.transform.position = NewPos;		
		}
	}	
	
	/// <summary>
	/// Refused while already out, so repeated calls don't stack invokes; the car flashes for
	/// m_fLightFlashTime before the mole appears.
	/// </summary>
	public void GetOutMineCar(float _standbyTime)
	{
		if (m_bIsOuting)
			return;
		
		m_bIsOuting = true;
		m_gMineCar.SendMessage("FlashLight",true,SendMessageOptions.DontRequireReceiver);
		Invoke("GetOutMineCarUp", m_fLightFlashTime);
		
		m_fCanNotAttackStandbyTime = _standbyTime;
	}
	
	private void GetOutMineCarUp()
	{
		GetComponent<BoxCollider>().enabled = true;
		
		m_gMineCar.SendMessage("StopFlashLight",true,SendMessageOptions.DontRequireReceiver);

		// Renderers are shown and set back to opaque white, undoing the red tint from BeHurt and
		// the hiding done after sinking.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
			r.enabled = true;
		}
		// Starts at InitPos inside the car so Update can raise it to StandbyPos.
		transform.position = m_gMineCar.transform.FindChild("InitPos").position;
		
		
		m_enemyState = eEnemyState.e_EnemyState_GetOutUp;
		GetComponent<BoxCollider>().enabled = true;
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_1,
									EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1,
									EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
		animation.CrossFade("GetOutUp");
	}
	
	private void GetOutMineCarFall()
	{
		m_enemyState = eEnemyState.e_EnemyState_GetOutFall;
		animation.CrossFade("GetOutFall");
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_1,
									EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1,
									EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);

		// Weapon types enter Standby when the fall clip ends; the get-out type stays out for the
		// clip length plus m_fCanNotAttackStandbyTime, e.g. a 1 s clip and 2 s standby call
		// GetInMineCar at 3 s.
		if (m_AttackType != AttackType.e_AttackType_GetOutMineCar)
			Invoke("StandBy",animation["GetOutFall"].length);
		else
		{
			Invoke("GetInMineCar",(m_fCanNotAttackStandbyTime+animation["GetOutFall"].length));
			Invoke("FinishGetOutMineCar",animation["GetOutFall"].length);
			
			// CompleteOthers starts the standby clip only after the fall clip finishes.
			animation.CrossFadeQueued("Standby",0.1f,QueueMode.CompleteOthers);
		}
	}
	
	private void FinishGetOutMineCar()
	{
			// Applies the standby masks without changing the state.
			m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None,
										EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_1,
										EnemyAttack.eAttackMaskDown.e_AttackMaskDown_Power_1);
	}
	
	private void StandBy()
	{
		m_enemyState = eEnemyState.e_EnemyState_Standby;
		animation.CrossFade("Standby");
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None,
									EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_1,
									EnemyAttack.eAttackMaskDown.e_AttackMaskDown_Power_1);
	}
	
	public void GetInMineCar()
	{
		m_enemyState = eEnemyState.e_EnemyState_GetInMineCar;
		animation.CrossFade("GetIn");
		
		// The collider is off while the mole sinks; Update lowers it until FinishGetInMineCar.
		GetComponent<BoxCollider>().enabled = false;
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None,
									EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_1,
									EnemyAttack.eAttackMaskDown.e_AttackMaskDown_Power_1);
	}
	
	private void FinishGetInMineCar()
	{
		m_enemyState = eEnemyState.e_EnemyState_StandbyInMainCar;
		// The car light goes off and renderers are hidden; m_bIsOuting clears a second later, so
		// GetOutMineCar is refused during that second.
		m_gMineCar.SendMessage("FlashLight",false,SendMessageOptions.DontRequireReceiver);
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = false;
		}
		Invoke("SetGetOutEnabled",1.0f);
	}
	
	private void SetGetOutEnabled()
	{
		m_bIsOuting = false;
	}
	
	private void Attack()
	{
		m_enemyState = eEnemyState.e_EnemyState_Attack;
		// OneShovel always uses a shovel; Bomb picks shovel or bomb 50/50; Fourhovel picks among
		// three with equal odds, since integer Random.Range excludes the top.
		if (m_AttackType == AttackType.e_AttackType_OneShovel)
		{
			ShovelAttack();
		}
		else if (m_AttackType == AttackType.e_AttackType_Bomb)
		{
			if (Random.Range(0, 2) == 0)
				ShovelAttack();
			else
				BombAttack();
		}
		else if(m_AttackType == AttackType.e_AttackType_Fourhovel)
		{
			int i = Random.Range(0, 3);
			if (i == 0)
				ShovelAttack();
			else if (i == 1)
				BombAttack();
			else 
				FourShovelAttack();
		}
		
		// Advances on every call; with the default 6, every sixth call sends NewSpeedUpProps
		// upward.
		++m_iAttackTime;
		if (m_iAttackTime >= m_iAttackTimeToNewProp)
		{
			m_iAttackTime = 0;
			SendMessageUpwards("NewSpeedUpProps",SendMessageOptions.DontRequireReceiver);
		}
	
	}
	
	private void ShovelAttack()
	{
		// Skipped without a shovel prefab or for the get-out type.
		if (m_gShovel && m_AttackType != AttackType.e_AttackType_GetOutMineCar)
		{
			SetAttackState();
			
			Vector3 pos = m_gWeaponPos.transform.FindChild("WeaponPos").position;
			GameObject shovel = (GameObject)Instantiate(m_gShovel,pos,m_gShovel.transform.rotation);
			shovel.transform.parent = m_gWeaponPos.transform;
			
			animation.CrossFade("Attack");
			
			// Equal chance of the high or low offset, 4 or -4 by default.
			float posOffset = 0;
			if (Random.Range(0,2) == 0)
				posOffset = m_fHightPos;
			else
				posOffset = m_fLowPos;
			
			WeaponShovel weaponShovel = shovel.GetComponent<WeaponShovel>();
			// Passes the clip length minus 0.3, index 0 and the chosen offset.
			weaponShovel.InitShovel(animation["Attack"].length-0.3f,0,posOffset);
			
			// FinishAttack returns to Standby when the clip ends.
			Invoke("FinishAttack",animation["Attack"].length);
		}	
	}
	
	private void FourShovelAttack()
	{
		if (m_gShovel && m_AttackType != AttackType.e_AttackType_GetOutMineCar)
		{
			SetAttackState();
			
			Vector3 pos = m_gWeaponPos.transform.FindChild("WeaponPos").position;
			
			// Spawns four shovels with indexes 1 to 4, each given half the clip length and no
			// offset.
			for (int i = 1; i < 5; i++)
			{
				GameObject shovel = (GameObject)Instantiate(m_gShovel,pos,m_gShovel.transform.rotation);
				shovel.transform.parent = m_gWeaponPos.transform;
			
				animation.CrossFade("Attack");
	
				WeaponShovel weaponShovel = shovel.GetComponent<WeaponShovel>();
				weaponShovel.InitShovel(animation["Attack"].length*0.5f,i,0.0f);
			}
			Invoke("FinishAttack",animation["Attack"].length);
		}	
	}
	
	private void BombAttack()
	{
		if (m_gBomb && m_AttackType != AttackType.e_AttackType_GetOutMineCar)
		{
			SetAttackState();
			
			Vector3 pos = m_gWeaponPos.transform.FindChild("WeaponPos").position;
			GameObject bomb = (GameObject)Instantiate(m_gBomb,pos,Quaternion.identity);
			bomb.transform.parent = m_gWeaponPos.transform;
			
			animation.CrossFade("Attack");
			
			WeaponBomb weaponBomb = bomb.GetComponent<WeaponBomb>();
			// Fired at a fifth of the attack clip's length.
			weaponBomb.FireBomb(animation["Attack"].length*0.2f);

			Invoke("FinishAttack",animation["Attack"].length);
		}	
	}
	
	private void FinishAttack()
	{
		m_enemyState = eEnemyState.e_EnemyState_Standby;
		animation.CrossFade("Standby");
	}
	
	private void SetAttackState()
	{
		m_enemyState = eEnemyState.e_EnemyState_Attack;
		m_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None,
									EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_1,
									EnemyAttack.eAttackMaskDown.e_AttackMaskDown_Power_1);
	}
	
	private void BeHurt(int _subBlood)
	{		
		// Further hits are ignored while hurt and in Rebrith, which lasts until the next
		// GetOutMineCarUp.
		if (m_enemyState == eEnemyState.e_EnemyState_BeHurt 
			|| m_enemyState == eEnemyState.e_EnemyState_Rebrith)
			return;
		
		m_enemyState = eEnemyState.e_EnemyState_BeHurt;
		// Drops every pending timed step, such as StandBy, FinishAttack or GetInMineCar, so none
		// can override the hurt sequence.
		CancelInvoke();
		
		GetComponent<BoxCollider>().enabled = false;

		// Reports the kill with this mole's index.
		SendMessageUpwards("KillEnemyAddOne",m_iIndex,SendMessageOptions.DontRequireReceiver);
		
		if (m_gBeAttackEffect)
		{
			Vector3 pos = transform.FindChild("EffectPos").position;
			GameObject bombEffect = (GameObject)Instantiate(m_gBeAttackEffect,pos,new Quaternion(0.0f,0.0f,0.0f,0.0f));
			bombEffect.transform.parent = m_gMineCar.transform;
			bombEffect.transform.Rotate(90.0f,0.0f,0.0f);
			// The effect is removed after 2 s.
			Destroy (bombEffect, 2.0f);
		}
		
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			// The red tint lasts until FinishBeHurt restores white.
			r.material.color = Color.red;
		}
		animation.CrossFade("BeHurt");
		// The get-in clip is queued to start after the hurt clip completes.
		animation.CrossFadeQueued("GetIn",0.2f,QueueMode.CompleteOthers);
	}
	
	private void FinishBeHurt()
	{	
		m_gMineCar.SendMessage("FlashLight",false,SendMessageOptions.DontRequireReceiver);
		// Rebrith blocks new hurts; renderers are hidden 2.5 s later, when m_bIsOuting clears and
		// the mole may get out again.
		m_enemyState = eEnemyState.e_EnemyState_Rebrith;
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.material.color = new Color(1.0f,1.0f,1.0f,1.0f);
		}
		Invoke("HideMolelittle",2.5f);
	}
	
	private void HideMolelittle()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer r in renderers)
		{
			r.enabled = false;
		}
		m_bIsOuting = false;	
	}
	
	public void AttackTypeUp()
	{
		// Clamped at the last value: Fourhovel steps to GetOutMineCar, and a further call leaves
		// it there.
		if (m_AttackType < AttackType.e_AttackType_GetOutMineCar)
		{
			m_AttackType = (AttackType)((int)m_AttackType + 1);
		}
		Debug.Log("AttackTypeUp = " + m_AttackType);
	}
	
	public void AttackTypeDown()
	{
		// Clamped at OneShovel.
		if (m_AttackType > AttackType.e_AttackType_OneShovel)
		{
			m_AttackType = (AttackType)((int)m_AttackType - 1);
		}
		Debug.Log("AttackTypeDown = " + m_AttackType);
	}
	
	private void MineCarDestroy()
	{
		 m_bCanGetOut = false;
	}
	
	private void MineCarConnect()
	{
		m_bCanGetOut = true;
	}
	
	public void SetAttackTypeToGetOutMineCar()
	{
		// Cancels pending steps, sends the mole into the car, resets the attack timer, and
		// reorients it 1 s later.
		CancelInvoke();
		GetInMineCar();
		m_fAttackTime = 0.0f;
		m_AttackType = AttackType.e_AttackType_GetOutMineCar;
		Invoke("DoAttackTypeToGetOutMineCar",1.0f);
	}
	
	private void DoAttackTypeToGetOutMineCar()
	{
		// The car's rotation is cleared while the mole's world angles are set to Y 180, then
		// restored; as a child, the mole keeps a Y 180 rotation relative to the car.
		Quaternion mineCarRotation = m_gMineCar.transform.rotation;
		m_gMineCar.transform.rotation = Quaternion.identity;			
		transform.eulerAngles = new Vector3(0.0f,180.0f,0.0f);
		m_gMineCar.transform.rotation = mineCarRotation;
	}
	
	public void SetIndex(int _index)
	{
		m_iIndex = _index;
	}
}
