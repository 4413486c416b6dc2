/*
 * Runs a timed collect mission. Update counts m_fGameTime down only after StartGame sets
 * m_bStartingGame, and mirrors it to a GUIText and to an optional shared label. Pickups arrive
 * through PropsNumberAddOne, which tallies each tag, reveals m_gHideObj once the count reaches
 * m_iTotalProps, and stretches outDetectArea's collider one pickup later. A timeout stretches the
 * collider in the same way. GameOver, called from elsewhere, plays a pass or fail clip, fires the
 * callback stored by SetCallByBrinonoIn, and hands the tallies to the clear layer.
 */
using UnityEngine;

public class HideMission_01 : MonoBehaviour 
{
    public GameObject m_objCompleteScene;
    public float m_fGameTime = 30.0f;
    public GotoPoint outDetectArea;
    /// <summary>
    /// Reaching this many pickups reveals m_gHideObj, and GameOver counts m_iTotalProps + 1 pickups
    /// as a pass.
    /// </summary>
    public int m_iTotalProps = 43;
    public GameObject[] m_gBarrel;
    public float m_fShowHideObjSpeed = 2.0f;
    public GameObject m_gHideObj = null;
    public GameObject m_gHideObjPos = null;
    public TextMesh m_gGameTimeLabel = null;

    public bool    m_bStartingGame = false;

    public GameObject m_gtGameTime = null;

    /// <summary>
    /// Incremented for the "Candy" tag, not a "Banana" tag.
    /// </summary>
    private int m_iBananaNum    = 0;
    private int m_iBalloonNum   = 0;
    private int m_iGoldNum      = 0;
    private bool m_bPuzzle      = false;

    private BarrelController m_barrCtrl = null;
    
    private bool m_bGameOver   = false;
    private bool m_bPause       = false;

    /// <summary>
    /// Counts every pickup, including tags that match no case.
    /// </summary>
    private int m_iHowManyHadGot = 0;

    //	CALL_FUNCTION func
    private GameObject m_objBrinonoInCall = null;
    /// <summary>
    /// When m_argBrinonoInCall is null, GameOver uses the SendMessage overload without an argument.
    /// </summary>
    string	m_strBrinonoInCall = string.Empty;
    object m_argBrinonoInCall = null;
    
#region sound
    public AudioClip audioClipTime1;
    public float volumeTime1 = 1.0f;
    
    public AudioClip audioClipTime2;
    public float volumeTime2 = 1.0f;

    public AudioClip audioClipPass;
    public float volumePass = 1.0f;

    public AudioClip audioClipFail;
    public float volumeFail = 1.0f;

    #endregion 

	// Use this for initialization
	void Start ()
    {
        m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
        if(m_gHideObj)
        {
            // The hidden prop stays inactive until enough props are collected.
            m_gHideObj.SetActiveRecursively(false);
        }

        if (GameObject.Find("GameGUI"))
        {
            GameUI gameUI = GameObject.Find("GameGUI").GetComponent<GameUI>();
            m_gGameTimeLabel = gameUI.m_gGameTimeLabel;
        }        

        ShowFont(false);
       
	}

    void show()
    {
        gameObject.SetActiveRecursively(true);

        foreach (GameObject barrel in m_gBarrel)
        {
            barrel.SendMessage("resetEff", SendMessageOptions.DontRequireReceiver);
        }

        hidePuzzle();
        playTimesound();
    }

    void playTimesound()
    {
        //	if time < 10s  then play faster times
        if (m_fGameTime <= 10.0f)
        {
            // sound
            NGUITools.PlaySound(audioClipTime2, volumeTime2);
        }
        else
        {
            NGUITools.PlaySound(audioClipTime1, volumeTime1);
        }


        // Re-arms every 10 seconds, so once time is 10 or less the faster clip is chosen.
        // GameOver's CancelInvoke ends the loop.
        Invoke("playTimesound", 10);
    }

    void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

	void Update ()
    {
        // 如果全局仍然在暂停时，将暂停
        if (GameState.isPause())
            return;

        if (m_bStartingGame)
        {
            m_fGameTime -= Time.deltaTime;
            if(m_fGameTime <= 0)
            {
                // Disabling the component stops Update, so the clock stays clamped at 0 instead of
                // going negative.
                enabled = false;
                m_fGameTime = 0;              
                                                              
                if (outDetectArea)
                {
                    BoxCollider col = outDetectArea.GetComponent<BoxCollider>();
                    // The same Y-times-100 stretch is applied in PropsNumberAddOne after the last
                    // pickup, so both running out of time and collecting everything change the
                    // area alike.
                    col.size = new Vector3(col.size.x, col.size.y*100, col.size.z);
                }
            }
            
            m_gtGameTime.guiText.text = m_fGameTime.ToString("n");

            if (m_gGameTimeLabel)
            {
                // Whole seconds are padded to two digits, for example 7.5 gives "07".
                string _strTimeS = ( (int)m_fGameTime ).ToString();
                
                if (m_fGameTime < 10.0f)// 单个数前面补 "0"
                    _strTimeS = "0" + _strTimeS;

                // Hundredths of a second: 12.345 gives 34, shown as "12:34".
                int _iHundredths = (int)( ( m_fGameTime - (int)m_fGameTime ) * 100 );

				string _strHundredths;

				// A single-digit value such as 5 (from 12.05) becomes "05".
				if(_iHundredths < 10)
				{
				    _strHundredths = "0" + _iHundredths.ToString().Substring(0, 1);
				}
				else
				{
					// Values from 10 to 99 already have two digits and are taken whole.
					_strHundredths = _iHundredths.ToString().Substring(0, 2);
				}
                
                              
                

                // For example, 12.345 is shown as "12:34".
                m_gGameTimeLabel.text = _strTimeS + ":" + _strHundredths;
            }
        }        
	}

    void ShowFont(bool _bFlag)
    {
        m_gtGameTime.guiText.enabled = _bFlag;
    }

    public void StartGame()
    {
        m_bStartingGame = true;

        if (m_gGameTimeLabel)
        {
            // The shared label is visible only while a run is active; GameOver hides it again.
            m_gGameTimeLabel.gameObject.active = true;
        }
    }
    
    public void GameOver()
    {
        // Repeated calls are ignored, so the sound, callback and clear layer fire at most once.
        if (m_bGameOver)
        {
            return;
        }

        // With the default of 43, 44 pickups are needed, which counts the revealed hidden prop.
        if (m_iHowManyHadGot >= m_iTotalProps + 1)
            NGUITools.PlaySound(audioClipPass, volumePass);
        else
            NGUITools.PlaySound(audioClipFail, volumeFail);

        

        Debug.Log("hideMission over");

        m_bStartingGame = false;
        
        m_bGameOver = true;
        // Stops the playTimesound loop.
        CancelInvoke();

        if (null != m_objBrinonoInCall)
        {
            if (null == m_argBrinonoInCall)
            {
                m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver);
            }
        }

        if (GameObject.Find("HideMissionClearLayer"))
        {
            HideMissionCount missionCount = GameObject.Find("HideMissionClearLayer").GetComponent<HideMissionCount>();
            // Passes the per-tag tallies that PropsNumberAddOne gathered.
            missionCount.showLayer(m_bPuzzle, m_iBalloonNum, m_iBananaNum, m_iGoldNum);
            // Gives the clear layer a reference to this mission object.
            missionCount.setPlayingScene(gameObject);
        }

        if (m_gGameTimeLabel)
        {
            m_gGameTimeLabel.gameObject.active = false;
        }
    }

	//	CALL_FUNCTION func
	public void SetCallByBrinonoIn(GameObject _Object, string	_CallName, object _arg = null)
	{
		// The target, name and argument are only read in GameOver. Setting them again replaces the
		// previous callback.
		m_objBrinonoInCall = _Object;
		m_strBrinonoInCall = _CallName;
        m_argBrinonoInCall = _arg;
	}

    // 道具数目加 1
    void PropsNumberAddOne( string _tag )
    {
        switch (_tag)
        {
            case "Candy":
                m_iBananaNum++;
                break;
            case "Puzzle":
                m_bPuzzle = true;
                break;
            case "Gold":
                m_iGoldNum++;
                break;
            case "Balloon":
                m_iBalloonNum++;
                break;
            default:
                break;                   
        }     
        
        m_iHowManyHadGot++;

        // Because the test is >=, every later pickup calls ShowHideProp again.
        if (m_iHowManyHadGot >= m_iTotalProps)
        {
            ShowHideProp();
        }
        // With 43 props, the 44th pickup triggers the stretch. Each further pickup multiplies the
        // size by 100 again.
        if (m_iHowManyHadGot >= m_iTotalProps + 1 && outDetectArea)
        {
            BoxCollider col = outDetectArea.GetComponent<BoxCollider>();
            col.size = new Vector3(col.size.x, col.size.y * 100, col.size.z);
        }
    }

    public void ShowHideProp()
    {
        //show object
        if(m_gHideObj)
        {
            m_gHideObj.SetActiveRecursively(true);
        }
    }

    void hidePuzzle()
    {
        Debug.Log("hide puzzle");
        // Resets the hidden prop to inactive, as Start does, whenever show runs.
        if (m_gHideObj)
        {
            m_gHideObj.SetActiveRecursively(false);
        }
    }
}
