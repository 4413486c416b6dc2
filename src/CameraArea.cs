/*
 * A trigger box that applies its own camera offset to both camera scripts when EnterCamera is
 * called, and restores the previous offset on LeaveCamera. Start tags the object CameraArea.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/CameraArea")]
[RequireComponent(typeof(BoxCollider))]
public class CameraArea : MonoBehaviour {

	public Vector3 m_vec3CameraOffset = Vector3.zero;
	[System.NonSerialized]
	public Vector3 m_vec3LastCameraArgs = Vector3.zero;

	void Start () {
		gameObject.tag = "CameraArea";
		BoxCollider boxColider = GetComponent<BoxCollider>();
		boxColider.isTrigger = true;
	}

	void EnterCamera(Vector3 _vec3LastCameraArgs)
	{
		// The offset is saved before it is overridden, so leaving restores the offset that was in
		// force on entry.
		m_vec3LastCameraArgs = _vec3LastCameraArgs;
		HeroCamera.SetCameraOffset(m_vec3CameraOffset);
		CameraScrolling.SetCameraOffset(m_vec3CameraOffset);
	}

	void LeaveCamera()
	{
		HeroCamera.SetCameraOffset(m_vec3LastCameraArgs);
		CameraScrolling.SetCameraOffset(m_vec3LastCameraArgs);
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawIcon( gameObject.transform.position ,"IconCamera.tif");
	}
}
