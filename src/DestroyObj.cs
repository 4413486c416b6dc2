/*
 * Once no camera sees it, asks this object and its parents to run DestroySelf.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour 
{
	void OnBecameInvisible()
	{
		SendMessageUpwards( "DestroySelf", SendMessageOptions.DontRequireReceiver );
	}
}
