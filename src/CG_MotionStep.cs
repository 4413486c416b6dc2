/*
 * Per-waypoint motion settings read by CG_MotionManager. Start applies the chosen wrap modes and
 * arms the one-shot play flags, but only for clips that are assigned.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/CG/MotionStep")]
public class CG_MotionStep : MonoBehaviour {

	public AnimationClip m_clipMove;
	/// <summary>
	/// Not serialized, so it is armed only at runtime by Start.
	/// </summary>
	[System.NonSerialized]
	public bool m_bCanMoveAnimaPlay;
	public AnimationClip m_clipArrive;
	[System.NonSerialized]
	public bool m_bCanArriveAnimaPlay;
	public float m_fMotionStepTimeOut = 5f;
	public float m_fClipMoveSpeed = 5f;
	public bool m_bFaceToTarget = true;
	public WrapMode m_clipMoveWrapMode = WrapMode.Loop;
	public WrapMode m_clipArriveWrapMode = WrapMode.Once;

	// Use this for initialization
	void Start () {
		if( m_clipMove ) {
			m_clipMove.wrapMode = m_clipMoveWrapMode;
			m_bCanMoveAnimaPlay = true;
		}

		if( m_clipArrive ) {
			m_clipArrive.wrapMode = m_clipArriveWrapMode;
			m_bCanArriveAnimaPlay = true;
		}
	}
}
