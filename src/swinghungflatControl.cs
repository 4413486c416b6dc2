/*
 * Swings this object about z to roughly ±rotateAngle and back while setActive keeps it enabled,
 * replaying a rotate sound every 1.5 s.
 */
using UnityEngine;

public class swinghungflatControl : MonoBehaviour 
{
	public float rotateAngle = 20;			//旋转的角度范围
	public float rotateSpeed = 33.33f;		//旋转速度
	public int direction = -1;				//方向

	private float curRot;					//当前旋转角度
	private float curSpeed;					//当前旋转速度
	
	private Transform selfTf;				//自己引用
	
	private GameObject fireEffect;
	
	public AudioClip audioClipRotate;
	public float volumeRotate = 1;
	private bool rotsoundPlaying = false;
	
	void Start()
	{
		enabled = false;
		selfTf = transform;
		if (transform.FindChild("eff_fireline000"))
		{
			fireEffect = transform.FindChild("eff_fireline000").gameObject;
			fireEffect.SetActiveRecursively(false);
		}
		
		// A direction of -1 makes the first swing go negative.
		curSpeed = rotateSpeed * direction;
	}
	
	void Update () 
	{
		if (GameState.isPause()) {
			return; 		
		}

		//旋转
		curRot += curSpeed * Time.deltaTime;
		
		//减速
		if (curRot >= rotateAngle && curSpeed > -rotateSpeed)
		{
			// Past the limit, the speed changes by a tenth of rotateSpeed each frame until the
			// swing turns back. From 33.33 it stops after 10 frames, so the overshoot depends on
			// frame rate.
			curSpeed -= rotateSpeed*0.1f;
		}else if (curRot <= -rotateAngle && curSpeed < rotateSpeed)
		{
			curSpeed += rotateSpeed*0.1f;
		}
		
		//设置旋转
		selfTf.rotation = Quaternion.Euler(0, 0, curRot);
		
		if (!rotsoundPlaying)
		{
			NGUITools.PlaySound(audioClipRotate, volumeRotate);
			rotsoundPlaying = true;
			Invoke("rotsoundLength", 1.5f);
		}
	}
	
	private void rotsoundLength()
	{
		rotsoundPlaying = false;
	}
	
	public void setActive(bool isEnabled)
	{
		enabled = isEnabled;
		if (fireEffect)
		{
			fireEffect.SetActiveRecursively(enabled);
		}
		if (!enabled)
		{
			curRot = 0;
			// Resets the speed to +rotateSpeed whatever the direction, so a reactivated swing
			// starts positive.
			curSpeed = rotateSpeed;
			selfTf.rotation = Quaternion.Euler(0, 0, 0);
			NGUITools.stop();
			rotsoundPlaying = false;
		}
	}
}
