/*
 * Describes a rectangular camera area in the XY plane, with a focus transform and a default
 * distance. Start moves the object to the rectangle's corner, and the editor draws the rectangle's
 * outline.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/AreaLimit/ViewLimit")]
public class ViewLimit : MonoBehaviour {

	public Transform m_tfCameraFocus;
	public Rect m_rectArea;
	public float m_fCameraDefaultDistance = 50;
	public float m_fFallOutBuffer = 5f;
	public float m_fColliderThickness = 5f;
	Color m_clrSceneViewDisplayColor = Color.green;

	public float GetCameraDistance()
	{
		return m_fCameraDefaultDistance;
	}

	public Transform GetCameraFouse()
	{
		return m_tfCameraFocus;
	}

	void OnDrawGizmos()
	{
		Vector3 vec3LeftButtom = new Vector3(m_rectArea.xMin, m_rectArea.yMin, 0f);
		Vector3 vec3LeftTop = new Vector3(m_rectArea.xMin, m_rectArea.yMax, 0f);
		Vector3 vec3RightButtom = new Vector3(m_rectArea.xMax, m_rectArea.yMin, 0f);
		Vector3 vec3RightTop = new Vector3(m_rectArea.xMax, m_rectArea.yMax, 0f);

		Gizmos.color = m_clrSceneViewDisplayColor;
		Gizmos.DrawLine(vec3LeftButtom, vec3RightButtom);
		Gizmos.DrawLine(vec3RightButtom, vec3RightTop);
		Gizmos.DrawLine(vec3RightTop, vec3LeftTop);
		Gizmos.DrawLine(vec3LeftTop, vec3LeftButtom);
	}

	void Start()
	{
		// Rect x and y are the minimum corner, so the object sits at the bottom-left of the area,
		// at z 0.
		transform.position = new Vector3(m_rectArea.x, m_rectArea.y, 0f);
	}
}
