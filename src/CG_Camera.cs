/*
 * Drives a cutscene camera through a list of steps. A coroutine hands each test target to
 * CGSetTarget, which copies that step's settings and raises the shared update flag. LateUpdate
 * then moves the camera each frame by step type: Normal glides toward the target and faces the
 * look point, Shade issues a rotation shake for a number of frames, and Imme snaps to the target.
 * The director object is sent each step's index.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MELBEVIA/CG/Camera")]
public class CG_Camera : MonoBehaviour {
	
	public Transform m_tfDirector;
	static public bool s_bCGCameraUpdate = false;
	public static Vector3 s_vec3CGCameraOffset = Vector3.zero;
	CG_CameraStep.eCGCameraType m_eCameraType;
	Transform m_tfTarget;
	Transform m_tfLookTo;
	public Transform[] m_testTartget;
	float m_fCGCameraTimeOut = 5f;
	float m_fCGCameraMoveDistanceSmoothing = 5f;
	float m_fCGCameraMoveAngleSmoothing = 1f;
	float m_fCGCameraShadeAngleOffset = 3f;
	float m_fCGCameraShakeTimeCounter = 3f;

	void Start () 
	{
		StartCoroutine("SetCGCamerTargetProcess");
	}

	/// <summary>
	/// A target without CG_CameraStep is logged and ignored, so the previous step stays in effect.
	/// </summary>
	public void CGSetTarget(Transform _tfTarget)
	{
		CG_CameraStep cameraStep = _tfTarget.GetComponent<CG_CameraStep>();

		if( cameraStep ) {
			m_eCameraType = cameraStep.m_eCameraType;
			m_fCGCameraTimeOut = cameraStep.m_fCGCameraTimeOut;
			m_tfTarget = _tfTarget;
			m_tfLookTo = cameraStep.m_tfCGCameraMoveLookTo;
			m_fCGCameraMoveDistanceSmoothing = cameraStep.m_fCGCameraMoveDistanceSmoothing;
			m_fCGCameraMoveAngleSmoothing = cameraStep.m_fCGCameraMoveAngleSmoothing;
			m_fCGCameraShadeAngleOffset = cameraStep.m_fCGCameraShadeAngleOffset;
			m_fCGCameraShakeTimeCounter = cameraStep.m_fCGCameraShakeTimeCounter;
			s_bCGCameraUpdate = true;
			Debug.Log("Set Camera");
		} else {
			Debug.LogError("Haven't add component CG_CameraStep!!");
		}
	}

	void LateUpdate ()
	{
		// The flag is static, so once any instance sets it, every CG_Camera instance runs its
		// update.
		if( s_bCGCameraUpdate ) {
			if( m_eCameraType == CG_CameraStep.eCGCameraType.e_CGCameraType_Normal ) {
				transform.position = Vector3.Slerp(transform.position, m_tfTarget.position, Time.deltaTime * m_fCGCameraMoveDistanceSmoothing);
				transform.LookAt(m_tfLookTo, Vector3.up);
			} else if( m_eCameraType == CG_CameraStep.eCGCameraType.e_CGCameraType_Shade ) {
				// The counter counts frames, not seconds: a value of 3 issues a shake on three
				// consecutive frames, and then it is clamped to 0.
				if( m_fCGCameraShakeTimeCounter > 0 ) {
					iTween.ShakeRotation(transform.gameObject, transform.up, m_fCGCameraShadeAngleOffset);
					--m_fCGCameraShakeTimeCounter;
				} else {
					m_fCGCameraShakeTimeCounter = 0;
				}
			} else if( m_eCameraType == CG_CameraStep.eCGCameraType.e_CGCameraType_Imme ) {
				transform.position = m_tfTarget.position;

				if( m_tfLookTo != null ) {
					transform.LookAt(m_tfLookTo.position);
				}
			}
		}
	}

	// for Test
	IEnumerator SetCGCamerTargetProcess( )
	{
		int iIndex = 0;

		for(iIndex = 0; iIndex < m_testTartget.Length; iIndex++) {
			CGSetTarget(m_testTartget[iIndex]);

			if( m_tfDirector != null ) {
				m_tfDirector.SendMessage("CameraStart", iIndex, SendMessageOptions.DontRequireReceiver);
			}
			// The wait uses the time-out of the current step, because CGSetTarget has just
			// overwritten m_fCGCameraTimeOut.
			yield return new WaitForSeconds(m_fCGCameraTimeOut);
		}
	}

	// for Test
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		foreach(Transform tf in m_testTartget) {
			Gizmos.DrawCube(tf.transform.position, new Vector3(2, 2, 2));
		}
	}
}
