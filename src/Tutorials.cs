/*
 * Animates one tutorial button sprite with NGUI tweens. It can press in a loop or blink in bursts,
 * and stop returns it to rest. The rest pose is initPos and initScale at half alpha, and each
 * animation moves toward initPos + offset and initScale·scale at full white. Each tween runs for
 * duration seconds.
 */
using UnityEngine;
using System.Collections;

public class Tutorials : MonoBehaviour {
	private Vector3 initPos;
	private Vector3 initScale;
	public float duration = 0.2f;
	public float loopTime = 3;
	public Vector3 offset = new Vector3(2, -2, 0);
	public float scale = 1.05f;
	private float pressDelay;
	private int blinkTimes = 1;
	// Use this for initialization
	void Awake ()
	{
		// The rest pose is captured once; showButton later replaces the position but not the
		// scale.
		initPos = transform.localPosition;
		initScale = transform.localScale;
	}
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void showButton (Vector3 p)
	{
		gameObject.active = true;
		transform.localPosition = p;
		// Updating initPos makes the press and blink offsets relative to the new position.
		initPos = p;
	}
	
	public void pressed (float delay)
	{
		pressDelay = delay;
		Invoke("applyPressed",delay);
		// loopPress calls pressed again, so the cycle repeats every loopTime seconds. Each repeat
		// does applyPressed after delay, then resets at the next loopTime.
		Invoke("loopPress",loopTime);
	}
	
	void applyPressed ()
	{
		TweenPosition.Begin(gameObject,duration,initPos+offset);
		TweenScale.Begin(gameObject,duration,initScale*scale);
		TweenColor.Begin(gameObject,duration,Color.white);
	}
	
	void loopPress ()
	{
		TweenPosition.Begin(gameObject,duration,initPos);
		TweenScale.Begin(gameObject,duration,initScale);
		TweenColor.Begin(gameObject,duration,new Color(1, 1, 1, 0.5f));
		// pressDelay keeps the delay from the first call, so every cycle uses the same one.
		pressed(pressDelay);
	}
	
	public void blink (int times = 1)
	{
		blinkTimes = times;
		StartCoroutine("applyBlink");
	}
	
	IEnumerator applyBlink ()
	{
		// Each blink takes duration + duration + 0.2 s: with defaults and times = 3 that is 0.6 s
		// each, 1.8 s in all, then a loopTime pause before it starts again.
		for(int i=0; i< blinkTimes; i++)
		{
			yield return new WaitForSeconds(duration);
			TweenPosition.Begin(gameObject,duration,initPos+offset);
			TweenScale.Begin(gameObject,duration,initScale*scale);
			TweenColor.Begin(gameObject,duration,Color.white);
			yield return new WaitForSeconds(duration+0.2f);
			TweenPosition.Begin(gameObject,duration,initPos);
			TweenScale.Begin(gameObject,duration,initScale);
			TweenColor.Begin(gameObject,duration,new Color(1, 1, 1, 0.5f));
		}
		yield return new WaitForSeconds(loopTime);
		// The coroutine restarts itself by name, so StopCoroutine("applyBlink") in stop can end
		// the loop.
		StartCoroutine("applyBlink");
	}
	
	public void stop ()
	{
		TweenPosition.Begin(gameObject,duration,initPos);
		TweenScale.Begin(gameObject,duration,initScale);
		TweenColor.Begin(gameObject,duration,new Color(1, 1, 1, 0.5f));
		// stop cancels both pending invokes and the blink loop, so no tween runs after the rest
		// tweens.
		CancelInvoke("applyPressed");
		CancelInvoke("loopPress");
		StopCoroutine("applyBlink");
	}
}
