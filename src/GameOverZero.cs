/*
 * When a collider tagged Player enters the trigger, sends GameOver to this object and its parents,
 * with no error if nothing handles it.
 */
using UnityEngine;

public class GameOverZero : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter (Collider _other)
	{
		if (_other.tag == "Player")
		{
			SendMessageUpwards("GameOver", SendMessageOptions.DontRequireReceiver);
		}
	}
}
