/*
 * Drives the menu screens that MenuScene builds with simulated mouse, key and drag input, then
 * checks which GUI components are enabled and what the last GUI frame drew. Helpers build the menu
 * with the logos skipped, step onto the slot screen, and turn clicks, holds and drags into Input
 * changes that each Engine.Step turns into a frame. Tests seed slot files through GameCollection
 * and GameInfoSaveLoad, then clear s_bDataInit before building the menu so it reads those files.
 * Every test asserts that Engine.Errors is empty.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu screens M1-M7 on the menu object the host builds (800x480, placeholder art 128x64), driven as the host's
/// click/hold/drag/key commands drive it.
/// </summary>
public class MenuTests : GameTest
{
	// Main menu buttons, slot screen, keyboard and confirm dialog, in GUI coordinates.
	const float MainX = 400, StartY = 67, SettingY = 232, HelpY = 312, AboutY = 392;
	/// <summary>
	/// Slot rows and the slot screen's start button, all centred on x 400.
	/// </summary>
	const float SlotX = 400, Slot0Y = 275, Slot1Y = 345, StartBtnY = 415;
	/// <summary>
	/// The back button that the slot, setting, help, credits and about screens share.
	/// </summary>
	const float BackX = 731, BackY = 37;

	/// <summary>
	/// Setting s_bHadPlayLogo skips the logos. The two-second wait lets the main buttons finish
	/// sliding in, since a button can't be clicked before its tween starts.
	/// </summary>
	static GameObject Menu()
	{
		MainMenuGUI.s_bHadPlayLogo = true;
		GameObject menu = MenuScene.Build();
		Seconds(2f);
		return menu;
	}

	/// <summary>
	/// Opens the slot screen and waits two seconds so its buttons have reached their places.
	/// </summary>
	static GameObject MenuOnSlots()
	{
		GameObject menu = Menu();
		Click(MainX, StartY);
		Seconds(2f);
		return menu;
	}

	static void Press(float x, float y)
	{
		// GUI y grows downward and mouse y grows upward, so y is flipped. On the 480-high screen,
		// y 67 becomes 413.
		Input.SetMousePosition(new Vector3(x, Screen.height - y, 0f));
		Input.SetMouseButton(0, true);
		// One frame must pass with the button down for the press to register.
		Engine.Step();
	}

	static void Release()
	{
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	/// <summary>
	/// The button stays down for the given seconds, which is how the long-press tests reach their
	/// thresholds.
	/// </summary>
	static void Hold(float x, float y, float seconds)
	{
		Press(x, y);
		Seconds(seconds);
		Release();
	}

	// As the host's drag: pressed at the start, moved in ten frames, released.
	static void Drag(float x1, float y1, float x2, float y2)
	{
		Press(x1, y1);
		for (int i = 1; i <= 10; i++)
		{
			// The mouse moves linearly. For Drag(700,400,500,400), step 5 puts it at x 600.
			Input.SetMousePosition(new Vector3(x1 + (x2 - x1) * i / 10f, Screen.height - (y1 + (y2 - y1) * i / 10f), 0f));
			Engine.Step();
		}
		Release();
	}

	// A key of the on-screen keyboard: rows q-p, a-l, z-m at their layout offsets, 76 apart; keys overlap by the
	// placeholder's width, so each is clicked past the end of the one before.
	static void Type(string text)
	{
		// The key position is left + k*76 + 60. For 'w' (row 0, k 1) that is 19+76+60 = 155 at y
		// 250.
		string[] rows = { "qwertyuiop", "asdfghjkl", "zxcvbnm" };
		float[] left = { 19, 58, 132 }, y = { 250, 335, 420 };
		foreach (char c in text)
			for (int r = 0; r < 3; r++)
			{
				// Characters found in no row, such as digits, are clicked nowhere and are skipped.
				int k = rows[r].IndexOf(char.ToLowerInvariant(c));
				if (k >= 0) Click(left[r] + k * 76 + 60, y[r]);
			}
	}

	/// <summary>
	/// The typed name is the label drawn at y 31. First throws if no such label was drawn.
	/// </summary>
	static string TypedName { get { return GUI.LastFrame.First(c => c.Kind == "Label" && c.Rect.y == 31).Text; } }
	static bool Drawn(string text) { return GUI.LastFrame.Any(c => c.Text == text); }
	/// <summary>
	/// Returns null when the control wasn't drawn, which the tests use to assert that something is
	/// absent.
	/// </summary>
	static GUI.DrawnControl Control(string name) { return GUI.LastFrame.FirstOrDefault(c => c.Name == name); }

	/// <summary>
	/// Starts a fresh engine and clears s_bDataInit, as the tests do after seeding data, so the
	/// next menu reads the saved slots again.
	/// </summary>
	static void NewRun()
	{
		Engine.Reset();
		GameCollection.s_bDataInit = false;
	}

	[Fact]
	public void OnAndroidEscapeOrTheExitButtonAsksToExitNoStaysAndYesQuits()
	{
		GameObject menu = Menu();
		MainMenuGUI main = menu.GetComponent<MainMenuGUI>();
		ConfirmGUI confirm = menu.GetComponent<ConfirmGUI>();
		// On the default platform, Escape opens no confirm dialog and no exit button is drawn.
		Key(KeyCode.Escape);
		Assert.False(confirm.enabled);
		Assert.Null(Control("m_btnExit"));

		Application.platform = RuntimePlatform.Android;
		Key(KeyCode.Escape);
		Assert.True(confirm.enabled);
		Assert.Equal(ConfirmGUI.ConfirmWhat.e_confirmExitGame, confirm.m_confirmWhat);
		Assert.True(main.m_bShowingConfirmExitGame);
		// (720,377) is the dialog's No, which closes it without quitting.
		Click(720, 377);
		Assert.False(confirm.enabled);
		Assert.False(main.m_bShowingConfirmExitGame);
		Assert.False(Engine.QuitRequested);

		// The exit button drawn on Android opens the same dialog. Its Yes at (475,380) requests
		// the quit.
		Click(79, 433);
		Assert.True(confirm.enabled);
		Click(475, 380);
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LongPressDeletesANamedSlotAfterConfirmAndARecreatedSlotIsTheNewProfile()
	{
		// Seeds slot 0 under the name ann.
		GameCollection.InitMissionDate(0, "ann");
		GameCollection.s_bDataInit = false;
		GameObject menu = MenuOnSlots();
		StartGameGUI slots = menu.GetComponent<StartGameGUI>();
		ConfirmGUI confirm = menu.GetComponent<ConfirmGUI>();
		Assert.True(Drawn("ann"));

		// A half-second hold leaves the dialog closed while the slot still shows its x30 text.
		// Only the 1.2-second hold opens the delete confirm.
		Hold(SlotX, Slot0Y, 0.5f);
		Assert.True(Drawn("x30"));
		Assert.False(confirm.enabled);
		Hold(SlotX, Slot0Y, 1.2f);
		Assert.True(confirm.enabled);
		Assert.Equal(ConfirmGUI.ConfirmWhat.e_confirmDeletePlayerFile, confirm.m_confirmWhat);
		Click(720, 377);
		Assert.False(confirm.enabled);
		Assert.False(slots.m_bConfirmingDeletePlayerFile);
		Assert.True(Drawn("ann"));

		// Confirming with Yes clears the slot, so its name is no longer drawn.
		Hold(SlotX, Slot0Y, 1.2f);
		Click(475, 380);
		Assert.False(confirm.enabled);
		Assert.False(slots.m_bConfirmingDeletePlayerFile);
		Assert.False(Drawn("ann"));

		// Clicking an empty slot opens name entry. (700,50) confirms the typed name.
		Click(SlotX, Slot0Y);
		Assert.True(menu.GetComponent<InputNameGUI>().enabled);
		Type("bo");
		Click(700, 50);
		Frames(1);
		Assert.True(Drawn("bo"));
		Assert.False(Drawn("ann"));

		Click(BackX, BackY);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.False(slots.enabled);
		Assert.Empty(Engine.Errors);
		// Reading slot 0's file back shows that the recreated name was saved.
		GameInfoSaveLoad.ReadData("0");
		Assert.Equal("bo", GameCollection.s_UserName);
	}

	[Theory]
	[InlineData(0, "ann", "Mission_Select_2")]
	[InlineData(1, "cy", "CG_Test")]
	public void StartWithANamedSlotReadsItAndLoadsMissionSelect(int slot, string name, string level)
	{
		// Slot 0 is saved as played, with s_iMissionBigNow at 2. Slot 1 is only named. The test
		// data expects slot 0 to load Mission_Select_2 and slot 1 to load CG_Test.
		GameCollection.InitMissionDate(0, "ann");
		GameCollection.s_bPlayGameFirstTime = false;
		GameCollection.s_iMissionBigNow.Encrypt(2);
		GameInfoSaveLoad.SaveData();
		GameCollection.s_bDataInit = false;
		GameCollection.InitMissionDate(1, "cy");
		GameCollection.s_bDataInit = false;
		MenuOnSlots();

		// Start with no slot selected loads nothing.
		Click(SlotX, StartBtnY);
		Assert.Empty(Engine.LevelsLoaded);
		Click(SlotX, slot == 0 ? Slot0Y : Slot1Y);
		Click(SlotX, StartBtnY);
		// Both cases load ShortLoading first and leave the target level in s_strLoadLevelName.
		Assert.Equal(new[] { "ShortLoading" }, Engine.LevelsLoaded);
		Assert.Equal(level, GameCollection.s_strLoadLevelName);
		Assert.Equal(name, GameCollection.s_UserName);
		Assert.Equal(slot, (int)GameCollection.s_iSaveGameSlot);
		GameInfoSaveLoad.ReadData(slot.ToString());
		// Even the fresh slot 1 reads back as not first time, so starting the game saved the flag.
		Assert.False(GameCollection.s_bPlayGameFirstTime);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TypedNameCreatesAndSavesTheSlotAndALaterRunShowsIt()
	{
		// The slot's file keeps three of six missions scored under the empty name, so its progress shows as 50 %.
		GameCollection.InitMissionDate(0, "Empty");
		for (int j = 1; j <= 3; j++) GameCollection.s_Missions[1, j].m_iScore.Encrypt(100);
		GameInfoSaveLoad.SaveData();
		GameCollection.s_bDataInit = false;
		GameObject menu = MenuOnSlots();

		Click(SlotX, Slot0Y);
		Assert.True(menu.GetComponent<InputNameGUI>().enabled);
		Assert.False(menu.GetComponent<StartGameGUI>().enabled);
		Type("ann");
		Click(700, 50);
		Assert.False(menu.GetComponent<InputNameGUI>().enabled);
		Assert.True(menu.GetComponent<StartGameGUI>().enabled);
		Frames(1);
		Assert.True(Drawn("ann"));
		Assert.True(Drawn("x30"));
		Assert.True(Drawn("50%"));

		// A new run shows the name, so the typed name was written to the slot file.
		NewRun();
		MenuOnSlots();
		Assert.True(Drawn("ann"));
		Click(SlotX, Slot0Y);
		Assert.True(Drawn("50%"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void KeyboardTypesDeletesShiftsKeepsTheLimitRefusesAnEmptyNameAndCancels()
	{
		GameObject menu = MenuOnSlots();
		InputNameGUI input = menu.GetComponent<InputNameGUI>();
		Click(SlotX, Slot0Y);
		// Confirming an empty name leaves the keyboard open.
		Click(700, 50);
		Assert.True(input.enabled);

		Type("ab");
		Click(760, 160);
		Click(60, 420);
		Type("b");
		Click(60, 420);
		Type("c");
		Click(20, 160);
		// From the result: (760,160) removed the b, each (60,420) toggles shift for the following
		// letters, and (20,160) appended 1.
		Assert.Equal("aBc1", TypedName);

		// (760,430) cancels, and reopening the keyboard starts from an empty name.
		Click(760, 430);
		Assert.False(input.enabled);
		Assert.True(menu.GetComponent<StartGameGUI>().enabled);
		Click(SlotX, Slot0Y);
		Assert.Equal("", TypedName);
		Type("qwertyuiopasdfgh");
		// Sixteen letters were typed and fifteen kept, so the name is capped at fifteen
		// characters.
		Assert.Equal("qwertyuiopasdfg", TypedName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SettingPanelSpringsInItsSlidersMoveAndBackReturns()
	{
		GameObject menu = Menu();
		SettingGUI setting = menu.GetComponent<SettingGUI>();
		// The slider rects as the scene's inspector places them on the panel.
		setting.m_rSound = new Rect(300, 250, 200, 30);
		setting.m_rMusic = new Rect(300, 320, 200, 30);
		Click(MainX, SettingY);
		Frames(1);
		Assert.True(setting.enabled);
		// The panel starts below y 400 and draws no sliders until it has sprung in to y 208.
		Assert.True(Control("m_picSettingBG").Rect.y > 400);
		Assert.DoesNotContain(GUI.LastFrame, c => c.Kind == "Slider");

		Seconds(1f);
		Assert.Equal(208, Control("m_picSettingBG").Rect.y);
		// Each hold lands inside a 300-500 slider. x 350 gives (350-300)/200 = 25, and x 450 gives
		// 75.
		Hold(350, 265, 0.1f);
		Hold(450, 335, 0.1f);
		Assert.Equal(new[] { "25", "75" }, GUI.LastFrame.Where(c => c.Kind == "Slider").Select(c => c.Text));

		Click(BackX, BackY);
		Assert.False(setting.enabled);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HelpButtonsWaitForTheirTweenAndOperationPagesMoveOnePagePerDragAndSnap()
	{
		GameObject menu = Menu();
		OperationHelp operation = menu.GetComponent<OperationHelp>();
		// Pages as wide as the view, as the scene's art is.
		operation.m_PicHelp = Enumerable.Range(0, 8).Select(i => new Texture2D(419, 302) { name = "page" + i }).ToArray();
		Click(MainX, HelpY);
		// Clicked before the help buttons' tween starts, the operation button does nothing, and
		// the credits button isn't drawn yet.
		Click(400, 364);
		Assert.True(menu.GetComponent<HelpGUI>().enabled);
		Assert.False(operation.enabled);
		Assert.Null(Control("m_btnDesigner"));

		Seconds(1.2f);
		Click(400, 364);
		Assert.True(operation.enabled);
		Assert.False(menu.GetComponent<HelpGUI>().enabled);
		Seconds(0.6f);
		// The view's left edge is at x 474; page 0 is drawn there less the scroll.
		Assert.Equal(474, Control("page0").Rect.x);
		// A 200-pixel leftward drag advances exactly one 419-pixel page once the page snaps.
		Drag(700, 400, 500, 400);
		Seconds(0.6f);
		Assert.Equal(474 - 419, Control("page0").Rect.x);
		// A tap after a forward swipe leaves the page where it is.
		Click(600, 400);
		Seconds(0.6f);
		Assert.Equal(474 - 419, Control("page0").Rect.x);
		Drag(700, 400, 500, 400);
		Seconds(0.6f);
		Assert.Equal(474 - 838, Control("page0").Rect.x);
		// A rightward drag steps back one page.
		Drag(500, 400, 700, 400);
		Seconds(0.6f);
		Assert.Equal(474 - 419, Control("page0").Rect.x);

		Click(BackX, BackY);
		Assert.False(operation.enabled);
		Assert.True(menu.GetComponent<HelpGUI>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CreditsScrollUpAndBackReturnsToHelpWhoseBackReturnsToTheMenu()
	{
		GameObject menu = Menu();
		DesignerGUI designer = menu.GetComponent<DesignerGUI>();
		// The credits image is taller than its frame, as the scene's art is.
		designer.m_picDesinger = new Texture2D(400, 600) { name = "credits" };
		designer.m_picDesignerBG_01 = new Texture2D(500, 300) { name = "frame" };
		Click(MainX, HelpY);
		Seconds(1.2f);
		Click(400, 454);
		Assert.True(designer.enabled);
		// The credits appear only after the screen's opening delay.
		Assert.Null(Control("credits"));

		Seconds(0.6f);
		float top = Control("credits").Rect.y;
		Seconds(1f);
		// The credits rise about 45 pixels per second.
		Assert.InRange(top - Control("credits").Rect.y, 43f, 47f);

		Click(BackX, BackY);
		Assert.False(designer.enabled);
		Assert.True(menu.GetComponent<HelpGUI>().enabled);
		// Help's back button also waits for help's tween.
		Seconds(1.2f);
		Click(BackX, BackY);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void AboutTextSlidesInAndTheBackButtonOrEscapeReturns()
	{
		GameObject menu = Menu();
		AboutGUI about = menu.GetComponent<AboutGUI>();
		Click(MainX, AboutY);
		Frames(2);
		Assert.True(about.enabled);
		Assert.False(menu.GetComponent<MainMenuGUI>().enabled);
		// The text starts below y 300 and settles at 208 within 0.6 s.
		Assert.True(Control("m_picAboutText").Rect.y > 300);
		Seconds(0.6f);
		Assert.Equal(208, Control("m_picAboutText").Rect.y);

		Click(BackX, BackY);
		Assert.False(about.enabled);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Seconds(2f);
		Click(MainX, AboutY);
		Assert.True(about.enabled);
		// Escape returns to the main menu just as the back button does.
		Key(KeyCode.Escape);
		Assert.False(about.enabled);
		Assert.True(menu.GetComponent<MainMenuGUI>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuyKeyConfirmOffersOnlyYesAndYesTellsTheShop()
	{
		ConfirmGUI confirm = null;
		Shop shop = null;
		// A standalone object holds a disabled Shop and a ConfirmGUI already set to the buy-key
		// question.
		Build("Shop", go =>
		{
			shop = go.AddComponent<Shop>();
			shop.enabled = false;
			confirm = go.AddComponent<ConfirmGUI>();
			confirm.m_picConfirmText = new Texture2D[3];
			MenuScene.FillPlaceholders(confirm);
			confirm.m_confirmWhat = ConfirmGUI.ConfirmWhat.e_confirmBuyKey;
		});
		// m_bBuyingKey is private, so reflection sets it to put the shop in its buying state.
		FieldInfo buying = typeof(Shop).GetField("m_bBuyingKey", BindingFlags.NonPublic | BindingFlags.Instance);
		buying.SetValue(shop, true);
		Frames(1);
		Assert.Null(Control("m_btnNo"));
		// Only Yes is drawn, at x 511. The click at 575 falls inside its 128-wide placeholder.
		Assert.Equal(511, Control("m_btnYes").Rect.x);

		Click(575, 380);
		Assert.False(confirm.enabled);
		// Yes closes the dialog and clears the shop's buying flag.
		Assert.False((bool)buying.GetValue(shop));
		Assert.Empty(Engine.Errors);
	}
}
