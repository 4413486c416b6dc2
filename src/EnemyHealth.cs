/*
 * Tracks the enemy's hit points and drives its hit and death sequence. BeHurt runs only when
 * EnemyController allows hits; it switches off both colliders, plays the hit effect at most once,
 * and after 0.5 s either restores walking or calls Death. Death sets Dying and, 0.5 s later,
 * spawns the death effect and sets Rebirth, which hides the enemy until the controller's respawn.
 * Health is refilled by SetRebirthEnabled from the controller's Awake and by ReInstanll on
 * respawn.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

	public int	m_iHealth = 1;
	public int	m_iCurrentHealth = 1;
	
	private bool m_bReadToDeath;
	private bool m_bHasPlayBeAttackEffect;
	private EnemyController m_enemyCtrl;
	
	public GameObject m_gDeathEffect;
	public GameObject m_gBeAttackEffect;
	public GameObject m_gEffectPos;

	private bool m_bCanRebirth = false;
	void Start () {
		
		m_enemyCtrl = GetComponent<EnemyController>();
	}

	public void SetRebirthEnabled( bool _canRebirth )
	{
		m_bCanRebirth = _canRebirth;
		
		m_iCurrentHealth = m_iHealth;
		m_bReadToDeath = false;
		m_bHasPlayBeAttackEffect = false;
	}

	void ReInstanll()
	{
		m_bReadToDeath = false;
		m_iCurrentHealth = m_iHealth;
		m_bHasPlayBeAttackEffect = false;
	}

	public void BeHurt(int _subBlood)
	{
		if(m_enemyCtrl.GetCanBeAttack ())
		{
			SendMessage("DidBeAttack",SendMessageOptions.DontRequireReceiver);

			m_enemyCtrl.SetEnemyState (EnemyController.EnemyState.e_EnemyStateBeAttack);
			// Cancels the controller's pending attack, turn and dizzy timers so none of them can
			// override the hit state.
			m_enemyCtrl.CancelInvoke();

			BoxCollider box = GetComponent<BoxCollider>();
			box.enabled = false;
			CharacterController cc = GetComponent<CharacterController> ();
			cc.enabled = false;

			m_iCurrentHealth -= _subBlood;

			if(m_gBeAttackEffect && !m_bHasPlayBeAttackEffect)
			{
				m_bHasPlayBeAttackEffect = true;
				Vector3 thisPosition = new Vector3(transform.position.x,transform.position.y+3,transform.position.z+3);
				GameObject efgo = Instantiate(m_gBeAttackEffect,thisPosition,new Quaternion(0, 0, 0, 0)) as GameObject;
				efgo.transform.Rotate(90,0,0);
				Destroy (efgo,2);
			} 
			Invoke ("FinishBeAttack", 0.5f);
		}
	}

	private void FinishBeAttackEffect()
	{
		m_bHasPlayBeAttackEffect = false;
	}

	private void FinishBeAttack()
	{
		// Death is decided only after the 0.5 s hit pause, so several hits within that window add
		// up before the check.
		if (m_iCurrentHealth <= 0)
		{
			Death ();
		} else {
			
			m_bHasPlayBeAttackEffect = false;
			m_enemyCtrl.SetEnemyState (EnemyController.EnemyState.e_EnemyStateMove);
			
			SendMessage("DidWalk",SendMessageOptions.DontRequireReceiver);
			
			BoxCollider box = GetComponent<BoxCollider>();
			box.enabled = true;
			
			CharacterController cc = GetComponent<CharacterController> ();
			cc.enabled = true;
		}
	}

	public void Death()
	{
		if(m_bReadToDeath)
			return;

		m_enemyCtrl.SetEnemyState (EnemyController.EnemyState.e_EnemyStateDying);

		SendMessage("DidDeath",SendMessageOptions.DontRequireReceiver);

		Invoke ("DestroySelf", 0.5f);
	}

	private void DestroySelf(){
		DeathEffect ();
		m_enemyCtrl.SetEnemyState (EnemyController.EnemyState.e_EnemyStateRebirth);
	}

	void DeathEffect()
	{
		if(m_gDeathEffect)
		{
			// Defaults to 4 units above the enemy, then both choices are shifted by z + 5 and y +
			// 2. For example, an enemy at the origin with no effect position gives (0, 6, 5).
			Vector3 posTmp = new Vector3(transform.position.x,transform.position.y+4,transform.position.z);
			if( m_gEffectPos )
			{
				posTmp = m_gEffectPos.transform.position;
			}
			posTmp.z += 5;
			posTmp.y += 2;
			
			GameObject efgo = Instantiate(m_gDeathEffect,posTmp,new Quaternion(0, 0, 0, 0)) as GameObject;
			Destroy (efgo,10);
		}
	}
}
