/*
 * Tells parents through DidTurn whether an entering Player is right of this trigger (true) or not.
 */
using UnityEngine;

public class FlyHyacinthPlayerPass : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
	
	private void OnTriggerEnter(Collider _other)
	{
		if(_other.tag == "Player")
		{
			SendMessageUpwards("DidTurn" ,
				 _other.transform.position.x > transform.position.x , SendMessageOptions.DontRequireReceiver);
		}
	}
}
