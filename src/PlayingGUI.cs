/*
 * Runs the in-game HUD for hearts, slot overlays, collectible counters and the pause screen. Awake
 * finds the named child GUITexture and GUIText objects, shifts them for the screen height, sets
 * each heart's starting frame and hides the slot overlays. Public methods called from elsewhere
 * start coroutines that step heart textures through frames or fade slot alpha in quarter steps.
 * The counter setters write text and restart a visibility timer, which Update counts down while
 * easing alpha toward its target every frame. OnGUI draws either the pause button or the pause
 * screen, and m_rectUIElement indices must line up with the skin's customStyles.
 */
using UnityEngine;
using System.Collections;

public class PlayingGUI : MonoBehaviour {

	public GUISkin	m_PlayingGUISkin;
	/// <summary>
	/// Set by the pause button; OnGUI clears it only after the resume fade-out has brought
	/// m_colorAlpha below 0.1.
	/// </summary>
	private bool	m_bShowPauseScreen = false;
	/// <summary>
	/// Inspector values are offsets that InitUIElementPos rewrites in place into screen rects:
	/// index 0 is the pause button, measured from the right edge, and indices 1 to 13 are
	/// pause-screen parts, measured from the screen centre.
	/// </summary>
	public Rect[]	m_rectUIElement;

	public GUIStyle	m_styleBackGround;

	[System.NonSerialized]
	public Transform	m_GUIFace;
	[System.NonSerialized]
	public Transform	m_GUIBlood1;
	[System.NonSerialized]
	public Transform	m_GUIBlood2;
	[System.NonSerialized]
	public Transform	m_GUIBloodSlot;
	[System.NonSerialized]
	public Transform	m_GUIBlood3;
	[System.NonSerialized]
	public Transform	m_GUIBlood4;
	[System.NonSerialized]
	public Transform	m_GUIBloodExtend;
	[System.NonSerialized]
	public Transform	m_GUIBloodEx;
	[System.NonSerialized]
	public Transform	m_GUIBloodSlotSuper;
	[System.NonSerialized]
	public Transform	m_GUISuperBlood;
	[System.NonSerialized]
	public Transform	m_FontSuperBlood;
	[System.NonSerialized]
	public Transform	m_GUIGold;
	[System.NonSerialized]
	public Transform	m_FontGold;
	[System.NonSerialized]
	public Transform	m_GUICandy;
	[System.NonSerialized]
	public Transform	m_FontCandy;
	[System.NonSerialized]
	public Transform	m_GUIBamboo;
	[System.NonSerialized]
	public Transform	m_FontBamboo;

	/// <summary>
	/// Frame sequences of at least five textures each; the add animation ends on index 0, while the
	/// remove animation and Awake's initial state both use index 4.
	/// </summary>
	public Texture2D[]	m_GUIHeartLittel;
	public Texture2D[]	m_GUIHeartMiddle;
	public Texture2D[]	m_GUIHeartBig;
	/// <summary>
	/// Screen height minus 480, so an 800x600 screen gives 120; it is added to the y of every
	/// element that RenewLeftGUIPos moves.
	/// </summary>
	private int			m_iHeightDistance;
	private int			m_iWidthDistance;
	/// <summary>
	/// Alpha applied to all OnGUI drawing; OnGUI eases it toward m_fColorTo, which the resume
	/// button sets to 0.
	/// </summary>
	private Color		m_colorAlpha = Color.white;
	private	float		m_fColorTo = 1.0f;
	/// <summary>
	/// Starting above zero keeps each counter visible for three seconds after load, and the setters
	/// called from Awake do not restart it.
	/// </summary>
	private	float		m_fGoldShowTime = 3.0f;
	private	float		m_fCandyShowTime = 3.0f;
	private	float		m_fBambooShowTime = 3.0f;
	/// <summary>
	/// Cached colours that Update edits and writes back every frame; each texture and its font
	/// always share the same alpha.
	/// </summary>
	private	Color		m_colorGoldNow;
	private	Color		m_colorGoldFontNow;
	private Color		m_colorCandyNow;
	private Color		m_colorCandyFontNow;
	private Color		m_colorBambooNow;
	private Color		m_colorBambooFontNow;
	private Color		m_colorSuperBloodNow;
	private Color		m_colorSuperBloodFontNow;
	private float		m_fGoldColorAlphaTo = 1.0f;
	private float		m_fCandyColorAlphaTo = 1.0f;
	private float		m_fBambooColorAlphaTo = 1.0f;
	/// <summary>
	/// Starts at 0 to match the super bar and its text being hidden in Awake.
	/// </summary>
	private float		m_fSuperBloodColorAlphaTo = 0.0f;

	/// <summary>
	/// Seconds a counter stays targeted at full alpha after a change that found its timer already
	/// at 0.
	/// </summary>
	static private float m_fCollectFadeOutTime = 1.5f;

	void Awake()
	{
		// The static flag can still be false when this level is entered from the pause screen's
		// exit button, because that path loads mission select without resetting it.
		CameraScrolling.s_bCameraUpdate = true;

		// Layouts are authored for an 800x480 screen; with y measured from the bottom, adding the
		// extra height keeps elements at the same distance from the top.
		m_iHeightDistance = Screen.height - 480;
		m_iWidthDistance = Screen.width - 800;

		// Blood1, Blood2 and the three slots are children of Face, and Blood3 and Blood4 are
		// children of BloodSlot; each name must match exactly.
		m_GUIFace = transform.FindChild("Face");
		m_GUIFace.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIFace.guiTexture.pixelInset);

		m_GUIBlood1 = m_GUIFace.FindChild("Blood1");
		m_GUIBlood1.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBlood1.guiTexture.pixelInset);

		m_GUIBlood2 = m_GUIFace.FindChild("Blood2");
		m_GUIBlood2.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBlood2.guiTexture.pixelInset);

		m_GUIBloodSlot = m_GUIFace.FindChild("BloodSlot");
		m_GUIBloodSlot.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBloodSlot.guiTexture.pixelInset);

		m_GUIBlood3 = m_GUIBloodSlot.FindChild("Blood3");
		m_GUIBlood3.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBlood3.guiTexture.pixelInset);

		m_GUIBlood4 = m_GUIBloodSlot.FindChild("Blood4");
		m_GUIBlood4.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBlood4.guiTexture.pixelInset);

		m_GUIBloodExtend = m_GUIFace.FindChild("BloodSlotExtend");
		m_GUIBloodExtend.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBloodExtend.guiTexture.pixelInset);

		m_GUIBloodEx = m_GUIBloodExtend.FindChild("BloodEx");
		m_GUIBloodEx.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBloodEx.guiTexture.pixelInset);

		m_GUIBloodSlotSuper = m_GUIFace.FindChild("BloodSlotSuper");
		m_GUIBloodSlotSuper.guiTexture.pixelInset = RenewLeftGUIPos(m_GUIBloodSlotSuper.guiTexture.pixelInset);

		m_GUISuperBlood = m_GUIBloodSlotSuper.FindChild("BloodSuper");
		m_GUISuperBlood.guiTexture.pixelInset = RenewLeftGUIPos(m_GUISuperBlood.guiTexture.pixelInset);

		m_FontSuperBlood = m_GUIBloodSlotSuper.FindChild("FontSuperBlood");
		// GUIText positions through a Vector2 pixelOffset, so the Vector2 overload is the one
		// chosen here.
		m_FontSuperBlood.guiText.pixelOffset = RenewLeftGUIPos(m_FontSuperBlood.guiText.pixelOffset);

		m_GUIGold = transform.FindChild("Gold");
		m_GUIGold.guiTexture.pixelInset = RenewLeftGUIPos (m_GUIGold.guiTexture.pixelInset);

		m_FontGold = m_GUIGold.FindChild("FontGold");
		m_FontGold.guiText.pixelOffset = RenewLeftGUIPos(m_FontGold.guiText.pixelOffset);

		m_GUICandy = transform.FindChild("Candy");
		m_GUICandy.guiTexture.pixelInset = RenewLeftGUIPos (m_GUICandy.guiTexture.pixelInset);

		m_FontCandy = m_GUICandy.FindChild("FontCandy");
		m_FontCandy.guiText.pixelOffset = RenewLeftGUIPos (m_FontCandy.guiText.pixelOffset);

		m_GUIBamboo = transform.FindChild("Bamboo");
		m_GUIBamboo.guiTexture.pixelInset = RenewLeftGUIPos (m_GUIBamboo.guiTexture.pixelInset);

		m_FontBamboo = m_GUIBamboo.FindChild("FontBamboo");
		m_FontBamboo.guiText.pixelOffset = RenewLeftGUIPos (m_FontBamboo.guiText.pixelOffset);

		// Every heart starts on frame 4, the frame where the remove animation also ends.
		m_GUIBlood1.guiTexture.texture = m_GUIHeartMiddle[4];
		m_GUIBlood2.guiTexture.texture = m_GUIHeartMiddle[4];
		m_GUIBlood3.guiTexture.texture = m_GUIHeartLittel[4];
		m_GUIBlood4.guiTexture.texture = m_GUIHeartLittel[4];
		m_GUIBloodEx.guiTexture.texture = m_GUIHeartBig[4];

		// Only alpha is zeroed and the RGB is kept, so that TextureFadeIn can later raise the
		// alpha alone.
		Color colorGUI = m_GUIBloodSlot.guiTexture.color;
		colorGUI.a = 0.0f;
		m_GUIBloodSlot.guiTexture.color = colorGUI;
		m_GUIBloodSlotSuper.guiTexture.color = colorGUI;
		m_GUIBloodExtend.guiTexture.color = colorGUI;
		m_GUISuperBlood.guiTexture.color = colorGUI;

		// GUIText transparency is set through its material colour rather than a colour on the
		// component.
		colorGUI = m_FontSuperBlood.guiText.material.color;
		colorGUI.a = 0.0f;
		m_FontSuperBlood.guiText.material.color = colorGUI;

		// Fills in the counters at their starting values; the timers are still at 3.0, so these
		// calls only set the text.
		ChangeGoldCnt("x" + GameCollection.s_iGold.ToString());
		ChangeCandyCnt("x" + GameCollection.s_iCandy.ToString());
		ChangeBambooCnt("x" + GameCollection.s_iBamboo.ToString());

		// InitColor must come after the alpha zeroing above, or the cached super-bar alpha would
		// start at its old value and Update would fade it out from visible.
		InitUIElementPos();
		InitColor();
	}

	private void InitUIElementPos()
	{
		Vector2		vec2First = new Vector2(Screen.width / 2, Screen.height / 2);

		// A mismatch is only logged and the code carries on; a skin with fewer styles than rects
		// then throws inside the loop.
		if(m_rectUIElement.Length != m_PlayingGUISkin.customStyles.Length)
			Debug.LogError("Element Rect Count Must Equal as GUISkin.customStyles Count!!!");

		// Each rect's size is taken from the background texture of the style with the same index,
		// so the button matches its art.
		m_rectUIElement[0].width = m_PlayingGUISkin.customStyles[0].normal.background.width;
		m_rectUIElement[0].height = m_PlayingGUISkin.customStyles[0].normal.background.height;
		// For example, on an 800-wide screen with a 64-wide button and a stored x of 10, x becomes
		// 726. GUI y counts from the top, so y is kept as is.
		m_rectUIElement[0].x = Screen.width - m_rectUIElement[0].width - m_rectUIElement[0].x;
		m_rectUIElement[0].y = m_rectUIElement[0].y ;

		for(int i = 1; i < m_rectUIElement.Length; i++)
		{
			// Offsets are relative to the screen centre, which uses integer halves. On 800x480, an
			// offset of (-100, 50) becomes (300, 290).
			m_rectUIElement[i].x = vec2First.x + m_rectUIElement[i].x;
			m_rectUIElement[i].y = vec2First.y + m_rectUIElement[i].y;
			m_rectUIElement[i].width = m_PlayingGUISkin.customStyles[i].normal.background.width;
			m_rectUIElement[i].height = m_PlayingGUISkin.customStyles[i].normal.background.height;
		}
	}

	/// <summary>
	/// Update writes these cached values back every frame, so from here on they decide these eight
	/// objects' colours.
	/// </summary>
	private void InitColor()
	{
		m_colorGoldNow = m_GUIGold.guiTexture.color;
		m_colorGoldFontNow = m_FontGold.guiText.material.color;
		m_colorCandyNow = m_GUICandy.guiTexture.color;
		m_colorCandyFontNow = m_FontCandy.guiText.material.color;
		m_colorBambooNow = m_GUIBamboo.guiTexture.color;
		m_colorBambooFontNow = m_FontBamboo.guiText.material.color;
		m_colorSuperBloodNow = m_GUISuperBlood.guiTexture.color;
		m_colorSuperBloodFontNow = m_FontSuperBlood.guiText.material.color;
	}

	/// <summary>
	/// Moves y only, for elements anchored to the left that stay at a fixed distance from the top.
	/// </summary>
	private Rect RenewLeftGUIPos(Rect _rect)
	{
		_rect.y += m_iHeightDistance;
		return _rect;
	}

	private Vector2 RenewLeftGUIPos(Vector2 _vec2)
	{
		_vec2.y += m_iHeightDistance;
		return _vec2;
	}

	/// <summary>
	/// Moves x as well as y, for elements anchored to the top-right of the 800x480 layout.
	/// </summary>
	private Rect RenewRightGUIPos(Rect _rect)
	{
		_rect.x += m_iWidthDistance;
		_rect.y += m_iHeightDistance;
		return _rect;
	}

	/// <summary>
	/// The text is always replaced, but the timer restarts only once it has already reached 0. For
	/// example, a change 1 s after load leaves the starting timer at 2 s, and the counter still
	/// begins to fade at 3 s.
	/// </summary>
	public void ChangeGoldCnt(string _strCnt)
	{
		m_FontGold.guiText.text = _strCnt;

		if(m_fGoldShowTime == 0.0f)
		{
			m_fGoldShowTime = m_fCollectFadeOutTime;
			m_fGoldColorAlphaTo = 1.0f;
		}
	}
	public void ChangeCandyCnt(string _strCnt)
	{
		m_FontCandy.guiText.text = _strCnt;
		
		if(m_fCandyShowTime == 0.0f)
		{
			m_fCandyShowTime = m_fCollectFadeOutTime;
			m_fCandyColorAlphaTo = 1.0f;
		}
	}
	public void ChangeBambooCnt(string _strCnt)
	{
		m_FontBamboo.guiText.text = _strCnt;

		if(m_fBambooShowTime == 0.0f)
		{
			m_fBambooShowTime = m_fCollectFadeOutTime;
			m_fBambooColorAlphaTo = 1.0f;
		}
	}

	/// <summary>
	/// Steps frames 1 to 4 at 0.1 s intervals. WaitForSeconds uses scaled time, so the animation
	/// stalls while timeScale is 0 during pause. Calls that overlap are not cancelled, and
	/// whichever writes last sets the texture.
	/// </summary>
	IEnumerator BloodFadeOutAnima(Transform _heart, Texture2D[] _texture)
	{
		_heart.guiTexture.texture = _texture[1];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[2];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[3];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[4];
	}

	/// <summary>
	/// Steps frames 4 down to 0 over 0.4 s, the reverse of BloodFadeOutAnima, and includes the
	/// frame 0 that the remove animation never shows.
	/// </summary>
	IEnumerator BloodFadeInAnima(Transform _heart, Texture2D[] _texture)
	{
		_heart.guiTexture.texture = _texture[4];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[3];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[2];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[1];
		yield return new WaitForSeconds(0.1f);
		_heart.guiTexture.texture = _texture[0];
	}

	/// <summary>
	/// Drops alpha in quarters with three waits, so it takes three intervals in all; the RGB is
	/// read once at the start.
	/// </summary>
	IEnumerator	TextureFadeOut(Transform _tfObject, float _fInterval)
	{
		Color colorGUI = _tfObject.guiTexture.color;
		colorGUI.a = 0.75f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.5f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.25f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.0f;
		_tfObject.guiTexture.color = colorGUI;
	}

	/// <summary>
	/// Raises alpha from 0.25 to 1 in quarters over three intervals; because it starts at 0.25, a
	/// hidden slot appears at once at quarter opacity.
	/// </summary>
	IEnumerator	TextureFadeIn(Transform _tfObject, float _fInterval)
	{
		Color colorGUI = _tfObject.guiTexture.color;
		colorGUI.a = 0.25f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.5f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 0.75f;
		_tfObject.guiTexture.color = colorGUI;
		yield return new WaitForSeconds(_fInterval);
		colorGUI.a = 1.0f;
		_tfObject.guiTexture.color = colorGUI;
	}

	/// <summary>
	/// Each Add and Sub pair chooses its heart's frame array, Middle, Littel or Big; Add ends on
	/// frame 0 and Sub ends on frame 4.
	/// </summary>
	public void Blood1Add()
	{
		StartCoroutine(BloodFadeInAnima(m_GUIBlood1, m_GUIHeartMiddle));
	}

	public void Blood2Add()
	{
		StartCoroutine(BloodFadeInAnima(m_GUIBlood2, m_GUIHeartMiddle));
	}

	public void Blood3Add()
	{
		StartCoroutine(BloodFadeInAnima(m_GUIBlood3, m_GUIHeartLittel));
	}

	public void Blood4Add()
	{
		StartCoroutine(BloodFadeInAnima(m_GUIBlood4, m_GUIHeartLittel));
	}

	public void BloodExAdd()
	{
		StartCoroutine(BloodFadeInAnima(m_GUIBloodEx, m_GUIHeartBig));
	}

	public void Blood1Sub()
	{
		StartCoroutine(BloodFadeOutAnima(m_GUIBlood1, m_GUIHeartMiddle));
	}

	public void Blood2Sub()
	{
		StartCoroutine(BloodFadeOutAnima(m_GUIBlood2, m_GUIHeartMiddle));
	}

	public void Blood3Sub()
	{
		StartCoroutine(BloodFadeOutAnima(m_GUIBlood3, m_GUIHeartLittel));
	}

	public void Blood4Sub()
	{
		StartCoroutine(BloodFadeOutAnima(m_GUIBlood4, m_GUIHeartLittel));
	}

	public void BloodExSub()
	{
		StartCoroutine(BloodFadeOutAnima(m_GUIBloodEx, m_GUIHeartBig));
	}

	public void BloodExSlotAdd()
	{
		StartCoroutine(TextureFadeIn(m_GUIBloodExtend, 0.1f));
	}

	public void RideSlotAdd()
	{
		StartCoroutine(TextureFadeIn(m_GUIBloodSlot, 0.1f));
	}

	public void RideSlotSub()
	{
		StartCoroutine(TextureFadeOut(m_GUIBloodSlot, 0.1f));
	}

	/// <summary>
	/// The slot frame fades in through the coroutine, while the inner bar and its text follow the
	/// new target through Update's easing.
	/// </summary>
	public void SuperAdd()
	{
		m_fSuperBloodColorAlphaTo = 1.0f;
		StartCoroutine(TextureFadeIn(m_GUIBloodSlotSuper, 0.1f));
	}

	public void SuperSub()
	{
		m_fSuperBloodColorAlphaTo = 0.0f;
		// The 0.3 s interval makes the slot fade out over 0.9 s, slower than every 0.1 s fade in
		// this class.
		StartCoroutine(TextureFadeOut(m_GUIBloodSlotSuper, 0.3f));
	}

	void Update()
	{
		// While paused, Time.deltaTime is 0, so the counter timers stop, yet the alpha easing
		// below keeps running because it does not use time.
		if(m_fGoldShowTime > 0)
		{
			m_fGoldShowTime -= Time.deltaTime;
			if(m_fGoldShowTime <= 0)
			{
				// The timer is clamped to exactly 0 because the ChangeXCnt setters test for ==
				// 0.0f; a negative value would stop them from ever restarting it.
				m_fGoldShowTime = 0.0f;
				m_fGoldColorAlphaTo = 0.0f;
			}
		}
		// A fixed factor of 0.05 per frame closes 5% of the gap, so the speed depends on frame
		// rate. Going from 1 toward 0, alpha reaches about 0.1 after 45 frames.
		m_colorGoldFontNow.a = m_colorGoldNow.a = Mathf.Lerp(m_colorGoldNow.a, m_fGoldColorAlphaTo, 0.05f);
		m_FontGold.guiText.material.color = m_colorGoldFontNow;
		m_GUIGold.guiTexture.color = m_colorGoldNow;

		if(m_fCandyShowTime > 0)
		{
			m_fCandyShowTime -= Time.deltaTime;
			if(m_fCandyShowTime <= 0)
			{
				m_fCandyShowTime = 0.0f;
				m_fCandyColorAlphaTo = 0.0f;
			}
		}
		m_colorCandyFontNow.a = m_colorCandyNow.a = Mathf.Lerp(m_colorCandyNow.a, m_fCandyColorAlphaTo, 0.05f);
		m_FontCandy.guiText.material.color = m_colorCandyFontNow;
		m_GUICandy.guiTexture.color = m_colorCandyNow;

		if(m_fBambooShowTime > 0)
		{
			m_fBambooShowTime -= Time.deltaTime;
			if(m_fBambooShowTime <= 0)
			{
				m_fBambooShowTime = 0.0f;
				m_fBambooColorAlphaTo = 0.0f;
			}
		}
		m_colorBambooFontNow.a = m_colorBambooNow.a = Mathf.Lerp(m_colorBambooNow.a, m_fBambooColorAlphaTo, 0.05f);
		m_FontBamboo.guiText.material.color = m_colorBambooFontNow;
		m_GUIBamboo.guiTexture.color = m_colorBambooNow;

		// The super bar has no timer, and only SuperAdd and SuperSub change its target.
		m_colorSuperBloodFontNow.a = m_colorSuperBloodNow.a = Mathf.Lerp(m_colorSuperBloodNow.a, m_fSuperBloodColorAlphaTo, 0.05f);
		m_FontSuperBlood.guiText.material.color = m_colorSuperBloodFontNow;
		m_GUISuperBlood.guiTexture.color = m_colorSuperBloodNow;
	}

	void OnGUI () {

		GUI.skin = m_PlayingGUISkin;
		// OnGUI can run several times per frame, once for each GUI event, so this easing moves
		// faster than the per-frame easing in Update.
		m_colorAlpha.a = Mathf.Lerp(m_colorAlpha.a, m_fColorTo, 0.05f);
		GUI.color = m_colorAlpha;
		if(m_bShowPauseScreen)
		{
			// The game resumes only after the fade started by the resume button drops below 0.1.
			// Resetting the target to 1 lets the pause button fade back in.
			if(m_fColorTo == 0 && m_colorAlpha.a < 0.1f)
			{
				m_bShowPauseScreen = false;
				m_fColorTo = 1.0f;
				Time.timeScale = 1;
				CameraScrolling.s_bCameraUpdate = true;
			}

			// The backdrop is drawn at the top-left at its texture's native size.
			GUI.Box(new Rect(0, 0, m_styleBackGround.normal.background.width, m_styleBackGround.normal.background.height), string.Empty, m_styleBackGround);

			// The resume button only starts the fade-out, and the actual unpause happens in the
			// check above on a later call.
			if(GUI.Button(m_rectUIElement[1], string.Empty, m_PlayingGUISkin.customStyles[1]))
			{
				m_fColorTo = 0.0f;
			}

			// Exit saves and loads mission select, restoring timeScale here; the camera flag is
			// left false until the next Awake sets it.
			if(GUI.Button(m_rectUIElement[2], string.Empty, m_PlayingGUISkin.customStyles[2]))
			{
				GameInfoSaveLoad.SaveData();
				GameCollection.LoadMissionSelectNow();
				Time.timeScale = 1;
			}

			// Each puzzle flag set in the mask draws its piece and adds one to the count; with Up
			// and Middle set, the label over element 3 reads "2/5".
			GameCollection.ePuzzle enumPuzzle = GameCollection.GetPuzzleNow();
			int	iStarCount = 0;

			GUI.Box(m_rectUIElement[3], string.Empty, m_PlayingGUISkin.customStyles[3]);
			if((enumPuzzle & GameCollection.ePuzzle.e_Puzzle_Up) != 0)
			{
				GUI.Box(m_rectUIElement[4], string.Empty, m_PlayingGUISkin.customStyles[4]);
				iStarCount++;
			}
			if((enumPuzzle & GameCollection.ePuzzle.e_Puzzle_Down) != 0)
			{
				GUI.Box(m_rectUIElement[5], string.Empty, m_PlayingGUISkin.customStyles[5]);
				iStarCount++;
			}
			if((enumPuzzle & GameCollection.ePuzzle.e_Puzzle_Left) != 0)
			{
				GUI.Box(m_rectUIElement[6], string.Empty, m_PlayingGUISkin.customStyles[6]);
				iStarCount++;
			}
			if((enumPuzzle & GameCollection.ePuzzle.e_Puzzle_Right) != 0)
			{
				GUI.Box(m_rectUIElement[7], string.Empty, m_PlayingGUISkin.customStyles[7]);
				iStarCount++;
			}
			if((enumPuzzle & GameCollection.ePuzzle.e_Puzzle_Middle) != 0)
			{
				GUI.Box(m_rectUIElement[8], string.Empty, m_PlayingGUISkin.customStyles[8]);
				iStarCount++;
			}

			GUI.Label(m_rectUIElement[3], iStarCount.ToString() + "/5");

			// The letter flags draw their overlays over element 9 the same way, but no count is
			// kept.
			GameCollection.eLetterBrinono enumLetterBrinono = GameCollection.GetBrinonoLetterNow();

			GUI.Box(m_rectUIElement[9], string.Empty, m_PlayingGUISkin.customStyles[9]);
			if((enumLetterBrinono & GameCollection.eLetterBrinono.e_LetterBrinono_K) != 0)
			{
				GUI.Box(m_rectUIElement[10], string.Empty, m_PlayingGUISkin.customStyles[10]);
			}
			if((enumLetterBrinono & GameCollection.eLetterBrinono.e_LetterBrinono_U) != 0)
			{
				GUI.Box(m_rectUIElement[11], string.Empty, m_PlayingGUISkin.customStyles[11]);
			}
			if((enumLetterBrinono & GameCollection.eLetterBrinono.e_LetterBrinono_M) != 0)
			{
				GUI.Box(m_rectUIElement[12], string.Empty, m_PlayingGUISkin.customStyles[12]);
			}
			if((enumLetterBrinono & GameCollection.eLetterBrinono.e_LetterBrinono_A) != 0)
			{
				GUI.Box(m_rectUIElement[13], string.Empty, m_PlayingGUISkin.customStyles[13]);
			}
		}
		else
		{
			// The button at element 0 opens the pause screen, stopping time and camera updates until
			// resume.
			if(GUI.Button(m_rectUIElement[0], string.Empty, m_PlayingGUISkin.customStyles[0]))
			{
				m_bShowPauseScreen = true;
				Time.timeScale = 0;
				CameraScrolling.s_bCameraUpdate = false;
			}
		}
	}
}
