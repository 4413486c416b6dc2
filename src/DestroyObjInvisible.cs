using UnityEngine;

/// <summary>
/// Added by Boss01_Stage to each heart prop: once the prop has been seen and none of its renderers
/// is visible any more, the prop is removed.
/// </summary>
public class DestroyObjInvisible : MonoBehaviour 
{
	private bool m_bSeen = false;
	
	void Update()
	{
		bool visible = false;
		foreach (Renderer r in GetComponentsInChildren<Renderer>())
		{
			visible |= r.isVisible;
		}
		if (visible)
		{
			m_bSeen = true;
		}
		else if (m_bSeen)
		{
			Destroy(gameObject);
		}
	}
}
