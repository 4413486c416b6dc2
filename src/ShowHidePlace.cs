/*
 * When the player enters, this trigger plays a sound and turns itself off. It slides m_gObjToHide
 * left along X or up along Y by m_fMoveDis over m_fSpeed seconds, then deactivates the object when
 * the move ends. ReInstanll reactivates it at its Start position and fades it back to full
 * opacity.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ShowHidePlace : MonoBehaviour 
{
	public GameObject m_gObjToHide;
	public MoveAisx m_moveAisx;
	public float m_fSpeed = 1.0f;
	public float m_fMoveDis = 23.0f;
	public AudioClip audioClipMove;
	Vector3 m_v3ObjToHideInitPos = Vector3.zero;
	public float volumeMove = 1.0f;

	public enum MoveAisx
	{
		e_MoveAisx_X,
		e_MoveAisx_Y
	}
	
	// Use this for initialization
	void Start ()
	{
		MeshRenderer _mr = transform.GetComponent<MeshRenderer>();
		if (_mr)
		{
			_mr.enabled = false;
		}
		// This position is captured once so ReInstanll can put the object back after it has been
		// moved.
		m_v3ObjToHideInitPos = m_gObjToHide.transform.position;
	}

	void ReInstanll()
	{
		// Cancelling a pending hide keeps it from deactivating the object that was just restored.
		CancelInvoke();
		GetComponent<BoxCollider>().enabled = true;
		m_gObjToHide.SetActiveRecursively(true);
		m_gObjToHide.transform.position = m_v3ObjToHideInitPos;
		iTween.FadeTo(m_gObjToHide, 1, 0.1f);
	}

	void OnTriggerEnter(Collider _other)
	{
		if (_other.tag == "Player")
		{
			HideObj();
		}
	}
	
	public void HideObj()
	{
		NGUITools.PlaySound(audioClipMove, volumeMove);
		transform.GetComponent<BoxCollider>().enabled = false;
		Vector3 _v3 = m_gObjToHide.transform.position;
		if (m_moveAisx == MoveAisx.e_MoveAisx_X)
		{
			// The X axis moves toward negative X. With 23 units, an object at x = 10 ends at x =
			// -13.
			_v3.x -= m_fMoveDis;
		}
		else
		{
			_v3.y += m_fMoveDis;
		}
		iTween.MoveTo(m_gObjToHide, iTween.Hash("position", _v3, "time", m_fSpeed, "easetype", iTween.EaseType.linear));
		// The deactivation delay equals the tween time, so the object vanishes as it arrives.
		Invoke("hide", m_fSpeed);
	}

	void hide()
	{
		m_gObjToHide.SetActiveRecursively(false);
	}
}
