/*
 * A spinning pickup whose tag is forced to SpeedUp. On player contact it sends PlayerSpeedUp to
 * m_gReceiverMsg, spawns an effect that lasts 3 seconds and destroys itself after 0.1 s. If it is
 * no longer seen by any camera, it asks the receiver for NewSpeedUpProps and destroys itself at
 * once.
 */
using UnityEngine;

public class SpeedUp : MonoBehaviour
{
	public GameObject m_gReceiverMsg;
	public GameObject m_gEffect;
	public bool m_bRotate = true;
	
	// Use this for initialization
	void Start ()
	{
		transform.tag = "SpeedUp";
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_bRotate)
		{
			transform.Rotate(0, -200.0f * Time.deltaTime, 0);
		}
	}

	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			m_gReceiverMsg.SendMessage("PlayerSpeedUp" ,SendMessageOptions.DontRequireReceiver);
			GameObject _go = Instantiate(m_gEffect, transform.position, new Quaternion(0, 0, 0, 0)) as GameObject;
			Destroy(_go, 3.0f);
			// The short delay lets this frame's message and effect spawn finish before the object
			// is removed.
			Destroy(gameObject, 0.1f);
		}
	}
	
	/// <summary>
	/// Unity sends this when the object's renderer is no longer visible to any camera.
	/// </summary>
	void OnBecameInvisible()
	{
		m_gReceiverMsg.SendMessage("NewSpeedUpProps", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
