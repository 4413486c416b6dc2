using UnityEngine;

public class ShakeTree : MonoBehaviour {
	
	public float speed = 1.0f;
	// Use this for initialization
	void Start () {
		// Requires a clip named Take 001. A speed of 2 plays the sway twice as fast.
		animation["Take 001"].speed = speed;
	}
}
