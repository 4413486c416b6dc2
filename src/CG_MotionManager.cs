/*
 * Moves this object through a series of waypoints, each carrying a CG_MotionStep with a speed,
 * clips and a time-out. A coroutine switches the current step once that step's time-out has
 * passed. Update eases the object toward the current waypoint, facing it and starting the move
 * clip once, then plays the arrive clip once when the object is within 2 units.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MELBEVIA/CG/MotionManager")]
public class CG_MotionManager : MonoBehaviour
{
	public Transform[] m_tfMoveToPos;
	CG_MotionStep m_tempMotionStep;
	public bool m_bShowStepPointsWhenRunning = true;
	public Color m_PointColor = Color.red;

	void OnDrawGizmos()
	{
		Gizmos.color = m_PointColor;
		foreach(Transform tf in m_tfMoveToPos) {
			tf.renderer.sharedMaterial.color = m_PointColor;
		}
	}

	void Start()
	{
		if( m_bShowStepPointsWhenRunning == false ) {
			foreach(Transform tf in m_tfMoveToPos) {
				tf.renderer.enabled = false;
			}
		}

		StartCoroutine("SetCGMotionTargetProcess");
	}

	void Update () {
		if( m_tempMotionStep ) {
			if( Vector3.Distance(transform.position, m_tempMotionStep.transform.position) > 2 ) {
				transform.position = Vector3.Lerp(transform.position, m_tempMotionStep.transform.position, m_tempMotionStep.m_fClipMoveSpeed * Time.deltaTime);
				if( m_tempMotionStep.m_bFaceToTarget ) {
					transform.LookAt(m_tempMotionStep.transform.position, transform.up);
					// The step's flags are cleared after use, so facing and the move clip happen
					// once per step even though Update runs every frame. A waypoint visited again
					// will not replay them.
					m_tempMotionStep.m_bFaceToTarget = false;

					if( m_tempMotionStep.m_bCanMoveAnimaPlay ) {
						animation.Play(m_tempMotionStep.m_clipMove.name);
						m_tempMotionStep.m_bCanMoveAnimaPlay = false;
					}
				}
			} else {
				if( m_tempMotionStep.m_bCanArriveAnimaPlay ) {
					animation.Stop();
					animation.Play(m_tempMotionStep.m_clipArrive.name);
					m_tempMotionStep.m_bCanArriveAnimaPlay = false;
				}
			}
		}
	}

	//	 for Test
	IEnumerator SetCGMotionTargetProcess()
	{
		Debug.Log("[" + transform.name + "]Motion Start!");

		foreach(Transform tf in m_tfMoveToPos) {
			m_tempMotionStep = tf.GetComponent<CG_MotionStep>();
			
			if( m_tempMotionStep ) {
				Debug.Log("Set [" + transform.name + 
				          "] Motion Step [" + tf.name + "]");
				yield return new WaitForSeconds(m_tempMotionStep.m_fMotionStepTimeOut);
			} else {
				// With no step, Update does nothing, and the loop moves straight on to the next
				// waypoint without waiting.
				m_tempMotionStep = null;
				Debug.LogError(tf.name + " Haven't component CG_MotionStep!");
			}
		}
	}
}
