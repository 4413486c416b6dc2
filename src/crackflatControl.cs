/*
 * When told checkPlayer, plays the crack animation. After it ends, the object sinks 20 units over
 * 3 seconds with a sound and is destroyed.
 */
using UnityEngine;

public class crackflatControl : MonoBehaviour {
	public AudioClip audioClipBroken;
	public float volumeBroken = 1;
	
	public void checkPlayer () {
		animation.Play("Take 001");
		Invoke("startDrop",animation["Take 001"].clip.length);
	}
	
	void startDrop(){
		NGUITools.PlaySound(audioClipBroken,volumeBroken);
		iTween.MoveBy(gameObject,new Vector3(0,-20,0),3);
		
		Destroy(gameObject,3);
	}
}
