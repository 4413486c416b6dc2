/*
 * After the player enters, the stone waits startTime seconds and then plays FallDown at 1.3× speed
 * with three timed sounds. An animation event added at the clip's end calls SetTrggierFalse. That
 * turns m_gSetTrggierFalse from a trigger tagged SupperEnemy into a solid, untagged collider.
 * ReInstanll restores that state, "Standby" and this collider.
 */
using UnityEngine;

public class StoneFallDown : MonoBehaviour
{

	public GameObject m_gSetTrggierFalse;
	public AudioClip audioClipAwake;
	public AudioClip audioClipFall;
	public AudioClip audioClipGround;
	public float startTime = 1.0f;
	public GameObject BreakStoneEff;
	float m_fSpeed = 1.3f;
	private bool isFalled = false;
	public float volumeAwake = 1.0f;
	public float volumeFall = 1.0f;
	public float volumeGround = 1.0f;
	// Use this for initialization
	void Start ()
	{
		enabled = false;
		animation["FallDown"].speed = animation["FallDown"].speed * m_fSpeed;
		AnimationEvent _ae = new AnimationEvent();
		_ae.functionName = "SetTrggierFalse";
		// The event time is in clip time, so it fires at the end of FallDown whatever the playback
		// speed. A 2 s clip ends after about 1.54 real seconds at 1.3×.
		_ae.time = animation["FallDown"].clip.length;
		animation["FallDown"].clip.AddEvent(_ae);
	}

	void ReInstanll()
	{
		animation.Play("Standby");
		GetComponent<BoxCollider>().enabled = true;
		isFalled = false;
		m_gSetTrggierFalse.GetComponent<BoxCollider>().isTrigger = true;
		m_gSetTrggierFalse.transform.tag = "SupperEnemy";
	}
	
	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			GetComponent<BoxCollider>().enabled = false;
			Invoke("FallDown", startTime);
		}
	}
	
	public void FallDown()
	{
		animation.Play("FallDown");
		NGUITools.PlaySound(audioClipAwake, volumeAwake);
		// The fall and ground sounds follow the awake sound at 0.5 s and 1.0 s, counted from the
		// start of the fall.
		Invoke("fallSound", 0.5f);
		Invoke("groundSound", 1.0f);
	}

	void fallSound()
	{
		NGUITools.PlaySound(audioClipFall, volumeFall);
	}
	void groundSound()
	{
		NGUITools.PlaySound(audioClipGround, volumeGround);
	}

	private void SetTrggierFalse()
	{
		// The guard turns repeated event calls into no-ops until ReInstanll clears isFalled.
		if (!isFalled)
		{
			isFalled = true;
			m_gSetTrggierFalse.GetComponent<BoxCollider>().isTrigger = false;
			m_gSetTrggierFalse.transform.tag = "Untagged";
		}
	}
}
