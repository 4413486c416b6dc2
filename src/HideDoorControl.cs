/*
 * Breaks a door: beAttacked plays its break clip and effect, turns off a child box collider, plays
 * a sound, and destroys the object 0.2 s before the clip ends.
 */
using UnityEngine;

public class HideDoorControl : MonoBehaviour
{
	public GameObject breakEff;
	
	public AudioClip audioClipBroken;
	public float volumeBroken = 1;
	void Start()
	{
		breakEff.SetActiveRecursively(false);
	}
	
	private void beAttacked()
	{
		animation.Play("Take 001");
		breakEff.SetActiveRecursively(true);
		
		GetComponentInChildren<BoxCollider>().enabled = false;
		Destroy(gameObject, animation["Take 001"].clip.length - 0.2f);
		NGUITools.PlaySound(audioClipBroken, volumeBroken);
	}
}
