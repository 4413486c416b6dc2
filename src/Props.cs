/*
 * A spinning pickup. On its first player contact, unless SetState(true) has marked it as creating,
 * it disables its collider, sends its tag upward as PropsNumberAddOne, spawns an effect that lasts
 * 5 seconds, stops its particle emitter and fades to alpha 0. ReInstanll puts it back at the
 * position captured in Start and turns the collider and particle emission back on.
 */
using UnityEngine;
[RequireComponent(typeof(BoxCollider))]
public class Props : MonoBehaviour
{
	public GameObject g_effect;
	bool m_bIsCreating;
	bool m_bHadGet;
	public bool m_bRotate = true;
	public bool m_bSendMessagePropAddOne = true;
	Vector3 m_v3InitPos = Vector3.zero;
	// Use this for initialization
	void Start ()
	{
		m_v3InitPos = transform.position;
	}

	void ReInstanll()
	{
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_bIsCreating = false;
		transform.position = m_v3InitPos;
		Color _c = renderer.material.color;
		// Alpha is rewritten only once the prop has been collected; otherwise the current color is
		// written back unchanged. Letter and puzzle tags return at 0.4 alpha and all others return
		// fully opaque.
		if (m_bHadGet)
		{
			if (transform.tag == "Letter_K" ||
				transform.tag == "Letter_U" ||
				transform.tag == "Letter_M" ||
				transform.tag == "Letter_A" ||
				transform.tag == "Puzzle_Middle" ||
				transform.tag == "Puzzle_Up" ||
				transform.tag == "Puzzle_Left" ||
				transform.tag == "Puzzle_Down" ||
				transform.tag == "Puzzle_Right")
			{
				_c.a = 0.4f;
			}
			else
			{
				_c.a = 1.0f;
			}
			
		}
		renderer.material.color = _c;
		if (transform.FindChild("ParticleEffect"))
		{
			ParticleEmitter pe = transform.FindChild("ParticleEffect").GetComponent<ParticleEmitter>();
			if (pe)
			{
				pe.emit = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bRotate)
		{
			transform.Rotate(0, -100.0f * Time.deltaTime, 0);
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		// While SetState(true) is in effect the prop ignores the player entirely.
		if (_other.tag == "Player" && !m_bIsCreating)
		{
			// Turning the collider off first stops further pickups until ReInstanll turns it back
			// on.
			GetComponent<BoxCollider>().enabled = false;
			m_bHadGet = true;
			if (m_bSendMessagePropAddOne)
			{
				SendMessageUpwards("PropsNumberAddOne", transform.tag,SendMessageOptions.DontRequireReceiver);
			}
			if (g_effect)
			{
				GameObject _go = Instantiate(g_effect, transform.position, Quaternion.identity) as GameObject;
				Destroy(_go, 5.0f);
			}
			if (transform.FindChild("ParticleEffect"))
			{
				ParticleEmitter pe = transform.FindChild("ParticleEffect").GetComponent<ParticleEmitter>();
				if (pe)
				{
					pe.emit = false;
				}
			}
			// The prop is hidden with alpha 0 rather than deactivated, so ReInstanll only has to
			// restore its color and collider.
			Color _c = renderer.material.color;
			_c.a = 0.0f;
			renderer.material.color = _c;
		}
	}

	public void SetState(bool _creating)
	{
		m_bIsCreating = _creating;
	}
}
