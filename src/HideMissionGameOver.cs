/*
 * When a collider tagged Player enters the trigger, sends GameOver to the assigned m_gHideMission
 * object instead of upward.
 */
using UnityEngine;

public class HideMissionGameOver : MonoBehaviour 
{
	public GameObject m_gHideMission;

	public HideMissionGameOver()
	{
	}
	
	void OnTriggerEnter (Collider _other)
	{
		if (_other.tag == "Player")
		{
			m_gHideMission.SendMessage("GameOver", SendMessageOptions.DontRequireReceiver);
		}
	}
}
