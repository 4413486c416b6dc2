/*
 * Spawns platform prefabs at its own position in round-robin order, sends each one its speed and
 * destroys it after lifeTime. It starts disabled. setActive(true) places the first spawn startTime
 * later. Update then spawns every interval, but waits groupInterval after each full pass over the
 * prefabs.
 */
using UnityEngine;

public class DownplusCreater : MonoBehaviour {
	public GameObject[] platPrefab;
	public float startTime = 2f;
	private float startTimeStep = -100f;
	public float speed = 7f;
	private float groupNum = -1;//-1表示一致循环
	public float groupInterval = 4f;
	public float interval = 2f;
	public float lifeTime=5f;
	
	private float startNextTime = -100f;
	private int index = 0;
	private float curInterval;
	private Transform selfTf;
	// Use this for initialization
	void Start () {
		enabled=false;
		selfTf=transform;
		groupNum=platPrefab.Length;
	}
	void addNextPlat(){
		if(index >= groupNum){
			index = 0;
		}
		// Null entries are skipped but still advance index.
		if(platPrefab[index]){
			GameObject plat = Instantiate(platPrefab[index],selfTf.position,Quaternion.identity)as GameObject;
			plat.SendMessage("setSpeed",speed,SendMessageOptions.DontRequireReceiver);
			Destroy(plat,lifeTime);
		}
		index++;
	}
	// Update is called once per frame
	void Update () {
		if(groupNum>0&&index >= groupNum){
			curInterval=groupInterval;
			index=0;
		}
		if(startNextTime + curInterval <= Time.time){
			curInterval=interval;
			startNextTime = Time.time;
			addNextPlat();
		}
	}
	void setActive(bool isEnabled){
		if(enabled==false&&isEnabled==true){
			startNextTime = Time.time;
			curInterval=startTime;
			index=0;
		}
		enabled=isEnabled;
	}
	void OnDrawGizmos(){
		Gizmos.DrawIcon(gameObject.transform.position,"IconDownplus.png");
	}
}
