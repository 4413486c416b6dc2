using UnityEngine;

[RequireComponent(typeof(GUIText))]
public class FPS : MonoBehaviour {
	
	public float updateInterval = 0.5f;
	
	private float accum ;
	private int frames ;
	private float timeleft;
	
	// Use this for initialization
	void Start () {
		// GUIText is required, so this check guards against its removal.
		if( !guiText )
		{
			print ("FramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;	
	}
	
	// Update is called once per frame
	void Update () {
		timeleft -= Time.deltaTime;
		// Sums per-frame FPS scaled by timeScale, so slow motion lowers it and a timeScale of 0
		// shows 0.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			float fps = accum/frames;
			guiText.text =  ""+fps.ToString("f2");
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
