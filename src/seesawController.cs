/*
 * Tilts the seesaw's parent anchor toward a target angle set by colliderPlayer, and Update slerps
 * the anchor toward curRotate. On frames without contact, reset eases curRotate to zero, and once
 * the angle and the rotation are level the component disables itself. isCollided is cleared at the
 * end of each Update, so contact lasts only until colliderPlayer sets it again. A large change in
 * angle plays a rotate sound, and rotsoundPlaying blocks repeats for 1.5 s.
 */
using UnityEngine;
public class seesawController : MonoBehaviour {
	private float curRotate;
	private float oldRot;
	private bool isCollided;
	public float speed = 0.02f;
	public float maxRatate		= 30.0f;
	public float rotateSpeed	= 30.0f;
	private Transform anchor;
	public AudioClip audioClipRotate;
	public float volumeRotate = 1.0f;
	private bool rotsoundPlaying = false;
	// Use this for initialization
	void Start () {
		anchor = transform.parent;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(GameState.isPause())
			return;		
		
		if(!isCollided)
		{
			if(curRotate == 0.0f && anchor.rotation == Quaternion.identity)
				enabled = false;
			else
				reset();
		}
		
		anchor.rotation = Quaternion.Slerp(anchor.rotation, Quaternion.Euler(new Vector3(0,0,curRotate)), speed);
		
		if(isCollided)
		{
			if((oldRot - curRotate >= 0.5f)|| (oldRot - curRotate <= -0.5f))
			{
				if(!rotsoundPlaying)
				{
				}
			}
		}
		else
		{
		
		}
		
		isCollided = false;
	}
	
	void reset()
	{
		// Steps toward 0 without passing it, and within ±0.01 snaps to 0, so Update can disable the
		// component once the board is level.
		if(curRotate < -0.01f)
			curRotate = Mathf.Min(curRotate + rotateSpeed * Time.deltaTime, 0);
		else if(curRotate > 0.01f)
			curRotate = Mathf.Max(curRotate - rotateSpeed * Time.deltaTime, 0);
		else
			curRotate = 0;
	}
	
	public void colliderPlayer(float offset)
	{
		if(offset > 0.5f || offset < -0.5f)
		{			
			isCollided = true;
			enabled = true;
			oldRot = curRotate;
			// Offsets within ±0.5 are ignored; with maxRatate 30, an offset of 1 gives -6+3 = -3
			// degrees and an offset of -1 gives 6+3 = 9.
			curRotate = 0.2f*-maxRatate*offset - 0.1f*-maxRatate;
			
			if(!rotsoundPlaying)
			{
				if((oldRot - curRotate >= 1.5f)|| (oldRot - curRotate <= -1.5f))
				{
					NGUITools.PlaySound(audioClipRotate, volumeRotate);
					rotsoundPlaying = true;
					this.Invoke("rotsoundLength", 1.5f);
				}
			}		
		}	
		else
		{
			isCollided = false;
		}
	}
	
	void rotsoundLength()
	{
		rotsoundPlaying = false;
	}
}
