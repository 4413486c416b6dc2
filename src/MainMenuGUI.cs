/*
 * Shows the main menu. On first run, a state machine in Update fades two logos in and out in turn;
 * after that, iTween slides the menu buttons in and OnGUI draws them. The static s_bHadPlayLogo
 * makes the logos play once per run, and Start skips them when the flag is already set or when
 * running in the Windows editor. Start Game, Setting, Help and About each enable another GUI
 * component on the same object and disable this one. OnEnable replays the slide-in whenever the
 * menu is enabled again.
 */
using UnityEngine;

public class MainMenuGUI : MonoBehaviour {
	public Texture2D m_picMainMenuBG = null;
	
	/// <summary>
	/// These are layout positions for a 480-pixel-high screen. Start scales y by Screen.height /
	/// 480 and replaces x so that each button is centred by its texture width; at a height of 720,
	/// the Start Game y of 35 becomes 52.5.
	/// </summary>
	public Vector2 m_v2BtnStartGame = new Vector2(168.0f, 35.0f);
	public Vector2 m_v2BtnSetting = new Vector2(300.0f, 200.0f);
	public Vector2 m_v2BtnHelp = new Vector2(300.0f, 280.0f);
	public Vector2 m_v2BtnAbout = new Vector2(300.0f, 360.0f);
	
	public GUIStyle m_btnStartGame = null, m_btnSetting = null, m_btnHelp = null, m_btnAbout = null, m_btnExit = null;
	
	public GUIStyle m_btnEmpty;
	
	/// <summary>
	/// OnEnable clears these, and each button's tween setter sets its own again, so a button can
	/// only be drawn and clicked once its slide-in has begun.
	/// </summary>
	private bool m_bShowSetting = false, m_bShowHelp = false, m_bShowAbout = false;
	
	private Vector2 m_v2BtnExit;
	
	public bool m_bShowingConfirmExitGame = false;
	
	/// <summary>
	/// Logo state: 0 waits 0.6 s, 1 fades Logo_01 in, 2 holds it for m_fShowTime, and 3 fades it
	/// out. States 4 to 6 do the same for Logo_02, 7 waits 0.25 s, and above 7 the menu is drawn. A
	/// value of 10 marks a skipped sequence.
	/// </summary>
	private int m_iShowingLogo = 0;
	private GUITexture m_guiLogo_01;
	private GUITexture m_guiLogo_02;
	
	private float m_fShowStep = 0;
	private float m_fShowTime = 1.8f;
	
	/// <summary>
	/// Static, so it survives reloading the menu.
	/// </summary>
	public static bool s_bHadPlayLogo = false;
	
	private void Start() {
		float scale = Screen.height/480.0f;
		
		m_v2BtnStartGame.y *= scale;
		m_v2BtnSetting.y *= scale;
		m_v2BtnHelp.y *= scale;
		m_v2BtnAbout.y *= scale;
		
		m_v2BtnStartGame.x = (Screen.width - m_btnStartGame.normal.background.width) / 2;
		m_v2BtnSetting.x = (Screen.width - m_btnSetting.normal.background.width) / 2;
		m_v2BtnHelp.x = (Screen.width - m_btnHelp.normal.background.width) / 2;
		m_v2BtnAbout.x = (Screen.width - m_btnAbout.normal.background.width) / 2;
		
		// Placed 15 px in from the left and bottom edges.
		m_v2BtnExit = new Vector2(15.0f, Screen.height - 15 - m_btnExit.normal.background.height);
		
		m_guiLogo_01 = transform.FindChild("Logo_01").GetComponent<GUITexture>();
		m_guiLogo_02 = transform.FindChild("Logo_02").GetComponent<GUITexture>();
		
		// The logos are skipped in the Windows editor, or played already when the menu loads again,
		// and since OnEnable already ran before Start, it is called again to start the slide-in.
		if(Application.platform == RuntimePlatform.WindowsEditor || s_bHadPlayLogo) {
			s_bHadPlayLogo = true;
			OnEnable();
		}
		
		m_iShowingLogo = s_bHadPlayLogo ? 10 : 0;
	}
	
	private void Update() {
		if(s_bHadPlayLogo)
			return;
		
		if(m_iShowingLogo == 0) {
			m_fShowStep += Time.deltaTime;
			if(m_fShowStep >= 0.6f) {
				m_iShowingLogo = 1;
			}
		}
		else if(m_iShowingLogo == 1) {
			Color new_color = m_guiLogo_01.color;
			// Alpha rises by 0.5 per second, so a fade from 0 to 1 takes 2 s. With both logos
			// starting transparent, the whole sequence takes 0.6 + 2 + 1.8 + 2 + 2 + 1.8 + 2 +
			// 0.25 = 12.45 s.
			new_color.a += Time.deltaTime * 0.5f;
			if(new_color.a >= 1.0f) {
				new_color.a = 1.0f;
				// The timer restarts here for the hold in state 2; the fades do not use it.
				m_fShowStep = 0.0f;
				m_iShowingLogo = 2;
			}
			m_guiLogo_01.color = new_color;
		}
		else if(m_iShowingLogo == 2) {
			m_fShowStep += Time.deltaTime;
			if(m_fShowStep >= m_fShowTime) {
				m_iShowingLogo = 3;
			}
		}
		else if(m_iShowingLogo == 3) {
			Color new_color = m_guiLogo_01.color;
			new_color.a -= Time.deltaTime * 0.5f;
			if(new_color.a <= 0.0f) {
				new_color.a = 0.0f;
				m_iShowingLogo = 4;
			}
			m_guiLogo_01.color = new_color;
		}
		else if(m_iShowingLogo == 4) {
			Color new_color = m_guiLogo_02.color;
			new_color.a += Time.deltaTime * 0.5f;
			if(new_color.a >= 1.0f) {
				new_color.a = 1.0f;
				m_fShowStep = 0.0f;
				m_iShowingLogo = 5;
			}
			m_guiLogo_02.color = new_color;
		}
		else if(m_iShowingLogo == 5) {
			m_fShowStep += Time.deltaTime;
			if(m_fShowStep >= m_fShowTime) {
				m_iShowingLogo = 6;
			}
		}
		else if(m_iShowingLogo == 6) {
			Color new_color = m_guiLogo_02.color;
			new_color.a -= Time.deltaTime * 0.5f;
			if(new_color.a <= 0.0f) {
				new_color.a = 0.0f;
				m_iShowingLogo = 7;
				m_fShowStep = 0.0f;
			}
			m_guiLogo_02.color = new_color;
		}
		else if(m_iShowingLogo == 7) {
			m_fShowStep += Time.deltaTime;
			if(m_fShowStep >= 0.25f) {
				m_iShowingLogo = 8;
				// The flag is set before OnEnable is called, because OnEnable's guard needs it to
				// start the slide-in.
				s_bHadPlayLogo = true;
				OnEnable();
			}
		}
	}
	
	public void OnEnable() {
		// Also runs whenever the menu is re-enabled, replaying the slide-in. On a load it runs
		// before Start, so it must wait for Start's layout (the logos are found there) and until
		// the logos are done.
		if(s_bHadPlayLogo == false || m_guiLogo_01 == null)
			return;
		m_bShowSetting = false;
		m_bShowHelp = false;
		m_bShowAbout = false;
		// iTween calls the named setter every frame with the interpolated Vector2. Start Game
		// drops from just above the screen over 0.5 s. The other buttons rise from below after
		// delays of 0.5, 0.6 and 0.7 s, with Help and About starting their rest spacing below
		// Setting's start point.
		iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(m_v2BtnStartGame.x, -m_btnStartGame.normal.background.height), "to", m_v2BtnStartGame, "onupdate", "SetBtnStartGamePos", "onupdateparams", "Vector2", "time", 0.5, "easetype", "spring"));
		iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(m_v2BtnSetting.x, Screen.height), "to", m_v2BtnSetting, "onupdate", "SetBtnSettingPos", "onupdateparams", "Vector2", "time", 0.6, "delay", 0.5, "easetype", "spring"));
		iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(m_v2BtnHelp.x, Screen.height - m_v2BtnSetting.y + m_v2BtnHelp.y), "to", m_v2BtnHelp, "onupdate", "SetBtnHelpPos", "onupdateparams", "Vector2", "time", 0.6, "delay", 0.6, "easetype", "spring"));
		iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(m_v2BtnAbout.x, Screen.height - m_v2BtnSetting.y + m_v2BtnAbout.y), "to", m_v2BtnAbout, "onupdate", "SetBtnAboutPos", "onupdateparams", "Vector2", "time", 0.6, "delay", 0.7, "easetype", "spring"));
	}
	
	private void OnGUI() {
		// Nothing is drawn while the logos play; states 8 and 10 both pass this check.
		if(m_iShowingLogo <= 7)
			return;
		GUI.depth = 2;
		GUI.Label(new Rect((Screen.width - m_picMainMenuBG.width) / 2, (Screen.height - m_picMainMenuBG.height) / 2, m_picMainMenuBG.width, m_picMainMenuBG.height), m_picMainMenuBG);
		
		if(m_bShowingConfirmExitGame) {
			GUI.Button(new Rect(0.0f, 0.0f, Screen.width, Screen.height), string.Empty, m_btnEmpty);
		}
		
		if(GUI.Button(new Rect(m_v2BtnStartGame.x, m_v2BtnStartGame.y, m_btnStartGame.normal.background.width, m_btnStartGame.normal.background.height), string.Empty, m_btnStartGame)) {
			MainMenuGUI mainMenuGUI = this.GetComponent<MainMenuGUI>();
			mainMenuGUI.enabled = false;
			
			StartGameGUI startGameGUI = this.GetComponent<StartGameGUI>();
			startGameGUI.enabled = true;
			startGameGUI.StartGUIAni();
		}
		if(m_bShowSetting && GUI.Button(new Rect(m_v2BtnSetting.x, m_v2BtnSetting.y, m_btnSetting.normal.background.width, m_btnSetting.normal.background.height), string.Empty, m_btnSetting)) {
			enabled = false;
			SettingGUI settingGUI = this.GetComponent<SettingGUI>();
			settingGUI.enabled = true;
		}
		if(m_bShowHelp && GUI.Button(new Rect(m_v2BtnHelp.x, m_v2BtnHelp.y, m_btnHelp.normal.background.width, m_btnHelp.normal.background.height), string.Empty, m_btnHelp)) {
			enabled = false;
			HelpGUI helpGUI = this.GetComponent<HelpGUI>();
			helpGUI.enabled = true;
		}
		if(m_bShowAbout && GUI.Button(new Rect(m_v2BtnAbout.x, m_v2BtnAbout.y, m_btnAbout.normal.background.width, m_btnAbout.normal.background.height), string.Empty, m_btnAbout)) {
			AboutGUI aboutGUI = GetComponent<AboutGUI>();
			aboutGUI.enabled = true;
			MainMenuGUI mainMenuGUI = this.GetComponent<MainMenuGUI>();
			mainMenuGUI.enabled = false;
		}
		if(Application.platform == RuntimePlatform.Android) {
			// Only on Android, and only once Help has begun sliding in, the exit button or Escape
			// sets the flag and enables ConfirmGUI in exit mode. This component stays enabled.
			if(m_bShowHelp && (GUI.Button(new Rect(m_v2BtnExit.x, m_v2BtnExit.y, m_btnExit.normal.background.width, m_btnExit.normal.background.height), string.Empty, m_btnExit) || Input.GetKey(KeyCode.Escape))) {
				m_bShowingConfirmExitGame = true;
				ConfirmGUI confirmGUI = GetComponent<ConfirmGUI>();
				confirmGUI.enabled = true;
				confirmGUI.m_confirmWhat = ConfirmGUI.ConfirmWhat.e_confirmExitGame;
			}
		}
	}
	
	private void SetBtnStartGamePos(Vector2 _v2) {
		m_v2BtnStartGame = _v2;
	}
	
	/// <summary>
	/// Each of these three setters also sets its button's show flag, which is how the delayed
	/// tweens reveal Setting, Help and About.
	/// </summary>
	private void SetBtnSettingPos(Vector2 _v2) {
		m_bShowSetting = true;
		m_v2BtnSetting = _v2;
	}
	
	private void SetBtnHelpPos(Vector2 _v2) {
		m_bShowHelp = true;
		m_v2BtnHelp = _v2;
	}
	
	private void SetBtnAboutPos(Vector2 _v2) {
		m_bShowAbout = true;
		m_v2BtnAbout = _v2;
	}
}
