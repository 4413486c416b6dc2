/*
 * Holds the game's shared progress and in-level state as statics, with most counters wrapped in
 * MagicNum and read through its implicit int conversion. InitMissionDate, called from Awake, does
 * its work only while s_bDataInit is false: it builds defaults, reads the save slot through
 * GameInfoSaveLoad, then forces some mission-1 values. Most per-mission methods index s_Missions
 * with s_iMissionBigNow and s_iMissionLittelNow, so those must point at a valid mission. Pickups
 * go into temp counters and life pools, which refresh GameUI when s_gameUI is set. The shop, menu
 * and mission-select loads go through the ShortLoading scene, with s_strLoadLevelName naming the
 * destination.
 */
using UnityEngine;

public class GameCollection : MonoBehaviour {
	/// <summary>
	/// The shop item chosen for the next run. StartGame switches on its int value, spends one unit
	/// of the matching stock, then resets the choice to e_ShopTool_NULL.
	/// </summary>
	public enum eShopTool{
		e_ShopTool_NULL = 0x0,
		e_ShopTool_ExternSlot = 0x01,
		e_ShopTool_Oil_03 = 0x030,
		e_ShopTool_Oil_05 = 0x050,
		e_ShopTool_Oil_09 = 0x090,
	}
	
	/// <summary>
	/// Each piece has its own hex digit, so pieces combine with OR. e_Puzzle_ALL is the five pieces
	/// OR-ed together (0x1|0x10|0x100|0x1000|0x10000 = 0x11111); e_Puzzle_EverGet sits in a sixth
	/// digit outside ALL.
	/// </summary>
	public enum ePuzzle{
		e_Puzzle_NULL = 0x0,
		e_Puzzle_Up = 0x001,
		e_Puzzle_Down = 0x010,
		e_Puzzle_Left = 0x0100,
		e_Puzzle_Right = 0x01000,
		e_Puzzle_Middle = 0x010000,
		e_Puzzle_ALL = 0x011111,
		e_Puzzle_EverGet = 0x0100000,
	}
	
	/// <summary>
	/// e_LetterBrinono_BRINONO is the four letter digits combined, 0x01111. AddLetter ORs a letter in, so
	/// a duplicate letter is harmless.
	/// </summary>
	public enum eLetterBrinono{
		e_LetterBrinono_NULL = 0x0,
		//每位代表一个字母
		e_LetterBrinono_K = 0x01,
		e_LetterBrinono_U = 0x010,
		e_LetterBrinono_M = 0x0100,
		e_LetterBrinono_A = 0x01000,
		e_LetterBrinono_BRINONO = 0x01111,
		
		e_LetterBrinono_EverGet = 0x010000,
	}
	
	public enum eGameMode{
		e_GameMode_NULL = 0,
		e_GameMode_Normal = 0x01,
		e_GameMode_Time = 0x02,
	}
	
#region define game setting nums
	
	/// <summary>
	/// InitMissionDate sets this true at its end and DefaultGameCollectionSetting sets it false, so
	/// after DeleteMissionData the next InitMissionDate reads the slot again.
	/// </summary>
	public static bool s_bDataInit = false;
	public static bool s_bPlayGameFirstTime;
	
	//游戏名字
	public static string s_GameName;
	public static string s_UserName;//玩家名字
	public static MagicNum s_iSaveGameSlot;//玩家的存档位置槽指针
	public static MagicNum s_iMissionBig;//大关卡的数目
	public static MagicNum s_iMissionLittle;//小关卡的数目
	public static MagicNum s_iMissionBigNow;//当前大关卡指针
	public static MagicNum s_iMissionLittelNow;//当前小关卡指针
	
	public static MagicNum s_eShopTool;//商店道具
	public static MagicNum s_eGameMode;//选关界面模式
	
	/// <summary>
	/// Sized [s_iMissionBig+1, s_iMissionLittle+1], so indices 1..10 and 1..6 are valid; row 0 and
	/// column 0 are also allocated.
	/// </summary>
	public static sMissionLittleInfo[,] s_Missions;//关卡数据
	
	//关卡中可得到的道具最大最小值
	public static MagicNum s_iBamboo;//激活的积分
	public static MagicNum s_iBambooMax;//最大的积分
	public static MagicNum s_iBallon;
	public static MagicNum s_iBallonMax;
	public static MagicNum s_iCandy;
	public static MagicNum s_iCandyMax;
	public static MagicNum s_iGold;
	public static MagicNum s_iGoldMax;
	
	/// <summary>
	/// Life is split into pools: base (up to 2), ride (up to 2, only while s_bLifeRideAble), extra
	/// (up to 1, only while s_bLifeExAble) and super (filled by oil). Each Add/Sub method returns
	/// the part of its count it could not take, so callers can pass the rest on to the next pool.
	/// </summary>
	public static MagicNum s_iLifeBase;//基础血量
	public static MagicNum s_iLifeRide;//坐骑增加血量
	public static bool s_bLifeRideAble = false;
	public static MagicNum s_iLifeEx;//道具扩展血量
	public static bool s_bLifeExAble = false;
	public static MagicNum s_iLifeSuper;//大饭团增加血量
	public static bool s_bLifeSuper = false;
	public static MagicNum s_iLifeSuperMax;//大饭团最大血量
	
	/// <summary>
	/// Counters for the current run. TempGoodsToGlobal carries candy and gold into the saved totals
	/// and zeroes all three.
	/// </summary>
	public static MagicNum s_iTempBamboo;//本次游戏获得的积分
	public static MagicNum s_iTempBallon;
	public static MagicNum s_iTempCandy;//本次游戏获得的糖果
	public static MagicNum s_iTempGold;//本次游戏获得的金币
	
	public static MagicNum s_iOil3, s_iOil3Max;
	public static MagicNum s_iOil5, s_iOil5Max;
	public static MagicNum s_iOil9, s_iOil9Max;
	public static MagicNum s_iExternSlot, s_iExternSlotMax;

#endregion
	
	public static string s_strLoadLevelName = string.Empty;
	public static PlayingGUI s_GUIPlaying;
	public static GameUI s_gameUI;//收集界面UI
	
	/// <summary>
	/// Loads slot 0 with the default name "CC" and caches the GameUI found on GameGUI, if that
	/// object exists.
	/// </summary>
	public void Awake()
	{
		InitMissionDate(0,"CC");
		
		GameObject guiObj = GameObject.Find("GameGUI");
		if (guiObj)
			s_gameUI = guiObj.GetComponent<GameUI>();
	}

	public static GameUI GetPlayingGUI()
	{
		if (null == s_gameUI)
		{
			s_gameUI = GameObject.Find ("GameGUI").GetComponent<GameUI>();
		}
		return s_gameUI;
	}

	public static void StartGame()
	{
		lifeNum=3;
		GameState.play ();
		if(s_gameUI)
		{
			s_gameUI.startGame();
		}
		
		// The MagicNum converts to int, which is why each case is an enum cast to int. Example:
		// e_ShopTool_Oil_05 (0x50) takes one from s_iOil5 and sets the super pool to 5.
		switch (s_eShopTool)
		{
		case (int)eShopTool.e_ShopTool_ExternSlot:
			s_iExternSlot--;
			BloodAddToEx();
			break;
		case (int)eShopTool.e_ShopTool_Oil_03:
			s_iOil3--;
			BloodAddToSuper(3);
			break;
		case (int)eShopTool.e_ShopTool_Oil_05:
			s_iOil5--;
			BloodAddToSuper(5);
			break;
		case (int)eShopTool.e_ShopTool_Oil_09:
			s_iOil9--;
			BloodAddToSuper(9);
			break;
		default:
			break;
		}

		// Clearing the choice after applying it means each purchase affects only one start.
		s_eShopTool.Encrypt((int)eShopTool.e_ShopTool_NULL);
		SelectMissionUI.s_bShowGameMode = false;
	}
	
	/// <summary>
	/// A per-mission record whose fields all start at 0. An m_iUnlock above 0 means unlocked, and
	/// m_eBrinono and m_ePuzzle are OR-ed bit sets.
	/// </summary>
	public class sMissionLittleInfo //局部关卡的全局变量
	{
		public MagicNum m_eBrinono;//获得的数据资料
		public MagicNum m_ePuzzle;//获得的拼图碎片
		public MagicNum m_iScore;//记录关卡的积分
		public MagicNum m_iTime;//记录关卡的存留时间
		public MagicNum m_iUnlock;//是否激活
		
		public sMissionLittleInfo()
		{
			m_eBrinono = new MagicNum(0);
			m_ePuzzle = new MagicNum(0);
			m_iScore = new MagicNum(0);
			m_iTime = new MagicNum(0);
			m_iUnlock = new MagicNum(0);
		}
	}
	
	/// <summary>
	/// Defaults are built first, so s_Missions and every counter exist before the slot is read. If
	/// reading throws, the defaults are rebuilt and saved.
	/// </summary>
	public static void InitMissionDate(int _iSlot, string _strUserName)
	{
		if (s_bDataInit)
			return;
		
		DefaultGameCollectionSetting(_iSlot, _strUserName);
		
		//加载数据文件									
		try
		{		
			GameInfoSaveLoad.ReadData(_iSlot.ToString());
			
			// DeleteMissionData saves a slot under the name "Empty", so loading such a slot takes
			// the caller's name and saves it at once.
			if (s_UserName == "Empty") //如果没有找到当前角色名，则替换成输入的名字
			{
				s_UserName = _strUserName;
				GameInfoSaveLoad.SaveData();
			}
		}
		catch (System.Exception)
		{
			DefaultGameCollectionSetting(_iSlot, _strUserName);
			GameInfoSaveLoad.SaveData();
		}
		
		// This must come after the loading steps, because DefaultGameCollectionSetting sets the
		// flag back to false.
		s_bDataInit = true;
		// These writes come after loading, so they replace what the slot held. Little missions 1-6
		// of big mission 1 are unlocked, 1-1 gets a time of 3, 1-1 and 1-2 get all letters, and
		// 1-1 to 1-3 get all puzzle pieces.
		s_Missions[1, 1].m_iUnlock.Encrypt(3);
		s_Missions[1, 2].m_iUnlock.Encrypt(3);
		s_Missions[1, 3].m_iUnlock.Encrypt(3);
		s_Missions[1, 4].m_iUnlock.Encrypt(3);
		s_Missions[1, 5].m_iUnlock.Encrypt(3);
		s_Missions[1, 6].m_iUnlock.Encrypt(3);
		s_Missions[1, 1].m_iTime.Encrypt(3);
		s_Missions[1, 1].m_eBrinono.Encrypt((int)eLetterBrinono.e_LetterBrinono_BRINONO);
		s_Missions[1, 1].m_ePuzzle.Encrypt((int)ePuzzle.e_Puzzle_ALL);
		s_Missions[1, 2].m_eBrinono.Encrypt((int)eLetterBrinono.e_LetterBrinono_BRINONO);
		s_Missions[1, 2].m_ePuzzle.Encrypt((int)ePuzzle.e_Puzzle_ALL);
		s_Missions[1, 3].m_ePuzzle.Encrypt((int)ePuzzle.e_Puzzle_ALL);
	}
	
	public static void DeleteMissionData(int _iSlot)
	{
		DefaultGameCollectionSetting(_iSlot, "Empty");
		GameInfoSaveLoad.SaveData();
	}
	
	/// <summary>
	/// Puts a new MagicNum in every field instead of writing into the existing ones, so a reference
	/// to an old instance held elsewhere keeps its old value.
	/// </summary>
	private static void DefaultGameCollectionSetting(int _iSlot, string _strUserName )
	{
		s_bDataInit = false;
		s_bPlayGameFirstTime = true;
		
		//游戏名字
		s_GameName = "BrinonoOrigin";
		s_UserName = _strUserName;
		s_iSaveGameSlot = new MagicNum(_iSlot); //玩家的存档位置槽指针
		s_iMissionBig = new MagicNum(10);
		s_iMissionLittle = new MagicNum(6);
		s_iMissionBigNow = new MagicNum(1);
		s_iMissionLittelNow = new MagicNum(1);
		s_eShopTool = new MagicNum((int)eShopTool.e_ShopTool_NULL);//商店道具
		s_eGameMode = new MagicNum((int)eGameMode.e_GameMode_NULL);//选关界面模式

		//关卡中可得到的道具最大最小值
		s_iBamboo = new MagicNum(30);//激活的积分
		s_iBambooMax = new MagicNum(99);//最大的积分
		s_iCandy = new MagicNum(0);
		s_iCandyMax = new MagicNum(99);
		s_iGold = new MagicNum(0);
		s_iGoldMax = new MagicNum(99);

		
		s_iLifeBase = new MagicNum(0);//基础血量
		s_iLifeRide = new MagicNum(0);//坐骑增加血量
		s_bLifeRideAble = false;
		s_iLifeEx = new MagicNum(0);//道具扩展血量
		s_bLifeExAble = false;

		s_iLifeSuper = new MagicNum(0);//大饭团增加血量
		s_bLifeSuper = false;
		s_iLifeSuperMax = new MagicNum(9);//大饭团最大血量
		
		s_iTempBamboo = new MagicNum(0);//本次游戏获得的积分
		s_iTempCandy = new MagicNum(0);//本次游戏获得的糖果
		s_iTempGold = new MagicNum(0);//本次游戏获得的金币
		
		s_iOil3 = new MagicNum(3);
		s_iOil3Max = new MagicNum(99);
		s_iOil5 = new MagicNum(3);
		s_iOil5Max = new MagicNum(99);
		s_iOil9 = new MagicNum(3);
		s_iOil9Max = new MagicNum(99);
		s_iExternSlot = new MagicNum(3);
		s_iExternSlotMax = new MagicNum(99);
		
		// The loops use <= because each dimension has one extra slot. Example: 10 and 6 give an 11
		// by 7 grid, 77 records.
		s_Missions = new sMissionLittleInfo[s_iMissionBig+1, s_iMissionLittle+1];
		for (int b = 0; b <= s_iMissionBig; b++)
		{
			for (int l = 0; l <= s_iMissionLittle; l++)
			{
				s_Missions[b, l] = new sMissionLittleInfo();
			}
		}
	}
	
	/// <summary>
	/// Indices above the counts log an error and return a new zeroed record that is not stored, so
	/// writes to it are lost.
	/// </summary>
	public static sMissionLittleInfo GetMissionInfo(int _iBigMission, int _iLittelMission)
	{
		if (_iBigMission <= s_iMissionBig && _iLittelMission <= s_iMissionLittle)
		{
			return s_Missions[_iBigMission, _iLittelMission];
		}
		else
		{
			Debug.LogError("Mission Index Overflow!");
			return new sMissionLittleInfo();
		}
	}
	
	public static sMissionLittleInfo GetNowMissionInfo()
	{
		return s_Missions[s_iMissionBigNow, s_iMissionLittelNow];
	}
	
	/// <summary>
	/// Indices above the counts are ignored. Any positive m_iUnlock marks a mission active;
	/// Random.Range with ints excludes its upper bound, so the value is 1987 to 2011.
	/// </summary>
	public static void ActiveNewMission(int _iBig, int _iLittle)
	{
		if (_iBig > s_iMissionBig || _iLittle > s_iMissionLittle)
			return;
		
		s_Missions[_iBig, _iLittle].m_iUnlock.Encrypt(Random.Range(1987, 2012));
	}
	
	public static bool IsMissionActive(int _iBig, int _iLittle)
	{
		bool isActive = false;
		if (_iBig > s_iMissionBig || _iLittle > s_iMissionLittle)
		{
			isActive = false;
		}
		else if (s_Missions[_iBig, _iLittle].m_iUnlock > 0)
		{
			isActive = true;
		}
		
		Debug.Log("Mission_" + _iBig.ToString() + "_" + _iLittle.ToString() + ":" + isActive.ToString());
		return isActive;
	}
	
	public static void LoadShopNow()
	{
		s_strLoadLevelName = "Shop";
		Application.LoadLevel("ShortLoading");
	}
	
	/// <summary>
	/// The scene name uses the decoded big index. Example: big mission 3 loads MissionLoading_3.
	/// </summary>
	public static void LoadLevelLoadingNow()
	{
		Application.LoadLevel("MissionLoading_" + s_iMissionBigNow.ToString() );
	}
	
	public static void LoadLevelNow()
	{
		Application.LoadLevelAsync("Mission_" + s_iMissionBigNow.ToString() + "_" + s_iMissionLittelNow.ToString() );
	}
	
	/// <summary>
	/// The first call for a slot clears s_bPlayGameFirstTime and saves before leaving, so CG_Test
	/// is shown once; later calls target Mission_Select_&lt;big&gt;.
	/// </summary>
	public static void LoadMissionSelectNow()
	{
		if (s_bPlayGameFirstTime)
		{
			s_bPlayGameFirstTime = false;
			GameInfoSaveLoad.SaveData();
			s_strLoadLevelName = "CG_Test";
		}
		else
		{
			s_strLoadLevelName = "Mission_Select_" + s_iMissionBigNow.ToString();
		}
		Application.LoadLevel("ShortLoading");
	}
	
	public static void LoadGameMenuNow()
	{
		s_strLoadLevelName = "MainMenu";
		Application.LoadLevel("ShortLoading");
	}
	
	public static int GetMissionScoreNow()
	{
		return s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iScore;
	}
	
	/// <summary>
	/// Keeps the highest score. Example: with 120 stored, 150 is stored and returns true; 100
	/// leaves 120 and returns false.
	/// </summary>
	public static bool SetMissionScoreNow(int _iScore)
	{
		if (_iScore > s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iScore)
		{
			s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iScore.Encrypt(_iScore);
			return true;
		}
		return false;
	}
	
	public static int GetMissionTimeNow()
	{
		return s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iTime;
	}
	
	/// <summary>
	/// Example: with 45 stored, 40 replaces it; 50 returns false.
	/// </summary>
	public static bool SetMissionTimeNow(int _iTime)
	{
		// the smaller the better; zero means no time is recorded yet
		if (s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iTime == 0 || _iTime < s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iTime)
		{
			s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_iTime.Encrypt(_iTime);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Column 6 is the last little mission. The key can be bought while that mission is locked, and
	/// BuyKey unlocks it with a value from 100 to 998.
	/// </summary>
	public static bool GetKeyBuyAble()
	{
		if (s_Missions[s_iMissionBigNow, 6].m_iUnlock == 0)
		{
			return true;
		}
		return false;
	}
	
	public static void BuyKey()
	{
		s_Missions[s_iMissionBigNow, 6].m_iUnlock.Encrypt(Random.Range(100, 999));
	}
	
	/// <summary>
	/// OR-ing into the decoded set and re-encrypting the same object adds a letter and keeps the
	/// earlier ones. Example: K (0x1) then U (0x10) gives 0x11; all four give 0x1111.
	/// </summary>
	public static void AddLetter(eLetterBrinono _letter)
	{
		s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_eBrinono.Encrypt(s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_eBrinono.Decrypt() | (int)_letter);
	}
	
	/// <summary>
	/// Same OR pattern for pieces; all five give e_Puzzle_ALL.
	/// </summary>
	public static void AddPuzzle(ePuzzle _puzzle)
	{
		s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_ePuzzle.Encrypt(s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_ePuzzle.Decrypt() | (int)_puzzle);
	}
	
	public static ePuzzle GetPuzzleNow()
	{
		return (ePuzzle)s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_ePuzzle.Decrypt();
	}
	
	public static eLetterBrinono GetBrinonoLetterNow()
	{
		return (eLetterBrinono)s_Missions[s_iMissionBigNow, s_iMissionLittelNow].m_eBrinono.Decrypt();
	}
	

	public static int GetTempBamboo()
	{
		return s_iTempBamboo.Decrypt();
	}

	public static void AddTempBamboo(int _iCount)
	{
		s_iTempBamboo += _iCount;
	}

	public static int GetTempCandy()
	{
		return s_iTempCandy.Decrypt();
	}

	public static void AddTempCandy(int _iCount)
	{
		s_iTempCandy += _iCount;
	}

	public static int GetTempGold()
	{
		return s_iTempGold.Decrypt();
	}

	public static void AddTempGold(int _iCount)
	{
		s_iTempGold += _iCount;
	}

	public static int TempGoodsTotal()
	{
		return (s_iTempGold + s_iTempCandy + s_iTempBamboo).Decrypt();
	}
	
	/// <summary>
	/// Candy goes through CandyAdd's wrap and gold through GoldAdd's cap; bamboo is only zeroed.
	/// </summary>
	public static void TempGoodsToGlobal()
	{
		CandyAdd(s_iTempCandy.Decrypt());
		GoldAdd(s_iTempGold.Decrypt());
		s_iTempBamboo.Encrypt(0);
		s_iTempCandy.Encrypt(0);
		s_iTempGold.Encrypt(0);
	}
	

	/// <summary>
	/// A plain int heart count, separate from the MagicNum pools. StartGame sets it to 3.
	/// </summary>
	static int  lifeNum;
	public static int GetLifeCount()
	{
		return lifeNum;
	}
	
	public static void BloodAdd(int _iCnt)
	{
		lifeNum+= _iCnt;
		if (s_gameUI)
		{
			s_gameUI.addBlood();
		}
	}
	
	/// <summary>
	/// Turns on the ride pool and adds 5 to lifeNum; it does not fill s_iLifeRide.
	/// </summary>
	public static void BloodAddToRide()
	{
		s_bLifeRideAble = true;
		BloodAdd(5);
	}
	
	/// <summary>
	/// Sets the super pool to _iBlood, replacing any earlier amount.
	/// </summary>
	public static void BloodAddToSuper(int _iBlood)
	{
		s_bLifeSuper = true;
		s_iLifeSuper.Encrypt(_iBlood);
	}
	
	public static void BloodAddToEx()
	{
		s_bLifeExAble = true;
		s_iLifeEx.Encrypt(1);
		
		if (s_gameUI)
		{
			s_gameUI.addBlood();
		}
	}
	
	public static void BloodSub(int _iCnt)
	{
		lifeNum-= _iCnt;
		if (s_gameUI)
		{
			s_gameUI.subBlood(_iCnt);
		}
	}
	
	/// <summary>
	/// Adds at most 2, one point per branch, and returns the rest. Example: base 1 with count 3
	/// skips the first branch, takes one in the second (base 2) and returns 2.
	/// </summary>
	public static int LifeBaseAdd(int _iCnt)
	{
		if (_iCnt > 0 && s_iLifeBase < 1)
		{
			s_iLifeBase ++;
			_iCnt --;
			if (s_gameUI)
			{
				s_gameUI.addBlood();
			}
		}
		if (_iCnt > 0 && s_iLifeBase < 2)
		{
			s_iLifeBase ++;
			_iCnt --;
			if (s_gameUI)
			{
				s_gameUI.addBlood();
			}
		}
		
		return _iCnt;
	}
	
	public static int LifeRideAdd(int _iCnt)
	{
		if (s_bLifeRideAble)
		{
			if (_iCnt > 0 && s_iLifeRide < 1)
			{
				s_iLifeRide ++;
				_iCnt --;
				if (s_gameUI)
				{
					s_gameUI.addBlood();
				}
			}
			if (_iCnt > 0 && s_iLifeRide < 2)
			{
				s_iLifeRide ++;
				_iCnt --;
				if (s_gameUI)
				{
					s_gameUI.addBlood();
				}
			}
		}
		return _iCnt;
	}
	
	public static int LifeExAdd(int _iCnt)  //Max:1
	{
		if (s_bLifeExAble)
		{
			if (_iCnt > 0 && s_iLifeEx < 1)
			{
				s_iLifeEx ++;
				_iCnt --;
				if (s_gameUI)
				{
					s_gameUI.addBlood();
				}
			}
		}
		
		return _iCnt;
	}

	/// <summary>
	/// Takes at most 2 points from the base pool and returns the part it could not absorb. The UI
	/// loses one heart for each point taken.
	/// </summary>
	public static int LifeBaseSub(int _iCnt)
	{
		if (_iCnt > 0 && s_iLifeBase > 1)
		{
			s_iLifeBase --;
			_iCnt --;
			if (s_gameUI)
			{
				s_gameUI.subBlood(1);
			}
		}
		if (_iCnt > 0 && s_iLifeBase > 0)
		{
			s_iLifeBase --;
			_iCnt --;
			if (s_gameUI)
			{
				s_gameUI.subBlood(1);
			}
		}
		
		return _iCnt;
	}
	
	/// <summary>
	/// Takes up to 2 without updating the UI. The flag clears only when the second branch takes a
	/// point: ride 2 with count 1 leaves ride 1 still on, while count 2 empties the pool and turns
	/// it off.
	/// </summary>
	public static int LifeRideSub(int _iCnt)
	{
		if (s_bLifeRideAble)
		{
			if (_iCnt > 0 && s_iLifeRide > 1)
			{
				s_iLifeRide --;
				_iCnt --;
			}
			if (_iCnt > 0 && s_iLifeRide > 0)
			{
				s_iLifeRide --;
				_iCnt --;
				
				s_bLifeRideAble = false;
			}
		}
		return _iCnt;
	}
	
	public static int LifeExSub(int _iCnt)
	{
		if (s_bLifeExAble)
		{
			if (_iCnt > 0 && s_iLifeEx > 0)
			{
				s_iLifeEx --;
				_iCnt --;
			}
		}
		
		return _iCnt;
	}
	
	/// <summary>
	/// Takes as much as the count allows. Example: pool 5 with count 7 ends at 0, returns 2 and
	/// clears s_bLifeSuper; count 3 leaves 2 and returns 0.
	/// </summary>
	public static int LifeSuperSub(int _iCnt)
	{
		if (s_bLifeSuper)
		{
			while (_iCnt > 0 && s_iLifeSuper > 0)
			{
				s_iLifeSuper --;
				_iCnt --;
			}
			if (s_iLifeSuper == 0)
			{
				s_bLifeSuper = false;
			}
		}
		
		return _iCnt;
	}

	/// <summary>
	/// Clamps gold at s_iGoldMax, 99 by default.
	/// </summary>
	public static void GoldAdd(int _iCnt)
	{
		s_iGold += _iCnt;
		if (s_iGold > s_iGoldMax)
		{
			s_iGold.Encrypt(s_iGoldMax);
		}
		if (s_gameUI)
		{
			s_gameUI.addGold();
		}
	}
	
	/// <summary>
	/// Candy wraps instead of clamping: each pass subtracts max+1. Example: 95 + 10 = 105 becomes
	/// 5.
	/// </summary>
	public static void CandyAdd(int _iCnt)
	{
		s_iCandy += _iCnt;
		while (s_iCandy  >  s_iCandyMax)
		{
			s_iCandy -= s_iCandyMax+1 ;
		}
		if (s_gameUI)
		{
			s_gameUI.addBanana();
		}
	}

	/// <summary>
	/// Adds to s_iBamboo, clamped at s_iBambooMax, and refreshes the UI's puzzle display with 0.
	/// </summary>
	public static void PuzzleAdd(int _iCnt, Vector3 point)
	{
		s_iBamboo += _iCnt;
		if (s_iBamboo > s_iBambooMax)
		{
			s_iBamboo.Encrypt(s_iBambooMax);
		}
		
		if (s_gameUI)
		{
			s_gameUI.addPuzzle(0);
		}
	}

	/// <summary>
	/// Only notifies the UI; no counter changes here.
	/// </summary>
	public static void BallonAdd(int _iCnt)
	{
		if (s_gameUI)
		{
			s_gameUI.addBallon();
		}
	}
}
