/*
 * Moves the object out along one of two iTweenPath paths and back again, switching path each trip
 * and tilting slightly out and back. move shifts the chosen path so its first point sits at the
 * current x and y, then queues the outward move, the return move and both tilts. Update starts a
 * trip every interval + 2 × moveTime seconds while enabled.
 */
using UnityEngine;

public class MovestationControl : MonoBehaviour {
	public float interval = 2;
	public float moveTime = 2;
	
	int pathIndex=0;
	Vector3[] path1;
	Vector3[] path2;
	float startMoveTime;
	Transform selfTf;
	
	void Start () {
		enabled=false;
		selfTf=transform;
		
		path1 = new Vector3[5];
		path1=iTweenPath.GetPath("MoveStationPath1");
		
		path2 = new Vector3[5];
		path2=iTweenPath.GetPath("MoveStationPath2");
	}
	
	void move () {
		Vector3[] path = path1;
		float tiltAmount = -1/36f;
		if(pathIndex==1)
		{
			path = path2;
			tiltAmount = 1/36f;
		}
			
		// Toggles between 0 and 1 so that successive trips use the two paths in turn.
		pathIndex=(pathIndex+1)%2;
		
		int pathnum=path.Length;
		Vector3[] outwardPath = new Vector3[pathnum+1];
		outwardPath[0]=selfTf.position;
		// This offset moves the path's start onto the current x and y, while z keeps the path's
		// own values. For a position x of 10 and a first point x of 4, every point shifts by 6.
		float sub_x = selfTf.position.x-path[0].x;
		float sub_y = selfTf.position.y-path[0].y;
		for(int i=0;i<pathnum;++i)
		{
			outwardPath[i+1]=new Vector3(path[i].x+sub_x,path[i].y+sub_y,path[i].z);
		}
		
		Vector3[] returnPath = new Vector3[pathnum+1];
		returnPath[pathnum]=selfTf.position;
		for(int i=0;i<pathnum;++i)
		{
			// The return path is the outward points in reverse order, ending where the trip began.
			returnPath[pathnum-i-1]=outwardPath[i+1];
		}
		
		Vector3[] rotateP=new Vector3[5];
		
		for(int i=0;i<5;++i)
		{
			rotateP[i]=new Vector3(1.57f,0,0);
		}
		
		iTween.MoveTo(gameObject,iTween.Hash("path",outwardPath,"time",moveTime
		,"movetopath",false ,"easetype", iTween.EaseType.linear ));
		
		iTween.MoveTo(gameObject,iTween.Hash("path",returnPath,"time",moveTime
		,"movetopath",false ,"easetype", iTween.EaseType.linear ,"delay",moveTime+0.2f
		));
		
		iTween.RotateBy(gameObject,iTween.Hash("amount",new Vector3(0,0,tiltAmount),"time", moveTime
		,"easetype", iTween.EaseType.linear
		));
		iTween.RotateBy(gameObject,iTween.Hash("amount",new Vector3(0,0,-tiltAmount),"time", moveTime
		,"easetype", iTween.EaseType.linear ,"delay",moveTime));
	}

		
	void moveBack () {
		iTween.RotateBy(gameObject,new Vector3(0,0,1/36f),moveTime);
	}
	
	void Update () {
		if(startMoveTime+interval+moveTime*2<=Time.time)
		{
			startMoveTime=Time.time;
			move();
		}
	}
	
	void setActive(bool isEnabled){
		if(enabled==false && isEnabled==true)
		{
			// Backdating the start by 2 × moveTime makes the first trip begin interval seconds
			// after activation, 2 seconds with the defaults.
			startMoveTime=Time.time- moveTime*2 ;
		}
		enabled=isEnabled;
	}
}
