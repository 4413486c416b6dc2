/*
 * Slides the object along its local x axis at m_fSpeed units per second while m_bMove holds.
 */
using UnityEngine;

public class MapMove : MonoBehaviour {

	//====================================================================
	// Public Variable
	public bool m_bMove = true;	
	public float m_fSpeed = 100;
	void Start () {
	
	}

	void Update () {
		if(m_bMove)
			transform.Translate(m_fSpeed * Time.deltaTime, 0, 0);		
	}
}
