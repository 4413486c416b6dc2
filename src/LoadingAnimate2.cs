/*
 * Moves an object right at speed units per second while rocking its z rotation back and forth,
 * reversing every half of loadAnimate's length; when no camera sees it any more, it jumps back to
 * its start position.
 */
using UnityEngine;

public class LoadingAnimate2 : MonoBehaviour {
	public AnimationClip loadAnimate;
	public int direction = 1;
	public float speed = 5;
	public float rotSpeed = 10;
	private Transform selfTf;
	private Vector3 initPoint;
	private float shakeStartTime = -100;
	private float shakeTime = 1;
	private float initRot = 90;

	// Use this for initialization
	void Start () {
		selfTf = transform;
		initPoint = selfTf.position;
		shakeStartTime = Time.time;
		initRot = selfTf.rotation.eulerAngles.z;
		shakeTime = loadAnimate.length/2;
		Debug.Log("shakeTime:"+shakeTime);
	}
	
	// Update is called once per frame
	void Update () {
		selfTf.position += Vector3.right * speed * Time.deltaTime;
		initRot += rotSpeed* Time.deltaTime;
		selfTf.rotation = Quaternion.Euler(0,direction * 180,initRot);
		// With a 2 s clip, shakeTime is 1 s, so rotSpeed changes sign once per second.
		if(shakeStartTime + shakeTime <= Time.time)
		{
			shakeStartTime = Time.time;
			rotSpeed = -rotSpeed;
		}
	}
	
	void OnBecameInvisible()
	{
		Debug.Log("out");
		selfTf.position = initPoint;
	}
}
