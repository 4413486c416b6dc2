/*
 * Drives a bullet through a timed launch. setSpeed, sent by the shooter, plays ready01 and nudges
 * the bullet forward. setReady02 then pulls it back a little, and setEnabled turns on movement,
 * the controller and the fly animations. Update does nothing until then, because Start disables
 * the component. A controller hit, BeHurt or the lifetime from setLifeTime destroys the bullet
 * with a sound.
 */
using UnityEngine;

public class bulletControl : MonoBehaviour {
	Transform selfTransform;
	CharacterController controller;
	Vector3 shootSpeed=Vector3.right;
	
	public AudioClip audioClipFly;
	public float volumeFly = 1;
	bool flysoundPlaying;
	public AudioClip audioClipDestoy;
	public float volumeDestroy = 1;
	
	// Use this for initialization
	void Start () {
		enabled=false;
		selfTransform=transform;
		controller=GetComponent<CharacterController>();
		controller.enabled=false;
	}
	
	public void setSpeed(Vector3 speed){
		shootSpeed=speed;
		
		animation.Play("ready01");
		// The nudge is always toward +x and uses half the speed's magnitude. With a speed of 3,
		// the bullet moves 1.5 units over the length of the ready01 clip.
		iTween.MoveBy(gameObject,new Vector3(Mathf.Abs(shootSpeed.x)*0.5f,0,0),animation["ready01"].clip.length );
		
		Invoke("setReady02",animation["ready01"].clip.length);
	}
	
	void setLifeTime(float lifeTime){
		Invoke("destroy",lifeTime);
	}

	void destroy(){
		Destroy(gameObject);
		NGUITools.PlaySound(audioClipDestoy,volumeDestroy);
	}
	
	void setReady02(){
		animation.Play("ready02");
		iTween.MoveBy(gameObject,new Vector3(-Mathf.Abs(shootSpeed.x)*0.05f,0,0),animation["ready02"].clip.length );
		
		Invoke("setEnabled",animation["ready02"].clip.length);
	}
	
	void setFly(){
		animation.Play("FlyLoop");
	}
	
	void setEnabled(){
		animation.CrossFade("Fly");
		enabled=true;
		controller.enabled=true;
		Invoke("setFly",animation["Fly"].clip.length);
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 lastPost=selfTransform.position;
		
		controller.Move(shootSpeed * Time.deltaTime);
		// Only x is kept from the controller move, so y and z stay fixed and the flight is a
		// straight horizontal line.
		selfTransform.position=new Vector3(selfTransform.position.x,lastPost.y,lastPost.z);
		
		if(!flysoundPlaying)
		{
			flysoundPlaying = true;
			NGUITools.PlaySound(audioClipFly,volumeFly);
		}
	}
	
	void flysoundLength(){
		flysoundPlaying = false;
	}
		
	void BeHurt(int hurt){
		destroy();
	}
	
	void OnControllerColliderHit(ControllerColliderHit _hit ){
		destroy();		
	}
}
