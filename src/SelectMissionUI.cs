/*
 * Draws a mission-selection screen with Unity's immediate-mode GUI: a horizontally scrolling strip
 * of owned shop tools, two game-mode buttons, a mission and resource readout, and return and shop
 * buttons. Start calls PaintTools without drawing to measure the tool strip, and that rectangle
 * becomes the scroll view's content area; each OnGUI pass calls the same method again with drawing
 * on. Clicking a tool stores its id in GameCollection.s_eShopTool, and SwapStyleIcon swaps that
 * style's normal and active textures so it looks pressed. The static s_bShowGameMode gates the
 * tool strip, board and mode buttons.
 */
using UnityEngine;

public class SelectMissionUI : MonoBehaviour {

	//----調整變數
	public Vector2	m_vec2ScrollBroadPos;
	/// <summary>
	/// Horizontal gap in pixels added after every tool slot, both when measuring the strip width
	/// and when stepping the draw position.
	/// </summary>
	public float	m_fShopToolsOffset;

	//----選單
	public GUISkin	m_SelectMissionSkin;
	//----材質
	public GUIStyle m_ShopToolBroad;
	public GUIStyle m_btnShop;
	/// <summary>
	/// Scroll viewport on screen: offset 20 right and 30 down from the board position, and 80
	/// narrower and 40 shorter than the board texture.
	/// </summary>
	private Rect	m_rectScrollSize;
	/// <summary>
	/// Scroll content size returned by PaintTools(false); its width is zero when no tool count is
	/// positive.
	/// </summary>
	private Rect	m_rectScrollShow;
	private Vector2 m_vec2ScrollPos = Vector2.zero;
	/// <summary>
	/// Set only in Start, so the board and the tool strip are drawn only if a tool was owned when
	/// the scene began.
	/// </summary>
	private bool	m_bShowBroad = false;
	/// <summary>
	/// customStyles index of the tool that currently shows its pressed texture; -1 means none.
	/// </summary>
	private int		m_iSelectShopTool = -1;

	//----材質
	public GUIStyle[] m_modeStyle;
	public GUIStyle m_btnReturn;
	public GUIStyle[] m_HeroInfo;
	public Vector2 m_HeroInfoIconPos;
	public GUIStyle m_BackGround;

	public static bool s_bShowGameMode = false;

	// Use this for initialization
	void Start () {
		// Resets the chosen tool to NULL on scene start so a pick from an earlier visit is not
		// used.
		GameCollection.s_eShopTool.Encrypt((int)GameCollection.eShopTool.e_ShopTool_NULL);
		m_rectScrollSize	= new Rect(
			m_vec2ScrollBroadPos.x + 20,
			m_vec2ScrollBroadPos.y + 30,
			m_ShopToolBroad.normal.background.width - 80,
			m_ShopToolBroad.normal.background.height - 40
		);
		// Measure-only pass: nothing is drawn, only the content width and height are computed.
		m_rectScrollShow	= PaintTools(false);
		if(m_rectScrollShow.width > 0){ 
			m_bShowBroad = true; 
		}
		
		//----洗材質給按鈕
		foreach(GUIStyle _style in m_SelectMissionSkin.customStyles){
			if(_style.onNormal.background){
				_style.normal.background = _style.onNormal.background;
			}
			if(_style.onActive.background){
				_style.active.background = _style.onActive.background;
			}
		}
	}
	
	void OnGUI(){
		GUI.skin= m_SelectMissionSkin;

		if(s_bShowGameMode){

			GUI.Box(new Rect(0, 0, m_BackGround.normal.background.width, m_BackGround.normal.background.height), string.Empty, m_BackGround);

			if(m_bShowBroad){
				GUI.Box(new Rect(m_vec2ScrollBroadPos.x, m_vec2ScrollBroadPos.y, m_ShopToolBroad.normal.background.width, m_ShopToolBroad.normal.background.height), string.Empty, m_ShopToolBroad);
			}
			// Controls drawn until EndScrollView use coordinates relative to m_rectScrollShow, so
			// PaintTools starts its boxes at x = 0.
			m_vec2ScrollPos	= GUI.BeginScrollView(
				m_rectScrollSize,
				m_vec2ScrollPos, 
				m_rectScrollShow
			);
			if(m_bShowBroad){PaintTools(true);}
			GUI.EndScrollView();

			PaintMode();			
		}
		
		// The hero readout and the corner buttons are drawn whether or not the game-mode panel is
		// shown.
		PaintHero();

		PaintButton();
		
	}
	
	/// <summary>
	/// Checks four slots in fixed order (extra slot, oil 3, oil 5, oil 9) and skips any whose count
	/// is not positive. Each one present adds box width plus offset to the returned width; for
	/// example, a box width of 100 and an offset of 10 with two tools present gives 220. With
	/// _bPaint true, it also draws a box and a button labelled with the count, then steps x for the
	/// next slot.
	/// </summary>
	Rect PaintTools(bool _bPaint){
		Rect _rect = new Rect(0, 0, 0, m_SelectMissionSkin.box.normal.background.height);
		Rect _GUIrect	= new Rect(0, 0, m_SelectMissionSkin.box.normal.background.width, m_SelectMissionSkin.box.normal.background.height);
		// Every tool button takes its size from customStyles[0]'s texture, whichever style draws
		// it.
		Rect _Btnrect	= new Rect(0, 0, m_SelectMissionSkin.customStyles[0].normal.background.width, m_SelectMissionSkin.customStyles[0].normal.background.height);

		if(GameCollection.s_iExternSlot > 0){
			_rect.width	+= m_SelectMissionSkin.box.normal.background.width + m_fShopToolsOffset;
			if(_bPaint){
				GUI.Box(_GUIrect, string.Empty);
				if(GUI.Button(_Btnrect, GameCollection.s_iExternSlot.ToString(), m_SelectMissionSkin.customStyles[0])){
					GameCollection.s_eShopTool.Encrypt((int)GameCollection.eShopTool.e_ShopTool_ExternSlot);
					SwapStyleIcon(0);
				}
				_GUIrect.x	+= m_fShopToolsOffset + m_SelectMissionSkin.box.normal.background.width;
				// The button snaps to the new box x so each button stays over its own box.
				_Btnrect.x	= _GUIrect.x;
			}
		}
		if(GameCollection.s_iOil3 > 0){
			_rect.width	+= m_SelectMissionSkin.box.normal.background.width + m_fShopToolsOffset;
			if(_bPaint){
				GUI.Box(_GUIrect, string.Empty);
				if(GUI.Button(_Btnrect, GameCollection.s_iOil3.ToString(), m_SelectMissionSkin.customStyles[1])){
					GameCollection.s_eShopTool.Encrypt((int)GameCollection.eShopTool.e_ShopTool_Oil_03);
					SwapStyleIcon(1);
				}
				_GUIrect.x	+= m_fShopToolsOffset + m_SelectMissionSkin.box.normal.background.width;
				_Btnrect.x	= _GUIrect.x;
			}
		}
		if(GameCollection.s_iOil5 > 0){
			_rect.width	+= m_SelectMissionSkin.box.normal.background.width + m_fShopToolsOffset;
			if(_bPaint){
				GUI.Box(_GUIrect, string.Empty);
				if(GUI.Button(_Btnrect, GameCollection.s_iOil5.ToString(), m_SelectMissionSkin.customStyles[2])){
					GameCollection.s_eShopTool.Encrypt((int)GameCollection.eShopTool.e_ShopTool_Oil_05);
					SwapStyleIcon(2);
				}
				_GUIrect.x	+= m_fShopToolsOffset + m_SelectMissionSkin.box.normal.background.width;
				_Btnrect.x	= _GUIrect.x;
			}
		}
		if(GameCollection.s_iOil9 > 0){
			_rect.width	+= m_SelectMissionSkin.box.normal.background.width + m_fShopToolsOffset;
			if(_bPaint){
				GUI.Box(_GUIrect, string.Empty);
				if(GUI.Button(_Btnrect, GameCollection.s_iOil9.ToString(), m_SelectMissionSkin.customStyles[3])){
					GameCollection.s_eShopTool.Encrypt((int)GameCollection.eShopTool.e_ShopTool_Oil_09);
					SwapStyleIcon(3);
				}
				_GUIrect.x	+= m_fShopToolsOffset + m_SelectMissionSkin.box.normal.background.width;
				_Btnrect.x	= _GUIrect.x;
			}
		}
		return _rect;
	}

	/// <summary>
	/// Draws the mission number as "big-little" (for example 2 and 3 give "2-3") at the top left,
	/// with the bamboo and gold icons below it and their "x" counts to the right. It then draws
	/// three status icons in a row from m_HeroInfoIconPos. The m_HeroInfo array needs at least six
	/// entries.
	/// </summary>
	void PaintHero(){

		//----關卡資訊
		string str = GameCollection.s_iMissionBigNow.ToString() + "-" + GameCollection.s_iMissionLittelNow.ToString(); 
		Rect _GUIrect	= new Rect(
			0, 0, 
			m_HeroInfo[0].normal.background.width, 
			m_HeroInfo[0].normal.background.height
		);
		
		GUI.Box(_GUIrect, str, m_HeroInfo[0]);

		//----木棍
		_GUIrect.y		+= _GUIrect.height + m_HeroInfo[1].normal.background.height/3;
		_GUIrect.x		+= m_HeroInfo[1].normal.background.width/2;
		_GUIrect.width	= m_HeroInfo[1].normal.background.width;
		_GUIrect.height	= m_HeroInfo[1].normal.background.height;

		GUI.Box(_GUIrect, string.Empty, m_HeroInfo[1]);
		GUI.Label(new Rect(_GUIrect.x + _GUIrect.width, _GUIrect.y + 10, _GUIrect.width, _GUIrect.height ), "x" + GameCollection.s_iBamboo.ToString());
		//----銅幣
		_GUIrect.y += _GUIrect.height + m_HeroInfo[1].normal.background.height/5;
		GUI.Box(_GUIrect, string.Empty, m_HeroInfo[2]);
		GUI.Label(new Rect(_GUIrect.x + _GUIrect.width, _GUIrect.y + 10, _GUIrect.width, _GUIrect.height ), "x" + GameCollection.s_iGold.ToString());

		_GUIrect = new Rect(
			m_HeroInfoIconPos.x,
			m_HeroInfoIconPos.y,
			m_HeroInfo[3].normal.background.width,
			m_HeroInfo[3].normal.background.height
		);
		GUI.Box(_GUIrect, string.Empty, m_HeroInfo[3]);
		
		// All three status icons step by index 3's width plus 5 pixels.
		_GUIrect.x	+= m_HeroInfo[3].normal.background.width + 5;
		GUI.Box(_GUIrect, string.Empty, m_HeroInfo[4]);

		_GUIrect.x	+= m_HeroInfo[3].normal.background.width + 5;
		GUI.Box(_GUIrect, string.Empty, m_HeroInfo[5]);

		_GUIrect.x	+= m_HeroInfo[3].normal.background.width + 5;
		
	}

	/// <summary>
	/// Places two mode buttons a third of the way down the screen, 30 pixels either side of the
	/// horizontal centre.
	/// </summary>
	void PaintMode(){ 
		Rect _GUIrect = new Rect(
			Screen.width/2 - m_modeStyle[0].normal.background.width - 30, 
			Screen.height/3, 
			m_modeStyle[0].normal.background.width, 
			m_modeStyle[0].normal.background.height
		);
		if(GUI.Button(_GUIrect, string.Empty, m_modeStyle[0])){
		}

		_GUIrect = new Rect(
			Screen.width/2 + 30, 
			Screen.height/3f, 
			m_modeStyle[1].normal.background.width, 
			m_modeStyle[1].normal.background.height
		);
		
		// Stores Normal mode before the loading call so the loaded scene can read it.
		if(GUI.Button(_GUIrect, string.Empty, m_modeStyle[1])){
			GameCollection.s_eGameMode.Encrypt((int)GameCollection.eGameMode.e_GameMode_Normal);
			GameCollection.LoadLevelLoadingNow();
		}

	}
	
	/// <summary>
	/// Return button sits one and a half widths from the right edge; the shop button is flush
	/// right, starting 1.2 return-button heights down.
	/// </summary>
	void PaintButton(){
		
		// back btn		
		if(GUI.Button(new Rect(
				Screen.width - m_btnReturn.normal.background.width*1.5f, 
				0, 
				m_btnReturn.normal.background.width , 
				m_btnReturn.normal.background.height), string.Empty, m_btnReturn)){
			// Back works in two steps: first it hides the mode panel, and only when the panel is
			// already hidden does it load the game menu.
			if(s_bShowGameMode){ 
				s_bShowGameMode = false;
			}else{
				GameCollection.LoadGameMenuNow();
			}
		}


		if(GUI.Button(new Rect(
				Screen.width - m_btnShop.normal.background.width, 
				m_btnReturn.normal.background.height*1.2f, 
				m_btnShop.normal.background.width, 
				m_btnShop.normal.background.height ), string.Empty, m_btnShop)){
			// The flag is static, so it is cleared here or it would carry into the next visit.
			s_bShowGameMode	= false;
			GameCollection.LoadShopNow();
		}

	}
	
	/// <summary>
	/// Restores the previous selection by swapping its textures back, then swaps the new one. For
	/// example, picking 0 and then 2 leaves style 0 as it was and style 2 pressed. Negative indexes
	/// and picking the same index return early, so a repeat click never toggles it off.
	/// </summary>
	void SwapStyleIcon(int _iSelectNow){
		if(_iSelectNow < 0 || _iSelectNow == m_iSelectShopTool){ return; }

		Texture2D _toolTexNow;
		if(m_iSelectShopTool >= 0){
			_toolTexNow	= m_SelectMissionSkin.customStyles[m_iSelectShopTool].normal.background;
			m_SelectMissionSkin.customStyles[m_iSelectShopTool].normal.background = m_SelectMissionSkin.customStyles[m_iSelectShopTool].active.background;
			m_SelectMissionSkin.customStyles[m_iSelectShopTool].active.background = _toolTexNow;
		}
		_toolTexNow	= m_SelectMissionSkin.customStyles[_iSelectNow].normal.background;
		m_SelectMissionSkin.customStyles[_iSelectNow].normal.background = m_SelectMissionSkin.customStyles[_iSelectNow].active.background;
		m_SelectMissionSkin.customStyles[_iSelectNow].active.background = _toolTexNow;
		
		m_iSelectShopTool = _iSelectNow;
	}

	//----用來設定顯示道具的狀態.
	public void SetIconState(){
		// Each status icon shows its onActive texture when its condition holds, otherwise
		// onNormal: a non-zero mission time, any e_Puzzle_ALL bit, or any BRINONO letter bit.
		// OnGUI here never calls this method.
		if(GameCollection.GetMissionTimeNow() != 0){
			m_HeroInfo[3].normal.background = m_HeroInfo[3].onActive.background;
		}else{
			m_HeroInfo[3].normal.background = m_HeroInfo[3].onNormal.background;
		}
		if((GameCollection.GetPuzzleNow() & GameCollection.ePuzzle.e_Puzzle_ALL) != 0){
			m_HeroInfo[4].normal.background = m_HeroInfo[4].onActive.background;
		}else{
			m_HeroInfo[4].normal.background = m_HeroInfo[4].onNormal.background;
		}
		if((GameCollection.GetBrinonoLetterNow() & GameCollection.eLetterBrinono.e_LetterBrinono_BRINONO) != 0){
			m_HeroInfo[5].normal.background = m_HeroInfo[5].onActive.background;
		}else{
			m_HeroInfo[5].normal.background = m_HeroInfo[5].onNormal.background;
		}
	}
}
