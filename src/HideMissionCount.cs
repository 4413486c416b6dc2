/*
 * Shows a reward tally window. It pauses music and input and opens with the Window-up animation.
 * After one second it flies the gold, banana, optional balloon and optional puzzle icons to target
 * points and fills their labels. When the flights end plus two seconds, hideLayer plays the window
 * in reverse and sends an optional "in" message. A second later showHero restores music and input,
 * sends an optional "out" message, and turns off the playing scene and the window.
 */
using UnityEngine;

public class HideMissionCount : MonoBehaviour {

	public GameObject player;
	public Transform[] targetPoint = new Transform[5];
	public GameObject Banana;
	public GameObject Gold;
	public GameObject Balloon;
	public GameObject Puzzle;
    public AudioSource BGMusic;
	GameObject userInput;
	
	bool isGetPuzzled;
	float moveTime = 1f;
	float delayTime = 0.5f;
	int bananaNum ;
	int goldNum;
	int balloonNum;

	public TextMesh bananaLabel;
	public TextMesh goldLabel;
	public TextMesh balloonLabel;

	bool isBananaMove;
	bool isGoldMove;
	bool isBalloonMove;

	GameObject m_gPlayingScene;
    
	private GameObject  m_objBrinonoInCall		= null;
	private string		m_strBrinonoInCall		= string.Empty;
	private object		m_argBrinonoInCall		= null;

	private GameObject  m_objBrinonoOutCall	= null;
	private string		m_strBrinonoOutCall	= string.Empty;
	private object		m_argBrinonoOutCall	= null;


	// Use this for initialization
	void Start () {
		// Deactivates the whole hierarchy, then re-activates only this object, so the children are
		// hidden while this script can still run Invoke.
		gameObject.SetActiveRecursively(false);
        gameObject.active = true;
        userInput = GameObject.Find("ControlIos");
	}

	public void showLayer(bool puzzle, int balloon, int banana, int gold)
	{
        BGMusic.Pause();
        if (userInput)userInput.SetActiveRecursively(false);
        player.animation.CrossFade("act_herostand0000");
        Debug.Log("hide count");
        gameObject.SetActiveRecursively(true);
		// The speed may still be -1 from hideLayer, so it is reset before playing forward.
		animation["Window-up"].speed = 1f;
		animation.Play("Window-up");
		isGetPuzzled = puzzle;
		bananaNum = banana;
		balloonNum = balloon;
		goldNum = gold;
		Invoke("showRewardInfo",1f);
	}

	void hideLayer()
	{
		// Running Window-up at speed -1 plays the opening animation backward to close the window.
		animation["Window-up"].speed = -1f;
		animation.Play("Window-up");
		if ( m_objBrinonoInCall != null )
		{
			if ( m_argBrinonoInCall == null )
			{
				// With DontRequireReceiver, a target that lacks the named method is skipped
				// without error.
				m_objBrinonoInCall.SendMessage( m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver );
			}
			else
			{
				m_objBrinonoInCall.SendMessage( m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver );
			}
		}
		HeroCamera.SetFixed(false, Vector3.zero);
		Invoke("showHero",1f);
	}
	void showHero()
	{
		// Music resumes unless the Music preference exists and is not 1.
		if (!PlayerPrefs.HasKey("Music") || PlayerPrefs.GetInt("Music") == 1)
        {
            BGMusic.Play();
        }
        if (userInput)userInput.SetActiveRecursively(true);

		if ( m_objBrinonoOutCall != null )
		{
			if ( m_argBrinonoOutCall == null )
			{
				m_objBrinonoOutCall.SendMessage( m_strBrinonoOutCall, SendMessageOptions.DontRequireReceiver );
			}
			else
			{
				m_objBrinonoOutCall.SendMessage( m_strBrinonoOutCall, m_argBrinonoOutCall, SendMessageOptions.DontRequireReceiver );
			}
		}
		
		// m_gPlayingScene must be set with setPlayingScene beforehand; it is not null-checked.
		m_gPlayingScene.SetActiveRecursively(false);
		gameObject.SetActiveRecursively(false);
        gameObject.active = true;
	}
	
	void endAnimate()
	{
		player.animation.CrossFade("act_herostand0000");
	}

	public void showRewardInfo()
	{
		player.animation.CrossFade("act_heroFlap");
		Invoke("endAnimate", player.animation["act_heroFlap"].length);
		float time =0;
		if(balloonNum>0)
		{
			// With a balloon, gold starts at 0.2 s, banana at 0.5 s and balloon at 0.8 s, each
			// flying for moveTime, so the last lands at 1.8 s. Without one, banana and gold use
			// points 3 and 1 and the last lands at 1.5 s.
			iTween.MoveTo(Balloon,iTween.Hash("position",targetPoint[4].position,"time",moveTime,"delay",0.8f));
			iTween.MoveTo(Banana,iTween.Hash("position",targetPoint[2].position,"time",moveTime,"delay",0.5f));
			iTween.MoveTo(Gold,iTween.Hash("position",targetPoint[0].position,"time",moveTime,"delay",0.2f));
			time = moveTime+0.8f;
		}
		else
		{
			iTween.MoveTo(Banana,iTween.Hash("position",targetPoint[3].position,"time",moveTime,"delay",0.5f));
			iTween.MoveTo(Gold,iTween.Hash("position",targetPoint[1].position,"time",moveTime,"delay",0.2f));
			time = moveTime+0.5f;
		}
		if(isGetPuzzled)
		{
			// The puzzle starts when the others land. Example: with a balloon it flies from 1.8 s
			// to 2.8 s, and the extra two seconds put hideLayer at 4.8 s.
			iTween.MoveTo(Puzzle,iTween.Hash("position",targetPoint[5].position,"time",moveTime,"delay",time));
			time +=moveTime;
		}
        time += 2f;
		bananaLabel.text = bananaNum.ToString();
		balloonLabel.text = balloonNum.ToString();
		goldLabel.text = goldNum.ToString();

		Invoke("hideLayer",time);
	}


	public void			setPlayingScene( GameObject scene ) {
		m_gPlayingScene = scene;
	}
    
	public void			SetCallByBrinonoIn( GameObject _Object, string _CallName ) {

		SetCallByBrinonoIn( _Object, _CallName, null );
	}	
	/// <summary>
	/// Stores one target, method name and optional argument, replacing any earlier ones; a null
	/// argument sends the message without a parameter.
	/// </summary>
	public void			SetCallByBrinonoIn( GameObject _Object, string _CallName, object _arg ) {

		m_objBrinonoInCall = _Object;
		m_strBrinonoInCall = _CallName;
		m_argBrinonoInCall = _arg;
	}

	public void			SetCallByBrinonoOut( GameObject _Object, string _CallName ) {

		SetCallByBrinonoOut( _Object, _CallName, null );
	}	
	/// <summary>
	/// Same storage rule as the "in" callback, but showHero fires it after the window has closed.
	/// </summary>
	public void			SetCallByBrinonoOut( GameObject _Object, string _CallName, object _arg ) {

		m_objBrinonoOutCall = _Object;
		m_strBrinonoOutCall = _CallName;
		m_argBrinonoOutCall = _arg;
	}
}
