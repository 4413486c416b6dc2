/*
 * Holds movement tuning and runtime movement state in public fields and runs two countdown timers
 * in Update. DidGetPower starts the power timer and ReadyForBlow starts the huff timer, and both
 * count down by frame time and stop at zero.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Player/ArgsMove")]
public class EnemyControlMove : MonoBehaviour 
{
	#region Class Memeber
	//移動速度
	public float m_fWalkSpeed = 25.0f;
	public float m_fRunSpeed = 100.0f;
	
	//空中で与えれる加速度
	public float m_fInAirControlAcceleration = 5.0f;
	
	//重力
	public float m_fGravity = 300.0f;
	public float m_fMaxFallSpeed = 100.0f;
	
	//加速の滑らかさ
	public float m_fSpeedSmoothing = 50.0f;
	public float m_fRotationSmoothing = 10.0f;
	
	[System.NonSerialized]
	public Vector3 m_vec3Direction = Vector3.zero;
	[System.NonSerialized]
	public float m_fVertivalSpeed;
	[System.NonSerialized]
	public float m_fHorizontalSpeed;
	[System.NonSerialized]
	public Vector3 m_vec3Velocity = Vector3.zero;
	[System.NonSerialized]
	public Vector3 m_vec3InAirVelocity = Vector3.zero;

	[System.NonSerialized]
	public bool m_bIsMoving;
	[System.NonSerialized]
	public float m_fHangTime;

	[System.NonSerialized]
	public CollisionFlags m_collisionFlags; 
	[System.NonSerialized]
	public bool m_bProstrate;

	[System.NonSerialized]
	public bool m_bHuff = false;
	[System.NonSerialized]
	public float m_fHuffTime = 0.0f;
	/// <summary>
	/// Static, so one value is shared by every instance and Unity does not save it with the
	/// component.
	/// </summary>
	public static float s_fHffTime = 0.8f;

	[System.NonSerialized]
	public float m_fPowerTime = 0.0f;
	public static float s_fPowerTime = 3.0f;
	[System.NonSerialized]
	public bool m_bInjuring = false;

	/// <summary>
	/// With the default 3 seconds, m_bInjuring stays true only while the timer is above 2.5, which
	/// is the first half second.
	/// </summary>
	public void DidGetPower()
	{
		m_fPowerTime = s_fPowerTime;
		m_bInjuring = true;
	}

	public void ReadyForBlow()
	{
		m_fHuffTime = s_fHffTime;
		m_bHuff = true;
	}

	void Update()
	{
		if( m_fPowerTime > 0.0f )
		{
			m_fPowerTime -= Time.deltaTime;

			if( m_fPowerTime < 2.5f )
			{
				m_bInjuring = false;
			}
		}
		else
		{
			m_fPowerTime = 0.0f;
			m_bInjuring = false;
		}

		if( m_fHuffTime > 0.0f )
		{
			m_fHuffTime -= Time.deltaTime;
		}
		else
		{
			m_fHuffTime = 0.0f;
		}
	}

	#endregion
}
