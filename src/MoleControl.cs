/*
 * Runs a simple enemy that walks along x under gravity once another component activates it, and
 * dies in one hit. Start records the spawn pose and disables the component, so Update does nothing
 * until setActive(true) or setActiveEnter turns it on. BeHurt marks the enemy dead, flashes it
 * red, and schedules resetColor. setActive then ignores requests until setActiveEnter clears the
 * death flag and restores pose, collider and renderers.
 */
using UnityEngine;

public class MoleControl : MonoBehaviour {
	private Transform selfTf;
	public GameObject m_gBeAttackEffect;
	public GameObject m_gDieEffect;
	public float speed = 3.0f;
	private CharacterController controller;
	private Vector3 initPos;
	private Quaternion initRot;
	private Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Set by BeHurt and cleared only by setActiveEnter; while true, setActive is ignored.
	/// </summary>
	private bool isDeath = false;
	public AudioClip audioClipBeTread;
	public float volumeBeTread = 1f;
	
	// Use this for initialization
	void Start () {
		this.enabled = false;
		selfTf = transform;
		controller = GetComponent<CharacterController>();
		initPos = selfTf.position;
		initRot = selfTf.rotation;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameState.isPause())
			return;
		velocity.x = speed;
		// Gravity of 10 units/s² builds up in velocity.y until the controller reports ground
		// contact.
		velocity.y -= 10 * Time.deltaTime;
		float oldZ = selfTf.position.z;
		controller.Move(velocity * Time.deltaTime);
		// Move may push the body along z on slopes or collisions, so z is put back to keep it on
		// its lane.
		selfTf.position = new Vector3(selfTf.position.x,selfTf.position.y,oldZ);
		if (controller.isGrounded) 
		{
			velocity.y = 0;
		}
		animation.CrossFade("act_moleIdle");
	}
	
	void Crash () {
		BeHurt(1);
	}
	
	void BeHurt (int cnt) {
		isDeath = true;
		this.enabled = false;
		// Turns off the damage collider on the child named "EnemyAttack" so the dying body cannot
		// hurt anything; setActiveEnter turns it back on.
		selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = false;
		animation.CrossFade("act_moleDie");

		if(m_gBeAttackEffect)
		{
			Vector3 pos = new Vector3(selfTf.position.x,selfTf.position.y+6.0f,selfTf.position.z+2);
			GameObject effgo = Instantiate(m_gBeAttackEffect,pos,new Quaternion(0,0,0,0)) as GameObject;
			effgo.transform.Rotate(90,0,0);
			Destroy(effgo,1.0f);
		}
		
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renders)
			r.material.color = Color.red;
		
		// After 0.2 s the red body is hidden and the death effect spawns.
		Invoke("resetColor",0.2f);
		NGUITools.PlaySound(audioClipBeTread,volumeBeTread);
	}
	
	/// <summary>
	/// Despite the name this hides the body rather than restoring colour; setActiveEnter shows it
	/// again.
	/// </summary>
	void resetColor ()
	{
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renders)
			r.enabled = false;
		
		if(m_gDieEffect)
		{
			GameObject deadEffect = Instantiate(m_gDieEffect,selfTf.position + new Vector3(0,0,1.0f),new Quaternion(0,0,0,0)) as GameObject;
			Destroy(deadEffect,1.0f);
		}
	}
	
	void setActiveEnter () {
		isDeath = false;
		selfTf.position = initPos;
		selfTf.rotation = initRot;
		this.enabled = true;
		selfTf.FindChild("EnemyAttack").GetComponent<BoxCollider>().enabled = true;
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = true;
	}
	
	/// <summary>
	/// Turning it off sends the enemy back to its spawn pose, so it starts from the same place when
	/// it is reactivated.
	/// </summary>
	void setActive (bool isEnabled) {
		if(isDeath)return;
		this.enabled = isEnabled;
		if(!this.enabled){
			selfTf.position = initPos;
			selfTf.rotation = initRot;
		}
	}
}
