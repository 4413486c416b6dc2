/*
 * Runs a barrel that catches the Player on trigger contact, holds it at the MainBarrel child,
 * aims, and launches it along a path or toward a point. Start records the home position and calls
 * ReInstanll, which restores position, aim and state. SetPointRang then fixes the arc that Update,
 * TurnLeft, TurnRight and TurnAround step through while a player is held. OnTriggerEnter takes the
 * player and gates Fire behind CanFireNow, which every turn closes and re-schedules. Fire lets the
 * player go, and OnCompleteFire, reached by a tween callback or by DestroyBarrel, hands control
 * back and clears m_gPlayer.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BarrelController : MonoBehaviour {
	/// <summary>
	/// Each value is a count of 45-degree steps about z: the barrel is rotated to index * 45
	/// degrees, so Up is 0 and UpLeft is 7 (315). Null (-1) is what the &gt;= 0 checks treat as no
	/// direction.
	/// </summary>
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
	/// <summary>
	/// Picks which arc SetPointRang allows for three- and five-direction barrels; each face shifts
	/// the arc by two steps (90 degrees).
	/// </summary>
	public enum FaceTo{
		e_FaceToTop,
		e_FaceToRight,
		e_FaceToDown,
		e_FaceToLeft,
	}
	public FaceTo m_faceTo;
	/// <summary>
	/// The numeric value is the number of directions. One never turns, Three and five sweep back
	/// and forth inside the SetPointRang arc, and Fore steps a quarter turn at a time through
	/// TurnAround.
	/// </summary>
	public enum FireDirection{
		e_FireDirctionOne = 1,
		e_FireDirctionThree = 3,
		e_FireDirctionFore = 4,
		e_FireDirctionfive = 5,
	}
	public FireDirection m_fireDirection = FireDirection.e_FireDirctionOne;

	public enum BarrelType{
		e_BarrelGuideLines = 0,	//只靠箭头类型的
		e_BarrelEmphasize,		//需要强调的炮口
		e_BarrelLink,			//有关联的炮口
		e_BarrelLinkEndPoint,	//关联炮口的终结炮口
	}
	public BarrelType m_barrelType;

	/// <summary>
	/// Null (-1) means a manual barrel, or an auto-fire one without a target, keeps its current
	/// aim when the player gets in; zero and above forces that aim and resets the sweep range
	/// around it.
	/// </summary>
	public PointTo m_WithPlayerPointTo = PointTo.e_PointToNull;	//当玩家自己坐上炮口的方向

	public iTween.EaseType m_etEaseType = iTween.EaseType.linear;

	public GameObject m_gTargetToFire;		//Target to fire
	public GameObject m_gLookAtTargetAwak;		//炮弹初始朝向

	public float m_fAutoTurnSpeed = 0.3f;	//自动转向时转向速度
	public float m_fFireSpeed = 0.4f;		//发射速度
	public float m_fTurnInterval = 1.5f;	//转向间隔
	public float m_fFireInterval = 0.3f;	//允许开火间隔
	public bool m_bAutoFire = true;		//开启自动开火

	public Transform m_gBarrelFireEffect;		//爆炸特效
	public GameObject m_gPlayerInEffect;	//人物进入特效
	public bool m_bReleasePlayer = false;	//发射时释放人物

	public GameObject m_gBarrelExplosionEffect;	//马桶释放玩家后的爆炸特效
	public Material[] m_mrBarreSign = new Material[4];	//炮筒回收玩家的标记

	private Transform m_barre;
	private Transform selfTransfrom;
	/// <summary>
	/// Current direction index. It can exceed 7, because arcs that pass Up count it as 8, 9 or 10
	/// to keep the min/max comparisons in order; index * 45 still gives the same angle (8 * 45 =
	/// 360).
	/// </summary>
	public int m_iNowPointTo;
	/// <summary>
	/// Duration in seconds of the turning tweens, not a rate.
	/// </summary>
	private float m_fAngleTurnSpeed = 0.3f;	//角度改变速度

	private GameObject m_gPlayer;
	private bool m_bPlayerHasIn = false;
	/// <summary>
	/// Seconds gathered toward the next timed turn.
	/// </summary>
	private float m_fTurnTimeStep = 0f;
	/// <summary>
	/// Sweep direction: false steps up with TurnRight, true steps down with TurnLeft; it flips at
	/// each end of the arc.
	/// </summary>
	private bool m_bTurnDirection = false;
	/// <summary>
	/// Gate for Fire; every turn clears it, and a delayed CanFireNow sets it again after
	/// m_fFireInterval.
	/// </summary>
	private bool m_bCanFireNow = false;
	/// <summary>
	/// World position captured in Start and restored by ReInstanll.
	/// </summary>
	private Vector3 m_v3InitPos;

	/// <summary>
	/// Inclusive index range for sweeping, set by SetPointRang; One and Fore barrels leave it
	/// untouched.
	/// </summary>
	private int m_iMinTurnRang;
	private int m_iMaxTurnRang;

	/// <summary>
	/// Chooses how a held player is aimed at m_gTargetToFire: true turns the barrel with LookTo,
	/// false rotates it flat about z.
	/// </summary>
	public bool m_bIsFaceZ = false;
	
	public AudioClip audioClipIn;
	public float volumeIn = 1f;
	public AudioClip audioClipOut;
	public float volumeOut = 1f;

	/// <summary>
	/// References are cached before ReInstanll runs, since ReInstanll reads selfTransfrom, m_barre
	/// and m_v3InitPos.
	/// </summary>
	void Start () {
		gameObject.tag = "Barrel";
		Renderer[] renderList = GetComponentsInChildren<Renderer>();
		m_barre = transform.FindChild("MainBarrel");
		m_v3InitPos = transform.position;
		selfTransfrom = transform;
		ReInstanll();
	}
	/// <summary>
	/// Puts the barrel back in its pre-entry state. It cancels every pending invoke on this
	/// component, re-enables the collider and the object that DestroyBarrel turns off, and hides
	/// the fire effect.
	/// </summary>
	void ReInstanll(){
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_bPlayerHasIn = false;
		m_fTurnTimeStep = 0f;
		m_bTurnDirection = false;
		m_bCanFireNow = false;
		selfTransfrom.position = m_v3InitPos;
		gameObject.SetActiveRecursively(true);	//特效
		resetEff();
		m_iNowPointTo = (int)( m_startPointTo);
		m_barre.rotation = new Quaternion(0f, 0f, 0f, 0f);
		Transform fun_barrel_01 = m_barre.FindChild("fun_barrel_01");
		fun_barrel_01.rotation = new Quaternion(0f, 0f, 0f, 0f);
		
		//自动开炮口，则初始方向为目标方向
		if(m_gTargetToFire){
			// With a look-at target, the inner fun_barrel_01 is tilted so that LookTo, over 1.5 s,
			// can point it; otherwise the barrel snaps within 0.1 s to m_startPointTo * 45 degrees
			// about z, e.g. DownRight (3) gives 135.
			if(m_gLookAtTargetAwak){
				fun_barrel_01.eulerAngles = new Vector3(0, 270f, 270f);
				iTween.LookTo( m_barre.gameObject,m_gLookAtTargetAwak.transform.position, 1.5f);
			}else{
				iTween.RotateTo(m_barre.gameObject, iTween.Hash("y", 0, "x", 0, "z", (int)(m_startPointTo) * 45, "time", .1f));
			}
		}else{
			if(m_gLookAtTargetAwak){
				fun_barrel_01.eulerAngles = new Vector3(0, 270f, 270f);
				iTween.LookTo( m_barre.gameObject,m_gLookAtTargetAwak.transform.position, 1.5f);
			}else{
				fun_barrel_01.eulerAngles = new Vector3(0, 0, 0);
				iTween.RotateTo(m_barre.gameObject, iTween.Hash("z", m_iNowPointTo * 45, "time", .1f));
			}
		}

		// The sweep arc is computed only for barrels aimed by index; LookTo-aimed barrels leave
		// the range fields as they were.
		if(!m_gLookAtTargetAwak)
		 	SetPointRang(m_startPointTo);
		
	}
	/// <summary>
	/// Sets m_iNowPointTo and the inclusive sweep arc for the current m_faceTo. A start index
	/// inside the arc is kept, and one outside falls back to the arc's minimum.
	/// </summary>
	void SetPointRang(PointTo _pointTo){
		m_iNowPointTo = (int)_pointTo;
		int _iStartPointTo = (int)_pointTo;
		if(m_fireDirection == FireDirection.e_FireDirctionThree){
			if(m_faceTo == FaceTo.e_FaceToRight){
				m_iMinTurnRang = 1;
				m_iMaxTurnRang = 3;
				m_iNowPointTo = (_iStartPointTo >= m_iMinTurnRang && _iStartPointTo <= m_iMaxTurnRang) ? _iStartPointTo : m_iMinTurnRang;
			}else if(m_faceTo == FaceTo.e_FaceToDown){
				m_iMinTurnRang = 3;
				m_iMaxTurnRang = 5;
				m_iNowPointTo = (_iStartPointTo >= m_iMinTurnRang && _iStartPointTo <= m_iMaxTurnRang) ? _iStartPointTo : m_iMinTurnRang;
			}else if(m_faceTo == FaceTo.e_FaceToLeft){
				m_iMinTurnRang = 5;
				m_iMaxTurnRang = 7;
				m_iNowPointTo = (_iStartPointTo >= m_iMinTurnRang && _iStartPointTo <= m_iMaxTurnRang) ? _iStartPointTo : m_iMinTurnRang;
			}else if(m_faceTo == FaceTo.e_FaceToTop){
				// The top arc wraps past Up, so Up and UpRight count as 8 and 9. For example Up
				// (0) becomes 8, which is inside 7..9, and still aims at 8 * 45 = 360 degrees.
				m_iMinTurnRang = 7;
				m_iMaxTurnRang = 9;
				
				m_iNowPointTo = (_iStartPointTo <= (int)PointTo.e_PointToUpRight && _iStartPointTo >= (int)PointTo.e_PointToUp) ? (m_iNowPointTo + 8): m_iNowPointTo;
				m_iNowPointTo = ((m_iNowPointTo >= m_iMinTurnRang) && (m_iNowPointTo <= m_iMaxTurnRang)) ? m_iNowPointTo : m_iMinTurnRang;
			}
			
		}else if(m_fireDirection == FireDirection.e_FireDirctionfive){
			if(m_faceTo == FaceTo.e_FaceToRight){
				m_iMinTurnRang = (int)PointTo.e_PointToUp;
				m_iMaxTurnRang = (int)PointTo.e_PointToDown + (int)PointTo.e_PointToUp;
				// The arc is 0..4, Up to Down. Up is first counted as 8, which lies outside it, so
				// the next line brings it back to 0; Right (2) stays 2.
				m_iNowPointTo = _iStartPointTo == 0 ? 8 : _iStartPointTo;
				m_iNowPointTo = ((m_iNowPointTo >= m_iMinTurnRang) && (m_iNowPointTo <= m_iMaxTurnRang)) ? m_iNowPointTo : m_iMinTurnRang;
			}else if(m_faceTo == FaceTo.e_FaceToDown){
				m_iMinTurnRang = 2;
				m_iMaxTurnRang = 2 + (int)PointTo.e_PointToDown + (int)PointTo.e_PointToUp;
				m_iNowPointTo = (_iStartPointTo >= m_iMinTurnRang && _iStartPointTo <= m_iMaxTurnRang) ? _iStartPointTo : m_iMinTurnRang;
			}else if(m_faceTo == FaceTo.e_FaceToLeft){
				m_iMinTurnRang = 4;
				m_iMaxTurnRang = 4 + (int)PointTo.e_PointToDown + (int)PointTo.e_PointToUp;
				// Arc 4..8 reaches Up, so Up (0) becomes 8 and stays inside the arc.
				m_iNowPointTo = m_iNowPointTo == 0 ? 8 : m_iNowPointTo;
				m_iNowPointTo = ((m_iNowPointTo >= m_iMinTurnRang) && (m_iNowPointTo <= m_iMaxTurnRang)) ? m_iNowPointTo : m_iMinTurnRang;
				
			}else if(m_faceTo == FaceTo.e_FaceToTop){
				m_iMinTurnRang = 6;
				m_iMaxTurnRang = 6 + (int)PointTo.e_PointToDown + (int)PointTo.e_PointToUp;
				
				// Arc 6..10 wraps past Up, so indices 0..2 become 8..10; e.g. Right (2) becomes
				// 10.
				m_iNowPointTo = (_iStartPointTo <= 2 && _iStartPointTo >= 0) ? (m_iNowPointTo + 8): m_iNowPointTo;
				m_iNowPointTo = ((m_iNowPointTo >= m_iMinTurnRang) && (m_iNowPointTo <= m_iMaxTurnRang)) ? m_iNowPointTo : m_iMinTurnRang;
			}
		}

	}

	/// <summary>
	/// Only manual barrels turn on a timer while a player is held; auto-fire barrels fire through
	/// the Invoke set in OnTriggerEnter. Each time m_fTurnInterval passes, Fore barrels step a
	/// quarter turn and sweeping barrels step one 45-degree notch.
	/// </summary>
	void Update () {
		if(!m_bAutoFire){
			if(m_bPlayerHasIn){
				if(m_fireDirection != FireDirection.e_FireDirctionOne){
					m_fTurnTimeStep += Time.deltaTime;
					if(m_fTurnTimeStep >= m_fTurnInterval){
						m_fTurnTimeStep = 0f;
						if(m_fireDirection == FireDirection.e_FireDirctionFore){
							TurnAround();
						}else if(m_bTurnDirection){
							TurnLeft();
						}else{
							TurnRight();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A contact is ignored while a player is held. The player is parented to the barrel, made
	/// kinematic and snapped to MainBarrel, so it follows the barrel without physics.
	/// </summary>
	void OnTriggerEnter(Collider _other){
		if(_other.tag == "Player" && !m_bPlayerHasIn){			
			NGUITools.PlaySound(audioClipIn,volumeIn);
			_other.SendMessage("GetControl",selfTransfrom,SendMessageOptions.DontRequireReceiver);
			
			m_gPlayer = _other.gameObject;
			m_bPlayerHasIn = true;
			iTween.Stop(m_gPlayer);
			m_fTurnTimeStep = 0f;
			
			// Children receive DidGetIn and this object receives BeginMove; Fire sends the
			// matching DidGetOut and StopMove.
			BroadcastMessage("DidGetIn", false, SendMessageOptions.DontRequireReceiver);
			SendMessage("BeginMove", SendMessageOptions.DontRequireReceiver);
			
			_other.transform.parent = selfTransfrom;
			if(_other.attachedRigidbody){
				_other.attachedRigidbody.isKinematic = true;
			}
			_other.transform.position = m_barre.position;

			// Firing stays blocked for m_fFireInterval after entry.
			Invoke("CanFireNow", m_fFireInterval);
			
			//玩家自己坐上时，自动把炮口转到一个方向
			if(m_bAutoFire){	//自动开炮口 
				if(m_gTargetToFire){
					if(m_bIsFaceZ){
						// Unless ReInstanll already tilted it for the look-at target, the inner
						// barrel gets the same tilt before LookTo turns the barrel toward
						// m_gTargetToFire.
						if(!m_gLookAtTargetAwak)
							SetBarrelNomalAngle(true);
						float _fAngle = Vector3.Angle(Vector3.up, m_gTargetToFire.transform.position - m_barre.position);
						iTween.LookTo(m_barre.gameObject, m_gTargetToFire.transform.position, m_fAutoTurnSpeed);
					}else{
						// Angle from world up to the target, 0 to 180, negated when the target is
						// to the right; e.g. a target level with the barrel and to its right gives
						// 90, then -90.
						float _fAngle = Vector3.Angle(Vector3.up, m_gTargetToFire.transform.position - m_barre.position);
						if(m_gTargetToFire.transform.position.x > m_barre.position.x){
							_fAngle = -_fAngle;
						}
					    iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", _fAngle, "time", m_fAngleTurnSpeed));
					}
				}else if( (int)m_WithPlayerPointTo >= 0){
					// A barrel tilted for m_gLookAtTargetAwak is untilted first, so only the z
					// rotation to m_WithPlayerPointTo * 45 decides the aim.
					if(m_gLookAtTargetAwak)
						SetBarrelNomalAngle(false);
					iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", (int)(m_WithPlayerPointTo) * 45, "time", m_fAngleTurnSpeed));
				}
			}else{
				// Manual barrels with a forced direction aim as the auto branch does, then rebuild
				// the sweep arc from m_WithPlayerPointTo so the timed sweep starts there.
				if( (int)m_WithPlayerPointTo >= 0){
					if(m_gTargetToFire){
						if(m_bIsFaceZ){
							if(!m_gLookAtTargetAwak)
								SetBarrelNomalAngle(true);
							float _fAngle = Vector3.Angle(Vector3.up, m_gTargetToFire.transform.position - m_barre.position);
							iTween.LookTo(m_barre.gameObject, m_gTargetToFire.transform.position, m_fAutoTurnSpeed);
						}else{
							float _fAngle = Vector3.Angle(Vector3.up, m_gTargetToFire.transform.position - m_barre.position);
							if(m_gTargetToFire.transform.position.x > m_barre.position.x){
								_fAngle = -_fAngle;
							}
						    iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", _fAngle, "time", m_fAngleTurnSpeed));
						}
					}else{
						if(m_gLookAtTargetAwak)
							SetBarrelNomalAngle(false);
						iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", (int)(m_WithPlayerPointTo) * 45, "time", m_fAngleTurnSpeed));
					}
					SetPointRang(m_WithPlayerPointTo);
				}
			}
			
			if(m_gPlayerInEffect){
				// Spawned one unit along z from the player and removed after 0.4 s.
				GameObject effect = Instantiate(m_gPlayerInEffect, _other.transform.position + new Vector3(0f, 0f, 1f), Quaternion.Euler(90f, 180f, 0f)) as GameObject;	//玩家进入炮管时的特效

				Destroy(effect, 0.4f);
			}
			
			// Auto-fire opens the gate at once and fires after the aim time m_fAutoTurnSpeed plus
			// 0.2 s, e.g. 0.5 s with the default 0.3.
			if(m_bAutoFire){
				m_bCanFireNow = true;
				Invoke("Fire", m_fAutoTurnSpeed + 0.2f);	//开燚
			}
		}
	}
	/// <summary>
	/// Sets the inner fun_barrel_01 world angles as if MainBarrel were unrotated, then restores
	/// MainBarrel's rotation so the child's tilt is carried with it. True applies the look-at tilt,
	/// false clears it.
	/// </summary>
	void SetBarrelNomalAngle(bool _lookTarget){
		Quaternion _quaternion = m_barre.rotation;
		m_barre.rotation = new Quaternion(0, 0, 0, 0);
		Transform fun_barrel_01 = m_barre.FindChild("fun_barrel_01");
		fun_barrel_01.eulerAngles = _lookTarget ? new Vector3(0, 270f, 270f) : new Vector3(0, 0, 0);
		m_barre.rotation = _quaternion;
	}

	/// <summary>
	/// Steps one notch toward m_iMaxTurnRang; RotateBy counts in whole turns, so .125 is 45
	/// degrees. At the top of the arc it reverses the sweep and sets the timer past the interval,
	/// so the next Update turns back at once.
	/// </summary>
	public void TurnRight(){
		if(m_fireDirection != FireDirection.e_FireDirctionOne){
			if(m_iNowPointTo < m_iMaxTurnRang){
				m_iNowPointTo++;
				m_bCanFireNow = false;
				Invoke("CanFireNow", m_fFireInterval);
				iTween.RotateBy(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", .125f, "time", m_fAngleTurnSpeed));
			}else{
				m_bTurnDirection = true;
				m_fTurnTimeStep = m_fTurnInterval + 1f;
			}
		}
	}
	/// <summary>
	/// Mirror of TurnRight, stepping toward m_iMinTurnRang and reversing at the bottom.
	/// </summary>
	public void TurnLeft(){
		if(m_fireDirection != FireDirection.e_FireDirctionOne){
			if(m_iNowPointTo > m_iMinTurnRang){
				m_iNowPointTo--;
				m_bCanFireNow = false;
				Invoke("CanFireNow", m_fFireInterval);
				iTween.RotateBy(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", -.125f, "time", m_fAngleTurnSpeed));
			}else{
				m_bTurnDirection = false;
				m_fTurnTimeStep = m_fTurnInterval + 1f;
			}
		}
	}
	/// <summary>
	/// Adds two steps (90 degrees) and wraps past Left to Up: from 0 it goes 2, 4, 6, 0, and from
	/// an odd start such as 1 it goes 3, 5, then 0.
	/// </summary>
	public void TurnAround(){
		m_iNowPointTo += (int)PointTo.e_PointToRight;
		if(m_iNowPointTo > (int)PointTo.e_PointToLeft){
			m_iNowPointTo = (int)PointTo.e_PointToUp;
		}
		
		m_bCanFireNow = false;
		Invoke("CanFireNow", m_fFireInterval);
		iTween.RotateTo(m_barre.gameObject, iTween.Hash("x", 0, "y", 0, "z", m_iNowPointTo * 45, "time", m_fAngleTurnSpeed));
	}
	
	void CanFireNow(){
		m_bCanFireNow = true;
	}

	/// <summary>
	/// Launches the held player only after the entry or turn delay has passed. Control is handed
	/// back in OnCompleteFire, which is scheduled at the tween's end only when m_bReleasePlayer is
	/// set, or is called from DestroyBarrel.
	/// </summary>
	public void Fire(){
		if(m_gPlayer != null && m_bPlayerHasIn && m_bCanFireNow){
			NGUITools.PlaySound(audioClipOut,volumeOut);
			SendMessage("StopMove", SendMessageOptions.DontRequireReceiver);
			m_gPlayer.transform.parent = null;
			BroadcastMessage("DidGetOut", SendMessageOptions.DontRequireReceiver);
			m_bPlayerHasIn = false;

			
			Vector3 _v3Pos = Vector3.zero;

			float fTime = 0f;
			iTweenPath _iTweenPath = GetComponent<iTweenPath>();
			if(_iTweenPath){
				// The path's nodes are shifted in x and y so node 0 lands on the barrel, with z
				// kept. For example, a barrel at (10, 5) and node 0 at (2, 1) give an offset of
				// (8, 4).
				int _iNodesCount = _iTweenPath.nodes.Count;
				Vector3[] _v3MovePath = new Vector3[_iNodesCount];
				float _fDistencex = selfTransfrom.position.x - _iTweenPath.nodes[0].x;
				float _fDistencey = selfTransfrom.position.y - _iTweenPath.nodes[0].y;
				for (int i = 0; i < _iNodesCount; i++) {				
					_v3MovePath[i].Set(_iTweenPath.nodes[i].x + _fDistencex, _iTweenPath.nodes[i].y + _fDistencey, _iTweenPath.nodes[i].z);
				}
				if(m_bReleasePlayer){
					iTween.MoveTo(m_gPlayer, iTween.Hash("path", _v3MovePath, "time", m_fFireSpeed, "movetopath", false, "easetype", iTween.EaseType.linear, "oncomplete", "OnCompleteFire", "oncompletetarget", gameObject));
				}else{
					iTween.MoveTo(m_gPlayer, iTween.Hash("path", _v3MovePath, "time", m_fFireSpeed, "movetopath", false, "easetype", iTween.EaseType.linear));
				}
			}else{
				if(m_gTargetToFire)
					_v3Pos = m_gTargetToFire.transform.position;
				else
					_v3Pos = m_barre.FindChild("fun_barrel_01").FindChild("PointToFire").position;
			
				// Flight time grows with distance: 50 units at m_fFireSpeed 0.4 gives 50 * 0.02 *
				// 0.4 = 0.4 s.
				fTime = Vector3.Distance(_v3Pos, m_barre.position) * 0.02f * m_fFireSpeed;
				
				if(m_bReleasePlayer){
					iTween.MoveTo(m_gPlayer, iTween.Hash("position", _v3Pos, "time", fTime, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "OnCompleteFire", "oncompletetarget", gameObject));
				}else{
					iTween.MoveTo(m_gPlayer, iTween.Hash("position", _v3Pos, "time", fTime, "easetype", m_etEaseType));
				}
			}

			// The effect child is shown, and resetEff hides it again 0.5 s later.
			if(m_gBarrelFireEffect){
				m_gBarrelFireEffect.gameObject.SetActiveRecursively(true);
				Invoke("resetEff", 0.5f);
			}
			
			// Emphasize and LinkEndPoint barrels are taken down 0.2 s after firing.
			if(m_barrelType == BarrelType.e_BarrelEmphasize || m_barrelType == BarrelType.e_BarrelLinkEndPoint){
				Invoke("DestroyBarrel", 0.2f);
			}
			
			m_gPlayer.SendMessage("PlayAnimationBarrelOut",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void resetEff(){
		if(m_gBarrelFireEffect != null)
			m_gBarrelFireEffect.gameObject.SetActiveRecursively(false);
	}
	
	public void DestroyBarrel(){
		Debug.Log("Release");
		// Only while someone is still held, or still on a releasing flight whose end the barrel,
		// inactive by then, will not hear; otherwise m_gPlayer may be null by now.
		if(m_gPlayer && (m_bPlayerHasIn || m_bReleasePlayer)){
			OnCompleteFire();
		}
		GetComponent<BoxCollider>().enabled = false;
		if(m_gBarrelExplosionEffect){
			GameObject explosion = Instantiate(m_gBarrelExplosionEffect, selfTransfrom.position, Quaternion.identity) as GameObject;

			Destroy(explosion, 2f);
		}
		
		// Deactivates the whole barrel; ReInstanll reactivates it and re-enables the collider.
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Hands control back and sets the z order from the barrel's depth. It needs m_gPlayer, which
	/// is why DestroyBarrel checks it; clearing it here keeps DestroyBarrel from calling it again.
	/// </summary>
	void OnCompleteFire(){
		Debug.Log("release2");
		m_gPlayer.SendMessage("ReleaseControl",SendMessageOptions.DontRequireReceiver);
		HeroController.SetZOrder(selfTransfrom.position.z);
		m_gPlayer = null;
	}
}
