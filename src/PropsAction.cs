/*
 * Places props evenly on a circle in the XY plane around m_gCenter, or around this object if
 * m_gCenter is not set. It gives each prop a RotateItem so the ring keeps orbiting, and passes
 * along lines derived from the optional slope objects. When the player enters this trigger, every
 * prop is dropped by m_fFallDownY with iTween and has its collider and orbit switched off.
 * ReInstanll lifts each prop by the same amount in 0.1 s and switches them back on.
 */
using UnityEngine;

public class PropsAction : MonoBehaviour 
{
	public GameObject[] m_gProps;
	public GameObject m_gCenter;
	public GameObject m_gSlope_1;
	public GameObject m_gSlope_2;
	public float m_fRemoveSpeed = 1.0f;
	public float m_fFallDownY = 200;
	public RotateItem.RotateAxis m_rotateAxis = RotateItem.RotateAxis.e_RotateAxis_Z;
	float m_fPI2 = 6.2831855f;
	// Use this for initialization
	void Start ()
	{
		gameObject.GetComponent<MeshRenderer>().enabled = false;
		int _numProps = m_gProps.Length;
		if (_numProps > 0)
		{
			// This is the angle step between neighbours. With 4 props it is 2π/4 ≈ 1.571 rad, so
			// they sit 90 degrees apart.
			float _arcfactor = m_fPI2 / _numProps;
			Vector3 _center;
			if (m_gCenter)
			{
				_center = m_gCenter.transform.position;
			}
			else
			{
				_center = transform.position;
			}
			// Every prop uses the radius measured from the first prop, so the starting distances
			// of the other props do not matter.
			float _r = Vector3.Distance(m_gProps[0].transform.position, _center);
			Vector3 _v3 = Vector3.zero;
			float _k_1 = 0;
			float _b_1 = 0;
			if (m_gSlope_1)
			{
				// Slope k and intercept b of the line y = k·x + b through the center and
				// m_gSlope_1.
				_k_1 = (m_gSlope_1.transform.position.y - _center.y) / (m_gSlope_1.transform.position.x - _center.x);
				_b_1 = _center.y - _k_1 * _center.x;
			}
			float _k_2 = 0;
			float _b_2 = 0;
			if (m_gSlope_2)
			{
				// This line uses z as its run and doubles the slope before the intercept is taken,
				// so b_2 fits the doubled slope.
				_k_2 = (m_gSlope_2.transform.position.y - _center.y) / (m_gSlope_2.transform.position.z - _center.z) * 2f;
				_b_2 = _center.y - _k_2 * _center.z;
			}
			for (int i = 0; i < _numProps; i++)
			{
				// Angles are measured from +Y toward +X. With 4 props and radius r, prop 0 sits at
				// center + (0, r) and prop 1 at center + (r, 0).
				_v3 = new Vector3(Mathf.Sin(_arcfactor * i) * _r, Mathf.Cos(_arcfactor * i) * _r, 0) + _center;
				m_gProps[i].transform.position = _v3;
				RotateItem _rotateItem = m_gProps[i].AddComponent<RotateItem>();
				_rotateItem.m_RotateAxis = m_rotateAxis;
				// The starting angle given to RotateItem is the one used to place the prop, so
				// each orbit begins where its prop was put.
				_rotateItem.SetNowAngle(_arcfactor * i);
				_rotateItem.SetRotate(_center,_r, 1.5f);
				if (m_gSlope_1)
				{
					_rotateItem.SetSlop_1(m_gSlope_1.transform.position, _k_1, _b_1);
				}
				if (m_gSlope_2)
				{
					_rotateItem.SetSlop_2(m_gSlope_2.transform.position, _k_2, _b_2);
				}
			}
		}
	}

	void ReInstanll()
	{
		CancelInvoke();
		iTween.Stop(gameObject);
		int _numProps = m_gProps.Length;
		if (_numProps > 0)
		{
			for (int i = 0; i < _numProps; i++)
			{
				if (m_gProps[i])
				{
					m_gProps[i].GetComponent<BoxCollider>().enabled = true;
					// The lift is relative to the current height and reverses one drop made by
					// RemoveProps.
					iTween.MoveTo(m_gProps[i],new Vector3(m_gProps[i].transform.position.x, m_gProps[i].transform.position.y + m_fFallDownY, m_gProps[i].transform.position.z), 0.1f);
					m_gProps[i].GetComponent<RotateItem>().enabled = true;
				}
			}
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			RemoveProps();
		}
	}

	public void RemoveProps()
	{
		int _numProps = m_gProps.Length;
		if (_numProps > 0)
		{
			for (int i = 0; i < _numProps; i++)
			{
				if (m_gProps[i])
				{
					m_gProps[i].GetComponent<BoxCollider>().enabled = false;
					// The drop is relative to the current height and takes m_fRemoveSpeed seconds.
					// Disabling RotateItem stops its per-frame updates during the fall.
					iTween.MoveTo(m_gProps[i],new Vector3(m_gProps[i].transform.position.x, m_gProps[i].transform.position.y - m_fFallDownY, m_gProps[i].transform.position.z), m_fRemoveSpeed);
					m_gProps[i].GetComponent<RotateItem>().enabled = false;
				}
			}
		}
	}
}
