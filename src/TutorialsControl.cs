/*
 * Runs one tutorial prompt zone. A Player entering plays the character's show animation. Once it
 * ends, the layer appears, and one or two buttons chosen by tutorialsIndex animate. hideLayer,
 * called from outside such as by CheckOut, stops every button, hides the layer and plays the
 * character's hide animation. isLayerShowed blocks a repeat trigger until then.
 */
using UnityEngine;

public class TutorialsControl : MonoBehaviour {
	public enum TutorialsType {
			Tutorials_jump = 1, 
			Tutorials_pat = 2, 
			Tutorials_roll = 3, 
			Tutorials_skill = 4, 
			Tutorials_rocket = 5
		}
		
	public GameObject monkey;
	public GameObject TutorialsLayer;
	public TutorialsControl.TutorialsType tutorialsIndex = TutorialsControl.TutorialsType.Tutorials_jump;
	private bool isLayerShowed = false;
	/// <summary>
	/// hideLayer calls stop on elements 0 to 3, so all four slots must be filled.
	/// </summary>
	public Tutorials[] buttons = new Tutorials[4];
	public AudioClip audioClipShow;
	public AudioClip audioClipHide;
	public float volumeShow = 1f;
	public float volumeHide = 1f;
	// Use this for initialization
	void Start () {
		Debug.Log("Init Tutorials");
		monkey.animation.Play("act_npcHide");
		// The layer starts hidden, with all its children, until the show animation has finished.
		TutorialsLayer.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void showLayer () {
		TutorialsLayer.active = true;
		showTutorials();
	}
	
	public void hideLayer () {					
		isLayerShowed = false;
		// Stops all four buttons, not only the ones this zone's type used.
		for(int i = 0; i < 4; i++)
		{
			buttons[i].stop();
		}
		TutorialsLayer.SetActiveRecursively(false);
		monkey.animation.Play("act_npcHide");
		NGUITools.PlaySound(audioClipHide,volumeHide);
	}
	
	void showTutorials () {
		switch (tutorialsIndex)
		{
			case TutorialsControl.TutorialsType.Tutorials_jump:
				buttons[3].showButton(new Vector3(0,0.1f,0));
				buttons[3].blink(1);
				break;
			case TutorialsControl.TutorialsType.Tutorials_pat:
				buttons[2].showButton(new Vector3(0,0.1f,0));
				buttons[2].blink(3);
				break;
			case TutorialsControl.TutorialsType.Tutorials_roll:
				// The roll prompt shows two buttons at opposite x, and the second starts its press
				// 0.8 s later.
				buttons[1].showButton(new Vector3(4,1,0));
				buttons[1].pressed(0.5f);
				buttons[2].showButton(new Vector3(-4,1,0));
				buttons[2].pressed(1.3f);
				break;
			case TutorialsControl.TutorialsType.Tutorials_skill:
				buttons[2].showButton(new Vector3(0,0.1f,0));
				buttons[2].blink(1);
				break;
			case TutorialsControl.TutorialsType.Tutorials_rocket:
				buttons[3].showButton(new Vector3(40,0.1f,0));
				buttons[3].blink(3);
				break;
		}
	}

	void OnTriggerEnter (Collider _collider)
	{
		if(!_collider.gameObject.CompareTag("Player"))return;
		if(!isLayerShowed)
		{
			isLayerShowed = true;
			monkey.animation.Play("act_npcShow");
			// The layer appears once the show clip has had its full length to play.
			Invoke("showLayer",monkey.animation["act_npcShow"].length);
			NGUITools.PlaySound(audioClipShow,volumeShow);
		}
	}
}
