/*
 * Turns a platform into a breakable floor: checkPlayer plays the shake sound and enables Update.
 * After canStandime seconds the platform shakes for shakeTime seconds, then falls with the broken
 * sound. A Normal platform sinks 20 units over 3 seconds and is destroyed 2 seconds after the fall
 * starts. A DropFirst platform first drops dropHeight and disables itself, so a later checkPlayer
 * can run the cycle again; its second fall destroys it like Normal. Both timers use -100 to mean
 * not running.
 */
using UnityEngine;

public class BreakRoadController : MonoBehaviour {
	public enum Type{
		Normal,
		DropFirst,
	}
	public Type type;
	public float dropHeight = 5;
	public float dropTime = 1;
	private int dropTimes = 0;
	private bool isDroping = false;
	
	public float canStandime = 1;
	private float checkPlayerTimeStart = -100;
	
	public float shakeTime = 0.6f;
	private float startShakeTime = -100;
	
	// 晃动音频
	public AudioClip audioClipShake;
	public float volumeShake = 1.0f;
	// 掉落音频
	public AudioClip audioClipBroken;
	public float volumeBroken = 1.0f;
	// Use this for initialization
	void Start () {
		enabled = false;
		checkPlayerTimeStart = -100;
		startShakeTime = -100;
	}
	
	// Update is called once per frame
	void Update () {
		if(GameState.isPause() == true){
			return;
		}
		// The > 0 test tells a started wait from the -100 idle value; with checkPlayer at t=10 and
		// canStandime 1, the shake starts at t=11.
		if(checkPlayerTimeStart + canStandime <= Time.time && checkPlayerTimeStart > 0){
			startShakeTime = Time.time;
			checkPlayerTimeStart = -100;
			
			iTween.ShakePosition(gameObject,new Vector3(0.5f,0,0),shakeTime);
		}
		
		// With the default shakeTime of 0.6, a shake that starts at t=11 is followed by the fall
		// at t=11.6.
		if(startShakeTime > 0 && (startShakeTime + shakeTime) <= Time.time){
			startShakeTime = -100;
			if(type == Type.Normal)
			{
				iTween.MoveBy(gameObject,new Vector3(0,-20,0),3);
				Invoke("finishDrop",2f);
				NGUITools.PlaySound(audioClipBroken, volumeBroken);
			}
			else
			{
				NGUITools.PlaySound(audioClipBroken, volumeBroken);
				if(dropTimes == 0)
				{
					// Disabling here and holding isDroping until finishFirstDrop runs after
					// dropTime keeps checkPlayer from re-arming the platform while it is still
					// moving.
					enabled = false;
					isDroping = true;
					dropTimes = 1;
					iTween.MoveBy(gameObject,new Vector3(0,-dropHeight,0),dropTime);
					Invoke("finishFirstDrop",dropTime);
				}	
				else
				{
					iTween.MoveBy(gameObject,new Vector3(0,-20,0),3);
					Invoke("finishDrop",2f);
				}
			}
		}
	}
	
	private void finishFirstDrop(){
		isDroping = false;
	}
	
	private void finishDrop(){
		Destroy(gameObject);
	}
	
	public void checkPlayer(){
		// Only an idle platform reacts, so repeated calls while waiting, shaking or dropping do
		// not restart the timer or replay the sound.
		if(enabled == false && !isDroping){
			checkPlayerTimeStart = Time.time;
			enabled = true;
			NGUITools.PlaySound(audioClipShake, volumeShake);
		}
	}
}
