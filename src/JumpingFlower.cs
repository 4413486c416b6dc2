/*
 * Plays g_farther's Jump animation at triple speed, with a jump sound through NGUITools, whenever
 * PlayJumpAnimation is received.
 */
using UnityEngine;

public class JumpingFlower : MonoBehaviour {

	public GameObject g_farther;
	public AudioClip audioClipJump;
	public float volumeJump = 1f;

	void Start () {
		g_farther.animation.Stop();
		g_farther.animation["Jump"].speed= 3;
	}
	
	private void PlayJumpAnimation()
	{
		g_farther.animation.Play("Jump"); 
		NGUITools.PlaySound(audioClipJump, volumeJump);
	}
}
