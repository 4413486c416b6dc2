/*
 * Camera tuning values kept on a target object, set in the inspector; it has no behaviour of its
 * own.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/Target")]
public class ArgsCameraTarget : MonoBehaviour {
	
	public float m_fHeightOffset = 10;
	public float m_fDistanceModifier = 1f;
	public float m_fVelocityLookAhead = 0.1f;
	public Vector2 m_vec2MaxLookAhead = new Vector2(0, 0);
}
