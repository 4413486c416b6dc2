using UnityEngine;

public class NGUIFPS : MonoBehaviour {

	// Attach this script as a Component of a UI Label to display FPS (frames per second).
	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private UILabel fpsLabel;
    public float updateInterval = 0.5f;
 
	// Use this for initialization
	void Start()
	{
		
		fpsLabel = GetComponent<UILabel>();
		timeleft = updateInterval;
 
	}
	
	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Summing timeScale/deltaTime and dividing by frames gives the mean rate. For example, 15
		// frames of 0.033 s at scale 1 show about 30.00.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// display two fractional digits (f2 format)
			fpsLabel.text = "" + (accum/frames).ToString("f2");
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
