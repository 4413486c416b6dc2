using UnityEngine;

public class SickelTurn : MonoBehaviour
{
	Transform m_CenterForm;
	Transform m_OutSideForm;
	public float m_fSpeed = 150.0f;
	// Use this for initialization
	void Start ()
	{
		// Children "group1" and "polySurface2" must exist. They spin in opposite directions about
		// Z at m_fSpeed degrees per second.
		m_CenterForm = transform.FindChild("group1");
		m_OutSideForm = transform.FindChild("polySurface2");
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_CenterForm.Rotate(0, 0, Time.deltaTime * m_fSpeed);
		m_OutSideForm.Rotate(0, 0, -Time.deltaTime * m_fSpeed);
	}
}
