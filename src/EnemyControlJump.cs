/*
 * Holds jump tuning set in the inspector and runtime jump state in public fields, with no logic of
 * its own; the NonSerialized fields are neither saved nor shown in the inspector, so each starts
 * at its initializer.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Player/ArgsJump")]
public class EnemyControlJump : MonoBehaviour 
{
	public bool m_bJumpable = true;

	public float m_fHeight = 5.0f;
	public float m_fExtraHeight = 7.5f;

	[System.NonSerialized]
	public float m_fRepeatTime = 0.05f;
	[System.NonSerialized]
	public float m_fTimeOut = 0.15f;

	[System.NonSerialized]
	public bool m_bReachedApex;
	
	[System.NonSerialized]
	public float m_fLastButtonTime = -10.0f;
	
	[System.NonSerialized]
	public float m_fLastTime = -1.0f;

	[System.NonSerialized]
	public float m_iLastFingerID = -1;
	
	[System.NonSerialized]
	public bool m_bJumping;
	
	[System.NonSerialized]
	public float m_fLastStartHeight;

}
