/*
 * Runs a stationary biting enemy that attacks on a fixed timer once something enables it through
 * setActive. Update adds unpaused frame time until m_fAttackInterval is reached, then cross-fades
 * to Attack and plays the attack clip 1 second later. Between attacks it queues Standby and
 * replays the idle clip at most once per second. BeHurt marks it dead, plays "dead" and turns off
 * its sphere collider, after which setActive has no effect.
 */
using UnityEngine;

public class ChomperController : MonoBehaviour {
	

	private float m_fNextAttackTime = 0f;
	public float m_fAttackInterval = 4.5f;
	
	private bool isDead = false;
	
	// 待机音频
	public AudioClip audioClipIdle;
	public float volumeIdle = 1.0f;
	private bool isIdleSoundPlaying = false;
	// 攻击音频
	public AudioClip audioClipAttack;
	public float volumeAttack = 1.0f;
	
	// Use this for initialization
	void Start () {
		enabled = false;
		
		// Slows the Attack clip to 80% of its speed before any playback starts.
		animation["Attack"].speed*=0.8f;
		animation.Stop();
		EnemyAttack t_enemyAttack = transform.GetComponentInChildren<EnemyAttack>();
		t_enemyAttack.SetAttackMask(EnemyAttack.eAttackMaskUp.e_AttackMaskUp_None, EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, EnemyAttack.eAttackMaskDown.e_AttackMaskDown_1);
	}
	
	// Update is called once per frame
	void Update () {
		if(GameState.isPause() == true){
			return;
		}
		
		// The counter grows only on unpaused frames while enabled, so with the default 4.5 the
		// first bite comes after 4.5 seconds of active time; resetting to 0 drops any leftover
		// fraction.
		m_fNextAttackTime+=Time.deltaTime;
		
		if( m_fNextAttackTime >= m_fAttackInterval )
		{
			m_fNextAttackTime = 0f;
			animation.CrossFade("Attack");
			Attack();
			Invoke("playAttackSound", 1f);
			
		}
		else
		{
			animation.PlayQueued("Standby",QueueMode.CompleteOthers);
			if(!isIdleSoundPlaying){
				isIdleSoundPlaying = true;
				NGUITools.PlaySound(audioClipIdle, volumeIdle);
				// The flag clears after a fixed 1 second, whatever the clip's length, which limits
				// the idle sound to one start per second.
				Invoke("idleSoundLength",1);
			}
		}
		
	}
	
	private void idleSoundLength(){
		isIdleSoundPlaying = false;
	}
	
	private void playAttackSound(){
		NGUITools.PlaySound(audioClipAttack, volumeAttack);
	}

	
	public void BeHurt (int _subBlood) {
		isDead = true;
		this.enabled = false;
		this.animation.CrossFade("dead");
		transform.GetComponentInChildren<SphereCollider>().enabled = false;		
	}
	
	private void Attack()
	{
		Invoke("FinishAttack" , 2.3f );
	}
	
	private void FinishAttack()
	{
	}
	
	public void setActive (bool isEnabled) {
		// After BeHurt the script stays disabled for good.
		if(!isDead){
			this.enabled = isEnabled;
		}
	}
	
	public void setActiveEnter(){
	}
}
