/*
 * Builds a ring of candy copies and a ring of gold copies around m_gRotateCenter at start, each
 * set to orbit from its own angle, and then runs a countdown round. The round ends when the timer
 * reaches zero or when PropsNumberAddOne has counted m_iTotalProps reports, whichever comes first.
 * GameOver only stops the timer and sends the optional callback.
 */
using UnityEngine;

public class HideMission_03 : MonoBehaviour {
    public GameObject m_gCandyPrefab;
    public GameObject m_gGoldPrefab;
    public GameObject m_gRotateCenter;
    public int m_iTotalProps = 28;
    public bool m_bStartingGame;

    public int m_iCandyNumber = 24;
    public int m_iGoldNumber = 3;
    public GameObject m_gtGameTime;
    public float m_fGameTime = 30;
    public float m_fShowHideObjSpeed = 2;
    private float m_fPI2 = Mathf.PI * 2;

    private bool m_bGameOver;
    private int m_iHowManyHadGot;
    private GameObject m_objBrinonoInCall;
    private object m_argBrinonoInCall;
    private string m_strBrinonoInCall = string.Empty;

	void Start () 
    {
        Vector3 v3Pos = Vector3.zero;
		Vector3 v3Start = m_gRotateCenter.transform.position;
        // The ring radius is the template's distance from the center, so moving the template in
        // the scene resizes the whole ring.
        float myRadius = Vector3.Distance(m_gCandyPrefab.transform.position, v3Start);
        // Slots are evenly spaced in radians: with the default 24 candies the step is 2π/24 ≈
        // 0.262 rad (15°).
        float thetaPitch = m_fPI2 / m_iCandyNumber;

        // Starting at 1 makes m_iCandyNumber - 1 copies, at 15°, 30° … 345° for the default. No
        // copy is made at angle 0, straight above the center along +y, since sin 0 = 0 and cos 0 =
        // 1. A count of 0 makes the step infinite and the loop never runs.
        for (int i = 1; i < m_iCandyNumber; i++)
        {
            v3Pos = new Vector3(
					Mathf.Sin(thetaPitch * i) * myRadius,
					Mathf.Cos(thetaPitch * i) * myRadius, 0) + v3Start;
            GameObject candy = Instantiate(m_gCandyPrefab, v3Pos, new Quaternion(0, 0, 0, 0)) as GameObject;
            candy.transform.parent = transform;

            RotateItem rotateItem = candy.GetComponent<RotateItem>();
            // Seeding RotateItem with the placement angle makes its orbit continue from where the
            // copy was put, instead of from angle 0.
            rotateItem.SetNowAngle(thetaPitch * i);
        }

        myRadius = Vector3.Distance(m_gGoldPrefab.transform.position, v3Start);
        // With the default 3 gold the step is 2π/3 (120°), so two copies are made, at 120° and
        // 240°.
        thetaPitch = m_fPI2 / m_iGoldNumber;

        for (int i = 1; i < m_iGoldNumber; i++)
        {
            v3Pos = new Vector3(
                    Mathf.Sin(thetaPitch * i) * myRadius,
                    Mathf.Cos(thetaPitch * i) * myRadius, 0) + v3Start;
            GameObject gold = Instantiate(m_gGoldPrefab, v3Pos, new Quaternion(0, 0, 0, 0)) as GameObject;
            gold.transform.parent = transform;

            RotateItem rotateItem = gold.GetComponent<RotateItem>();
            rotateItem.SetNowAngle(thetaPitch * i);
        }

        m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
    }

    void OnDrawGizmosSelected()
    {        
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(m_gRotateCenter.transform.position, Vector3.Distance(m_gCandyPrefab.transform.position, m_gRotateCenter.transform.position));

        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(m_gRotateCenter.transform.position, Vector3.Distance(m_gGoldPrefab.transform.position, m_gRotateCenter.transform.position));
    }

	void Update () 
    {
	    if(m_bStartingGame)
        {
            m_fGameTime -= Time.deltaTime;

            if(m_fGameTime <= 0)
            {
                m_fGameTime = 0;
                GameOver();
            }
            
            m_gtGameTime.guiText.text = m_fGameTime.ToString("n");
        }
	}

    void OnGUI()
    {
    }

    public void StartGame()
    {
        m_bStartingGame = true;
    }

    public void GameOver()
    {
        m_bStartingGame = false;
        m_bGameOver = true;

        // The callback is optional, as in HideMission_02; nothing sets it in the game.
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

        // The m_bGameOver check keeps reports that arrive after the timer has ended the round from
        // sending the callback again.
        if (m_iHowManyHadGot >= m_iTotalProps && !m_bGameOver)
        {
            GameOver();
        }
    }
}
