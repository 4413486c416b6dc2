using UnityEngine;

public class RailWay : MonoBehaviour
{
	public GameObject m_gNextRailWay;
	public float m_fOffset = 915.0f;
	// Use this for initialization
	void Start ()
	{
		GetComponent<MeshRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter(Collider _collider)
	{
		if (_collider.gameObject.CompareTag("Player"))
		{
			// Moves the next segment m_fOffset along -X from this segment's parent. With the
			// parent at x=0, it lands at x=-915.
			m_gNextRailWay.transform.position = transform.parent.position - new Vector3( m_fOffset, 0, 0 );
		}
	}
}
