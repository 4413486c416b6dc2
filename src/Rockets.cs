/*
 * When BeAttack is called, the object disables its collider and plays "Play". On the first attack
 * only, it schedules NewPorps 0.63 s later. NewPorps spawns a prop at the child propStartPos,
 * tweens it upward, then bounces it partway back down. ReInstanll turns the collider back on and
 * crossfades to "Standby".
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Rockets : MonoBehaviour 
{
	public GameObject m_gPorpsPre;
	public float m_fPos_Z = 0;
	bool m_bHadCreated;
	public float m_fRiseUpHeight = 25.0f;
	public float m_fSpeed = 1.0f;
	// Use this for initialization
	void Start ()
	{
		// Multiplying by 1.0 leaves the clip at its authored speed.
		animation["Play"].speed = animation["Play"].speed * 1.0f;
	}

	void ReInstanll()
	{
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		animation.CrossFade("Standby");
	}
	
	
	public void BeAttack()
	{
		GetComponent<BoxCollider>().enabled = false;
		animation.Play("Play");
		// m_bHadCreated is set in NewPorps, so only the first attack spawns a prop and later ones
		// just replay the animation.
		if (!m_bHadCreated)
		{
			Invoke("NewPorps", 0.63f);
		}
	}

	void NewPorps()
	{
		m_bHadCreated = true;
		Vector3 _v3 = transform.Find("propStartPos").position;
		GameObject _go = Instantiate(m_gPorpsPre, _v3, Quaternion.identity) as GameObject;
		
		// The first tween rises m_fRiseUpHeight and moves to depth m_fPos_Z. The second starts
		// after 0.7·m_fSpeed and settles 70% of the rise lower, so a height of 25 peaks at +25 and
		// ends at +7.5.
		_v3.y += m_fRiseUpHeight;
		_v3.z = m_fPos_Z;
		iTween.MoveTo(_go, iTween.Hash( "position", _v3, "time", m_fSpeed, "easetype", iTween.EaseType.easeOutCirc));
		
		_v3.y -= m_fRiseUpHeight * 0.7f;
		iTween.MoveTo(_go, iTween.Hash( "position", _v3, "time", m_fSpeed*2.2f,
		                                "easetype", iTween.EaseType.easeOutBounce, "delay", m_fSpeed * 0.7f));
		
	}
}
