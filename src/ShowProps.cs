/*
 * Adds up the time the player spends inside this trigger. Once that reaches m_fTriggerTime,
 * ShowTheProps runs once: one prop per m_gNewProps slot spawns at m_gFirePos and is tweened, in
 * 0.25 s staggers, onto a circle around m_gCircleMoveCenter whose radius is that center's distance
 * to m_gTargetPoint. When the last tween completes, SetPropMove switches on the colliders and adds
 * orbiting RotateItems. ReInstanll destroys the spawned props and re-arms the trigger.
 */
using UnityEngine;

public class ShowProps : MonoBehaviour
{
	public GameObject[] m_gNewProps;
	public GameObject m_gFirePos;
	public GameObject m_gPropPre;
	public GameObject m_gTargetPoint;
	public GameObject m_gCircleMoveCenter;
	public float m_fTriggerTime = 5.0f;
	public GameObject m_gEffect;
	bool m_bPlayerIsHere;
	float m_fPlayerHereTime = 0;
	public float m_fSpeed = 1.0f;
	bool m_bHadDone;
	float m_f2PI = 6.2831855f;

	// Use this for initialization
	void Start ()
	{
		GetComponent<MeshRenderer>().enabled = false;
		m_gCircleMoveCenter.GetComponent<MeshRenderer>().enabled = false;
		m_gTargetPoint.GetComponent<MeshRenderer>().enabled = false;
	}

	void ReInstanll()
	{
		GetComponent<BoxCollider>().enabled = true;
		m_bHadDone = false;
		m_bPlayerIsHere = false;
		m_fPlayerHereTime = 0;
		for (int i = 0; i < m_gNewProps.Length; i++)
		{
			if (m_gNewProps[i])
			{
				// Stopping the tween first halts any movement still in flight, including the last
				// prop's pending SetPropMove callback.
				iTween.Stop(m_gNewProps[i]);
				Destroy(m_gNewProps[i]);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bPlayerIsHere && !m_bHadDone)
		{
			// Leaving only pauses the count and does not reset it. For example, 3 s on one visit
			// plus 2 s on a later visit reaches a 5 s threshold.
			m_fPlayerHereTime += Time.deltaTime;
			if (m_fPlayerHereTime >= m_fTriggerTime)
			{
				// The flag is set before spawning so the props appear only once until ReInstanll
				// clears it.
				m_bHadDone = true;
				ShowTheProps();
			}
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			m_bPlayerIsHere = true;
		}
	}

	void OnTriggerStay(Collider _other)
	{
		if (_other.tag == "Player")
		{
			m_bPlayerIsHere = true;
		}
	}
	
	void OnTriggerExit(Collider _other)
	{
		if (_other.tag == "Player")
		{
			m_bPlayerIsHere = false;
		}
	}

	public void ShowTheProps()
	{
		BoxCollider _bc = GetComponent<BoxCollider>();
		_bc.enabled = false;
		Vector3 _v3 = m_gTargetPoint.transform.position;
		_v3.z = 0;
		float _time = 0.25f;
		float _distance = Vector3.Distance(m_gTargetPoint.transform.position, m_gCircleMoveCenter.transform.position);
		int _numObj = m_gNewProps.Length;
		for (int i = 0; i < _numObj; i++)
		{
			m_gNewProps[i] = Instantiate(m_gPropPre, m_gFirePos.transform.position ,new Quaternion(0, 0, 0, 0)) as GameObject;
			// Colliders stay off during the fly-out, so the props cannot be collected before
			// SetPropMove runs.
			m_gNewProps[i].GetComponent<BoxCollider>().enabled = false;
			// Prop i targets angle 2π·i/n measured from +X. With 4 props and radius 10, prop 1
			// goes to center + (0, 10, 0).
			_v3 = new Vector3(Mathf.Cos(m_f2PI / _numObj * i) * _distance, Mathf.Sin(m_f2PI / _numObj * i) * _distance, 0 ) + m_gCircleMoveCenter.transform.position;
			// All tweens share m_fSpeed, and the last prop has the longest delay (i·0.25 s), so it
			// finishes last. Its oncomplete therefore hands SetPropMove the whole array once every
			// prop is in place.
			if (i == _numObj - 1)
			{
				iTween.MoveTo(m_gNewProps[i], iTween.Hash( "position", _v3, "time", m_fSpeed, "easetype", iTween.EaseType.linear, "delay", i * _time,
				                                         "oncomplete", "SetPropMove", "oncompletetarget",gameObject ,"oncompleteparams", m_gNewProps));
			}
			else
			{
				iTween.MoveTo(m_gNewProps[i], iTween.Hash( "position", _v3, "time", m_fSpeed, "easetype", iTween.EaseType.linear, "delay", i * _time));
			}
			
		}
		if (m_gEffect)
		{
			GameObject _go = Instantiate(m_gEffect, m_gCircleMoveCenter.transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
			Destroy(_go, 5.0f);
		}
	}
	
	void SetPropMove(GameObject[] _obj)
	{
		float _distance = Vector3.Distance(m_gTargetPoint.transform.position, m_gCircleMoveCenter.transform.position);
		// The radius and angle step match ShowTheProps, so each orbit starts from the spot where
		// its prop landed.
		float _f2PiDivide = m_f2PI / _obj.Length;
		for(int i = 0; i < _obj.Length; i++)
		{
			_obj[i].GetComponent<BoxCollider>().enabled = true;
			RotateItem _rotateItem = _obj[i].AddComponent<RotateItem>();
			_rotateItem.m_RotateAxis = RotateItem.RotateAxis.e_RotateAxis_Z;
			_rotateItem.SetNowAngle(_f2PiDivide * i);
			_rotateItem.SetRotate(m_gCircleMoveCenter.transform.position, _distance, 1.0f);
		}
	}
}
