/*
 * Runs a barrel that plays a sound whenever it becomes visible to a camera. When checkPlayer is
 * called it plays two sounds, spawns an effect and destroys itself.
 */
using UnityEngine;

public class PassBarrel : MonoBehaviour {
	public GameObject effectObject;
	public AudioClip audioClipVisible;
	public float volumeVisible = 1.0f;
	
	public AudioClip audioClipCheck;
	public float volumeCheck = 1.0f;
	
	public AudioClip audioClipFire;
	public float volumeFire = 1.0f;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	public void checkPlayer()
	{
		NGUITools.PlaySound(audioClipCheck, volumeCheck);
		NGUITools.PlaySound(audioClipFire, volumeFire);
		
		if(effectObject)
		{
			GameObject go  = Instantiate(effectObject, transform.position, Quaternion.Euler(90,-180,0)) as GameObject;
			// The effect outlives the barrel, and the timed destroy removes it after 3 seconds.
			Destroy(go, 3f);
		}
		
		Destroy(gameObject);
	}
	
	void OnBecameVisible()
	{
		NGUITools.PlaySound(audioClipVisible, volumeVisible);
	}

}
