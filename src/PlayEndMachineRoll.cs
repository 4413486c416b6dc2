/*
 * Spins one slot reel and settles it on a result. m_fArgs counts turns about local x, and Update
 * adds speed times frame time before applying it as rotation. After PullDown the speed falls by
 * one per second to 0.25, then ten fixed steps carry m_fArgs to the next multiple of two twelfths,
 * and the resting twelfth decides m_iNum. RePlay resets everything for another spin with a new
 * random speed.
 */
using UnityEngine;

public class PlayEndMachineRoll : MonoBehaviour {
	const float m_fRotationAngle = 360f;
	/// <summary>
	/// One twelfth of a turn, 1/12 ≈ 0.0833.
	/// </summary>
	const float m_fInterval = 360f/ 12f / 360f;
	
	private float m_fArgs = 0f;
	private bool m_bPull = false;
	private bool m_bStartRoll = false;
	private float m_fRollSpeed = 0.01f;
	[System.NonSerialized] public bool m_bStoped = false;
	[System.NonSerialized] public int m_iNum = 0;
	private float m_fSlowdownSpeed = 0f;
	private int m_iSlowdownStep = 10;
	
	
	// Use this for initialization
	void Start () {
	    // Starting speed is 3 to 6 turns per second, so the reels spin out of step.
	    m_fRollSpeed = Random.Range(3f, 6f);
	}
	
	// Update is called once per frame
	void Update () {
	    if( !m_bStartRoll ){
			return;
		}
		
		if( m_bPull ){
			// Linear slowdown: from speed 5 it takes 4.75 s to reach 0.25.
			if( m_fRollSpeed > 0.25f ){
				m_fRollSpeed -= Time.deltaTime;
			}else{
				if( m_iSlowdownStep > 0 ){
					if( m_fSlowdownSpeed == 0f){
						float l_fCurrentArgs = m_fArgs;
						// Reduces a copy to the range (0, 1/6] by removing whole sixths, then
						// splits the gap to the next sixth over the steps: 0.45 reduces to about
						// 0.117, so each of 10 steps adds about 0.005.
						for( ; l_fCurrentArgs > m_fInterval * 2f; l_fCurrentArgs -= m_fInterval * 2f ){}
						m_fSlowdownSpeed = (m_fInterval * 2f - l_fCurrentArgs)/m_iSlowdownStep;
					}
					m_fArgs += m_fSlowdownSpeed;
					m_iSlowdownStep --;
					m_fRollSpeed = 0f;
				}else{
					if( !m_bStoped ){
						m_bStoped = true;
						
						float l_fCurrentArgs1 = m_fArgs;
						// Keeps the fractional turn in twelfths; the reel rests near an even
						// twelfth, so near 0 or 12 gives 3, 2 gives 2, 4 gives 1, 6 gives 6, 8
						// gives 5 and 10 gives 4.
						for( ; l_fCurrentArgs1 >= 1f; l_fCurrentArgs1 -- ){}
						l_fCurrentArgs1 = l_fCurrentArgs1 / m_fInterval;
						if( l_fCurrentArgs1 > 11 ){
							m_iNum = 3;
						}else if( l_fCurrentArgs1 > 9 ){
							m_iNum = 4;
						}else if( l_fCurrentArgs1 > 7 ){
							m_iNum = 5;
						}else if( l_fCurrentArgs1 > 5 ){
							m_iNum = 6;
						}else if( l_fCurrentArgs1 > 3 ){
							m_iNum = 1;
						}else if( l_fCurrentArgs1 > 1 ){
							m_iNum = 2;
						}else{
							m_iNum = 3;
						}
					}
					m_fRollSpeed = 0f;
					
				}
				
			}
		}
		m_fArgs += Time.deltaTime * m_fRollSpeed;
		transform.localRotation = Quaternion.Euler( m_fArgs * m_fRotationAngle, 0f, 0f);
	}
	
	public void RePlay()
	{
		// Clearing m_iNum to 0 marks the reel as unfinished again for PlayEndMachine.
		m_bStoped = false;
		m_bPull = false;
		m_fRollSpeed = Random.Range(3f, 6f);
		m_fArgs = 0f;
		m_iNum = 0;
		m_fSlowdownSpeed = 0f;
		m_iSlowdownStep = 10;
	}
	
	public void PullDown()
	{
		if( !m_bPull ){
			m_bPull = true;
		}
	}
	
	public void StartRoll()
	{
		m_bStartRoll = true;
	}
}
