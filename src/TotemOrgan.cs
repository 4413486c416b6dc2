/*
 * A pressure totem. Between BeAttack and StopAttack, Update sinks it at m_fSpeed, and once it has
 * sunk 2.7 units TotemDoneSomething disables its collider. It then spring-tweens every
 * m_gObjToRiseUp object 60 units down. If released early, the totem rises back until its sunk
 * depth returns to zero. ReInstanll restores the totem, the counters and every saved object
 * position.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TotemOrgan : MonoBehaviour
{
	public GameObject[] m_gObjToRiseUp;
	public float m_fSpeed = 2.0f;
	float m_fRiseUpHeight = 60.0f;
	public Vector3[] m_v3ObjRiseUpInitPos;
	float m_fTotemDownH;
	float m_fDownMaxH = 2.7f;
	bool m_bPlayerIsHere;
	bool m_bHadDone;
	Vector3 m_v3InitPos;
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < m_gObjToRiseUp.Length; i++)
		{
			// m_v3ObjRiseUpInitPos must be at least as long as m_gObjToRiseUp. The saved value is
			// the lifted position, so ReInstanll returns objects to 60 above their placed height.
			m_v3ObjRiseUpInitPos[i] = m_gObjToRiseUp[i].transform.position;
			m_v3ObjRiseUpInitPos[i].y += m_fRiseUpHeight;
			
			m_gObjToRiseUp[i].transform.position = m_v3ObjRiseUpInitPos[i];
			
		}
		m_v3InitPos = transform.position;
	}

	void ReInstanll()
	{
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_bHadDone = false;
		transform.position = m_v3InitPos;
		m_bPlayerIsHere = false;
		m_fTotemDownH = 0;
		for (int i = 0; i < m_gObjToRiseUp.Length; i++)
		{
			m_gObjToRiseUp[i].transform.position = m_v3ObjRiseUpInitPos[i];
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!m_bHadDone)
		{
			if (m_bPlayerIsHere)
			{
				// At speed 2 the totem sinks 2 units per second, so 2.7 is reached after about
				// 1.35 s of uninterrupted pressure.
				transform.Translate(0, -Time.deltaTime * m_fSpeed, 0);
				m_fTotemDownH += Time.deltaTime * m_fSpeed;
				if (m_fTotemDownH >= m_fDownMaxH)
				{
					TotemDoneSomething();
				}
			}
			else
			{
				// Released early, the totem climbs back at the same speed while the counter tracks
				// its remaining depth.
				if (m_fTotemDownH > 0)
				{
					transform.Translate(0, Time.deltaTime * m_fSpeed, 0);
					m_fTotemDownH -= Time.deltaTime * m_fSpeed;
				}
			}
		}
	}

	public void BeAttack(Transform _tfObject)
	{
		m_bPlayerIsHere = true;
	}

	public void StopAttack()
	{
		m_bPlayerIsHere = false;
	}

	public void TotemDoneSomething()
	{
		m_bHadDone = true;
		BoxCollider _boxCollider = GetComponent<BoxCollider>();
		_boxCollider.enabled = false;
		m_bPlayerIsHere = false;
		for(int i = 0; i < m_gObjToRiseUp.Length; i++)
		{
			Vector3 _v3 = m_gObjToRiseUp[i].transform.position;
			// Lowering from the current position undoes the 60-unit lift applied in Start.
			_v3.y -= m_fRiseUpHeight;
			iTween.MoveTo(m_gObjToRiseUp[i], iTween.Hash("position",_v3,"time", 2.5f ,"easetype", iTween.EaseType.spring));
		}
	}
}
