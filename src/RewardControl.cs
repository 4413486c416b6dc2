/*
 * Collectible pickup. While idle it spins around world up and can drift upward, destroying itself
 * once past the DeadPoint child's height. When the Player touches it, and SetState has not marked
 * it as creating, getReward runs. This disables the collider, sends PropsNumberAddOne upward with
 * its tag and shows a one-second effect. If the GameUI on GameGUI exists, the pickup then flies to
 * the matching icon, shrinking, and hides within 0.3 units. Visibility callbacks switch Update and
 * idle emission on and off. ReInstanll restores the initial position, scale and collider.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class RewardControl : MonoBehaviour {
	public ParticleEmitter g_idleEffect;
	public GameObject g_effect;
	public bool m_bRotate = true;
	public bool m_bMove = false;
	public bool m_bSendMessagePropAddOne = true;
	
	public float rotateTime = 1.0f;
	public float moveSpeed = 3.0f;
	private float xShakeSpeed;
	
	private Vector3 m_v3InitPos = Vector3.zero;
	private bool m_bIsCreating = false;
	private float m_fGetSpeed = 0.5f;
	private Vector3 m_v3InitScale;
	private bool m_bHadGet = false;

	private Transform selfTransform;
	private Vector3 deadPoint;
	/// <summary>
	/// Set from the tag in getReward and used to index m_gameUI.icon: Gold 0, Candy 1, Puzzle 2,
	/// Balloon 3.
	/// </summary>
	private int rewardIndex;
	private GameUI  m_gameUI;
	void Awake() {
		if(GameObject.Find("GameGUI"))
		{
			m_gameUI = GameObject.Find("GameGUI").GetComponent<GameUI>();
		}
		// Update stays off until OnBecameVisible or getReward turns it on.
		enabled = false;
		if(g_idleEffect)
			g_idleEffect.emit = false;
		m_v3InitPos = transform.position;
		m_v3InitScale = transform.localScale;
		selfTransform=transform;
		if(selfTransform.FindChild("DeadPoint")){
			deadPoint = selfTransform.FindChild("DeadPoint").position;
		}
		
	}
	
	void ReInstanll() {
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_bIsCreating = false;
		m_bHadGet = false;
		transform.position = m_v3InitPos;
		transform.localScale = m_v3InitScale;
		gameObject.SetActiveRecursively(true);
		if(transform.FindChild("ParticleEffect"))
		{
			ParticleEmitter emitter = transform.FindChild("ParticleEffect").GetComponent<ParticleEmitter>();
			if(emitter)
				emitter.emit = true;
		}
	}
	
	
	void Update () {
		// get reward
		if(m_bHadGet)
		{
			// It moves a fixed m_fGetSpeed per frame, not scaled by time.
			selfTransform.position += (m_gameUI.icon[rewardIndex].transform.position - selfTransform.position).normalized * m_fGetSpeed;
			selfTransform.localScale = Vector3.Lerp(selfTransform.localScale, m_v3InitScale * 0.3f, 0.1f);
			if(Vector3.Distance(selfTransform.position, m_gameUI.icon[rewardIndex].transform.position) <= 0.3f)
			{
				enabled = false;
				selfTransform.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			if(m_bRotate) {
				// rotate self
				selfTransform.RotateAround(Vector3.up, - 360.0f / rotateTime * Time.deltaTime);
			}
			// move self
			if(m_bMove) {
				selfTransform.Translate(xShakeSpeed * Time.deltaTime, moveSpeed * Time.deltaTime, 0.0f);
				// Without a DeadPoint child, deadPoint stays zero, so reaching y >= 0 destroys it.
				if(selfTransform.position.y >= deadPoint.y){
					Destroy(gameObject);
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider _other) {
		if(_other.tag == "Player") {
			if(!m_bIsCreating) {
				getReward();
			}
		}
	}
	
	void getReward() {
		GetComponent<BoxCollider>().enabled = false;
		m_bHadGet = true;
		if(m_bSendMessagePropAddOne)
			SendMessageUpwards("PropsNumberAddOne", transform.tag, SendMessageOptions.DontRequireReceiver);
		if(g_effect) {
			GameObject tGameObject = Instantiate(g_effect, transform.position, Quaternion.Euler(90.0f, 180.0f, 0.0f)) as GameObject;
			Destroy(tGameObject, 1.0f);
		}
		if(transform.FindChild("ParticleEffect"))
		{
			ParticleEmitter emitter = transform.FindChild("ParticleEffect").GetComponent<ParticleEmitter>();
			if(emitter)
				emitter.emit = false;
		}
		// Destory self
		iTween.Stop(gameObject);
		if(m_gameUI)
			enabled = true;
		else
			gameObject.SetActiveRecursively(false);
		
		// A Life tag hides the pickup at once. Tags not listed leave rewardIndex at its previous
		// value, 0 at first.
		if(selfTransform.tag=="Puzzle"){
			rewardIndex=2;
		}
		else if(selfTransform.tag=="Candy"){
			rewardIndex=1;
		}
		else if(selfTransform.tag=="Gold"){
			rewardIndex=0;
		}
		else if(selfTransform.tag=="Life"){
			gameObject.SetActiveRecursively(false);
		}
		else if(selfTransform.tag=="Balloon"){
			rewardIndex=3;
		}
	}
	
	
	public void SetState(bool _creating) {
		m_bIsCreating = _creating;
	}
	
	void OnBecameVisible() {
		enabled = true;
		if(g_idleEffect)
			g_idleEffect.emit = true;
	}
	
	void OnBecameInvisible() {
		// Moving rewards keep updating off screen so they can still reach the dead point.
		if(!m_bMove) {
			enabled = false;
			if(g_idleEffect)
				g_idleEffect.emit = false;
		}
	}
} 
