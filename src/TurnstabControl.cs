/*
 * Drives a set of StabRotate tossers in waves. setActiveEnter starts a coroutine that activates
 * them 0.05 s apart, and Update repeats the wave every interval. setActive(false) stops the wave
 * and resets every tosser.
 */
using UnityEngine;
using System.Collections;

public class TurnstabControl : MonoBehaviour 
{
	public StabRotate[] turnstabs;			//抛球道具们
	
	public float interval = 2;				//抛设道具时间间隔
	public float height = 3;				//抛球高度
	
	private int turnstabCount;				//抛球数量
	private float startThrowTime = -100;	//下次创建时间
	
	public AudioClip audioClipTurn;
	public float volumeTurn = 1;
	
	void Start()
	{
		turnstabCount = turnstabs.Length;
		enabled =false;
		for (int i = 0; i < turnstabCount; i++)
		{
			// Gives every tosser one shared height before any launch.
			turnstabs[i].height = height;
		}
	}
	
	void Update () 
	{
		//发射一球
		if (startThrowTime + interval <= Time.time)
		{
			StartCoroutine("setActiveDelay");
			startThrowTime = Time.time;
		 	
			NGUITools.PlaySound(audioClipTurn, volumeTurn);
		}
	}
	
	//关闭生成
	private void setActive(bool isEnabled)
	{
		if (!isEnabled)
		{
			enabled = false;
			StopCoroutine("setActiveDelay");
			
			for (int i = 0; i < turnstabCount; i++)
			{
				turnstabs[i].setActive(false);
			}
		}
	}
	
	//开启生成
	private void setActiveEnter()
	{
		if (!enabled)
		{
			enabled = true;
			startThrowTime = Time.time;
			StartCoroutine("setActiveDelay");
			
			NGUITools.PlaySound(audioClipTurn, volumeTurn);
		}	
	}
	
	IEnumerator setActiveDelay()
	{
		int i = 0;
		while ( i < turnstabCount)
		{
			// Coroutines keep running on a disabled component, so the loop checks enabled itself.
			if (!enabled)
			{
				break;
			}
			yield return new WaitForSeconds(0.05f);
			// A tosser still in the air does not launch again from this call, so only landed ones
			// are tossed.
			turnstabs[i].setActive(true);
			i++;
		}
	}
}
