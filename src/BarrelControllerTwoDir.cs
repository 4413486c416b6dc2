/*
 * Two-direction variant of the barrel. On entry the held player is aimed at m_PointTo_01, Update
 * flips the barrel between m_PointTo_01 and m_PointTo_02 every m_fTurnInterval, and pressing F
 * launches the player. Each turn closes the CanFireNow gate for as long as the turn tween runs.
 * Fire sends the player along the shifted iTweenPath only when the barrel is aimed at
 * m_PointTo_02, otherwise straight to PointToFire. OnCompleteFire or DestroyBarrel then hands
 * control back.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BarrelControllerTwoDir : MonoBehaviour {
	public enum PointTo{
		e_PointToNull = -1,
		e_PointToUp,
		e_PointToUpRight,
		e_PointToRight,
		e_PointToDownRight,
		e_PointToDown,
		e_PointToDownLeft,
		e_PointToLeft,
		e_PointToUpLeft,
	}
	public PointTo m_startPointTo;
	public PointTo m_PointTo_01;
	/// <summary>
	/// Indices of the two aims, each times 45 degrees about z; the second also selects the path
	/// flight in Fire.
	/// </summary>
	public PointTo m_PointTo_02 = PointTo.e_PointToUpRight;

	public enum BarrelType{
		e_BarrelGuideLines = 0,	//只靠箭头类型的
		e_BarrelEmphasize,		//需要强调的炮口
		e_BarrelLink,			//有关联的炮口
		e_BarrelLinkEndPoint,	//关联炮口的终结炮口
	}
	public BarrelType m_barrelType;

	public iTween.EaseType m_etEaseType = iTween.EaseType.linear;

	public float m_fAutoTurnSpeed = 0.3f;	//自动转向时转向速度
	public float m_fFireSpeed = 0.4f;		//发射速度
	public float m_fTurnInterval = 0.8f;	//转向间隔
	/// <summary>
	/// Duration in seconds of the path flight, used in place of the distance-based time.
	/// </summary>
	public float m_fFireBezierSpeed = 0.65f;
	public GameObject m_gBarrelFireEffect;	//爆炸特效
	
	public GameObject m_gPlayerInEffect;	//人物进入特效
	public bool m_bReleasePlayer = false;	//发射时释放人物

	public GameObject m_gBarrelExplosionEffect;	//马桶释放玩家后的爆炸特效

	private Transform m_barre;
	private int m_iNowPointTo;

	private bool m_bAutoFire = false;		//开启自动开火
	private GameObject m_gPlayer;
	private bool m_bPlayerHasIn = false;
	private float m_fTurnTimeStep = 0f;
	private bool m_bCanFireNow = false;


	/// <summary>
	/// Start does not call ReInstanll, so the barrel keeps its scene rotation until a player
	/// enters.
	/// </summary>
	void Start () {
		gameObject.tag = "Barrel";
		m_barre = transform.FindChild("MainBarrel");
	}
	/// <summary>
	/// Resets state, stops tweens on this object, turns back to m_startPointTo and fades back to
	/// opaque, undoing DestroyBarrel's collider change and fade.
	/// </summary>
	void ReInstanll(){
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_bPlayerHasIn = false;
		m_fTurnTimeStep = 0f;
		m_bCanFireNow = false;
		m_iNowPointTo = (int)( m_startPointTo);
		iTween.Stop(gameObject);
		iTween.RotateTo(m_barre.gameObject, iTween.Hash("z", m_iNowPointTo * 45, "time", .1f));
		iTween.FadeTo(gameObject, 1f, .1f);
	}
	void Update () {
		if(!m_bAutoFire){
			// Fire checks its own gate, so F does nothing while no player is held or a turn is
			// still running.
			if (Input.GetKeyDown(KeyCode.F) && !m_bAutoFire) {
				Fire();
			}
			if(m_bPlayerHasIn){
				m_fTurnTimeStep += Time.deltaTime;
				if(m_fTurnTimeStep >= m_fTurnInterval){
					// Subtracting keeps the leftover time, so turns keep an even m_fTurnInterval
					// rhythm even when a frame overshoots.
					m_fTurnTimeStep -= m_fTurnInterval;
					Turn();
				}
			}
		}
	}

	void OnTriggerEnter(Collider _other){
		// There is no check for a player already held, so a new contact restarts the entry and
		// re-aims to m_PointTo_01.
		if(_other.tag == "Player"){
			_other.SendMessage("GetControl", transform,SendMessageOptions.DontRequireReceiver);
			
			m_gPlayer = _other.gameObject;
			m_bPlayerHasIn = true;
			iTween.Stop(m_gPlayer);
			m_fTurnTimeStep = 0f;
			m_gPlayer.transform.parent = transform;
			
			BroadcastMessage("DidGetIn", false, SendMessageOptions.DontRequireReceiver);
			SendMessage("BeginMove", SendMessageOptions.DontRequireReceiver);
			
			if(_other.attachedRigidbody){
				_other.attachedRigidbody.isKinematic = true;
			}
			_other.transform.position = m_barre.position;
			
			
			// Firing opens once the entry turn, which lasts m_fAutoTurnSpeed, has finished.
			m_bCanFireNow = false;
			Invoke("CanFireNow", m_fAutoTurnSpeed);
			
			//玩家自己坐上时，自动把炮口转到第一个方向
			m_iNowPointTo = (int)(m_PointTo_01);
			iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", m_iNowPointTo * 45, "time", m_fAutoTurnSpeed));
			
			if(m_gPlayerInEffect){
				// The effect takes the barrel's rotation, has its light child's rotation z and w
				// zeroed, and is removed after 5 s. It needs a child named light.
				GameObject effect = Instantiate(m_gPlayerInEffect, _other.transform.position, m_barre.rotation) as GameObject;//玩家进入炮管时的特效
				if(m_bAutoFire){
					effect.transform.Rotate(90f,0,0);
				}
				Transform effectLight = effect.transform.FindChild("light");
				effectLight.rotation = new Quaternion(effectLight.rotation.x, effectLight.rotation.y, 0f, 0f);
				Destroy(effect, 5f);
			}
			
			if(m_bAutoFire){
				m_bCanFireNow = true;
				Invoke("Fire", m_fAutoTurnSpeed);	//开燚
			}
		}
	}

	/// <summary>
	/// Toggles between the two aims; from any other index, such as the start direction, it goes to
	/// m_PointTo_01. Firing stays closed for the turn time.
	/// </summary>
	public void Turn(){
		if(m_iNowPointTo == (int)m_PointTo_01){
			m_iNowPointTo = (int)m_PointTo_02;
		}else{
			m_iNowPointTo = (int)m_PointTo_01;
		}
		m_bCanFireNow = false;
		Invoke("CanFireNow", m_fAutoTurnSpeed);
		iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", m_iNowPointTo * 45, "time", m_fAutoTurnSpeed));
	}
	
	void CanFireNow(){
		m_bCanFireNow = true;
	}

	public void Fire(){
		if(m_gPlayer != null && m_bPlayerHasIn && m_bCanFireNow){
				SendMessage("StopMove", SendMessageOptions.DontRequireReceiver);
			BroadcastMessage("DidGetOut", SendMessageOptions.DontRequireReceiver);
			m_bPlayerHasIn = false;
			m_gPlayer.transform.parent = null;
			Vector3 _v3Pos = Vector3.zero;
			float fTime = 0f;
			
			iTweenPath _iTweenPath = GetComponent<iTweenPath>();
			// Path flight happens only when aimed at m_PointTo_02; node 0 is moved onto the barrel
			// in x and y, with z kept.
			if(m_iNowPointTo == (int)m_PointTo_02 && _iTweenPath){
				int _iNodesCount = _iTweenPath.nodes.Count;
				Vector3[] _v3MovePath = new Vector3[_iNodesCount];
				float _fDistencex = transform.position.x - _iTweenPath.nodes[0].x;
				float _fDistencey = transform.position.y - _iTweenPath.nodes[0].y;
				for (int i = 0; i < _iNodesCount; i++) {				
					_v3MovePath[i].Set(_iTweenPath.nodes[i].x + _fDistencex, _iTweenPath.nodes[i].y + _fDistencey, _iTweenPath.nodes[i].z);
				}
				if(m_bReleasePlayer){
					iTween.MoveTo(m_gPlayer, iTween.Hash("path", _v3MovePath, "time", m_fFireBezierSpeed, "movetopath", false, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteFire", "oncompletetarget", gameObject));
				}else{
					iTween.MoveTo(m_gPlayer, iTween.Hash("path", _v3MovePath, "time", m_fFireBezierSpeed, "movetopath", false, "easetype", iTween.EaseType.linear));
				}
			}else{
				_v3Pos = m_barre.FindChild("fun_barrel_01").FindChild("PointToFire").position;
				
				// Flight time grows with distance: 25 units at m_fFireSpeed 0.4 give 25 * 0.02 *
				// 0.4 = 0.2 s.
				fTime = Vector3.Distance(_v3Pos, m_barre.position) * 0.02f * m_fFireSpeed;
				
				if(m_bReleasePlayer){
					iTween.MoveTo(m_gPlayer, iTween.Hash("position", _v3Pos, "time", fTime , "easetype", m_etEaseType, "oncomplete", "OnCompleteFire", "oncompletetarget", gameObject));
				}else{
					iTween.MoveTo(m_gPlayer, iTween.Hash("position", _v3Pos, "time", fTime , "easetype", m_etEaseType));
				}
			}
			
			if(m_gBarrelFireEffect){
				// A new effect instance is placed at the barrel with its rotation and removed
				// after 5 s.
				GameObject explosion = Instantiate(m_gBarrelFireEffect, m_barre.position, m_barre.rotation) as GameObject;
				if(m_bAutoFire){
					Transform explosionLight = explosion.transform.FindChild("light");
					explosionLight.rotation = new Quaternion(explosionLight.rotation.x, explosionLight.rotation.y, 0f, 0f);
					explosion.transform.Rotate(90f,0,0);
				}
				Destroy(explosion, 5f);
			}
			if(m_barrelType == BarrelType.e_BarrelEmphasize || m_barrelType == BarrelType.e_BarrelLinkEndPoint){
				Invoke("DestroyBarrel", 0.2f);
			}
			
			m_gPlayer.SendMessage("PlayAnimationBarrelOut",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void DestroyBarrel(){
		// Control is handed back here only if the player is still held.
		if(m_bPlayerHasIn){
			OnCompleteFire();
		}
		GetComponent<BoxCollider>().enabled = false;
		if(m_gBarrelExplosionEffect){
			GameObject explosion = Instantiate(m_gBarrelExplosionEffect, transform.position, Quaternion.identity) as GameObject;

			Destroy(explosion, 2f);
		}
		// The barrel fades out but stays active; ReInstanll fades it back in.
		iTween.FadeTo(gameObject, 0f, 0.5f);
	}
	
	void OnCompleteFire(){
		m_gPlayer.SendMessage("ReleaseControl",SendMessageOptions.DontRequireReceiver);
		HeroController.SetZOrder(transform.position.z);
		m_gPlayer = null;
	}
}
