/*
 * Spawns a random prefab from birdPrefab at this object's position, at a random height offset and
 * scale. Each bird is destroyed after lifeTime seconds.
 */
using UnityEngine;

public class BirdCreater : MonoBehaviour {
	
	public GameObject[] birdPrefab;
	
	public float interval=2;
	
	public float lifeTime=5;
	
	private float startAddBirdTime = -100;
	
	private float randTime=0;
	
	// Use this for initialization
	void Start () {
		startAddBirdTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Each gap is interval plus a jitter from -1 to 1, so with interval 2 the birds appear 1
		// to 3 seconds apart.
		if(startAddBirdTime + interval + randTime <= Time.time)
		{
			startAddBirdTime = Time.time;
			randTime = Random.Range(-1f,1f);
			addBird();
		}
	}
	
	private void addBird()
	{
		int index = Random.Range(0,birdPrefab.Length);
		
		GameObject bird = Instantiate(birdPrefab[index]) as GameObject;

		bird.transform.position=transform.position + new Vector3(0,Random.Range(randY_min,randY_max),0);
		
		// The random value is added to the prefab's own scale, so -0.2 turns a unit-scale bird
		// into 0.8 on each axis.
		bird.transform.localScale += Vector3.one * Random.Range(randScale_min,randScael_max);
		bird.transform.rotation= transform.rotation;
		
		Destroy(bird,lifeTime);
	}
	public float randY_min;
	public float randY_max = 0.2f;
	public float randScale_min = -0.2f;
	public float randScael_max = 0.2f;
}
