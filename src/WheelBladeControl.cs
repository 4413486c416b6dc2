/*
 * Spinning blade. It either shuttles with iTween between its start and MoveLimitPoint01, or, when
 * isCircle, orbits MoveLimitPoint01 at the starting distance. Start captures both points and works
 * out the starting angle. setActive(false) cancels tweens and pending invokes and restores
 * position, angle and rotation.
 */
using UnityEngine;

public class WheelBladeControl : MonoBehaviour {
	public bool CCW=true;
	public bool isCircle;
	public float moveSpeed=10f;
	public float rotSpeed=10f;
	private Transform wheelTransform;
	private Vector3[] point;
	private int targetPointIndex;
	private float radiu;
	private float originalAngle;
	private float angle;
	// Use this for initialization
	void Start () {
		enabled=false;
		wheelTransform=transform;
		point=new Vector3[2];
		point[0]=wheelTransform.position;
		point[1]=wheelTransform.FindChild("MoveLimitPoint01").position;
		targetPointIndex=0;
		if(isCircle==true){
			radiu=Vector3.Distance(point[1],point[0]);
			var startOffset=new Vector2(point[0].x-point[1].x,point[0].y-point[1].y);
			// A zero x offset is handled apart. A blade starting on the centre gets angle 0,
			// straight above it.
			if(startOffset.x==0){
				if(startOffset.y==0){
					originalAngle=0;
				}else{
					originalAngle=startOffset.y>0?0:180;
				}
			}else{
				// Update puts Sin on x (negated when CCW is off) and Cos on y, in degrees.
				originalAngle=Mathf.Atan2(CCW?startOffset.x:-startOffset.x,startOffset.y)*Mathf.Rad2Deg;
			}
			angle=originalAngle;
			
		}
	}
	void startMove(){
		// This toggles between 0 and 1, so the first call heads to the limit point.
		targetPointIndex=(targetPointIndex+1)%2;
		// For example, 10 units at moveSpeed 10 takes 1 s. The Invoke then chains the return leg.
		float time=Vector3.Distance(point[0],point[1])/moveSpeed;
		iTween.MoveTo(wheelTransform.gameObject,iTween.Hash("position",point[targetPointIndex],"time",time,"easetype", iTween.EaseType.easeOutSine));
		Invoke("startMove",time);
	}
	// Update is called once per frame
	void Update () {
		if (GameState.isPause())
		{
			return;
		}
		wheelTransform.RotateAround(Vector3.forward,rotSpeed*Time.deltaTime);
			if(isCircle==true){
				// In circle mode, moveSpeed is degrees per second.
				angle+=moveSpeed*Time.deltaTime;
				var moveX=radiu*Mathf.Sin(angle*Mathf.Deg2Rad);
				var moveY=radiu*Mathf.Cos(angle*Mathf.Deg2Rad);
				if(CCW==false){
					moveX=-moveX;
				}
				moveX=point[1].x+moveX;
				moveY=point[1].y+moveY;
				wheelTransform.position=new Vector3(moveX,moveY,wheelTransform.position.z);
			}
	}
	public void setActive(bool isEnabled){
		if(isEnabled==true){
			// The enabled check keeps a second startMove chain from starting.
			if(isCircle==false&&enabled==false){
				startMove();
			}
			enabled=true;
		}else{
			enabled=false;
			CancelInvoke();
			if(wheelTransform.gameObject){
				iTween.Stop(wheelTransform.gameObject);
			}
			targetPointIndex=0;
			angle=originalAngle;
			wheelTransform.position=point[0];
			wheelTransform.rotation=Quaternion.Euler(new Vector3(0,0,0));
		}
	}
}
