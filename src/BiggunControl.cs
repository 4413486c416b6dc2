/*
 * Fires bullets from two child fire points in turn, on a timer, once setActive switches the
 * component on (Start disables it). Each shot plays that side's animation and shows its muzzle
 * effect. It then spawns a bullet and sends it a signed horizontal speed and a lifetime.
 * resetEffect hides both effects one second later.
 */
using UnityEngine;

public class BiggunControl : MonoBehaviour {
	public GameObject bulletPrefab;
	public float startTime = 1;
	public float fireInterval = 1;
	public float bulletSpeed = 3;
	public float bulletLifeTime = 5;
	/// <summary>
	/// Time.time of the last shot. The large negative start lets the first Update fire at once
	/// unless setActive has pushed it forward.
	/// </summary>
	float timecnt = -100;
	
	public Transform fireEff_left;
	public Transform fireEff_right;

	Transform firePoint1;
	Transform firePoint2;
	/// <summary>
	/// 0 means the next shot leaves FirePoint1 heading +x, and 1 means FirePoint2 heading -x. Each
	/// shot flips the value.
	/// </summary>
	int firePointIndex = 0;
	
	public AudioClip audioClipFire;
	public float volumeFire = 1;
	
	void Start () {
		enabled = false;
		firePoint1=transform.FindChild("FirePoint1");
		firePoint2=transform.FindChild("FirePoint2");
		

		resetEffect();
	}
	
	void Update () {
	   if(timecnt+fireInterval<Time.time)
		{
			timecnt=Time.time;
			NGUITools.PlaySound(audioClipFire,volumeFire);
			if(firePointIndex==0)
			{
				firePointIndex=1;
				animation.Play("biggun_left");
				if(fireEff_left)
				{
					fireEff_left.gameObject.SetActiveRecursively(true);
				}
				GameObject bullet=Instantiate(bulletPrefab,firePoint1.position,firePoint1.rotation) as GameObject;
				bullet.SendMessage("setSpeed",new Vector3(1*bulletSpeed,0,0),SendMessageOptions.DontRequireReceiver);
				bullet.SendMessage("setLifeTime",bulletLifeTime);
			}
			else if(firePointIndex==1)
			{
				firePointIndex=0;
				animation.Play("biggun_right");
				if(fireEff_right)
				{
					fireEff_right.gameObject.SetActiveRecursively(true);
				}
				GameObject bullet=Instantiate(bulletPrefab,firePoint2.position,firePoint2.rotation) as GameObject;
				bullet.SendMessage("setSpeed",new Vector3(-1*bulletSpeed,0,0),SendMessageOptions.DontRequireReceiver);
				bullet.SendMessage("setLifeTime",bulletLifeTime);
			}
			
			Invoke("resetEffect",1);
		}
	}
	
	void resetEffect(){
		if(fireEff_left)
		{
			fireEff_left.gameObject.SetActiveRecursively(false);
		}
		if(fireEff_right)
		{
			fireEff_right.gameObject.SetActiveRecursively(false);
		}
	}
	
	void setActive(bool isEnabled){
		if(enabled==false && isEnabled==true)
		{
			// Setting the last-shot time ahead by startTime delays the first shot by startTime +
			// fireInterval, e.g. 1 + 1 = 2 seconds after activation.
			timecnt=Time.time + startTime;
		}
		enabled=isEnabled;
	}
}
