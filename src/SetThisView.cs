/*
 * When a Player-tagged collider enters, passes this object's ViewLimit2 to the HeroCamera found on
 * that collider.
 */
using UnityEngine;

[AddComponentMenu("MELBEVIA/Camera/SetThisView")]
[RequireComponent(typeof(BoxCollider))]
public class SetThisView : MonoBehaviour {

	public int m_iViewToChange = 0;
	// memory for Scripts
	private HeroCamera			m_camera;
	private ViewLimit2				viewLimit;
	
	
	private void Start()
	{
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		// Forced to a trigger so entering raises OnTriggerEnter instead of blocking the player.
		boxCollider.isTrigger = true;
	
		viewLimit = GetComponent<ViewLimit2>();
	}
	
	private void OnTriggerEnter(Collider _collider)
	{
        if (_collider.CompareTag("Player"))
		{
			m_camera = _collider.GetComponent<HeroCamera>();

			m_camera.SetView(viewLimit);
		}
	}
}
