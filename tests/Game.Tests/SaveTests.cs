/*
 * Drives the game's static save store and its OnGUI screens through a fake engine, one scenario
 * per test. Each test opens a slot with InitMissionDate, sets counters and flags, and runs frames
 * or simulated seconds. It then checks the levels loaded, the text and textures drawn, and the
 * values read back after NewRun resets the statics as a new process would. Scenes are built from
 * bare GameObjects by the static helpers at the bottom. Input reaches the screens only through
 * ClickOn, Tap and Key, which act on what the last frame drew.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Save data and the OnGUI mission flow: slots, GameCollection's rules, mission select, shop, loading, HUD and results (S1-S7).</summary>
public class SaveTests : GameTest
{
	// ---- S1: a slot saved, read back, deleted, broken ----

	[Fact]
	public void SavedSlotReadsBackWholeInANewRun()
	{
		// InitMissionDate creates the slot file at once, before any explicit save, as the next
		// assert checks.
		GameCollection.InitMissionDate(1, "Ann");
		Assert.True(File.Exists(SlotFile(1)));
		// Every counter below gets a distinct value, so a field read back into the wrong place
		// shows up in the array comparison further down.
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_iMissionLittelNow.Encrypt(3);
		GameCollection.s_bPlayGameFirstTime = false;
		GameCollection.s_iGold.Encrypt(42);
		GameCollection.s_iCandy.Encrypt(17);
		GameCollection.s_iBamboo.Encrypt(55);
		GameCollection.s_iOil3.Encrypt(4);
		GameCollection.s_iOil5.Encrypt(5);
		GameCollection.s_iOil9.Encrypt(6);
		GameCollection.s_iExternSlot.Encrypt(7);
		// Big 2 and little 3 were set above, so the Now setters and GetNowMissionInfo below all
		// address mission 2-3.
		GameCollection.ActiveNewMission(2, 3);
		GameCollection.SetMissionScoreNow(1234);
		GameCollection.GetNowMissionInfo().m_iTime.Encrypt(321);
		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_K);
		GameCollection.AddPuzzle(GameCollection.ePuzzle.e_Puzzle_Middle);
		// A mission far from the current one is written too, so the read-back shows the whole
		// mission table is saved and not only the current entry.
		GameCollection.GetMissionInfo(10, 6).m_iScore.Encrypt(99);
		GameInfoSaveLoad.SaveData();

		// NewRun drops the in-memory values, so the second InitMissionDate must rebuild everything
		// from the file alone.
		NewRun();
		GameCollection.InitMissionDate(1, "Other");

		// The slot already holds a name, so the name passed on reopening ("Other") is ignored.
		Assert.Equal("Ann", GameCollection.s_UserName);
		Assert.False(GameCollection.s_bPlayGameFirstTime);
		// The expected values follow the order of the second array, with the slot number first.
		Assert.Equal(new[] { 1, 2, 3, 42, 17, 55, 4, 5, 6, 7 }, new int[] { GameCollection.s_iSaveGameSlot, GameCollection.s_iMissionBigNow, GameCollection.s_iMissionLittelNow,
			GameCollection.s_iGold, GameCollection.s_iCandy, GameCollection.s_iBamboo, GameCollection.s_iOil3, GameCollection.s_iOil5, GameCollection.s_iOil9, GameCollection.s_iExternSlot });
		Assert.True(GameCollection.IsMissionActive(2, 3));
		// Only the mission that was activated is active; its neighbour 2-4 stays locked.
		Assert.False(GameCollection.IsMissionActive(2, 4));
		Assert.Equal(1234, GameCollection.GetMissionScoreNow());
		Assert.Equal(321, GameCollection.GetMissionTimeNow());
		Assert.Equal(GameCollection.eLetterBrinono.e_LetterBrinono_K, GameCollection.GetBrinonoLetterNow());
		Assert.Equal(GameCollection.ePuzzle.e_Puzzle_Middle, GameCollection.GetPuzzleNow());
		Assert.Equal(99, (int)GameCollection.GetMissionInfo(10, 6).m_iScore);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeletedSlotIsEmptyAndTakesTheNextPlayersName()
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iGold.Encrypt(42);
		GameCollection.ActiveNewMission(3, 2);
		GameInfoSaveLoad.SaveData();

		// DeleteMissionData blanks the slot inside the file, marking its user name as Empty rather
		// than removing the file, which the next assert reads directly.
		GameCollection.DeleteMissionData(0);
		Assert.Contains("UserName=Empty", File.ReadAllLines(SlotFile(0)));

		NewRun();
		// An Empty slot takes the new player's name and starts from defaults: gold is back to 0
		// and mission 3-2 is no longer active.
		GameCollection.InitMissionDate(0, "Bob");
		Assert.Equal("Bob", GameCollection.s_UserName);
		Assert.Equal(0, (int)GameCollection.s_iGold);
		Assert.False(GameCollection.IsMissionActive(3, 2));
		// The new name is written to the file by InitMissionDate itself, with no SaveData call.
		Assert.Contains("UserName=Bob", File.ReadAllLines(SlotFile(0)));
	}

	/// <summary>
	/// Each row damages the saved slot one way: Gold cut to four hex digits, Gold made of non-hex
	/// letters, the Gold line dropped, or the UserName line replaced by text with no '='.
	/// </summary>
	[Theory]
	[InlineData("Gold", "12AB", null)]
	[InlineData("Gold", "ZZZZZZZZZZZZZZZZ", null)]
	[InlineData("Gold", null, null)]
	[InlineData("UserName", null, "garbage")]
	public void BrokenSlotFileIsResetToDefaultsAndSaved(string key, string value, string line)
	{
		GameCollection.InitMissionDate(2, "Ann");
		// Gold 42 and bamboo 70 differ from the defaults 0 and 30, so a reset shows in the
		// asserts.
		GameCollection.s_iGold.Encrypt(42);
		GameCollection.s_iBamboo.Encrypt(70);
		GameInfoSaveLoad.SaveData();
		// A value cut short or not hex, a line missing, a line with no '='.
		string[] lines = File.ReadAllLines(SlotFile(2))
			.Select(l => !l.StartsWith(key + "=") ? l : line ?? (value == null ? null : key + "=" + value))
			.Where(l => l != null).ToArray();
		// The selector keeps every line that does not start with key=. A matching line becomes the
		// row's line if one is given, else null when value is null, else key=value. For the row
		// Gold, null, null the Gold line turns null and the Where filter drops it.
		File.WriteAllLines(SlotFile(2), lines);

		NewRun();
		// One broken line resets the whole slot, not just the bad field: the new name Cid is
		// taken, gold is back to 0 and bamboo to 30.
		GameCollection.InitMissionDate(2, "Cid");
		Assert.Equal("Cid", GameCollection.s_UserName);
		Assert.Equal(0, (int)GameCollection.s_iGold);
		Assert.Equal(30, (int)GameCollection.s_iBamboo);

		// The rewritten file reads back in the next run.
		NewRun();
		// Cid stays and Dan is ignored, which shows the reset slot was written back as a normal
		// slot.
		GameCollection.InitMissionDate(2, "Dan");
		Assert.Equal("Cid", GameCollection.s_UserName);
		Assert.Equal(30, (int)GameCollection.s_iBamboo);
	}

	// ---- S2: GameCollection's rules ----

	[Fact]
	public void CountersAddAndSubtractWithinTheirCaps()
	{
		GameCollection.InitMissionDate(0, "Ann");
		// Gold caps at 99: 95 plus 10 gives 99, not 105.
		GameCollection.GoldAdd(95);
		GameCollection.GoldAdd(10);
		Assert.Equal(99, (int)GameCollection.s_iGold);
		// For candy the test expects 5 after adding 95 and then 10.
		GameCollection.CandyAdd(95);
		GameCollection.CandyAdd(10);
		Assert.Equal(5, (int)GameCollection.s_iCandy);
		// PuzzleAdd adds to bamboo: from the slot's starting 30, adding 80 reaches the 99 cap.
		GameCollection.PuzzleAdd(80, Vector3.zero);
		Assert.Equal(99, (int)GameCollection.s_iBamboo);

		// Gold and candy are zeroed so that only the temp amounts show after the transfer.
		GameCollection.s_iGold.Encrypt(0);
		GameCollection.s_iCandy.Encrypt(0);
		GameCollection.AddTempGold(4);
		GameCollection.AddTempCandy(7);
		GameCollection.AddTempBamboo(2);
		// TempGoodsTotal sums the three temp counters: 4 + 7 + 2 = 13.
		Assert.Equal(13, GameCollection.TempGoodsTotal());
		GameCollection.TempGoodsToGlobal();
		// TempGoodsToGlobal moves temp gold and candy into the saved counters and empties the temp
		// total; saved bamboo is not checked here.
		Assert.Equal(new[] { 4, 7, 0 }, new[] { (int)GameCollection.s_iGold, (int)GameCollection.s_iCandy, GameCollection.TempGoodsTotal() });

		// StartGame begins with 3 lives, so losing one and gaining two gives 4.
		GameCollection.StartGame();
		GameCollection.BloodSub(1);
		GameCollection.BloodAdd(2);
		Assert.Equal(4, GameCollection.GetLifeCount());

		// The returns differ from the amounts passed: adding 3 returns 1 and leaves the base at 2,
		// then subtracting 3 returns 1 and leaves it at 0.
		Assert.Equal(1, GameCollection.LifeBaseAdd(3));
		Assert.Equal(2, (int)GameCollection.s_iLifeBase);
		Assert.Equal(1, GameCollection.LifeBaseSub(3));
		Assert.Equal(0, (int)GameCollection.s_iLifeBase);

		// For the ride counter, adding 2 returns 2; after BloodAddToRide, adding 3 returns 1;
		// subtracting 2 then returns 0 and clears s_bLifeRideAble.
		Assert.Equal(2, GameCollection.LifeRideAdd(2));
		GameCollection.BloodAddToRide();
		Assert.Equal(1, GameCollection.LifeRideAdd(3));
		Assert.Equal(0, GameCollection.LifeRideSub(2));
		Assert.False(GameCollection.s_bLifeRideAble);

		// After BloodAddToSuper(3), subtracting 5 returns 2 and turns the super flag off.
		GameCollection.BloodAddToSuper(3);
		Assert.Equal(2, GameCollection.LifeSuperSub(5));
		Assert.False(GameCollection.s_bLifeSuper);
	}

	[Fact]
	public void PuzzlesAndLettersAreOredIntoTheCurrentMission()
	{
		GameCollection.InitMissionDate(0, "Ann");
		// Mission 2-4 becomes current, so the adds below land on its entry.
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_iMissionLittelNow.Encrypt(4);
		GameCollection.AddPuzzle(GameCollection.ePuzzle.e_Puzzle_Left);
		// Adding the same piece twice leaves it set once, since pieces are ORed in as flags.
		GameCollection.AddPuzzle(GameCollection.ePuzzle.e_Puzzle_Left);
		Assert.Equal(GameCollection.ePuzzle.e_Puzzle_Left, GameCollection.GetPuzzleNow());
		foreach (GameCollection.ePuzzle p in new[] { GameCollection.ePuzzle.e_Puzzle_Up, GameCollection.ePuzzle.e_Puzzle_Down, GameCollection.ePuzzle.e_Puzzle_Right, GameCollection.ePuzzle.e_Puzzle_Middle })
			GameCollection.AddPuzzle(p);
		// All five pieces together equal e_Puzzle_ALL.
		Assert.Equal(GameCollection.ePuzzle.e_Puzzle_ALL, GameCollection.GetPuzzleNow());

		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_K);
		// A repeated letter, like a repeated piece, changes nothing.
		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_K);
		Assert.Equal(GameCollection.eLetterBrinono.e_LetterBrinono_K, GameCollection.GetBrinonoLetterNow());
		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_U);
		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_M);
		GameCollection.AddLetter(GameCollection.eLetterBrinono.e_LetterBrinono_A);
		// K, U, M and A together make e_LetterBrinono_BRINONO.
		Assert.Equal(GameCollection.eLetterBrinono.e_LetterBrinono_BRINONO, GameCollection.GetBrinonoLetterNow());
		// Mission 2-5 is untouched, so the adds went to the current mission 2-4 only.
		Assert.Equal(0, (int)GameCollection.GetMissionInfo(2, 5).m_ePuzzle);
	}

	/// <summary>
	/// Each row gives the shop tool and the values expected afterwards: extern slots, oil3, oil5,
	/// oil9 and super life, with slots and oils starting at the slot default of 3. Row 0x30, for
	/// example, expects oil3 to drop from 3 to 2 and super life to be 3, while row 0x00 uses
	/// nothing.
	/// </summary>
	[Theory]
	[InlineData(0x01, 2, 3, 3, 3, 0)]
	[InlineData(0x30, 3, 2, 3, 3, 3)]
	[InlineData(0x50, 3, 3, 2, 3, 5)]
	[InlineData(0x90, 3, 3, 3, 2, 9)]
	[InlineData(0x00, 3, 3, 3, 3, 0)]
	public void StartGameUsesUpTheChosenToolOnce(int tool, int slots, int oil3, int oil5, int oil9, int super)
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_eShopTool.Encrypt(tool);
		// StartGame runs twice, and the tool must be spent only once; s_eShopTool is expected back
		// at 0, as the last assert checks.
		GameCollection.StartGame();
		GameCollection.StartGame();
		Assert.Equal(new[] { slots, oil3, oil5, oil9, super }, new int[] { GameCollection.s_iExternSlot, GameCollection.s_iOil3, GameCollection.s_iOil5, GameCollection.s_iOil9, GameCollection.s_iLifeSuper });
		Assert.Equal(super > 0, GameCollection.s_bLifeSuper);
		Assert.Equal(tool == 0x01, GameCollection.s_bLifeExAble);
		// The life count is 3 in every row, with or without a tool.
		Assert.Equal(3, GameCollection.GetLifeCount());
		Assert.Equal(0, (int)GameCollection.s_eShopTool);
	}

	/// <summary>
	/// Each row names a public static LoadNow method, the first-time flag, the level loaded first
	/// and, for ShortLoading, the level it goes on to.
	/// </summary>
	[Theory]
	[InlineData("LoadShopNow", false, "ShortLoading", "Shop")]
	[InlineData("LoadGameMenuNow", false, "ShortLoading", "MainMenu")]
	[InlineData("LoadMissionSelectNow", false, "ShortLoading", "Mission_Select_2")]
	[InlineData("LoadMissionSelectNow", true, "ShortLoading", "CG_Test")]
	[InlineData("LoadLevelLoadingNow", false, "MissionLoading_2", null)]
	[InlineData("LoadLevelNow", false, "Mission_2_3", null)]
	public void EachLoadNowRoutesToTheLevelItNames(string method, bool firstTime, string level, string afterShortLoading)
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_iMissionLittelNow.Encrypt(3);
		GameCollection.s_bPlayGameFirstTime = firstTime;
		// The method is found by name through reflection and called with no arguments; if the name
		// does not match, GetMethod returns null and Invoke throws.
		typeof(GameCollection).GetMethod(method).Invoke(null, null);
		Frames(1);
		// The expected names carry the current mission 2-3: MissionLoading_2 uses the big number
		// only, Mission_2_3 uses both.
		Assert.Equal(new[] { level }, Engine.LevelsLoaded);

		if (afterShortLoading != null)
		{
			// The ShortLoading scene hands on the name it is given.
			Build("ShortLoading", go => go.AddComponent<ShortLoading>());
			// Two frames let ShortLoading load the stored name, after which s_strLoadLevelName is
			// expected to be empty again.
			Frames(2);
			Assert.Equal(new[] { level, afterShortLoading }, Engine.LevelsLoaded);
			Assert.Equal(string.Empty, GameCollection.s_strLoadLevelName);
		}
		// Only the CG_Test row starts with the first-time flag on; after a new run its saved flag
		// must read back as off, while for the other rows the assert holds trivially.
		NewRun();
		GameCollection.InitMissionDate(0, "Ann");
		Assert.False(firstTime && GameCollection.s_bPlayGameFirstTime);
		Assert.Empty(Engine.Errors);
	}

	// ---- S3: mission select ----

	[Fact]
	public void MissionMapSelectsThenStartsAndToolAndModeLoadTheMission()
	{
		GameCollection.InitMissionDate(0, "Ann");
		// Tap converts world positions through Camera.main, so a MainCamera 10 units back is
		// needed before any tap.
		Build("Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); go.transform.position = new Vector3(0f, 0f, -10f); });
		GameObject particle = Build("NewMissionParticle", null);
		// Step 1-4 at x = -2 is expected to be open and step 2-1 at x = 2 locked, as the icon
		// colours checked after the first frame show.
		GameObject open = MissionStep(1, 4, -2f, particle);
		GameObject locked = MissionStep(2, 1, 2f, particle);
		GameObject ui = BuildSelectMissionUI();
		GameObject mouse = Build("Mouse", go => go.AddComponent<MeshRenderer>());
		Build("Mission_Select_1", go =>
		{
			Mission_Select_1 select = go.AddComponent<Mission_Select_1>();
			select.m_tfMouse = mouse.transform;
			select.m_SeleteMissionUI = ui.transform;
		});
		// After one frame, open steps have white icons, locked ones have black icons, and the
		// selection marker is hidden.
		Frames(1);
		Assert.Equal(Color.white, open.transform.GetChild(0).renderer.material.color);
		Assert.Equal(Color.black, locked.transform.GetChild(0).renderer.material.color);
		Assert.False(mouse.renderer.enabled);

		// Tapping a locked step still records its little number, 1, but does not show the marker.
		Tap(locked);
		Assert.Equal(1, (int)GameCollection.s_iMissionLittelNow);
		Assert.False(mouse.renderer.enabled);

		// Tapping an open step records 4 and moves the visible marker onto that step, to within
		// 0.01.
		Tap(open);
		Assert.Equal(4, (int)GameCollection.s_iMissionLittelNow);
		Assert.True(mouse.renderer.enabled);
		Assert.True(Vector3.Distance(open.transform.position, mouse.transform.position) < 0.01f);
		Assert.False(SelectMissionUI.s_bShowGameMode);

		// A second tap on the step already selected opens the game-mode panel.
		Tap(open);
		Assert.True(SelectMissionUI.s_bShowGameMode);
		// skin[2] is the third custom style of the skin built in BuildSelectMissionUI; clicking it
		// picks the Oil_05 tool.
		ClickOn("skin[2]");
		Assert.Equal((int)GameCollection.eShopTool.e_ShopTool_Oil_05, (int)GameCollection.s_eShopTool);
		// Choosing mode 1 stores it and loads the mission's loading level straight away.
		ClickOn("m_modeStyle[1]");
		Assert.Equal(1, (int)GameCollection.s_eGameMode);
		Assert.Equal(new[] { "MissionLoading_1" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("m_btnReturn", "MainMenu")]
	[InlineData("m_btnShop", "Shop")]
	public void MissionSelectBackAndShopButtonsRoute(string button, string next)
	{
		GameCollection.InitMissionDate(0, "Ann");
		BuildSelectMissionUI();
		// The mode panel starts open, so both buttons are tested with it showing.
		SelectMissionUI.s_bShowGameMode = true;
		Frames(1);
		// Return with the panel open only closes it and the second press routes; the shop button
		// routes on its first press and still leaves the panel closed.
		if (button == "m_btnReturn")
		{
			// Back closes the mode panel first.
			ClickOn(button);
			Assert.False(SelectMissionUI.s_bShowGameMode);
			Assert.Empty(Engine.LevelsLoaded);
		}
		ClickOn(button);
		// Both routes go through ShortLoading, with the final level stored for it to load.
		Assert.Equal(new[] { "ShortLoading" }, Engine.LevelsLoaded);
		Assert.Equal(next, GameCollection.s_strLoadLevelName);
		Assert.False(SelectMissionUI.s_bShowGameMode);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Builds one mission step at x on the ground line, with a child Icon whose renderer colour
	/// shows whether the step is open or locked; the particle object is shared between steps.
	/// </summary>
	static GameObject MissionStep(int big, int little, float x, GameObject particle)
	{
		return Build("Step_" + big + "_" + little, go =>
		{
			go.layer = 10;
			go.transform.position = new Vector3(x, 0f, 0f);
			Build("Icon", c => c.AddComponent<MeshRenderer>(), go.transform);
			Mission_Step step = go.AddComponent<Mission_Step>();
			step.m_iMissionBig = big;
			step.m_iMissionLittle = little;
			step.m_particleNewMission = particle;
		});
	}

	/// <summary>
	/// Builds the mission select GUI with a four-style skin, so skin[0] to skin[3] exist, plus two
	/// mode styles and six hero-info styles; FillPlaceholders runs last, after these arrays are
	/// set.
	/// </summary>
	static GameObject BuildSelectMissionUI()
	{
		return Build("UI", go =>
		{
			SelectMissionUI ui = go.AddComponent<SelectMissionUI>();
			ui.m_SelectMissionSkin = Skin("skin", 4, 100, 64);
			ui.m_ShopToolBroad = Style("m_ShopToolBroad", 600, 150);
			ui.m_vec2ScrollBroadPos = new Vector2(100f, 300f);
			ui.m_fShopToolsOffset = 10f;
			ui.m_modeStyle = new GUIStyle[2];
			ui.m_HeroInfo = new GUIStyle[6];
			MenuScene.FillPlaceholders(ui);
		});
	}

	/// <summary>
	/// Sends one finished tap at the target's screen point, then clears the touches and runs a
	/// second frame so the tap is seen once and not repeated.
	/// </summary>
	static void Tap(GameObject target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		Input.SetTouches(new Touch { phase = TouchPhase.Ended, position = new Vector2(p.x, p.y), tapCount = 1 });
		Frames(1);
		Input.SetTouches();
		Frames(1);
	}

	// ---- S4: shop ----

	[Fact]
	public void ShopBuysWithGoldThenTheKeyAndExitSavesAndReturns()
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_bPlayGameFirstTime = false;
		// Gold 140 covers the oil and the key: 140 - 2 x 10 = 120, then 120 - 50 = 70, which is
		// too little for the 90 item later.
		GameCollection.s_iGold.Encrypt(140);
		GameObject shop = BuildShop();
		Frames(2);

		// Props[1] costs 10 and adds oil3; add, add, sub leaves a count of 2, shown in BuyNumber.
		ClickOn("m_btnProps[1]");
		ClickOn("m_btnAdd");
		ClickOn("m_btnAdd");
		ClickOn("m_btnSub");
		Assert.Equal("2", shop.transform.FindChild("BuyNumber").guiText.text);
		ClickOn("m_btnBuy");
		// Oil3 goes from 3 to 5 and gold from 140 to 120.
		Assert.Equal(5, (int)GameCollection.s_iOil3);
		Assert.Equal(120, (int)GameCollection.s_iGold);
		Assert.False(GameCollection.IsMissionActive(2, 6));

		// Props[0] is the key at 50: buying it activates mission 2-6 and opens ConfirmGUI with the
		// buy-key notice.
		ClickOn("m_btnProps[0]");
		ClickOn("m_btnBuy");
		Assert.True(GameCollection.IsMissionActive(2, 6));
		Assert.Equal(70, (int)GameCollection.s_iGold);
		ConfirmGUI confirm = shop.GetComponent<ConfirmGUI>();
		Assert.True(confirm.enabled);
		Assert.Equal(ConfirmGUI.ConfirmWhat.e_confirmBuyKey, confirm.m_confirmWhat);
		// A frame must pass so the confirm window draws m_btnYes before ClickOn looks for it.
		Frames(1);
		ClickOn("m_btnYes");
		Assert.False(confirm.enabled);

		// The key is owned now: picking it again and buying charges nothing and asks nothing.
		ClickOn("m_btnProps[0]");
		ClickOn("m_btnBuy");
		Assert.Equal(70, (int)GameCollection.s_iGold);
		Assert.False(confirm.enabled);

		// Too little gold: the count starts at 0 and the buy does nothing.
		ClickOn("m_btnProps[3]");
		ClickOn("m_btnBuy");
		Assert.Equal(3, (int)GameCollection.s_iOil9);
		Assert.Equal(70, (int)GameCollection.s_iGold);

		// Exit routes through ShortLoading to mission select for the current big mission 2, and
		// the values read back after NewRun show it also saved.
		ClickOn("m_btnExit");
		Assert.Equal(new[] { "ShortLoading" }, Engine.LevelsLoaded);
		Assert.Equal("Mission_Select_2", GameCollection.s_strLoadLevelName);
		Assert.Empty(Engine.Errors);

		NewRun();
		GameCollection.InitMissionDate(0, "Ann");
		Assert.Equal(new[] { 70, 5, 3 }, new int[] { GameCollection.s_iGold, GameCollection.s_iOil3, GameCollection.s_iOil9 });
		Assert.True(GameCollection.IsMissionActive(2, 6));
	}

	[Fact]
	public void OwnedKeyShowsOwnedAndCannotBeBoughtAgain()
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		// The key is bought before the shop opens, so the shop starts with it owned.
		GameCollection.BuyKey();
		GameCollection.s_iGold.Encrypt(90);
		GameObject shop = BuildShop();
		Frames(2);
		// An owned key is drawn with the button's onHover art in its normal state.
		Assert.Equal("m_btnProps[0].onHover", shop.GetComponent<Shop>().m_btnProps[0].normal.background.name);

		ClickOn("m_btnProps[0]");
		ClickOn("m_btnBuy");
		Assert.Equal(90, (int)GameCollection.s_iGold);
		Assert.False(shop.GetComponent<ConfirmGUI>().enabled);
	}

	/// <summary>
	/// Builds the shop with named child panels and texts, six props priced {50, 10, 20, 90, 5, 30}
	/// by index, and a ConfirmGUI on the same object.
	/// </summary>
	static GameObject BuildShop()
	{
		return Build("Shop", go =>
		{
			foreach (string n in new[] { "MainBg", "PropsBg", "PlayerGoldBg", "InfoBg", "PlayerPropsBg" })
				Build(n, c => c.AddComponent<GUITexture>().texture = Tex(n, 128, 64), go.transform);
			foreach (string n in new[] { "PlayerGold", "BuyNumber" })
				Build(n, c => c.AddComponent<GUIText>(), go.transform);
			// Insets as the scene places the panels: props on the left, info below them, owned props right.
			go.transform.FindChild("PropsBg").guiTexture.pixelInset = new Rect(-400f, 0f, 0f, 0f);
			go.transform.FindChild("InfoBg").guiTexture.pixelInset = new Rect(-400f, -100f, 0f, 0f);
			go.transform.FindChild("PlayerPropsBg").guiTexture.pixelInset = new Rect(0f, 100f, 0f, 0f);
			Shop shop = go.AddComponent<Shop>();
			shop.m_btnProps = new GUIStyle[6];
			shop.m_PicPlayerProps = new Texture2D[6];
			shop.m_picFlashPlayerGoldBg = new Texture2D[2];
			shop.m_iPropsPrice = new[] { 50, 10, 20, 90, 5, 30 };
			shop.m_btnAdd = Style("m_btnAdd", 40, 40);
			shop.m_btnSub = Style("m_btnSub", 40, 40);
			shop.m_btnBuy = Style("m_btnBuy", 40, 40);
			MenuScene.FillPlaceholders(shop);
			ConfirmGUI confirm = go.AddComponent<ConfirmGUI>();
			// ConfirmGUI starts disabled; the shop test expects it enabled once a key is bought.
			confirm.enabled = false;
			confirm.m_picConfirmText = new Texture2D[3];
			MenuScene.FillPlaceholders(confirm);
		});
	}

	// ---- S5: loading screens ----

	[Fact]
	public void MissionLoadingLoadsTheCurrentMissionAtOnce()
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_iMissionLittelNow.Encrypt(3);
		GameObject strip = Build("Strip", go => go.AddComponent<MeshRenderer>());
		// Mission_Loading_01 is expected to load Mission_2_3, the current mission, on its first
		// frame.
		Build("Mission_Loading_01", go => go.AddComponent<Mission_Loading_01>().m_tfAnima = new[] { strip.transform });
		Frames(1);
		Assert.Equal(new[] { "Mission_2_3" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoadingLoadsGlobeLevelAfterItsWait()
	{
		// Loading takes the level to load from Globe.loadName.
		Globe.loadName = "Level2-3";
		GameObject black = Build("BlackLayer", go => go.AddComponent<MeshRenderer>());
		GameObject hero = Build("Hero", go => go.AddComponent<Animation>().AddClip(new AnimationClip { name = "act_herorun0000", length = 1f }, "act_herorun0000"));
		Build("Loading", go =>
		{
			Loading loading = go.AddComponent<Loading>();
			loading.blackLayer = black;
			loading.player = hero;
			// With loadTime 2 s, nothing has loaded by 1.9 s and the level has loaded by 2.2 s.
			loading.loadTime = 2f;
		});
		Seconds(1.9f);
		Assert.False(black.activeSelf);
		Assert.Empty(Engine.LevelsLoaded);
		// The hero runs left and is put back at 9 each time he passes -9.
		Assert.InRange(hero.transform.position.x, -9.5f, 9f);
		Seconds(0.3f);
		Assert.Equal(new[] { "Level2-3" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LoadingAnimationsRevealTheSpinnerAndWalkBackWhenOffScreen()
	{
		Build("Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); go.transform.position = new Vector3(0f, 0f, -10f); });
		// Three child parts stand for the spinner's pieces.
		GameObject[] parts = new GameObject[3];
		GameObject spinner = Build("LoadingAnimate", go =>
		{
			for (int i = 0; i < parts.Length; i++) parts[i] = Build("Part" + i, null, go.transform);
			LoadingAnimate anim = go.AddComponent<LoadingAnimate>();
			anim.m_textures = parts;
			anim.audioClipLoad = new AudioClip { name = "load", length = 0.5f };
		});
		GameObject walker = Build("Walker", go =>
		{
			go.AddComponent<MeshRenderer>();
			go.AddComponent<LoadingAnimate2>().loadAnimate = new AnimationClip { name = "walk", length = 2f };
		});
		// Before PlayAnimate the spinner is collapsed to zero scale, with every part hidden.
		Frames(1);
		Assert.All(parts, p => Assert.False(p.activeSelf));
		Assert.Equal(Vector3.zero, spinner.transform.localScale);

		// PlayAnimate with 0.1 shows every part by 0.37 s, then hides them all and disables the
		// component within a further 0.4 s.
		spinner.SendMessage("PlayAnimate", 0.1f);
		Seconds(0.37f);
		Assert.All(parts, p => Assert.True(p.activeSelf));
		Assert.True(spinner.GetComponent<LoadingAnimate>().enabled);
		Seconds(0.4f);
		Assert.All(parts, p => Assert.False(p.activeSelf));
		Assert.False(spinner.GetComponent<LoadingAnimate>().enabled);

		// The walker leaves the view to the right after about 2 s and comes back to its start.
		Seconds(0.8f);
		// About 1.6 s of simulated time plus the first frame have passed, and the walker is past x
		// = 5; 0.6 s later it is back under 5.
		Assert.True(walker.transform.position.x > 5f);
		Seconds(0.6f);
		Assert.True(walker.transform.position.x < 5f);
		Assert.Empty(Engine.Errors);
	}

	// ---- S6: HUD ----

	[Fact]
	public void PlayingHudShowsCountersAndHeartsAndCornerButtonPauses()
	{
		GameCollection.InitMissionDate(0, "Ann");
		// Gold 42 and candy 7 give the HUD texts x42 and x7; bamboo shows the slot default, x30.
		GameCollection.s_iGold.Encrypt(42);
		GameCollection.s_iCandy.Encrypt(7);
		GameObject hud = Build("PlayingGUI", go =>
		{
			// The hierarchy matches the paths the asserts use, such as Face/Blood1 and
			// Gold/FontGold.
			Transform face = Part("Face", go.transform, false);
			Part("Blood1", face, false);
			Part("Blood2", face, false);
			Transform slot = Part("BloodSlot", face, false);
			Part("Blood3", slot, false);
			Part("Blood4", slot, false);
			Part("BloodEx", Part("BloodSlotExtend", face, false), false);
			Transform super = Part("BloodSlotSuper", face, false);
			Part("BloodSuper", super, false);
			Part("FontSuperBlood", super, true);
			foreach (string n in new[] { "Gold", "Candy", "Bamboo" }) Part("Font" + n, Part(n, go.transform, false), true);
			PlayingGUI gui = go.AddComponent<PlayingGUI>();
			// A skin of 14 custom styles gives hud[0] to hud[13]; only rects 0 and 2 are placed.
			gui.m_PlayingGUISkin = Skin("hud", 14, 64, 64);
			gui.m_rectUIElement = new Rect[14];
			gui.m_rectUIElement[0] = new Rect(10f, 10f, 0f, 0f);
			gui.m_rectUIElement[2] = new Rect(100f, 0f, 0f, 0f);
			gui.m_GUIHeartLittel = new Texture2D[5];
			gui.m_GUIHeartMiddle = new Texture2D[5];
			gui.m_GUIHeartBig = new Texture2D[5];
			MenuScene.FillPlaceholders(gui);
		});
		Frames(1);
		Transform blood1 = hud.transform.FindChild("Face/Blood1");
		Assert.Equal("x42", hud.transform.FindChild("Gold/FontGold").guiText.text);
		Assert.Equal("x7", hud.transform.FindChild("Candy/FontCandy").guiText.text);
		Assert.Equal("x30", hud.transform.FindChild("Bamboo/FontBamboo").guiText.text);
		// Blood1 starts on the last middle-heart frame, index 4.
		Assert.Equal("m_GUIHeartMiddle[4]", blood1.guiTexture.texture.name);

		// After Blood1Add and 0.5 s, the heart is back on frame 0.
		hud.SendMessage("Blood1Add");
		Seconds(0.5f);
		Assert.Equal("m_GUIHeartMiddle[0]", blood1.guiTexture.texture.name);

		// The corner button pauses; resume fades the pause screen out, save and quit goes to mission select.
		ClickOn("hud[0]");
		Assert.Empty(Engine.LevelsLoaded);
		Assert.Equal(0f, Time.timeScale);
		// A frame passes before each pause-menu click, so that menu's buttons are in the last
		// frame's list.
		Frames(1);
		ClickOn("hud[1]");
		// Sixty frames give the resume fade time to finish and restore timeScale to 1.
		Frames(60);
		Assert.Equal(1f, Time.timeScale);
		ClickOn("hud[0]");
		Frames(1);
		// hud[2] saves and quits through ShortLoading.
		ClickOn("hud[2]");
		Assert.Equal(new[] { "ShortLoading" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Adds a named child under parent: a GUIText when text is set, otherwise a GUITexture with a
	/// 64 x 64 texture of the same name.
	/// </summary>
	static Transform Part(string name, Transform parent, bool text)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		if (text) go.AddComponent<GUIText>();
		else go.AddComponent<GUITexture>().texture = Tex(name, 64, 64);
		return go.transform;
	}

	// ---- S7: results and the bonus machine ----

	[Theory]
	[InlineData("m_btnMissionSelect", "ShortLoading")]
	[InlineData("m_btnRestart", "MissionLoading_2")]
	public void ResultsRevealMarkEverGotSaveAndRoute(string button, string level)
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameCollection.s_iMissionLittelNow.Encrypt(3);
		GameCollection.s_bPlayGameFirstTime = false;
		// All four letters and the full puzzle are collected before the results screen opens.
		foreach (GameCollection.eLetterBrinono l in new[] { GameCollection.eLetterBrinono.e_LetterBrinono_K, GameCollection.eLetterBrinono.e_LetterBrinono_U, GameCollection.eLetterBrinono.e_LetterBrinono_M, GameCollection.eLetterBrinono.e_LetterBrinono_A })
			GameCollection.AddLetter(l);
		GameCollection.AddPuzzle(GameCollection.ePuzzle.e_Puzzle_ALL);
		GameObject end = Build("PlayEnd", go =>
		{
			PlayEndGUI gui = go.AddComponent<PlayEndGUI>();
			gui.m_fontBamboo = Part("FontBamboo", go.transform, true);
			gui.m_fontCandy = Part("FontCandy", go.transform, true);
			gui.m_fontGold = Part("FontGold", go.transform, true);
			gui.m_fontPuzzle = Part("FontPuzzle", go.transform, true);
			gui.m_Puzzle = Enumerable.Range(0, 5).Select(i => Part("Puzzle" + i, go.transform, false)).ToArray();
			gui.m_PuzzleAll = Part("PuzzleAll", go.transform, false);
			gui.m_PuzzleBroad = Part("PuzzleBroad", go.transform, false);
			gui.m_Brinono = Enumerable.Range(0, 4).Select(i => Part("Brinono" + i, go.transform, false)).ToArray();
			gui.m_BrinonoBroad = Part("BrinonoBroad", go.transform, false);
			MenuScene.FillPlaceholders(gui);
		});
		// On the first frame the full-puzzle mark is transparent and the row's button is not drawn
		// yet.
		Frames(1);
		Assert.Equal(0f, end.transform.FindChild("PuzzleAll").guiTexture.color.a);
		Assert.DoesNotContain(GUI.LastFrame, c => c.Style == button);
		// After 6.2 s the reveal is done: the count reads 5/5, the mark is fully opaque and the
		// button is drawn.
		Seconds(6.2f);
		Assert.Equal("5/5", end.transform.FindChild("FontPuzzle").guiText.text);
		Assert.Equal(1f, end.transform.FindChild("PuzzleAll").guiTexture.color.a);
		ClickOn(button);
		Assert.Equal(new[] { level }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);

		// After reloading, the letters and puzzle carry the EverGet flag ORed in, and the saved
		// score for 2-3 is 1.
		NewRun();
		GameCollection.InitMissionDate(0, "Ann");
		Assert.Equal(GameCollection.eLetterBrinono.e_LetterBrinono_BRINONO | GameCollection.eLetterBrinono.e_LetterBrinono_EverGet, GameCollection.GetBrinonoLetterNow());
		Assert.Equal(GameCollection.ePuzzle.e_Puzzle_ALL | GameCollection.ePuzzle.e_Puzzle_EverGet, GameCollection.GetPuzzleNow());
		Assert.Equal(1, GameCollection.GetMissionScoreNow());
	}

	[Fact]
	public void BonusMachineStartsOnThePlayerAndPaysCandyOrGold()
	{
		GameCollection.InitMissionDate(0, "Ann");
		GameCollection.s_iMissionBigNow.Encrypt(2);
		// The view area is 100 x 100 centred on the origin and is handed to the camera's scroller.
		GameObject view = Build("View", go => go.AddComponent<ViewLimit>().m_rectArea = new Rect(-50f, -50f, 100f, 100f));
		Build("Camera", go =>
		{
			go.tag = "MainCamera";
			go.AddComponent<Camera>();
			go.AddComponent<CameraScrolling>().m_objViewLimitList = new[] { view };
		});
		GameObject[] reels = new GameObject[3];
		PlayEndMachine machine = Build("Machine", go =>
		{
			for (int i = 0; i < 3; i++) reels[i] = Build("Reel" + i, r => r.AddComponent<PlayEndMachineRoll>(), go.transform);
			go.AddComponent<PlayEndMachine>().m_objRoller = reels;
			// The BoxCollider is fetched right after PlayEndMachine is added and set to 4 units on
			// each side.
			go.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
		}).GetComponent<PlayEndMachine>();
		Frames(1);
		// m_bIsStart stays false until the Player-tagged hero is built at the origin inside the
		// box; two frames later it is true and the hero's scale is zero.
		Assert.False(machine.m_bIsStart);
		GameObject player = Build("Hero", go => { go.tag = "Player"; go.AddComponent<BoxCollider>(); });
		Frames(2);
		Assert.True(machine.m_bIsStart);
		Assert.Equal(Vector3.zero, player.transform.localScale);

		// Presses T and waits 1 s per round, for at most 40 rounds, until IsPlayOver reports the
		// reels done.
		for (int i = 0; i < 40 && !machine.IsPlayOver(); i++)
		{
			Key(KeyCode.T);
			Seconds(1f);
		}
		Assert.True(machine.IsPlayOver());
		// Reads the number each reel stopped on, to work out the expected pay.
		int[] n = reels.Select(r => r.GetComponent<PlayEndMachineRoll>().m_iNum).ToArray();
		// Reel 1 picks the goods, reel 2 the cup, reel 0 the row of the price table.
		int goods = new[] { 0, 1, 2, 3, 2, 1, 2 }[n[1]];
		int cup = new[] { -1, 0, 1, 2, 0, 1, 0 }[n[2]];
		// Worked example: reels stopping on {3, 2, 1} give goods 2 (candy) from n[1] = 2, cup 0
		// from n[2] = 1, and price row 3, column 0 = 3, so candy is 3 and gold 0.
		int price = new[,] { { 0, 0, 0 }, { 1, 2, 3 }, { 2, 3, 4 }, { 3, 4, 6 }, { 4, 6, 8 }, { 5, 7, 10 }, { 6, 9, 12 } }[n[0], cup];
		// Goods 1 pays gold and goods 2 pays candy; any other goods value leaves both at 0.
		Assert.Equal(goods == 1 ? price : 0, (int)GameCollection.s_iGold);
		Assert.Equal(goods == 2 ? price : 0, (int)GameCollection.s_iCandy);

		// 3.1 s after the pay, the machine loads the completion level for big mission 2.
		Seconds(3.1f);
		Assert.Equal(new[] { "MIssionComplete_2" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	// ---- helpers ----

	string SlotFile(int slot) { return Path.Combine(PersistentFolder, "GameInfo" + slot + ".dat"); }

	/// <summary>A new run of the game: the scripts' statics as a fresh process has them.</summary>
	static void NewRun()
	{
		// RestoreStatics is non-public on GameTest, so it is reached by reflection; if the name
		// did not match, GetMethod would return null and Invoke would throw.
		typeof(GameTest).GetMethod("RestoreStatics", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
	}

	static Texture2D Tex(string name, int w, int h) { return new Texture2D(w, h) { name = name }; }

	/// <summary>
	/// Gives the normal state and six other states their own texture named name.state, for example
	/// m_btnAdd.onHover, so a test can tell which state's art a control shows.
	/// </summary>
	static GUIStyle Style(string name, int w, int h)
	{
		var s = new GUIStyle { name = name };
		s.normal.background = Tex(name, w, h);
		foreach (string state in new[] { "active", "focused", "hover", "onNormal", "onHover", "onActive" })
			((GUIStyleState)typeof(GUIStyle).GetProperty(state).GetValue(s)).background = Tex(name + "." + state, w, h);
		return s;
	}

	/// <summary>A skin whose box and custom styles carry blank art of one size, the custom styles named skin[i].</summary>
	static GUISkin Skin(string name, int customStyles, int w, int h)
	{
		var skin = new GUISkin { name = name };
		skin.box = Style(name + ".box", w, h);
		// Custom styles are named skin[i], so customStyles 4 gives skin[0] to skin[3], the names
		// ClickOn searches for.
		skin.customStyles = Enumerable.Range(0, customStyles).Select(i => Style(name + "[" + i + "]", w, h)).ToArray();
		return skin;
	}

	/// <summary>Clicks the middle of the button of that style drawn on the last frame.</summary>
	static void ClickOn(string style)
	{
		// Only controls recorded in the last drawn frame are searched, so a button that appears
		// after a state change needs a frame to pass first.
		GUI.DrawnControl c = GUI.LastFrame.FirstOrDefault(x => x.Kind == "Button" && x.Style == style);
		Assert.True(c != null, style + " not drawn:\n" + GUI.DescribeLastFrame());
		// Clicks the centre: a rect at (100, 300) of size 40 x 40 is clicked at (120, 320).
		Click(c.Rect.x + c.Rect.width / 2f, c.Rect.y + c.Rect.height / 2f);
	}
}
