/*
 * Fires a ring of props when the Player enters this trigger. Each copy of m_gPropPre leaves
 * m_gFirePos and flies to its own slot on a circle around m_gCircleMoveCenter, with the flights
 * staggered. The circle's radius is the target point's distance from that center. When the last
 * prop's tween completes it calls SetPropMove, which turns the whole array into orbiting
 * RotateItem objects. Firing turns off the trigger collider, so it fires only once until
 * ReInstanll destroys the props and turns the collider back on.
 */
using UnityEngine;

public class FireProps : MonoBehaviour {

	//====================================================================
	// Public Variable
	public GameObject m_gFirePos;
	public GameObject m_gPropPre;
	public GameObject m_gTargetPoint;
	public GameObject m_gCircleMoveCenter;
	public float m_fSpeed = 1;
	
	//====================================================================
	// Private Variable
	public GameObject[] m_gNewProp = new GameObject[16];
	private float m_f2PI = 6.2831855f;
	void Start() {
		// The object, the circle center and the target are placement markers, so their meshes are
		// hidden at runtime.
		GetComponent<MeshRenderer>().enabled = false;
		m_gCircleMoveCenter.GetComponent<MeshRenderer>().enabled = false;
		m_gTargetPoint.GetComponent<MeshRenderer>().enabled = false;
	}
	
	// 讓樹再度初始化
	private void ReInstanll()
	{
		for(int i = 0 ; i < m_gNewProp.Length ; ++i)
			if(m_gNewProp[i])
				Destroy(m_gNewProp[i]);
		GetComponent<BoxCollider>().enabled = true;
	}
	
	private void OnTriggerEnter(Collider _other)
	{
		if(_other.tag == "Player")
			FireTheProps(); 
		
	}
	
	public void FireTheProps()
	{
		GetComponent<BoxCollider>().enabled = false;
		Vector3 gTargetPos = m_gTargetPoint.transform.position;
		gTargetPos.z = 0;
		
		float deley = 0.25f;
		// The target point only sets the circle's radius; its direction from the center is not
		// used.
		float distance = Vector3.Distance(m_gTargetPoint.transform.position , m_gCircleMoveCenter.transform.position);
		int total = m_gNewProp.Length;
		
		for(int i = 0 ; i < total ; ++i)
		{
			m_gNewProp[i] = Instantiate(m_gPropPre, m_gFirePos.transform.position ,  new Quaternion(0,0,0,0)) as GameObject;
			m_gNewProp[i].GetComponent<BoxCollider>().enabled = false;
			
			// The slot angle is i times 2π/16. For i = 4 that is π/2, so the prop lands one radius
			// straight above the center after a 1.0 s delay.
			gTargetPos = new Vector3(Mathf.Cos((m_f2PI / total) * i)*distance,
				Mathf.Sin((m_f2PI / total) * i )*distance,
				0 ) + m_gCircleMoveCenter.transform.position;
			
			// The last prop has the largest delay and the same duration, so when it finishes every
			// other prop has arrived and SetPropMove gets the full array.
			if(i == total - 1)
			{
				iTween.MoveTo(m_gNewProp[i] , iTween.Hash("position" , gTargetPos ,
				"time" , m_fSpeed , 
				"easetype" , iTween.EaseType.linear,
				"delay" , deley * i,
				"oncomplete" , "SetPropMove",
				"oncompletetarget",gameObject,
				"oncompleteparams" , m_gNewProp));
			}else{
				iTween.MoveTo(m_gNewProp[i] , iTween.Hash("position" , gTargetPos ,
				"time" , m_fSpeed , 
				"easetype" , iTween.EaseType.linear,
				"delay" , deley * i));
			}
		}//for
		
	}
	
	
	private void SetPropMove(GameObject[] _props)
	{
		float distance = Vector3.Distance(m_gTargetPoint.transform.position , m_gCircleMoveCenter.transform.position);
		float angleStep = m_f2PI / _props.Length;
		
		for( int i = 0 ; i < _props.Length; ++i)
		{
			_props[i].GetComponent<BoxCollider>().enabled = true;

			RotateItem rotate = _props[i].AddComponent<RotateItem>();
			rotate.m_RotateAxis = RotateItem.RotateAxis.e_RotateAxis_Z;
			// Each RotateItem is given the same angle, angleStep * i, that its prop was flown to.
			rotate.SetNowAngle(angleStep * i);
			rotate.SetRotate(m_gCircleMoveCenter.transform.position , distance , 1);
		}
	}
}
