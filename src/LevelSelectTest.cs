/*
 * Swipe pager over three pages at x 480, 0 and -480, moving one page per drag and ignoring drags
 * for dragTime seconds after each move.
 */
using UnityEngine;

public class LevelSelectTest : MonoBehaviour 
{
	private int curLevel;
	public int MaxLevel = 2;
	private float dragTime = 0.5f;
	private Transform selfTf;
	
	private bool isDraging;
	// Use this for initialization
	void Start () 
	{
		selfTf = this.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	void stopDrag()
	{
		isDraging = false;
	}
	
	void OnDrag(Vector2 offset)
	{
		if(isDraging)
		{
			return;
		}
		// A negative x offset advances; curLevel stays within 0 and MaxLevel − 1.
		if(offset.x < 0)
		{		
			if(curLevel < MaxLevel - 1)
			{
				curLevel++;
				isDraging = true;
				Invoke("stopDrag",dragTime);
			}
		}
		else if(offset.x > 0)
		{
			if(curLevel > 0)
			{
				curLevel--;
				isDraging = true;
				Invoke("stopDrag",dragTime);
			}
		}
		// The tween restarts on every drag event, even when the page did not change; a curLevel
		// above 2 starts none.
		if(curLevel == 0)
		{
			TweenPosition.Begin(this.gameObject,dragTime,new Vector3(480,0,0));
		}
		else if(curLevel == 1)
		{
			TweenPosition.Begin(this.gameObject,dragTime,new Vector3(0,0,0));
		}
		else if(curLevel == 2)
		{
			TweenPosition.Begin(this.gameObject,dragTime,new Vector3(-480,0,0));
		}
	}
}
