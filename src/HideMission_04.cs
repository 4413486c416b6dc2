/*
 * Runs a countdown round with no setup. After StartGame, Update lowers m_fGameTime by the frame
 * time and writes it to the label. The round ends when the timer reaches zero or when
 * PropsNumberAddOne has counted m_iTotalProps reports, 33 by default. GameOver stops the timer
 * and, if a target is stored, sends it the stored message.
 */
using UnityEngine;

public class HideMission_04 : MonoBehaviour {
    public bool m_bStartingGame;
    public GameObject m_gtGameTime;
    public float m_fGameTime = 30;
    public int m_iTotalProps = 33;
    public float m_fShowHideObjSpeed = 2;
    private float m_fPI2 = Mathf.PI * 2;

    private bool m_bGameOver;
    private int m_iHowManyHadGot;
    private GameObject m_objBrinonoInCall;
    private object m_argBrinonoInCall;
    private string m_strBrinonoInCall = string.Empty;

	void Start ()
    {
        m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
    }

	void Update ()
    {
        if(m_bStartingGame)
        {
            m_fGameTime -= Time.deltaTime;

            // Clamping before the label update below makes the final frame show zero. GameOver
            // clears m_bStartingGame, so this branch is not reached again.
            if(m_fGameTime <= 0)
            {
                m_fGameTime = 0;
                GameOver();
            }
            
            m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
        }
	}

    public void StartGame()
    {
        m_bStartingGame = true;
    }

    public void GameOver()
    {
        m_bStartingGame = false;
        m_bGameOver = true;

        // The callback is optional; nothing sets it in the game.
        if (null == m_objBrinonoInCall)
            return;
        if (null == m_argBrinonoInCall)
        {
            m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            m_objBrinonoInCall.SendMessage(m_strBrinonoInCall, m_argBrinonoInCall, SendMessageOptions.DontRequireReceiver);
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

        // Reports after the round has ended do not end it again.
        if (m_iHowManyHadGot >= m_iTotalProps && !m_bGameOver)
        {
            GameOver();
        }
    }
}
