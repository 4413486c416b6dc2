/*
 * Tags itself JumpPlatform and plays g_farther's Jump animation, at m_fAnimationSpeed, when
 * PlayJumpAnimation arrives.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/PlatForm/JumpPlatform")]
public class JumpPlatform : MonoBehaviour 
{
	public GameObject g_farther;
	public float m_fAnimationSpeed = 1;
	private bool m_bCanPlay = true;
	
	private void Start () 
	{
		gameObject.tag = "JumpPlatform";
		g_farther.animation.Stop();
		g_farther.animation["Jump"].speed = m_fAnimationSpeed;
	}
	
	private void PlayJumpAnimation()
	{
		// Calls within 0.8 s of the last accepted one are ignored until SetCanPlay reopens the
		// gate.
		if(!m_bCanPlay) return;
		m_bCanPlay = false;
		Invoke("SetCanPlay" , 0.8f);
		
		g_farther.animation.Play("Jump");
	}
	
	private void SetCanPlay()
	{
		m_bCanPlay = true;
	}
}
