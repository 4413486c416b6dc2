/*
 * Moves a bird at a constant horizontal speed. Every changeDirTime (1 s), its vertical speed is
 * drawn again from speedY_min to speedY_max, which gives a wavy path. The step is scaled by
 * Time.deltaTime so that speed does not depend on frame rate.
 */
using UnityEngine;

public class BirdControl : MonoBehaviour {

	private Transform selfTf;
	
	public float speed=1.0f;
	
	private Vector3 velocity=Vector3.zero;
	
	private float changeDirTime = 1.0f;
	
	public float speedY_min = -0.2f;
	
	public float speedY_max = 0.3f;
	
	private float startChangeDirTime=-100;
	
	
	// Use this for initialization
	void Start () {
		selfTf = transform;
		velocity = new Vector3(speed,0,0);
		startChangeDirTime = Time.time;
		
	}
	
	
	
	// Update is called once per frame
	void Update () {
		
		if(startChangeDirTime + changeDirTime <= Time.time)
		{
			velocity.y = Random.Range(speedY_min,speedY_max);
			startChangeDirTime = Time.time;
		}
		selfTf.position+=velocity * Time.deltaTime;
	}
}
