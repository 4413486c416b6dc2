/*
 * Drives the in-level HUD: four reward counters (gold, bananas, puzzle pieces, balloons), three
 * hit-point icons, and buttons for the HP, owl and balloon props. Awake resets the counters and
 * hides the layers. startGame then loads the save slot through ArchiveManager and shows the
 * counters briefly. Each pickup raises a count and flags it in changeNum, then fades its icon in;
 * a delayed setNum writes the new text and hideIcons fades it out. Clearing the level, dying or
 * failing writes the counts and a per-level puzzle bitstring back to the save and schedules a
 * scene load.
 */
using UnityEngine;

public class GameUI : MonoBehaviour {

	/// <summary>
	/// Hit-point icons: blood[i] shrinks to zero scale when HP drops to i, and grows back to
	/// bloodScale when HP rises to i+1.
	/// </summary>
	public GameObject[] blood = new GameObject[3];
	public GameObject[] icon = new GameObject[4];
	 public TextMesh[] rewardNum = new TextMesh[4];
	/// <summary>
	/// Marks a counter whose change has not been displayed yet; setNum clears the flag, and
	/// hideIcons skips flagged counters so a counter that just changed stays visible.
	/// </summary>
	bool[] changeNum = new bool[4];



    public string[]  propTipsTextEN ;
    public string[]  propTipsTextCH ;
    public GameObject m_gPropTips;
    public TextMesh propTipsLabel;

	int bloodNum =3;
	public int bloodNumTest = 3;
	private ArchiveManager archiveManager ;
	/// <summary>
	/// Static, so the counts are shared by all instances and survive scene loads until Awake zeroes
	/// them.
	/// </summary>
	static int[]  rewardCount =new int[4] ;



	[System.NonSerialized]
	public bool[] puzzles = new bool[10];


	private int archiveIndex;

	public GameObject pauseLayer;
	public LevelClear clearLayer;
	public GameObject failLayer;
	public GameObject deadAnimateSp;
	public Transform m_BalloonPropTf;
	public bool hasUsedBalloon = false;
	public Transform m_gHPProp;
	public Transform m_gOwlProp;
	public GameObject m_gOwl;
	public TextMesh BalloonPropLabel;
	public TextMesh HPPropLabel;
	public TextMesh owlPropLable;

	Color numColor;
	
	float m_fshowRewarDelay = 0.2f;
	float m_fNumChangeDelay = 1f;

	Vector3 bloodScale;

    GameObject userInput;
	Vector3 labelInitColor;
	string loadingName ;
    /// <summary>
    /// Puzzles actually placed in each of the 19 levels, indexed by (world-1)*6 + stage-1.
    /// </summary>
    int[] totalPuzzleNums = new int[] { 9, 7, 9, 9, 8, 10, 9, 7, 10, 10, 8, 6, 10, 10, 9, 10, 10, 7, 4 };
    /// <summary>
    /// Fixed width of each level's slice in the saved puzzle string, whatever the level's real
    /// puzzle count.
    /// </summary>
    int puzzleTotalNum = 10;
    public TextMesh m_gGameTimeLabel;

    
    public AudioClip audioClipGetBlood;
    public AudioClip audioClipGetGold;
    public AudioClip audioClipGetBalloon;
    public AudioClip audioClipGetPuzzle;
    public AudioClip audioClipGetBanana;
    public AudioClip audioClipBananaToBalloon;
    public AudioClip audioClipNumChange;
    public AudioClip audioClipPropTips;
    public AudioClip  audioClipTips;

    public float volumeGetBlood = 1f;
    public float volumeGetGold = 1f;
    public float volumeGetBalloon = 1f;
    public float volumeGetPuzzle = 1f;
    public float volumeGetBanana = 1f;
    public float volumeBananaToBalloon = 1f;
    public float volumeNumChange = 1f;
    public float volumePropTips = 1f;
    AudioSource audioSourceBG;
    /// <summary>
    /// 0 selects propTipsTextEN; any other value selects propTipsTextCH.
    /// </summary>
    int curLauguage;
    // Use this for initialization
	void Awake () {
       
        
        // ArchiveManager must be on this same GameObject; it is pointed at the save slot chosen in
        // PlayerPrefs before any data is read.
        archiveManager = GetComponent<ArchiveManager>();
		archiveIndex = PlayerPrefs.GetInt("SelectedArchive");
		archiveManager.setIndex(archiveIndex);
        if (PlayerPrefs.GetInt("Lauguage") == 0)
        {
            curLauguage = 0;
        }
        else
        {
            curLauguage = 1;
        }


        m_gPropTips.SetActiveRecursively(false);

		// Stores the full-size icon scale so addBlood can restore an icon after subBlood shrinks
		// it to zero.
		bloodScale = blood[0].transform.localScale;
		
		// The counters' original text color, which showIcons uses to fade the numbers back in.
		numColor = rewardNum[0].gameObject.renderer.material.color;

	
		for(int i=0;i<4;i++)
		{
            rewardCount[i] = 0;
            rewardNum[i].text = rewardCount[i].ToString();

		}
        if (pauseLayer) pauseLayer.SetActiveRecursively(false);
        if (failLayer) failLayer.SetActiveRecursively(false);
        if (deadAnimateSp) deadAnimateSp.SetActiveRecursively(false);
        // May be null; every later use of it is guarded.
        userInput = GameObject.Find("ControlIos");

        m_gGameTimeLabel.gameObject.active = false;
        m_gOwl.SetActiveRecursively(false);
	}



	public void startGame()
	{
        GameState.play();
        // audioSourceBG is assigned only here, so startGame must run before showClearLayer or
        // showDeadAnimate stop the music.
        audioSourceBG = transform.GetComponent<AudioSource>();
        if (PlayerPrefs.HasKey("Music") && PlayerPrefs.GetInt("Music") == 0)
        {
            audioSourceBG.enabled = false;
        }
		bloodNum = 3;
		if(archiveManager)
		{
            Debug.Log("init data");
			// Save fields are numbered: 5 holds gold, 3 bananas, 4 balloons, 6 the puzzle string,
			// 8 HP props and 10 owl props; int.Parse throws if a field is not numeric.
			rewardCount[0] = int.Parse( archiveManager.GetXMLData(5));
			rewardCount[1] = int.Parse( archiveManager.GetXMLData(3));
            
            string puzzleStr = archiveManager.GetXMLData(6);
            // Reads the single digits at characters 5 and 7 of the scene name as world and stage;
            // a short name or a non-digit there throws.
            int level1Number = int.Parse(Application.loadedLevelName.Substring(5, 1));
            int level2Number = int.Parse(Application.loadedLevelName.Substring(7, 1));
            // Example: world 2, stage 3 gives ((2-1)*6 + 3-1)*10 = 80, so this level owns
            // characters 80 to 89.
            int startIndex = ((level1Number - 1) * 6 + level2Number - 1) * puzzleTotalNum;
            Debug.Log("PuzzleStr:" + puzzleStr);
            Debug.Log("level" + level1Number + "-" + level2Number);
            Debug.Log("startIndex:" + startIndex);
            // If the save string does not reach this level, every puzzle stays unset and the
            // puzzle counter keeps the value Awake gave it.
            if (puzzleStr.Length > startIndex)
            {
                if (puzzleStr.Length >= startIndex + puzzleTotalNum)
                {
                    puzzleStr = puzzleStr.Substring(startIndex, puzzleTotalNum);
                }
                else
                {
                    // Takes a partial slice when the string ends inside this level's range.
                    puzzleStr = puzzleStr.Substring(startIndex, puzzleStr.Length - startIndex);
                }
                rewardCount[2] = 0;
                for (int i = 0; i < puzzleStr.Length; i++)
                {
                    // A '1' marks a collected puzzle: it sets that slot and adds one to counter 2.
                    if (puzzleStr.Substring(i, 1) == "1")
                    {
                        puzzles[i] = true;
                        rewardCount[2]++;
                    }
                }
            }
			rewardCount[3] = int.Parse( archiveManager.GetXMLData(4));

            HPPropLabel.text = "x"+archiveManager.GetXMLData(8);
            owlPropLable.text = "x" + archiveManager.GetXMLData(10);
		}



		// Shows the counters at full color at once; hideIcons fades them out two seconds later.
		for(int i=0;i<4;i++)
		{
            rewardNum[i].text = rewardCount[i].ToString(); 
            showIcons(i, 0f);
		}

		for(int i=0;i<3;i++)
		{
			blood[i].transform.localScale = bloodScale;
		}

        // Highlights the owl prop button and plays its tip animation for three seconds, after
        // which stopOwlTip dims it.
        TweenColor.Begin(m_gOwlProp.FindChild("Background").gameObject, 0.1f, Color.white);
        m_gOwlProp.animation.Play("propTipAnimate");
        Invoke("stopOwlTip", 3f);
        NGUITools.PlaySound(audioClipPropTips, volumePropTips);

		Invoke("hideIcons", 2f);
    
	}


	/// <summary>
	/// Refreshes the gold, balloon, HP-prop and owl-prop displays from ArchiveManager's static
	/// values rather than from save fields.
	/// </summary>
	void updateGoods()
	{
		rewardCount[0] = ArchiveManager.getGoldNum();
		rewardNum[0].text = rewardCount[0].ToString();
		rewardCount[3] = ArchiveManager.getBalloonNum();
		rewardNum[3].text = rewardCount[3].ToString();

		HPPropLabel.text = "x"+ArchiveManager.getBloodNum();
		owlPropLable.text = "x"+ArchiveManager.getOwlNum();
	}

	void stopOwlTip()
	{
		m_gOwlProp.animation.Stop();		
		// Sets the rotation back to identity after the animation stops, then fades the background
		// to half alpha.
		TweenRotation.Begin(m_gOwlProp.gameObject,0.1f,Quaternion.identity);
		TweenColor.Begin(m_gOwlProp.FindChild("Background").gameObject, 0.1f, new Color(1f, 1f, 1f,0.5f));
	}

	/// <summary>
	/// A time of 0 shows the icon and number at once; pickups pass m_fshowRewarDelay for a 0.2 s
	/// fade-in.
	/// </summary>
	void showIcons(int index, float time)
	{
            TweenColor.Begin(icon[index], time, new Color(1f, 1f, 1f, 1f));
	        TweenColor.Begin(rewardNum[index].gameObject, time, numColor);

	}
	/// <summary>
	/// Icons fade over one second, but the numbers vanish at once.
	/// </summary>
	void hideIcons()
	{
		for(int i=0;i<4;i++)
		{
			if(!changeNum[i])
			{
		      TweenColor.Begin(icon[i], 1f, new Color(1f,1f,1f,0f));
	            TweenColor.Begin(rewardNum[i].gameObject, 0f, Color.clear);
			}
		}
	}

	public void addBlood()
	{

		// HP is capped at 3, so a pickup at full HP only plays the sound. Example: HP 1 becomes 2
		// and blood[1] grows back.
		if(bloodNum>=3)
			bloodNum = 3;
		else
		{
			bloodNum++;

			TweenScale.Begin(blood[bloodNum - 1], 0.2f, bloodScale);
		}
        NGUITools.PlaySound(audioClipGetBlood, volumeGetBlood);  
	}
	
	/// <summary>
	/// Removes up to n hit points, shrinking blood[bloodNum] after each step and stopping at 0,
	/// then returns the HP left. Example: HP 3 with n 2 shrinks blood[2] and then blood[1], and
	/// returns 1.
	/// </summary>
	public int subBlood(int n)
	{
        // At 0 HP nothing animates and the HP-prop hint is not shown.
        if (bloodNum <= 0)
        {
            bloodNum = 0;
        }
        else
        {
			for(int i=0;i<n;i++)
			{
		    	bloodNum--;
			        TweenScale.Begin(blood[bloodNum], 0.2f, Vector3.zero);
					if(bloodNum<=0)
					{
						bloodNum = 0;
						break;
					}
			}
		    
			// After any loss, even with n of 0, the HP prop button is highlighted for three
			// seconds as a hint.
			TweenColor.Begin(m_gHPProp.FindChild("Background").gameObject, 0.1f, Color.white);
	        m_gHPProp.animation.Play("propTipAnimate");
	        Invoke("stopHPTip", 3f);
            NGUITools.PlaySound(audioClipPropTips, volumePropTips);

		}

		return bloodNum;
	}
	void stopHPTip()
	{
		m_gHPProp.animation.Stop();		
		TweenRotation.Begin(m_gHPProp.gameObject,0.1f,Quaternion.identity);
		TweenColor.Begin(m_gHPProp.FindChild("Background").gameObject, 0.1f, new Color(1f, 1f, 1f, 0.5f));
	}
	/// <summary>
	/// Runs m_fNumChangeDelay after a pickup. The first call writes every pending count, so later
	/// queued calls find nothing flagged but still schedule hideIcons and play the sound.
	/// </summary>
	void setNum()
	{
		for(int i=0;i<4;i++)
		{
			if(changeNum[i])
			{
				changeNum[i] = false;
				rewardNum[i].text = rewardCount[i].ToString();

			}
		}
		Invoke("hideIcons", 1f);
        NGUITools.PlaySound(audioClipNumChange, volumeNumChange);
	}

	public void addGold()
	{
		rewardCount[0] ++;
		changeNum[0] = true;
        // Gold goes to ArchiveManager's static store at once; bananas and puzzles reach the save
        // only through setReward.
        ArchiveManager.setGoldNum(rewardCount[0]);
        showIcons(0, m_fshowRewarDelay);
		Invoke("setNum",m_fNumChangeDelay);
        NGUITools.PlaySound(audioClipGetGold, volumeGetGold);

	}
	public void addBanana()
	{
		rewardCount[1] ++;
		changeNum[1] = true;
		// The 100th banana resets the banana count to 0 and awards a balloon through addBallon, so
		// both counters change.
		if(rewardCount[1]>=100)
		{
			rewardCount[1] = 0;
			addBallon();
            NGUITools.PlaySound(audioClipBananaToBalloon, volumeBananaToBalloon);
		}
        showIcons(1, m_fshowRewarDelay);
		Invoke("setNum",m_fNumChangeDelay);
        NGUITools.PlaySound(audioClipGetBanana, volumeGetBanana);
	}


    public void addPuzzle(int index)
	{
        // index is 1-based. A repeated index adds nothing, but the icon, sound and setNum still
        // run; an index outside 1 to 10 throws.
        if (!puzzles[index - 1])
        {
            puzzles[index - 1] = true;
            rewardCount[2]++;
            changeNum[2] = true;
        }
        showIcons(2, m_fshowRewarDelay);
		Invoke("setNum",m_fNumChangeDelay);
        NGUITools.PlaySound(audioClipGetPuzzle, volumeGetPuzzle);
	}

	public void addBallon()
	{
		rewardCount[3] ++;
		changeNum[3] = true;
        ArchiveManager.setBalloonNum(rewardCount[3]);
        showIcons(3, m_fshowRewarDelay);
        Invoke("setNum", m_fNumChangeDelay);
        NGUITools.PlaySound(audioClipGetBalloon, volumeGetBalloon);
	}
	/// <summary>
	/// Loads whatever scene name was last stored in loadingName, so callers set it first.
	/// </summary>
	void loadLevel()
	{

		Application.LoadLevelAsync(loadingName);
	}
	/// <summary>
	/// Saves gold, bananas and balloons, then splices this level's puzzle bitstring into field 6 at
	/// the level's offset.
	/// </summary>
	void setReward()
	{
        Debug.Log("save reward");
		archiveManager.SetXmlData(5,rewardCount[0].ToString());
		archiveManager.SetXmlData(3,rewardCount[1].ToString());
		archiveManager.SetXmlData(4,rewardCount[3].ToString());
        // Writes one '0' or '1' per puzzles entry, so the slice is always puzzleTotalNum
        // characters long.
        string levelPuzzleStr = string.Empty;
        for (int i = 0; i < puzzles.Length; i++)
        {
            if (puzzles[i])
            {
                levelPuzzleStr += "1";
            }
            else
            {
                levelPuzzleStr += "0";
            }
        }
        string str = Application.loadedLevelName;
        int level1Number = int.Parse(str.Substring(5, 1));
        int level2Number = int.Parse(str.Substring(7, 1));

        string puzzleStr = archiveManager.GetXMLData(6);
        int startIndex = ((level1Number - 1) * 6 + level2Number - 1) * puzzleTotalNum;
        Debug.Log("oldPuzzle:"+puzzleStr);
        // If the string reaches past this level, the tail is kept. If it ends inside or at this
        // level's range, it is cut at startIndex and the slice appended. If it is shorter than
        // startIndex, or 0 or 1 characters long, it is replaced by this level's slice alone.
        if (puzzleStr.Length >= startIndex && puzzleStr.Length>1)
        {
            if (puzzleStr.Length > startIndex + puzzleTotalNum)
            {
                // Example: startIndex 80 in a 120-character string keeps characters 0 to 79,
                // inserts 10 new ones, and keeps 90 to 119.
                puzzleStr = puzzleStr.Substring(0, startIndex) + levelPuzzleStr + puzzleStr.Substring(startIndex + puzzleTotalNum, puzzleStr.Length - startIndex - puzzleTotalNum);
                archiveManager.SetXmlData(6, puzzleStr);
                Debug.Log("newPuzzle:" + puzzleStr);
            }
            else
            {
                puzzleStr = puzzleStr.Substring(0, startIndex) + levelPuzzleStr;
                archiveManager.SetXmlData(6, puzzleStr);
                Debug.Log("newPuzzle:" + puzzleStr);
            }
        }
        else
        {
            archiveManager.SetXmlData(6, levelPuzzleStr);
            Debug.Log("newPuzzle:" + levelPuzzleStr);
        }
		
	}

	/// <summary>
	/// Ends the level on success: it turns off input, music and this HUD, records the best level,
	/// saves rewards, then passes the results to the clear layer or loads the mission scene after
	/// two seconds.
	/// </summary>
	public void showClearLayer()
	{
        if (userInput)userInput.SetActiveRecursively(false);
        audioSourceBG.Stop();
		gameObject.SetActiveRecursively(false);
        m_gOwl.SetActiveRecursively(false);
		string str = Application.loadedLevelName;
		string level1Text = str.Substring(5,1);
		string level2Text = str.Substring(7,1);
		int level1Number = int.Parse(level1Text);
		int level2Number = int.Parse(level2Text);
		
		// 1-based level number: world 2, stage 3 gives 9. It is saved to field 2 only if higher
		// than the stored best.
		int levelNum = (level1Number-1)*6 +level2Number;
        Debug.Log("clear Level:"+levelNum);
		int bestLevel = int.Parse( archiveManager.GetXMLData(2));
		if(levelNum>bestLevel)
		{
			archiveManager.SetXmlData(2,levelNum.ToString());
		}
        setReward();
        GameState.setMenuIndex(3);
        Globe.loadName = "MainMenu";
        if (clearLayer)
        {
            // Passes the level, gold, puzzles found and this level's puzzle total; totalPuzzleNums
            // uses the same zero-based index as the save slice.
            clearLayer.show(levelNum, rewardCount[0], rewardCount[2], totalPuzzleNums[(level1Number - 1) * 6 + level2Number - 1], archiveIndex);
        }
        else
        {
            loadingName = "LoadingBackMission";
            Invoke("loadLevel", 2f);
        }
	}

	public void showFailLayer()
	{
        // Sets the saved balloons in field 4 to 3 before leaving the level.
        archiveManager.SetXmlData(4, "3");
        gameObject.SetActiveRecursively(false);
        m_gOwl.SetActiveRecursively(false);
		// Without a fail layer, no scene load is scheduled here.
		if(failLayer)
		{
			failLayer.SetActiveRecursively(true);
			failLayer.animation.Play("Window-up");
			// Starts FailLayerControl's stand, cry and stand sequence on the hero.
			failLayer.SendMessage("showLayer");
            GameState.setMenuIndex(3);
            Globe.loadName = "MainMenu";
            loadingName = "LoadingBackMission";
            Invoke("loadLevel", 3f);
		}
	}


	
	/// <summary>
	/// Handles a death. With no balloons left, it offers the balloon prop and schedules
	/// showFailLayer in 1.5 s; otherwise it spends a balloon and reloads this scene after 1.5 s.
	/// </summary>
	public void showDeadAnimate()
	{

        if (userInput)userInput.SetActiveRecursively(false);
        audioSourceBG.Stop();
		if(deadAnimateSp)
		{
                deadAnimateSp.SetActiveRecursively(true);
				deadAnimateSp.animation.Play("DeadAnimate");
		}
        

        if (rewardCount[3] <= 0)
        {
			if(m_BalloonPropTf){
				
				// Re-arms useBalloonProp, which accepts only one press per death.
				hasUsedBalloon = false;
				BalloonPropLabel.text = "x"+archiveManager.GetXMLData(11);
				// The offset is added to the current position, so it builds up on this transform.
				m_BalloonPropTf.localPosition += Vector3.up *30f;
				m_BalloonPropTf.animation.Play("propTipAnimate");
				
			}
			
			// useBalloonProp cancels this if a balloon prop is spent.
			Invoke("showFailLayer",1.5f);
        }
        else
        {
			
			rewardCount[3]--;
       		loadingName = Application.loadedLevelName;
        	Invoke("loadLevel", 1.5f);
        }

        // Runs after the decrement, so a spent balloon is saved too.
        setReward();

		
	}

	void useHPProp()
	{
		
		// Reads the prop count back from the label text after the leading 'x', so the label serves
		// as the counter; text not in the form 'x<number>' throws.
		int HPNum = int.Parse(HPPropLabel.text.Substring(1,HPPropLabel.text.Length-1));
		if(HPNum>0)
		{
			// Adds a life only when there are fewer than 3, but a prop is used up either way.
			GameCollection.BloodAdd(GameCollection.GetLifeCount() < 3 ? 1 : 0);
			HPNum--;
			HPPropLabel.text = "x"+HPNum;
			ArchiveManager.setBloodNum(HPNum);
			archiveManager.SetXmlData(8,HPNum.ToString());
            ArchiveManager.setBloodNum(HPNum);
		}
		else
		{
            // With no props left, pauses play and shows tip 0 in the current language until
            // hideTipsLayer resumes.
            GameState.pause();
            if (curLauguage == 0)
            {
                propTipsLabel.text = propTipsTextEN[0];
            }
            else
            {
                propTipsLabel.text = propTipsTextCH[0];
            }
            m_gPropTips.SetActiveRecursively(true);
            NGUITools.PlaySound(audioClipTips);
		}
		
		
	}
	
	void useBalloonProp()
	{

		// Only the first press after showDeadAnimate re-arms the flag has any effect.
		if(hasUsedBalloon) return;
		hasUsedBalloon = true;
        m_BalloonPropTf.animation.Stop();
		TweenRotation.Begin(m_BalloonPropTf.gameObject,0.1f,Quaternion.identity);
		int BalloonNum = int.Parse(BalloonPropLabel.text.Substring(1,BalloonPropLabel.text.Length-1));
		if(BalloonNum>0)
		{
            // Cancels the pending fail layer and reloads the current level at once.
            CancelInvoke("showFailLayer");
			BalloonNum--;
			BalloonPropLabel.text = "x"+BalloonNum;
			archiveManager.SetXmlData(11,BalloonNum.ToString());
			loadingName = Application.loadedLevelName;
        	loadLevel();
		}
		else
		{
            // With no balloon props, tip 2 is shown, but play is not paused and showFailLayer
            // still fires.
            if (curLauguage == 0)
            {
                propTipsLabel.text = propTipsTextEN[2];
            }
            else
            {
                propTipsLabel.text = propTipsTextCH[2];
            }
            m_gPropTips.SetActiveRecursively(true);
            NGUITools.PlaySound(audioClipTips);
		}
		
	}
	
	void useOwlProp()
	{
		
        int OwlNum = int.Parse(owlPropLable.text.Substring(1, owlPropLable.text.Length - 1));
		if(OwlNum>0)
		{
			
			OwlNum--;
			owlPropLable.text = "x"+OwlNum;
			archiveManager.SetXmlData(10,OwlNum.ToString());
            ArchiveManager.setOwlNum(OwlNum);
            // The owl stays active until a level clear or failure deactivates it.
            m_gOwl.SetActiveRecursively(true);
		}
		else
		{
            // With no owl props, pauses play and shows tip 1.
            GameState.pause();
            if (curLauguage == 0)
            {
                propTipsLabel.text = propTipsTextEN[1];
            }
            else
            {
                propTipsLabel.text = propTipsTextCH[1];
            }
            m_gPropTips.SetActiveRecursively(true);
            NGUITools.PlaySound(audioClipTips);
		}

	}

    /// <summary>
    /// Counterpart to the pauses in useHPProp and useOwlProp: resumes play and hides the tip.
    /// </summary>
    void hideTipsLayer()
    {
        GameState.play();
        m_gPropTips.SetActiveRecursively(false);
    }
}
