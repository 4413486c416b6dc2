/*
 * One-shot hidden switch. The first BeAttack waits half a second, then plays a sound and slides
 * the button child down moveDistance over time seconds. When that slide ends, addBarrel plays a
 * second sound, shows a one-second effect just in front of the barrel, reveals the barrel child
 * and sends it resetEff.
 */
using UnityEngine;

public class SecretButton : MonoBehaviour {
	public GameObject showBarrelEff;
	private Transform buttonTransfrom;
	private Transform barrelTransform;
	private float moveDistance=1.66f;
	private float time=0.5f;
	private bool isAttacked;
	public AudioClip audioClipDown;
	public AudioClip audioClipShow;
	public float volumeDown = 1f;
	public float volumeShow = 1f;

	// Use this for initialization
	void Start () {
		buttonTransfrom=transform.FindChild("button");
		barrelTransform=transform.FindChild("barrel");
		barrelTransform.gameObject.SetActiveRecursively(false);
	}
	public void BeAttack(){
		if(isAttacked==false){
			// Clearing the tag and setting isAttacked make later hits do nothing.
			transform.tag="Untagged";
			isAttacked=true;
			Invoke("applyAttacked",0.5f);
		}
	}
	void applyAttacked(){
		NGUITools.PlaySound(audioClipDown, volumeDown);
		iTween.MoveBy(buttonTransfrom.gameObject,new Vector3(0,-moveDistance,0),time);
		Invoke("addBarrel",time);
	}
	void addBarrel(){
		NGUITools.PlaySound(audioClipShow, volumeShow);
		if(showBarrelEff)
		{
			// The +1 on z places the effect in front of the barrel.
			GameObject showEff = Instantiate(showBarrelEff,barrelTransform.position+new Vector3(0,0,1), Quaternion.Euler(90.0f, 0f, 0f)) as GameObject;
			Destroy(showEff, 1.0f);
		}
		barrelTransform.gameObject.SetActiveRecursively(true);
		barrelTransform.SendMessage("resetEff",SendMessageOptions.DontRequireReceiver);
	}
}
