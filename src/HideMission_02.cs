/*
 * Runs one timed round. After StartGame, Update counts m_fGameTime down in the label until
 * GameOver fires at zero. Each PropsNumberAddOne report adds to a count, and reaching
 * m_iTotalProps tweens the hidden object into view without ending the round. GameOver stops the
 * timer, sends the optional callback, asks the completion scene to show itself, hides the label
 * and tells the barrel to destroy itself.
 */
using UnityEngine;

public class HideMission_02 : MonoBehaviour {
    public int m_iTotalProps = 31;
    public GameObject m_objCompleteScene;
    public GameObject m_gBarrel;
    public GameObject m_gHideObj;
    public GameObject m_gHideObjPos;
    public bool m_bStartingGame;
    public GameObject m_gtGameTime;
    public float m_fGameTime = 30;
    public float m_fShowHideObjSpeed = 2;

    private bool m_bGameOver;
    private int m_iHowManyHadGot;
    private GameObject m_objBrinonoInCall;
    private object m_argBrinonoInCall;
    private string m_strBrinonoInCall = string.Empty;

	void Start () 
    {
        m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
        ShowFont(false);
    }

    void show()
    {
        gameObject.SetActiveRecursively(true);
        m_gBarrel.SendMessage("resetEff", SendMessageOptions.DontRequireReceiver);
    }

    void ShowFont(bool _bFlag)
    {
        m_gtGameTime.guiText.enabled = _bFlag;
    }

	void Update () 
    {
        if (m_bStartingGame)
        {
            m_fGameTime -= Time.deltaTime;

            // The label is still written below in this frame, so it shows zero instead of the last
            // positive value. GameOver clears m_bStartingGame, so this branch runs only once.
            if (m_fGameTime <= 0)
            {
                m_fGameTime = 0;
                GameOver();
            }

            m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
        }
	}

    public void StartGame()
    {
        Debug.Log("StartGame>>>>>>>>");
        m_bStartingGame = true;

        ShowFont(true);
    }

    public void GameOver()
    {
        m_bStartingGame = false;
        m_bGameOver = true;
        // Cancels any Invoke calls still pending on this component, so none fire after the round
        // has ended.
        CancelInvoke();

        // The callback is optional here; without SetCallByBrinonoIn nothing is sent.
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

        m_objCompleteScene.SendMessage("ShowHideMissionComplete", SendMessageOptions.DontRequireReceiver);

        ShowFont(false);
        m_gBarrel.SendMessage("DestroyBarrel", SendMessageOptions.DontRequireReceiver);
    }

    public void ShowHideProp()
    {
        if (m_gHideObj)
        {
            Vector3 v3Pos = m_gHideObjPos.transform.position;
            v3Pos.z = 0;

            // m_fShowHideObjSpeed is passed as iTween's time, so it is a duration in seconds and a
            // larger value moves the object more slowly.
            iTween.MoveTo(m_gHideObj, iTween.Hash("position", v3Pos, "time", m_fShowHideObjSpeed, "easetype",iTween.EaseType.spring));
        }
    }

    public void SetCallByBrinonoIn(GameObject _Object, string _CallName, object _arg)
    {
        m_objBrinonoInCall = _Object;
        m_strBrinonoInCall = _CallName;
        m_argBrinonoInCall = _arg;
    }

    void PropsNumberAddOne(string _tag)
    {
        m_iHowManyHadGot++;

        // There is no game-over check, so every report from the 31st on (with the default) calls
        // ShowHideProp again.
        if (m_iHowManyHadGot >= m_iTotalProps)
        {
            ShowHideProp();
        }
    }
}
