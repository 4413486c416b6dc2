/*
 * Runs the shop screen. Start scales and places the backgrounds, buttons and text from an 800x480
 * layout to the real screen, and loads gold and owned counts from GameCollection. OnGUI then
 * draws, each call, a scrolling grid of buyable props, a scrolling panel of owned props, and the
 * add, subtract, buy and exit buttons. LateUpdate turns vertical touch drags into the two scroll
 * offsets that OnGUI reads. The selection, buy count and gold live in fields shared by OnGUI,
 * AddBuyNumber and BuyProps, and a purchase writes gold and counts back to GameCollection and
 * saves. Prop 0 can be bought once and opens a ConfirmGUI step that lasts until FinishBuyKey.
 */
using UnityEngine;

/// <summary>
/// Shop.
/// </summary>

public class Shop : MonoBehaviour {
	public GUIStyle 	m_btnExit;										//output button new GUI Style
	public GUIStyle 	m_btnExchange;									//exchange button new GUI Style
	public GUIStyle 	m_btnBuy;										//buy button new GUI Style
	public GUIStyle 	m_btnAdd;										//add button new GUI Style
	public GUIStyle 	m_btnSub;										//sub button new GUI Style

	public Texture2D 	m_picPropsBg;									//props background texture
	public GUISkin		m_guiShopSkin;									//Shop GUI Skin
	public GUIStyle[]	m_btnProps;										//props button array
	public Texture2D	m_picPlayerPropsBg;								//player props background texture

	/// <summary>
	/// Buy count for the selected prop: set to 1 or 0 on selection, depending on whether gold
	/// covers one unit, and capped at 99 by AddBuyNumber.
	/// </summary>
	private MagicNum 	m_magBuyNumber = new MagicNum(0);				//How many I buy
	private GUIText		m_gtBuyNumber;									//GUIText instance of m_magBuyNumber
	public Texture2D[]	m_PicPlayerProps;								//player props pictures
	private Texture2D	m_picInfo;										//props info picture

	private Rect		m_rBtnExitPos = new Rect(0, 0, 0, 0);			//output button reantangle
	private Rect		m_rBtnBuyPos = new Rect(550, 30, 0, 0);			//buy button rectangle
	private Rect		m_rBtnExchangePos = new Rect(-70, 6, 0, 0);		//exchange button rectangle
	private Rect		m_rBtnAdd = new Rect(500, 37, 0, 0);			//add button rectangle
	private Rect		m_rBtnSub = new Rect(360, 37, 0, 0);			//sub button rectangle

	public int[]		m_iPropsPrice;									//props price array
	private MagicNum[]	m_magPropsPrice = new MagicNum[6];				//GUInumber of props price
	private MagicNum[]	m_magPlayerProp = new MagicNum[6];				//player props number
	private MagicNum	m_magPlayerGold = new MagicNum(0);				//how many gold the player have

	/// <summary>
	/// -1 means nothing is selected; OnGUI draws the info picture only when this is 0 or more.
	/// </summary>
	private int			m_iSelectedProp = -1;							//index of which prop is selected

	private GUIText		m_guiPlayerGold;								//GUIText intance of the player gold
	private Texture2D	m_picInfoBg;									//Info GUI background picture
	private Vector2		m_v2PriceOffset = new Vector2(50, 79);			//offset of props price
	private Vector2		m_v2PropOffset = new Vector2(2, 2);				//offset of props button
	private Vector2		m_v2FirstProps = new Vector2(20, -35);			//the position of the first props
	private Vector2		m_v2PropsBlackBg = Vector2.zero;				//props background position
	private Vector2		m_v2InfoPos = new Vector2(42, 15);				//info title and detail offset

	/// <summary>
	/// 0 means no flashing; AddBuyNumber and BuyProps set it to 1, and OnGUI then advances it by
	/// one per call until 360.
	/// </summary>
	private int			m_iFlashTime = 0;								//time the player gold background flash
	public Texture2D[]	m_picFlashPlayerGoldBg;							//flashing player gold picture
	private GUITexture	m_guiPlayerGoldBg;								//player gold GUITexture
	
	private Rect		m_rPropsView;									//props visible rectangle
	private Rect		m_rAllProps;									//props invisible rectangle
	private float		m_fTouchStartPos_Y;								//touch y when press or release
	
	private Vector2		m_v2FirstPlayerProp = new Vector2(20, -5);		//first player props position
	private Vector2		m_v2PlayerPropsBg = Vector2.zero;				//player props infomation background position
	private Vector2		m_v2PlayerPropsNumOffset = new Vector2(62, 53);	//props number offset
	private Vector2		m_v2PlayerPropsOffset = new Vector2(0, 0);		//player props image offset
	private Rect		m_rPlayerPropsView;								//player props visible rectangle
	private Rect		m_rPlayerAllProps;								//player props invisible rectangle
	private Vector2		m_v2PropsScoll = Vector2.zero;					//normal props scroll
	private float		m_fPlayerPropsTouchStartY;						//player touch y when press or release
	private Vector2		m_v2PlayerPropsScoll = Vector2.zero;			//player props scroll

	/// <summary>
	/// Cleared when a prop button is pressed, so the same touch does not also scroll the props
	/// grid; LateUpdate sets it again when touch 0 ends.
	/// </summary>
	private bool		m_bCanMove	=	true;

	private bool		m_bBuyingKey = false;							//when buying key,the screen can not touch
	public GUIStyle		m_btnEmpty;										//empty button style
	
	/// <summary>
	/// Use this for initialization.
	/// </summary>
	void Start () {
		// Scale factors from the 800x480 reference layout; on a 1600x960 screen both are 2, so an
		// inset x of -200 becomes -400.
		float fScreenWidth = Screen.width/800.0f;
		float fScreenHeight = Screen.height/480.0f;
		//main background
		GUITexture backGround = transform.FindChild("MainBg").GetComponent<GUITexture>();
		// Centres the main background on its GUITexture position by offsetting it by half its
		// texture size.
		backGround.pixelInset = new Rect(-backGround.texture.width/2, -backGround.texture.height/2, backGround.texture.width, backGround.texture.height);

		//exit button, right-top corner
		m_rBtnExitPos = new Rect(Screen.width-m_btnExit.normal.background.width-4, 
								 -4,
								m_btnExit.normal.background.width, 
								m_btnExit.normal.background.height);

		//center props background
		Vector2 v2BgCenter = Vector2.zero;	

		//props background
		GUITexture propsBackGround = transform.FindChild("PropsBg").GetComponent<GUITexture>();
		// Only the inset offset is scaled; the size stays the texture's own size.
		m_v2PropsBlackBg = new Vector2((propsBackGround.pixelInset.x*fScreenWidth), (propsBackGround.pixelInset.y*fScreenHeight));
		propsBackGround.pixelInset = new Rect(m_v2PropsBlackBg.x, m_v2PropsBlackBg.y, propsBackGround.texture.width, propsBackGround.texture.height);

		m_guiPlayerGoldBg = transform.FindChild("PlayerGoldBg").GetComponent<GUITexture>();
		m_guiPlayerGoldBg.pixelInset = new Rect(m_v2PropsBlackBg.x+180, 
												m_v2PropsBlackBg.y+2, 
												m_guiPlayerGoldBg.texture.width, 
												m_guiPlayerGoldBg.texture.height);
		m_guiPlayerGold = transform.FindChild("PlayerGold").GetComponent<GUIText>();
		m_guiPlayerGold.pixelOffset = new Vector2(m_v2PropsBlackBg.x+300, m_v2PropsBlackBg.y+30);
		m_magPlayerGold = GameCollection.s_iGold;
		m_guiPlayerGold.text = m_magPlayerGold.ToString();

		// Turns the centre-relative, y-up inset into a top-left GUI position with y down, so OnGUI
		// rectangles line up with the GUITexture; on 800x480 with inset (-380,-200) and texture
		// height 300: x = 20, y = 480-(240-200)-300 = 140.
		m_v2PropsBlackBg = new Vector2(m_v2PropsBlackBg.x+Screen.width/2, Screen.height-(Screen.height/2+m_v2PropsBlackBg.y)-propsBackGround.texture.height);

		//info background
		GUITexture infoBackGround = transform.FindChild("InfoBg").GetComponent<GUITexture>();
		// The info background's inset is scaled like the props background.
		v2BgCenter = new Vector2(infoBackGround.pixelInset.x*fScreenWidth, infoBackGround.pixelInset.y*fScreenHeight);
		infoBackGround.pixelInset = new Rect(v2BgCenter.x, v2BgCenter.y, infoBackGround.texture.width, infoBackGround.texture.height);
		m_gtBuyNumber = transform.FindChild("BuyNumber").GetComponent<GUIText>();
		m_gtBuyNumber.pixelOffset = new Vector2(v2BgCenter.x+440, v2BgCenter.y+60);

		// Same y-flip as above; the buy, exchange, add and subtract rectangles and the info
		// position below are all offsets from this corner.
		v2BgCenter = new Vector2(v2BgCenter.x+Screen.width/2, Screen.height-(Screen.height/2+v2BgCenter.y)-infoBackGround.texture.height);

		//buy button
		m_rBtnBuyPos = new Rect(m_rBtnBuyPos.x + v2BgCenter.x, 
								m_rBtnBuyPos.y + v2BgCenter.y, 
								m_btnBuy.normal.background.width, 
								m_btnBuy.normal.background.height);

		//exchange button
		m_rBtnExchangePos = new Rect(m_rBtnExchangePos.x + v2BgCenter.x, 
								     m_rBtnExchangePos.y + v2BgCenter.y, 
								m_btnExchange.normal.background.width, 
									 m_btnExchange.normal.background.height);

		//buyNumber add rectangle
		m_rBtnAdd = new Rect(m_rBtnAdd.x + v2BgCenter.x, 
							 m_rBtnAdd.y + v2BgCenter.y, 
							m_btnAdd.normal.background.width, 
							 m_btnAdd.normal.background.height);

		//buyNumber reduce rectangle
		m_rBtnSub = new Rect(m_rBtnSub.x + v2BgCenter.x, 
							 m_rBtnSub.y + v2BgCenter.y, 
							m_btnSub.normal.background.width, 
							 m_btnSub.normal.background.height);

		m_v2InfoPos = new Vector2(m_v2InfoPos.x+v2BgCenter.x, m_v2InfoPos.y+v2BgCenter.y);

		//player props infomation background
		GUITexture propsDetailBg = transform.FindChild("PlayerPropsBg").GetComponent<GUITexture>();
		// Unlike the other two backgrounds, this inset is not scaled.
		m_v2PlayerPropsBg = new Vector2(propsDetailBg.pixelInset.x, propsDetailBg.pixelInset.y);
		propsDetailBg.pixelInset = new Rect(m_v2PlayerPropsBg.x, m_v2PlayerPropsBg.y, propsDetailBg.texture.width, propsDetailBg.texture.height);

		m_v2PlayerPropsBg = new Vector2(m_v2PlayerPropsBg.x+Screen.width/2, Screen.height-(Screen.height/2+m_v2PlayerPropsBg.y)-propsDetailBg.texture.height);

		m_gtBuyNumber.text = m_magBuyNumber.ToString();

		// The six-slot price and count arrays allow at most six entries in m_btnProps, and
		// m_iPropsPrice and m_PicPlayerProps need at least as many entries as m_btnProps.
		for(int i = 0; i<m_btnProps.Length; i++)
		{
			// The original normal image is kept here, because selection and ownership later assign
			// other images to normal.background, while the owned panel must still show this one.
			m_PicPlayerProps[i] = m_btnProps[i].normal.background;
			m_magPropsPrice[i] = new MagicNum(m_iPropsPrice[i]);
			m_magPlayerProp[i] = new MagicNum(i);
		}
		
		//assign the rectangle of the left props
		v2BgCenter = new Vector2(m_v2PropsBlackBg.x+20, m_v2PropsBlackBg.y+52);
		// A 465x210 view over 440x300 content gives a vertical scroll range of 300-210 = 90
		// pixels, which LateUpdate clamps to.
		m_rPropsView = new Rect(v2BgCenter.x, v2BgCenter.y, 
								465, 
								210); 
		m_rAllProps = new Rect(0, 0, 440, 300);

		//assign the rectangle of the right player props infomation
		v2BgCenter = new Vector2(m_v2PlayerPropsBg.x+25, m_v2PlayerPropsBg.y+55);
		// A 230x245 view over content 300 high leaves 55 pixels of scroll.
		m_rPlayerPropsView = new Rect(v2BgCenter.x, v2BgCenter.y, 
								115*2, 
								120*2+5);
		m_rPlayerAllProps = new Rect(0, 0, 100*2, 300);

		//assign the player props
		m_magPlayerProp[0] = GameCollection.GetKeyBuyAble()? new MagicNum(0):new MagicNum(1);
		m_magPlayerProp[1] = GameCollection.s_iOil3;
		m_magPlayerProp[2] = GameCollection.s_iOil5;
		m_magPlayerProp[3] = GameCollection.s_iOil9;
		m_magPlayerProp[4] = GameCollection.s_iBamboo;
		m_magPlayerProp[5] = GameCollection.s_iExternSlot;
		// When prop 0 is owned, its normal, active and focused states all show the onHover image;
		// OnGUI and BuyProps then ignore clicks and purchases for it.
		if(m_magPlayerProp[0].Decrypt()>=1)
		{
			m_btnProps[0].normal.background = m_btnProps[0].onHover.background;
			m_btnProps[0].active.background = m_btnProps[0].onHover.background;
			m_btnProps[0].focused.background = m_btnProps[0].onHover.background;
		}
	}

	private void OnGUI()
	{
		GUI.depth = 3;
		if(m_bBuyingKey)
		{
			// While a key purchase is being confirmed, this empty button covers the screen and is
			// drawn before every shop control, so it takes the click ahead of them.
			GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, m_btnEmpty);
		}

		GUI.skin = m_guiShopSkin;

		//props background


		m_v2PropsScoll = GUI.BeginScrollView(m_rPropsView, m_v2PropsScoll, m_rAllProps,false, true);
		// Grid of four columns 110 wide and rows 108 tall; e.g. i = 5 sits at (110, 108) inside
		// the scroll content.
		for(int i=0; i<m_btnProps.Length; i++)
		{
			Rect rPropsButtonPos;

			GUI.color = Color.white;
			Vector2 v2ButtonOffset = new Vector2(((i)%(4))*110, ((i)/4)*108);

			GUI.Label(new Rect(v2ButtonOffset.x, v2ButtonOffset.y, m_picPropsBg.width, m_picPropsBg.height), m_picPropsBg);

			rPropsButtonPos = new Rect(v2ButtonOffset.x + m_v2PropOffset.x, 
										v2ButtonOffset.y + m_v2PropOffset.y, 
										m_btnProps[i].normal.background.width, 
										m_btnProps[i].normal.background.height);

			if(GUI.Button(rPropsButtonPos, string.Empty, m_btnProps[i]))
			{
				m_bCanMove = false;
				// A click on prop 0 once it is owned changes nothing.
				if(i==0 && m_magPlayerProp[0].Decrypt()>=1)
				{
				}
				else if(m_iSelectedProp != i)
				{
					// The previous selection gets its focused image back, and the new one shows
					// its active image, so the normal state marks which prop is selected.
					if(m_iSelectedProp >= 0 && m_iSelectedProp < m_btnProps.Length)
					{
						m_btnProps[m_iSelectedProp].normal.background = m_btnProps[m_iSelectedProp].focused.background;
					}
					m_iSelectedProp = i;
					m_btnProps[i].normal.background = m_btnProps[i].active.background;
					m_picInfo = m_btnProps[i].onNormal.background;
					// An owned prop 0 starts with a count of 0, since it cannot be bought again.
					if(m_iSelectedProp == 0 && m_magPlayerProp[0].Decrypt()>0)
					{
						m_magBuyNumber = new MagicNum(0);
					}
					else
					{
						// Starts at 1 only if gold covers one unit; e.g. gold 20 and price 30 give
						// 0.
						m_magBuyNumber = m_magPlayerGold.Decrypt()>=m_magPropsPrice[i].Decrypt()? new MagicNum(1):new MagicNum(0);
					}
					m_gtBuyNumber.text = m_magBuyNumber.ToString();
				}
			}
			
			GUI.color = Color.yellow;
			// Each price label is drawn in yellow at a fixed offset inside its grid cell.
			GUI.Label(new Rect(v2ButtonOffset.x+m_v2PriceOffset.x, v2ButtonOffset.y+m_v2PriceOffset.y, 200, 50), m_magPropsPrice[i].ToString(), m_guiShopSkin.label);

		}
		GUI.EndScrollView();

		GUI.color = Color.white;
		if(m_iSelectedProp >= 0)
		{
			// m_picInfo is set in the same branch that sets the selection, so it is never null
			// here.
			GUI.Label(new Rect(m_v2InfoPos.x, m_v2InfoPos.y, m_picInfo.width, m_picInfo.height), m_picInfo);
		}

		m_v2PlayerPropsScoll = GUI.BeginScrollView(m_rPlayerPropsView, m_v2PlayerPropsScoll, m_rPlayerAllProps, false, true);
		for(int i = 1;i < m_btnProps.Length;i ++)
		{
			GUI.color = Color.white;
			// Prop 0 is left out of the owned panel; the others fill two columns 100 wide and rows
			// 85 tall, e.g. i = 4 at (100, 85).
			Vector2 v2ButtonOffset = new Vector2(((i-1)%2)*100, ((i-1)/2)*85);

			GUI.Label(new Rect(v2ButtonOffset.x, v2ButtonOffset.y, m_picPlayerPropsBg.width, m_picPlayerPropsBg.height), m_picPlayerPropsBg);

			Rect rPlayerPropsImage = new Rect(v2ButtonOffset.x+m_v2PlayerPropsOffset.x, 
											  v2ButtonOffset.y+m_v2PlayerPropsOffset.y, 
										m_PicPlayerProps[i].width, 
										m_PicPlayerProps[i].height);
			GUI.Label(rPlayerPropsImage, m_PicPlayerProps[i]);

			GUI.color = new Color32(40,0,0,255);
			// Each owned count is drawn in a dark red at an offset inside its cell.
			GUI.Label(new Rect(v2ButtonOffset.x+m_v2PlayerPropsNumOffset.x, v2ButtonOffset.y+m_v2PlayerPropsNumOffset.y, 200, 50), m_magPlayerProp[i].ToString(), m_guiShopSkin.label);
		}
		GUI.EndScrollView();

		GUI.color = Color.white;
		if(GUI.Button(m_rBtnExchangePos, string.Empty, m_btnExchange))
		{
		}

		if(GUI.Button(m_rBtnAdd, string.Empty, m_btnAdd))
		{
			AddBuyNumber();
		}
		// The gold background uses image 1 when the counter mod 40 is above 20 and image 0
		// otherwise, giving about nine blinks; at 360 it stops on image 0.
		if(m_iFlashTime > 0)
		{
			int iFlashStep = (m_iFlashTime%40>20)?1:0;
			m_guiPlayerGoldBg.texture = m_picFlashPlayerGoldBg[iFlashStep];
			m_iFlashTime++;
			if(m_iFlashTime >= 360)
			{
				m_iFlashTime = 0;
				m_guiPlayerGoldBg.texture = m_picFlashPlayerGoldBg[0];
			}
		}
		if(GUI.Button(m_rBtnSub, string.Empty, m_btnSub))
		{
            // An owned prop 0 keeps a count of 0; for other props, a count of 1 or less becomes 0.
            if (m_iSelectedProp == 0 && m_magPlayerProp[0].Decrypt() > 0)
            {
                m_magBuyNumber.Encrypt(0);
            }
            else
            {
                m_magBuyNumber.Encrypt((int)m_magBuyNumber <= 1 ? 0 : (int)m_magBuyNumber--);
            }
			m_gtBuyNumber.text = m_magBuyNumber.ToString();
		}
		if(GUI.Button(m_rBtnBuyPos, string.Empty, m_btnBuy))
		{
			BuyProps();
		}
		if(GUI.Button(m_rBtnExitPos, string.Empty, m_btnExit))
		{
			// Disabling this component stops its OnGUI before the game is saved and mission select
			// is loaded.
			Shop tempShop = GetComponent<Shop>();
			tempShop.enabled = false;
			GameInfoSaveLoad.SaveData();
			GameCollection.LoadMissionSelectNow();
		}
	}

	/// <summary>
	/// To Update GUI Scroll Position
	/// </summary>
	public void LateUpdate()
	{
		// Only touch 0 is read; its position comes from Input.mousePosition and is flipped to
		// y-down to test it against the GUI view rectangles.
		if (Input.touchCount > 0)
		{
			// This runs before the area checks, so a press that ends anywhere re-enables scrolling
			// the props grid.
			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				m_bCanMove	=	true;
			}
			if(m_rPropsView.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y )))
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began && m_bCanMove)
				{
					Vector2 touchPosition = Input.mousePosition;
					m_fTouchStartPos_Y = touchPosition.y;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved && m_bCanMove)
				{		
					Vector2 touchPosition = Input.mousePosition;

					// Input y grows upward, so dragging up gives a negative distance and a larger
					// scroll; start 100, now 120, scroll 30 → 50, clamped to 0..90.
					float distance_Y = m_fTouchStartPos_Y - touchPosition.y;
					if(m_v2PropsScoll.y - distance_Y <= 0)
					{
						m_v2PropsScoll.y = 0;
					}
					else if(m_v2PropsScoll.y - distance_Y >= m_rAllProps.height - m_rPropsView.height)
					{
						m_v2PropsScoll.y = m_rAllProps.height - m_rPropsView.height;
					}
					else
					{
						m_v2PropsScoll.y -= distance_Y;
					}
					// Resetting the start each move applies only the change since the last frame,
					// not the whole drag.
					m_fTouchStartPos_Y = touchPosition.y;
				}
			}
			else if(m_rPlayerPropsView.Contains(new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y )))
			{
				// This panel does not check m_bCanMove, because it holds only labels and no
				// buttons.
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					Vector2 touchPosition = Input.mousePosition;
					m_fPlayerPropsTouchStartY = touchPosition.y;
				}
				else if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{		
					Vector2 touchPosition = Input.mousePosition;

					float distance_Y = m_fPlayerPropsTouchStartY - touchPosition.y;
					if(m_v2PlayerPropsScoll.y - distance_Y <= 0)
					{
						m_v2PlayerPropsScoll.y = 0;
					}
					else if(m_v2PlayerPropsScoll.y - distance_Y >= m_rPlayerAllProps.height - m_rPlayerPropsView.height)
					{
						m_v2PlayerPropsScoll.y = m_rPlayerAllProps.height - m_rPlayerPropsView.height;
					}
					else
					{
						m_v2PlayerPropsScoll.y -= distance_Y;
					}
					m_fPlayerPropsTouchStartY = touchPosition.y;
				}
			}

		}

	}

	/// <summary>
	/// Adds 1 to the buy number
	/// </summary>
	private void AddBuyNumber()
	{
		// Out-of-range or -1 selections do nothing.
		if(m_iSelectedProp >= 0 && m_iSelectedProp < m_btnProps.Length)
		{
            // Prop 0 can only be bought once, so its count goes at most to 1, and only if gold
            // covers the price.
            if (m_iSelectedProp == 0)
            {
                if (m_magPlayerProp[0].Decrypt() > 0)
                    return;
                if (m_magPlayerGold.Decrypt() >= m_magPropsPrice[0].Decrypt())
                {
                    m_magBuyNumber = new MagicNum(1);
                    m_gtBuyNumber.text = m_magBuyNumber.ToString();
                }
                else
                {
                    m_iFlashTime = 1;
                }
            }
            else
            {
                // The check is whether one more unit is affordable; gold 100, price 30, count 3
                // needs 4*30 = 120, so the gold display flashes instead.
                if (m_magPlayerGold.Decrypt() >= (m_magBuyNumber.Decrypt() + 1) * m_magPropsPrice[m_iSelectedProp].Decrypt())
                {
                    // The count is capped at 99.
                    m_magBuyNumber.Encrypt((int)m_magBuyNumber >= 99 ? 99 : (int)m_magBuyNumber++);
                    m_gtBuyNumber.text = m_magBuyNumber.ToString();
                }
                else
                {
                    m_iFlashTime = 1;
                }
            }
        }
    }
	
	/// <summary>
	/// To buy props
	/// </summary>
	private void BuyProps()
	{
		// Nothing happens without a valid selection and a positive count.
		if(m_iSelectedProp >= 0 && m_iSelectedProp < m_btnProps.Length && m_magBuyNumber.Decrypt() > 0)
		{
			if(m_iSelectedProp == 0 && m_magPlayerProp[0].Decrypt() > 0)
				return;
			if(m_magPlayerGold.Decrypt() >= m_magBuyNumber.Decrypt()*m_magPropsPrice[m_iSelectedProp].Decrypt())
			{
				// Gold drops by price times count; e.g. gold 100, price 30, count 3 leaves 10.
				m_magPlayerGold = new MagicNum(m_magPlayerGold.Decrypt() - m_magPropsPrice[m_iSelectedProp].Decrypt()*m_magBuyNumber.Decrypt());
				m_guiPlayerGold.text = m_magPlayerGold.ToString();
				m_magPlayerProp[m_iSelectedProp] = new MagicNum(m_magPlayerProp[m_iSelectedProp].Decrypt() + m_magBuyNumber.Decrypt());
				// After prop 0 is bought, its button takes the owned look, input is blocked, and
				// ConfirmGUI is enabled in its key-purchase mode; FinishBuyKey ends the block.
				if(m_iSelectedProp == 0)
				{
					m_btnProps[0].normal.background = m_btnProps[0].onHover.background;
					m_btnProps[0].active.background = m_btnProps[0].onHover.background;
					m_btnProps[0].focused.background = m_btnProps[0].onHover.background;
					m_magBuyNumber = new MagicNum(1);
					m_bBuyingKey = true;
					ConfirmGUI tempConfirmScript = GetComponent<ConfirmGUI>();
					tempConfirmScript.enabled = true;
					tempConfirmScript.m_confirmWhat = ConfirmGUI.ConfirmWhat.e_confirmBuyKey;
				}
				else if(m_magPlayerGold.Decrypt() < m_magBuyNumber.Decrypt() * m_magPropsPrice[m_iSelectedProp].Decrypt())
				{
					m_magBuyNumber = new MagicNum(m_magPlayerGold.Decrypt()/m_magPropsPrice[m_iSelectedProp].Decrypt());
				}
				SaveToFile();
			}
			else
			{
				// Gold is short: the count is cut to whole units affordable, e.g. 100 / 30 = 3,
				// and the gold display flashes.
				m_magBuyNumber = new MagicNum(m_magPlayerGold.Decrypt()/m_magPropsPrice[m_iSelectedProp].Decrypt());
				m_iFlashTime = 1;
			}
			m_gtBuyNumber.text = m_magBuyNumber.ToString();
		}
	}

	/// <summary>
	///Finish Buy Key , the screen can touch now 
	/// </summary>
	public void FinishBuyKey()
	{
		// With the flag cleared, OnGUI stops drawing the full-screen blocking button.
		m_bBuyingKey = false;
	}
	/// <summary>
	/// Saves to file.
	/// </summary>
	private void SaveToFile()
	{
		// GameCollection.BuyKey is called on every save while prop 0's owned count is above zero.
		if(m_magPlayerProp[0].Decrypt() > 0)
		{
			GameCollection.BuyKey();
		}
		// The owned counts and the gold left are written back to GameCollection before the game is saved, so the
		// save includes this purchase.
		GameCollection.s_iOil3 = m_magPlayerProp[1];
		GameCollection.s_iOil5 = m_magPlayerProp[2];
		GameCollection.s_iOil9 = m_magPlayerProp[3];
		GameCollection.s_iBamboo = m_magPlayerProp[4];
		GameCollection.s_iExternSlot = m_magPlayerProp[5];		
		GameCollection.s_iGold = m_magPlayerGold;
		GameInfoSaveLoad.SaveData();
	}
}
