/*
 * Keeps a trigger volume fixed at its starting world position and rotation while it passes player
 * contact up to parent objects. Start disables the component so that LateUpdate stops running.
 * Unity still sends trigger callbacks to a disabled MonoBehaviour, and those callbacks re-enable
 * it, so LateUpdate pins the transform each frame during contact. Player enter and stay send
 * setActiveEnter(true) and setActive(true) upwards, and player exit sends setActive(false).
 */
using UnityEngine;

public class ActiveEnemy2 : MonoBehaviour
{	
	private Transform AITransform;
	private Vector3 originalPos;
	private Quaternion originalRot;

	private bool isDetected;
	
	// Use this for initialization
	void Start () {
		enabled = false;
		AITransform=transform;	
		originalPos=AITransform.position;
		originalRot=AITransform.rotation;
	}
	
	
	void OnTriggerEnter (Collider _other)
	{
		enabled = true;
		isDetected = true;
		if(_other.tag=="Player")
		{
			SendMessageUpwards("setActiveEnter",true,SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerStay (Collider _other)
	{		
		enabled = true;
		isDetected = true;
		if(_other.tag=="Player")
		{
			SendMessageUpwards("setActive",true,SendMessageOptions.DontRequireReceiver);
		}
	}
	 
	 void OnTriggerExit (Collider _other)
	{
		isDetected = false;
		if(_other.tag=="Player")
		{
			SendMessageUpwards("setActive",false,SendMessageOptions.DontRequireReceiver);
		}
	}
	 
	void LateUpdate()
	{
		// Eliminates error in tranform values caused by child-parent relationship and unity issues
		AITransform.position=originalPos;
		AITransform.rotation=originalRot;

		// Any collider sets the flag, not only the player, and the component switches itself off
		// only after an exit, so the transform stays pinned for the whole overlap.
		if(!isDetected)
		enabled = isDetected;
	}
}
