/*
 * Plays a one-shot launch when hit. BeAttack runs once, starts the Play animation, disables its
 * box collider and, 0.63 s later, spawns the prop prefab at the propStartPos child. iTween then
 * lifts the prop by m_fRiseUpHeight with z set to 0 and, after a delay, bounces it down by 80
 * percent of that height.
 */
using UnityEngine;

[RequireComponent (typeof (BoxCollider))]
public class Rocket : MonoBehaviour {
	
	public GameObject m_gPorpsPre;
	private bool m_bHadCreated = false;
	
	public float m_fRiseUpHeight = 25f;
	public float m_fSpeed = 1f;
	
	public void BeAttack()
	{
		// Guards against repeat hits so only one prop is ever spawned.
		if( m_bHadCreated ){
			return;
		}
		m_bHadCreated = true;
		
		AnimationState l_animState = animation["Play"];
		l_animState.speed = l_animState.speed * 1f;
		animation.Play("Play");
		Invoke("NewPorps", 0.63f);
		BoxCollider l_boxColl = GetComponent<BoxCollider>();
		l_boxColl.enabled = false;
	}
	
	
	void NewPorps()
	{
		Vector3 l_v3Pos = transform.Find("propStartPos").position;
		GameObject l_gProps 
			= Instantiate(m_gPorpsPre, l_v3Pos, Quaternion.identity) as GameObject;
		l_v3Pos.y += m_fRiseUpHeight;
		l_v3Pos.z = 0f;
		//Move To
		iTween.MoveTo(l_gProps, iTween.Hash("position", l_v3Pos,
											"time", m_fSpeed,
											"easetype", iTween.EaseType.easeOutCirc)
						);
		// With a rise of 25 the prop tops out 25 above its spawn and settles 5 above it; this
		// tween starts 0.7 of m_fSpeed after the first.
		l_v3Pos.y -= m_fRiseUpHeight * 0.8f;
		iTween.MoveTo(l_gProps, iTween.Hash("position", l_v3Pos,
											"time", m_fSpeed * 2.2f,
											"easetype", iTween.EaseType.easeOutBounce,
											"delay", m_fSpeed * 0.7f)
						);
	}
	
}
