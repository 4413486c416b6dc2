/*
 * Runs the save-slot screen: it lays out and animates a background panel, two player-slot buttons,
 * a start button and a back button, and shows name, life count, completion percent and achievement
 * icons for the selected slot. Start computes positions relative to the centred panel, builds a
 * LoadSaveData cache per slot through LoadGameDataBySlot, then StartGUIAni slides everything in.
 * OnGUI handles input each pass: tapping an empty slot hands control to InputNameGUI, which
 * returns through FinishInput, and holding a used slot for m_fLongPressTime opens ConfirmGUI,
 * which pairs with DeletePlayerFile. The selected slot index is the state that all of these share.
 */
using UnityEngine;

public class StartGameGUI : MonoBehaviour
{
    public Texture2D m_picMainBG;
    public Texture2D m_picStartGameBG;
    public Texture2D m_picInputBG;

	public GUIStyle m_btnStartGame;
	public GUIStyle m_btnBack;
    
    public Texture2D m_picPlayerName;
    public GUISkin m_skPlayerName;

    public Texture2D[] m_btnNotUse;
    public Texture2D[] m_btnHadUse;

    public GUISkin m_skStartGame;

    /// <summary>
    /// While true, OnGUI lays a full-screen invisible button over the panel, drawn before the other
    /// buttons, so taps meant for them are caught while the delete confirmation is up.
    /// </summary>
    public bool m_bConfirmingDeletePlayerFile;

    private Vector2 m_v2StartGameBgPos;
    
    private Vector2 m_v2BtnBackPos;
    /// <summary>
    /// The x is replaced in Start by a horizontally centred value; the y is relative to the panel
    /// and gets the panel's top added in Start.
    /// </summary>
    private Vector2 m_v2BtnStartGame = new Vector2(82f, 175f);

    private bool m_bShowStartBtn = false;

    public GUIStyle[] m_btnPlayer = new GUIStyle[2];
    private Vector2[] m_v2BtnPlayerPos = new Vector2[2];
    private bool m_bShowPlayerBtn = false;

    /// <summary>
    /// -1 means no slot is chosen yet; every indexed use is guarded by a range check or by
    /// m_bShowPlayInfo, which only becomes true after a selection.
    /// </summary>
    private int m_iSelectedPlayerID = -1;

    private float m_fLongPressTime = 1f;
    /// <summary>
    /// Seconds each slot button has been held, built up frame by frame in OnGUI and compared
    /// against m_fLongPressTime.
    /// </summary>
    private float[] m_fPressTime = new float[2];

    /// <summary>
    /// Offset of the name label from its slot button's top-left corner, not from the panel.
    /// </summary>
    private Vector2 m_v2NameOffset = new Vector2(107f, 20f);
    private Vector2 m_v2LifeNumPos = new Vector2(370f, 272f);
    private Vector2 m_v2GamePercentPos = new Vector2(140f, 347f);

    private bool m_bCanClick;

    private Rect[] m_rAchievementPos = new Rect[3];
    public Texture2D[] m_picAchievementAct = new Texture2D[3];
    public Texture2D[] m_picAchievementDis = new Texture2D[3];
    /// <summary>
    /// Icons actually drawn; Start fills them with the disabled set, and nothing in this class
    /// swaps in the active set.
    /// </summary>
    private Texture2D[] m_picAchievement = new Texture2D[3];

    private bool[] m_bPlayerHadSet = new bool[2];
    private int[] m_iPlayerLife = new int[2];
    private int[] m_iGamePercent = new int[2];
    /// <summary>
    /// The length of this array sets the slot count for the cache and for the loading loop in
    /// Start.
    /// </summary>
    private string[] m_sPlayerName = new string[] { "Empty", "Empty" };
    
    private LoadSaveData[] m_LoadSaveData;

    private bool m_bShowPlayInfo;

    void Start()
    {
        m_v2BtnPlayerPos[0] = new Vector2(0f, 35f);
        m_v2BtnPlayerPos[1] = new Vector2(0f, 105f);

        // Each layout value below is a panel-relative offset shifted by the panel's centred
        // position. For example, on a 1024x768 screen with a 600x400 panel, the panel sits at
        // (212,184) and the start button's y becomes 175+184=359.
        m_v2BtnBackPos = new Vector2(Screen.width - m_btnBack.normal.background.width - 5, 5f);
        
        m_v2BtnStartGame.x = (Screen.width - m_btnStartGame.normal.background.width) / 2;

        m_v2StartGameBgPos = new Vector2((Screen.width - m_picStartGameBG.width) / 2, (Screen.height - m_picStartGameBG.height) / 2);
        m_v2BtnStartGame.y += m_v2StartGameBgPos.y;

        // Both slot buttons are centred using the width of the used-slot texture, so the
        // empty-slot textures are assumed to be the same width.
        m_v2BtnPlayerPos[0].x = m_v2BtnPlayerPos[1].x = (Screen.width - m_btnHadUse[0].width) / 2; 
        m_v2BtnPlayerPos[0].y += m_v2StartGameBgPos.y;
        m_v2BtnPlayerPos[1].y += m_v2StartGameBgPos.y;
        
        m_v2LifeNumPos.x += m_v2StartGameBgPos.x;
        m_v2LifeNumPos.y += m_v2StartGameBgPos.y;

        m_v2GamePercentPos.x += m_v2StartGameBgPos.x;
        m_v2GamePercentPos.y += m_v2StartGameBgPos.y;

        m_rAchievementPos[0] = new Rect(320, 340, m_picAchievementAct[0].width, m_picAchievementAct[0].height);
        m_rAchievementPos[1] = new Rect(370, 340, m_picAchievementAct[1].width, m_picAchievementAct[1].height);
        m_rAchievementPos[2] = new Rect(420, 340, m_picAchievementAct[2].width, m_picAchievementAct[2].height);
        for (int i = 0; i < 3; i++)
        {
            m_rAchievementPos[i].x += m_v2StartGameBgPos.x;
            m_rAchievementPos[i].y += m_v2StartGameBgPos.y;

            m_picAchievement[i] = m_picAchievementDis[i];
        }

        // The tweens only begin calling back on later frames, so starting them before the slot
        // data is loaded below does no harm.
        StartGUIAni();

        m_LoadSaveData = new LoadSaveData[m_sPlayerName.Length];
        for (int i = 0; i < m_sPlayerName.Length; i++)
        {
            // A slot counts as used only when loading it with the placeholder name yields a user
            // name other than "Empty"; used slots switch to the used-slot textures and copy their
            // summary for display.
            m_bPlayerHadSet[i] = LoadGameDataBySlot(i, "Empty");

            if (m_bPlayerHadSet[i])
            {
                m_sPlayerName[i] = m_LoadSaveData[i].strUserName;
                m_btnPlayer[i].normal.background = m_btnPlayer[i].focused.background = m_btnHadUse[0];
                m_btnPlayer[i].active.background = m_btnHadUse[1];
                m_iPlayerLife[i] = m_LoadSaveData[i].iBamboo;
                m_iGamePercent[i] = (int)(m_LoadSaveData[i].fGamePercent * 100);
            }
        }
    }

    /// <summary>
    /// Hides the buttons and blocks clicks, slides the panel up from below the screen, and after
    /// 0.5 s slides slot 0 in from the left and slot 1 from the right. iTween calls the named
    /// setter with each interpolated Vector2. Clicks are enabled at 1.1 s, just after the last
    /// tween ends at 1.0 s.
    /// </summary>
    public void StartGUIAni()
    {
        m_bCanClick = false;

        m_bShowStartBtn = false;
        m_bShowPlayerBtn = false;

        iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(m_v2StartGameBgPos.x, Screen.height),
                                               "to", m_v2StartGameBgPos,
                                               "onupdate", "SetStartGameBgPos",
                                               "onupdateparams", "Vector2",
                                               "time", 0.5,
                                               "easetype", "spring"));

        iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(-m_btnHadUse[0].width, m_v2BtnPlayerPos[0].y),
                                               "to", m_v2BtnPlayerPos[0],
                                               "onupdate", "SetPlayer01Pos",
                                               "onupdateparams", "Vector2",
                                               "time", 0.5,
                                               "delay", 0.5,
                                               "easetype", "spring"));

        iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(Screen.width, m_v2BtnPlayerPos[1].y),
                                               "to", m_v2BtnPlayerPos[1],
                                               "onupdate", "SetPlayer02Pos",
                                               "onupdateparams", "Vector2",
                                               "time", 0.5,
                                               "delay", 0.5,
                                               "easetype", "spring"));

        Invoke("SetClickEnabled", 1.1f);
    }

    void Update()
    {
        // Clears every hold timer when a touch starts or ends, so a long press has to be one
        // continuous hold. This check only runs while at least one touch is present.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended ||
                Input.GetTouch(0).phase == TouchPhase.Began ||
                Input.GetMouseButtonUp(0) ||
                Input.GetMouseButtonDown(0))
            {
                for (int i = 0; i < m_fPressTime.Length; i++)
                {
                    m_fPressTime[i] = 0;
                }
            }
        }
    }

	void OnGUI()
	{
		GUI.depth = 2;

        GUI.Label(new Rect((Screen.width - m_picMainBG.width) / 2, (Screen.height - m_picMainBG.height) / 2, m_picMainBG.width, m_picMainBG.height), m_picMainBG);

        GUI.Label(new Rect(m_v2StartGameBgPos.x, m_v2StartGameBgPos.y, m_picStartGameBG.width, m_picStartGameBG.height), m_picStartGameBG);

        if (m_bConfirmingDeletePlayerFile)
        {
            GUIStyle style = new GUIStyle(); 
            GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, style);
        }

        if (m_bShowStartBtn)
        {
            if (GUI.Button(new Rect(m_v2BtnStartGame.x, m_v2BtnStartGame.y, m_btnStartGame.normal.background.width, m_btnStartGame.normal.background.height), string.Empty, m_btnStartGame))
            {
                // The start button draws even when the selected slot is empty or nothing is
                // chosen; this check makes it do nothing in those cases. The slot index is passed
                // to the save reader as a string.
                if (m_iSelectedPlayerID >= 0 && m_iSelectedPlayerID < m_bPlayerHadSet.Length && m_bPlayerHadSet[m_iSelectedPlayerID])
                {
                    GameCollection.s_bDataInit = false;
                    GameInfoSaveLoad.ReadData(m_iSelectedPlayerID.ToString());
                    GameCollection.LoadMissionSelectNow();
                }
            }
        }

        if (m_bShowPlayerBtn)
        {
            for (int i = 0; i < m_btnPlayer.Length; i++)
            {
                // RepeatButton reports true on every pass while held. m_bCanClick is checked after
                // it, so the button is still drawn during the intro animation and only its effect
                // is blocked.
                if (GUI.RepeatButton(new Rect(m_v2BtnPlayerPos[i].x, m_v2BtnPlayerPos[i].y, m_btnPlayer[i].normal.background.width, m_btnPlayer[i].normal.background.height), string.Empty, m_btnPlayer[i]) && m_bCanClick)
                {
                    if (m_iSelectedPlayerID >= 0 && m_iSelectedPlayerID < m_btnPlayer.Length)
                    {
                        // When switching slots, the previous button gets its resting look back and
                        // its hold timer is cleared, so switching slots cannot carry over hold
                        // time toward a delete.
                        if (m_iSelectedPlayerID != i)
                        {
                            m_btnPlayer[m_iSelectedPlayerID].normal = m_btnPlayer[m_iSelectedPlayerID].focused;
                            m_fPressTime[m_iSelectedPlayerID] = 0;
                        }
                    }
                    m_iSelectedPlayerID = i;
                    // Copies the pressed look into the resting state so the chosen slot stays
                    // highlighted after release.
                    m_btnPlayer[i].normal = m_btnPlayer[i].active;

                    EnabledStartBtn(true);

                    if (m_bPlayerHadSet[i])
                    {
                        m_bShowPlayInfo = true;

                        // A used slot deletes after one second of holding. For example, at 60
                        // frames a second about 60 passes of roughly 0.0167 s reach 1.0, reset the
                        // timer and open the confirmation.
                        m_fPressTime[i] += Time.deltaTime;
                        if (m_fPressTime[i] >= m_fLongPressTime)
                        {
                            m_fPressTime[i] = 0;
                            ConfirmDeletePlayerFile();
                        }
                    }
                    else
                    {
                        // An empty slot starts name entry at once, on the first pass that
                        // registers the press.
                        InputName();
                    }
                }
            }
        }

        if (m_bCanClick)
        {
            for (int i = 0; i < m_btnPlayer.Length; i++)
            {
                if (m_bPlayerHadSet[i])
                    GUI.Label(new Rect(m_v2BtnPlayerPos[i].x + m_v2NameOffset.x, m_v2BtnPlayerPos[i].y + m_v2NameOffset.y, 270, 26), m_sPlayerName[i], m_skPlayerName.label);
            }

            // Short-circuit order matters: m_bShowPlayInfo is only true once a slot is selected,
            // so the index is never -1 here.
            if (m_bShowPlayInfo && m_bPlayerHadSet[m_iSelectedPlayerID])
            {
                GUI.Label(new Rect(m_v2LifeNumPos.x, m_v2LifeNumPos.y, 150f, 50f), "x" + m_iPlayerLife[m_iSelectedPlayerID].ToString(), m_skStartGame.label);
                GUI.Label(new Rect(m_v2GamePercentPos.x, m_v2GamePercentPos.y, 150f, 50f), m_iGamePercent[m_iSelectedPlayerID].ToString() + "%", m_skStartGame.label);
                for (int i = 0; i < 3; i++)
                {
                    GUI.Label(m_rAchievementPos[i], m_picAchievement[i]);
                }
            }
        }

        // GetKey is true on every frame Escape is held, not just the first one. Either the button
        // or the key hands control back to the MainMenuGUI on the same object.
        if(GUI.Button(new Rect(m_v2BtnBackPos.x, m_v2BtnBackPos.y, m_btnBack.normal.background.width, m_btnBack.normal.background.height), string.Empty, m_btnBack) || Input.GetKey(KeyCode.Escape))
		{
			MainMenuGUI mainMenuGUI =  this.GetComponent<MainMenuGUI>();
			mainMenuGUI.enabled = true;
			this.enabled = false;
		}
	}

    /// <summary>
    /// Only raises the flag and opens ConfirmGUI in delete mode; the slot is not changed until
    /// DeletePlayerFile runs.
    /// </summary>
    void ConfirmDeletePlayerFile()
    {
        m_bConfirmingDeletePlayerFile = true;
        ConfirmGUI confirmGUI = this.GetComponent<ConfirmGUI>();
        confirmGUI.m_confirmWhat = ConfirmGUI.ConfirmWhat.e_confirmDeletePlayerFile;
        confirmGUI.enabled = true;
    }

    /// <summary>
    /// Returns the selected slot to the empty look, resets both buttons' resting state and then
    /// re-highlights the selected one. It clears bInit so the next LoadGameDataBySlot for this slot
    /// re-runs initialisation, then removes the mission data through GameCollection.
    /// </summary>
    public void DeletePlayerFile()
    {
        m_bPlayerHadSet[m_iSelectedPlayerID] = false;
        m_btnPlayer[m_iSelectedPlayerID].normal.background = m_btnPlayer[m_iSelectedPlayerID].focused.background = m_btnNotUse[0];
        m_btnPlayer[m_iSelectedPlayerID].active.background = m_btnNotUse[1];
        m_btnPlayer[0].normal = m_btnPlayer[0].focused;
        m_btnPlayer[1].normal = m_btnPlayer[1].focused;
        m_btnPlayer[m_iSelectedPlayerID].normal = m_btnPlayer[m_iSelectedPlayerID].active;
        m_bShowPlayInfo = false;
        m_LoadSaveData[m_iSelectedPlayerID].bInit = false;

        EnabledStartBtn(false);

        GameCollection.DeleteMissionData(m_iSelectedPlayerID);
    }

    /// <summary>
    /// Changes only the start button's appearance, swapping its normal and active states for other
    /// stored states. When disabled, both use onHover so a press shows no change; OnGUI still
    /// decides whether a press does anything.
    /// </summary>
    private void EnabledStartBtn(bool _enabled)
    {
        if (_enabled)
        {
            m_btnStartGame.normal = m_btnStartGame.focused;
            m_btnStartGame.active = m_btnStartGame.onNormal;
        }
        else 
        {
            m_btnStartGame.normal = m_btnStartGame.onHover;
            m_btnStartGame.active = m_btnStartGame.onHover;
        }
    }

    /// <summary>
    /// Disabling this component stops its OnGUI, so only InputNameGUI draws until this component is
    /// enabled again.
    /// </summary>
    void InputName()
    {
        EnabledStartBtn(false);
        enabled = false;
        InputNameGUI inputName = this.GetComponent<InputNameGUI>();
        inputName.enabled = true;
    }

    /// <summary>
    /// Marks the selected slot used and updates its look, then loads it with the entered name.
    /// Name, life and percent are then read back from the cache, so the displayed name is whatever
    /// the load stored, not necessarily _name.
    /// </summary>
    public void FinishInput(string _name)
    {
        m_bPlayerHadSet[m_iSelectedPlayerID] = true;
        m_btnPlayer[m_iSelectedPlayerID].normal.background = m_btnPlayer[m_iSelectedPlayerID].focused.background = m_btnHadUse[0];
        m_btnPlayer[m_iSelectedPlayerID].active.background = m_btnHadUse[1];
        m_btnPlayer[0].normal = m_btnPlayer[0].focused;
        m_btnPlayer[1].normal = m_btnPlayer[1].focused;
        m_sPlayerName[m_iSelectedPlayerID] = _name;
        m_btnPlayer[m_iSelectedPlayerID].normal = m_btnPlayer[m_iSelectedPlayerID].active;
        m_bShowPlayInfo = true;

        EnabledStartBtn(true);

        LoadGameDataBySlot(m_iSelectedPlayerID, m_sPlayerName[m_iSelectedPlayerID]); 
        m_sPlayerName[m_iSelectedPlayerID] = m_LoadSaveData[m_iSelectedPlayerID].strUserName;
        m_iPlayerLife[m_iSelectedPlayerID] = m_LoadSaveData[m_iSelectedPlayerID].iBamboo;
        m_iGamePercent[m_iSelectedPlayerID] = (int)(m_LoadSaveData[m_iSelectedPlayerID].fGamePercent * 100);
    }

    private void SetStartGameBgPos(Vector2 _v2)
    {
        m_v2StartGameBgPos = _v2;
    }

    private void SetPlayer01Pos(Vector2 _v2)
    {
        // The first tween update for slot 0 also reveals both slot buttons and the start button,
        // so nothing is drawn during the 0.5 s delay before the buttons start moving.
        m_bShowPlayerBtn = true;
        m_bShowStartBtn = true;
        m_v2BtnPlayerPos[0] = _v2;
    }

    private void SetPlayer02Pos(Vector2 _v2)
    {
        m_v2BtnPlayerPos[1] = _v2;
    }

    private void SetClickEnabled()
    {
        m_bCanClick = true;
    }

    /// <summary>
    /// Fills the slot's cache from GameCollection's static state. It runs initialisation only when
    /// the cache is not marked done, and returns true when a real user name is present. The percent
    /// counts missions in row 1, indices 1 through s_iMissionLittle, that have a positive score;
    /// for example, 3 of 10 gives 0.3, shown as 30%.
    /// </summary>
    private bool LoadGameDataBySlot(int _iSlot, string _strName)
    {
        if (m_LoadSaveData[_iSlot] == null)
            m_LoadSaveData[_iSlot] = new LoadSaveData();

        // Setting s_bDataInit false just before InitMissionDate goes with that call, the same as
        // before ReadData in OnGUI.
        if (!m_LoadSaveData[_iSlot].bInit)
        {
            GameCollection.s_bDataInit = false;
            GameCollection.InitMissionDate(_iSlot, _strName);
        }

        if (GameCollection.s_UserName != "Empty")
        {
            m_LoadSaveData[_iSlot].strUserName = GameCollection.s_UserName;
            m_LoadSaveData[_iSlot].iBamboo = (int)GameCollection.s_iBamboo;
            int settleNum = 0;
            for (int j = 1; j <= GameCollection.s_iMissionLittle; j++)
            {
                if (GameCollection.s_Missions[1, j].m_iScore > 0)
                {
                    settleNum += 1;
                }
            }
            m_LoadSaveData[_iSlot].fGamePercent = (float)settleNum / GameCollection.s_iMissionLittle.Decrypt();

            m_LoadSaveData[_iSlot].bInit = true;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Per-slot summary cache; bInit marks that the values come from a successful load, which lets
    /// repeat calls skip initialisation.
    /// </summary>
    public class LoadSaveData
    {
        public string strUserName;
        public bool bInit;
        public int iBamboo;
        public float fGamePercent;

        public LoadSaveData()
        {
            strUserName = "Empty";
            bInit = false;
            iBamboo = 0;
            fGamePercent = 0;
        }
    }
}
