/*
 * Runs repeating flame bursts while enabled through setActive. Every interval seconds the three
 * emitters and the hurt collider switch on and the parent animation plays forward. delay seconds
 * later they switch off and the animation plays backward. A startDelayTime of -100 means no flare
 * is running.
 */
using UnityEngine;

public class FiregunControl : MonoBehaviour {
	public float interval = 3;
	public float delay = 2;
	public float startTime = 5;
	
	private ParticleEmitter emitter1,emitter2,emitter3;
	float startNextTime=-100;
	float startDelayTime=-100;
	
	public AudioClip audioClipFire;
	public float volumeFire = 1;
	
	void Start () {
		emitter1=transform.FindChild("Huo_Miao").GetComponent<ParticleEmitter>();
		emitter2=transform.FindChild("Huo_Yan").GetComponent<ParticleEmitter>();
		emitter3=transform.FindChild("Xiao_Huo_Qiu").GetComponent<ParticleEmitter>();
		
		emitter1.emit=false;
		emitter2.emit=false;
		emitter3.emit=false;
		
		GetComponent<BoxCollider>().enabled=false;
		
		enabled=false;
	}
	
	void Update (){
		// startNextTime is reset when a flare ends, so the gap is measured from the end of the
		// last flare: with interval 3, the next flare starts 3 seconds after the previous one
		// stopped.
		if(startNextTime+interval<=Time.time)
		{
			emitter1.emit=true;
			emitter2.emit=true;
			emitter3.emit=true;
			startNextTime=Time.time;
			startDelayTime=Time.time;
			
			transform.parent.animation["Take 001"].speed=1;
			transform.parent.animation.Play("Take 001");
			
			GetComponent<BoxCollider>().enabled=true;
			NGUITools.PlaySound(audioClipFire,volumeFire);
		}
		
		if(startDelayTime+delay<=Time.time && startDelayTime>0 )
		{
			startDelayTime=-100;
			startNextTime=Time.time;
			emitter1.emit=false;
			emitter2.emit=false;
			emitter3.emit=false;
			
			transform.parent.animation["Take 001"].speed=-1;
			transform.parent.animation.Play("Take 001");
			
			GetComponent<BoxCollider>().enabled=false;
		}
	}
	
	void setActive(bool isEnabled){
		if(enabled!=isEnabled)
		{
			// Subtracting interval makes the first flare arrive startTime seconds after the
			// switch, 5 seconds with the defaults. This runs whenever the enabled state changes.
			startNextTime=Time.time- interval + startTime;
			// Switched off mid-flare: the flare ends here, as Update would end it.
			if(startDelayTime>0)
			{
				transform.parent.animation["Take 001"].speed=-1;
				transform.parent.animation.Play("Take 001");
			}
			startDelayTime=-100;
			emitter1.emit=false;
			emitter2.emit=false;
			emitter3.emit=false;
			
			GetComponent<BoxCollider>().enabled=false;
		}
		enabled=isEnabled;
	}
}
