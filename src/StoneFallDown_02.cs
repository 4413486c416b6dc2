/*
 * Moves the stone itself as well as animating it. Start computes pos, the placed position offset
 * by −6.5 for the upper layer or +2 otherwise, and the component stays disabled. After the player
 * trigger and delay, FallDown plays the animation and enables Update. Update waits one second,
 * then drives dropHeight to zero at dropSpeed, so the stone settles at pos and the ground sound
 * plays. The end-of-clip event makes m_gSetTrggierFalse solid and untagged, and ReInstanll
 * restores it along with the timer and position.
 */
using UnityEngine;

public class StoneFallDown_02 : MonoBehaviour
{
	
	public GameObject m_gSetTrggierFalse;
	public AudioClip audioClipAwake;
	public AudioClip audioClipFall;
	public AudioClip audioClipGround;
	public float delay = 0.0f;
	
	float m_fSpeed = 1.3f;
	public float volumeAwake = 1.0f;
	public float volumeFall = 1.0f;
	public float volumeGround = 1.0f;

	public bool isUpperLayer;
	
	float dropSpeed;
	float dropHeight;
	float dropMaxHeight1 = -6.5f;
	float dropMaxHeight2 = 2f;
	float startDropTime = 1.0f;
	float dropTime = 0.07f;

	Vector3 pos;

	// Use this for initialization
	void Start ()
	{
		enabled = false;
		if (isUpperLayer) {
			// For the upper layer, −6.5 / 0.07 ≈ −92.9 per second, so the negative dropHeight
			// climbs toward zero. For the lower layer, 2 / 0.07 ≈ 28.6, falling from 2 to 0.
			// Either way the move takes about 0.07 s.
			dropSpeed = dropMaxHeight1/dropTime;
			dropHeight = dropMaxHeight1;
		}
		else {
			dropSpeed = dropMaxHeight2/dropTime;
			dropHeight = dropMaxHeight2;
		}
		// pos is the resting point reached once dropHeight hits zero.
		pos = transform.position + new Vector3(0, dropHeight, 0);
		animation["FallDown"].speed = animation["FallDown"].speed * m_fSpeed;
		AnimationEvent ae = new AnimationEvent();
		ae.functionName = "SetTrggierFalse";
		ae.time = animation["FallDown"].clip.length;
		animation["FallDown"].clip.AddEvent(ae);
	}

	void Update () {
		// There is a one-second wait from the first enabled frame. ReInstanll restores it.
		if (startDropTime > 0) {
			startDropTime -= Time.deltaTime;
		}
		else {
			dropHeight -= dropSpeed * Time.deltaTime;
			// The drop ends once dropHeight crosses zero in its direction of travel. Clamping it
			// to 0 keeps a long frame from leaving the stone past pos.
			if ((dropHeight >= 0 && dropSpeed < 0) || (dropHeight <= 0 && dropSpeed > 0)) {
				enabled = false;
				dropHeight = 0.0f;
				NGUITools.PlaySound(audioClipGround, volumeGround);
			}
			transform.position = pos + new Vector3(0, dropHeight, 0);
		}
	}

	void ReInstanll()
	{
		startDropTime = 1.0f;
		dropHeight = isUpperLayer ? dropMaxHeight1 : dropMaxHeight2;
		// Subtracting the full offset from pos gives back the position the stone had when Start
		// ran.
		transform.position = pos - new Vector3(0, dropHeight, 0);
		animation.Play("Standby");
		GetComponent<BoxCollider>().enabled = true;
		m_gSetTrggierFalse.GetComponent<BoxCollider>().isTrigger = true;
		m_gSetTrggierFalse.transform.tag = "SupperEnemy";
	}
	
	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			GetComponent<BoxCollider>().enabled = false;
			Invoke("FallDown", delay);
		}
	}
	
	public void FallDown()
	{
		animation.Play("FallDown");
		// Enabling the component starts Update, which runs the wait and then the drop.
		enabled = true;
		NGUITools.PlaySound(audioClipAwake, volumeAwake);
		Invoke("fallSound", 0.5f);
	}
	
	void fallSound()
	{
		NGUITools.PlaySound(audioClipFall, volumeFall);
	}
	
	private void SetTrggierFalse()
	{
		m_gSetTrggierFalse.GetComponent<BoxCollider>().isTrigger = false;
		m_gSetTrggierFalse.transform.tag = "Untagged";
	}
}
