/*
 * Loops a drop cycle while enabled. The object eases toward MovePoint_01, then MovePoint_02, then
 * iTween drops it 20 units. It is hidden, put back at its start, and after half a second it
 * restarts. setActive(true) delays the first move by interval. A startMoveTime of -100 marks a
 * drop in progress, so Update stops steering.
 */
using UnityEngine;

public class DownstationControl : MonoBehaviour {
	private Transform selfTf;
	public float speed = 2.5f;
	public float interval = 1f;
	private Vector3 originalPoint;
	private Vector3[] movepoints;
	private int index = 0;
	private float startMoveTime = -100f;
	// Use this for initialization
	void Start () {
		enabled=false;
        selfTf = transform;
		originalPoint = transform.position;
		movepoints = new Vector3[2];
        movepoints[0] = transform.FindChild("MovePoint_01").position;
        movepoints[1] = transform.FindChild("MovePoint_02").position;
	}
	// Update is called once per frame
	void Update () {
        if (GameState.isPause())
        {
            return;
        }

        if (startMoveTime + interval < Time.time && startMoveTime > 0f)
        {
            // The 0.2 tolerance decides when to switch the target to the second point.
            if (Vector3.Distance(selfTf.position, movepoints[0]) <= 0.2f)
            {
                index = 1;
            }
            else if (Vector3.Distance(selfTf.position, movepoints[1]) <= 0.2f)
            {
                iTween.MoveBy(gameObject, new Vector3(0f, -20f, 0f), 0.5f);
                Invoke("finishThisMove",0.5f);
				startMoveTime=-100f;
            }
            // The lerp factor deltaTime/(distance/speed) approximates constant speed. At distance
            // 5 and speed 2.5 it is dt/2, roughly 2.5 units per second.
            selfTf.position = Vector3.Lerp(selfTf.position, movepoints[index], Time.deltaTime / (Vector3.Distance(selfTf.position, movepoints[index]) / speed));
        }
	}
	void finishThisMove(){
		gameObject.SetActiveRecursively(false);
		selfTf.position=originalPoint;
		Invoke("nextMove",0.5f);
	}
	void nextMove(){
		gameObject.SetActiveRecursively(true);
		startMoveTime=Time.time;
		index=0;
	}
	void setActive(bool isEnabled)
	{
		if(enabled==false&&isEnabled==true){
			startMoveTime=Time.time;
		}
		enabled=isEnabled;
	}
}
