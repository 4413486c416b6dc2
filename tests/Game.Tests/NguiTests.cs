/*
 * Drives the menu and in-level NGUI scripts through a simulated Unity engine. Each scene is built
 * by hand from small static helpers, and the test then sends the messages NGUI would send
 * (OnClick, OnDrag, OnSelect and others) or feeds touches and time through Frames and Seconds.
 * Save state lives in two places the tests read back: per-slot archive files under
 * PersistentFolder, checked with Saved and read field by field through Field, and PlayerPrefs keys
 * such as SelectedArchive, SelectGood and LastLevel. Several tests pick a slot with Select before
 * building their scene, and most finish by expecting Engine.Errors to be empty, so any logged
 * error fails them.
 */
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

/// <summary>The NGUI generation: archive slots, level select, bank, settings, HUD, clear window and readouts (jobs N1 to N8).</summary>
public class NguiTests : GameTest
{
	// The game runs on the phone, where the archive files go into persistentDataPath.
	public NguiTests() { Application.platform = RuntimePlatform.IPhonePlayer; }

	// ---- scene helpers ----

	static GameObject Child(string name, GameObject parent)
	{
		// The object is created at the scene root and reparented only when a parent is given, so a
		// null parent leaves it at the root; Atlases and ClearScene's atlases rely on that.
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Returns the TextMesh rather than its object, so callers can assign it straight to the label
	/// fields of the behaviours under test.
	/// </summary>
	static TextMesh Text(string name, GameObject parent, string text = "")
	{
		TextMesh t = Child(name, parent).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Children are made in argument order, and the tests find them either by name with
	/// transform.Find or by position with GetChild(0), so reordering the arguments changes what
	/// GetChild(0) returns.
	/// </summary>
	static GameObject Layer(string name, params string[] children)
	{
		var go = new GameObject(name);
		foreach (string c in children) Child(c, go);
		return go;
	}

	// An object with one behaviour, set up before it wakes, as a scene holds it.
	static T Add<T>(string name, System.Action<T> setup = null) where T : Component
	{
		// GetComponent returns the instance the Build callback added and configured, so the caller
		// gets back the set-up behaviour, not a new one.
		return Build(name, g => { T c = g.AddComponent<T>(); setup?.Invoke(c); }).GetComponent<T>();
	}

	// A save slot as the archive screen leaves it, with some fields set (index, value).
	static ArchiveManager Slot(int index, string name, params (int field, string value)[] fields)
	{
		// Each call makes its own GameObject, so several slots can coexist. setIndex runs before
		// CreateFile and the field writes so they all land in this index's slot, and N1 shows that
		// a manager which has not created its slot reports it as uncreated.
		ArchiveManager am = new GameObject("Slot" + index).AddComponent<ArchiveManager>();
		am.setIndex(index);
		am.CreateFile(name, index);
		// Fields are written in argument order after creation, so a later pair for the same field
		// wins, and each overrides what CreateFile wrote; field 4, for instance, reads "3" on a
		// new slot unless it is set here.
		foreach (var f in fields) am.SetXmlData(f.field, f.value);
		return am;
	}

	// A slot of the player "Ann", selected as the archive screen leaves it.
	static void Select(int index, params (int field, string value)[] fields)
	{
		Slot(index, "Ann", fields);
		// The selection is held only in the SelectedArchive key, which the screens built
		// afterwards read; the erase and menu-camera tests check that same key being removed or
		// kept.
		PlayerPrefs.SetInt("SelectedArchive", index);
	}

	/// <summary>
	/// A slot counts as saved exactly when its file exists. For example, slot 1 maps to
	/// AgainArchive1.xml inside PersistentFolder.
	/// </summary>
	bool Saved(int index) { return File.Exists(Path.Combine(PersistentFolder, "AgainArchive" + index + ".xml")); }

	static string Field(int index, int field)
	{
		// A new reader is made on each call, so the value comes through setIndex and GetXMLData
		// rather than from the fields of whichever manager wrote it. An uncreated slot reads as an
		// empty string, as N1 asserts.
		ArchiveManager am = new GameObject("Reader").AddComponent<ArchiveManager>();
		am.setIndex(index);
		return am.GetXMLData(field);
	}

	static void Send(Component c, string message, object arg = null)
	{
		// A null argument selects the parameterless SendMessage, so this helper cannot deliver a
		// real null payload. Booleans and drag vectors are boxed and go through the other branch.
		if (arg == null) c.SendMessage(message); else c.SendMessage(message, arg);
	}

	// Level select: 3 maps of 6 buttons (map m at x = 1000 m), a lock box behind each, a camera looking along +z.
	static LevelSelectCheck LevelSelectScene(bool cameraOn)
	{
		// An orthographic size of 100 means the camera sees 100 units above and below its centre.
		// Placed at z = -100 and looking along +z, it has the buttons at y = 0 mid-screen and in
		// front of it. cameraOn lets the archive and bank tests build this screen with the camera
		// object left inactive.
		var cam = new GameObject("LevelCamera");
		Camera c = cam.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = 100f;
		cam.transform.position = new Vector3(0, 0, -100);
		cam.SetActive(cameraOn);
		GameObject go = Build("LevelSelect", g =>
		{
			g.AddComponent<ArchiveManager>();
			// The box is 2000 wide and 400 tall, centred on the screen object, so it covers x from
			// -1000 to 1000 around that centre.
			g.AddComponent<BoxCollider>().size = new Vector3(2000, 400, 1);
			LevelSelectCheck l = g.AddComponent<LevelSelectCheck>();
			l.camera = c;
			for (int m = 0; m < 3; m++)
			{
				l.cameraTfs[m] = new GameObject("CameraPoint" + m).transform;
				// Map m's camera point is at x = 1000 m and the camera's own z, so the drag test
				// can compare the camera's x directly with 1000 or 2000.
				l.cameraTfs[m].position = new Vector3(m * 1000, 0, -100);
				for (int n = 1; n <= 6; n++)
				{
					var b = new GameObject("Level" + (m + 1) + "-" + n) { tag = "LevelButton" };
					// Buttons are spaced 60 apart, starting 150 left of the map's origin. In map
					// 0, Level1-1 is at x = -150, Level1-3 at -30 and Level1-6 at 150; in map 1,
					// Level2-6 is at 1000 + 300 - 150 = 1150.
					b.transform.position = new Vector3(m * 1000 + (n - 1) * 60 - 150, 0, 0);
					b.AddComponent<BoxCollider>().size = new Vector3(20, 20, 2);
					Child("Lock", b);
					// The flat index is m * 6 + n - 1, so Level1-3 is index 2, Level1-5 is index 4
					// and Level2-6 is index 11, which are the indices the tests use.
					l.m_gLevelButtons[m * 6 + n - 1] = b;
					// Each lock box sits 10 units further along +z than its button, so from the
					// camera it lies behind the button with the same 20 by 20 face, and it carries
					// its own tag and layer.
					var lockBox = new GameObject("Locked" + (m + 1) + "-" + n) { tag = "LockedLevelButton", layer = 13 };
					lockBox.transform.position = b.transform.position + new Vector3(0, 0, 10);
					lockBox.AddComponent<BoxCollider>().size = new Vector3(20, 20, 2);
				}
				l.m_gTipObjects[m] = new GameObject("Level" + (m + 1) + "-1Marker");
				// Each map's marker starts 16 units above that map's first button. After a tap,
				// the tests expect it to sit over the chosen button, with y between 15 and 17.
				l.m_gTipObjects[m].transform.position = l.m_gLevelButtons[m * 6].transform.position + new Vector3(0, 16, 0);
			}
			l.levelLogo = Child("Logo", g).AddComponent<UISprite>();
			l.LevelLogos = Atlases();
			l.selectNameLabel = Text("SelectName", g, "Level1-1");
			l.lifeLabel = Text("Life", g);
			l.goldLabel = Text("Gold", g);
			l.keyLabel = Text("Key", g);
			l.puzzleLabel = Text("Puzzle", g);
			// The two tip labels are children of the tips layer, so their activeInHierarchy
			// follows the layer. The whole layer starts off, which lets a tap or drag be seen
			// turning it on.
			l.m_gTipsLayer = Layer("Tips", "LockedLevel", "LockedMap");
			l.tipsLabel01 = l.m_gTipsLayer.transform.Find("LockedLevel").gameObject;
			l.tipsLabel02 = l.m_gTipsLayer.transform.Find("LockedMap").gameObject;
			l.m_gTipsLayer.SetActiveRecursively(false);
			l.m_gNextMapTips = new GameObject("NextMap");
			l.m_gNextMapTips.SetActive(false);
			l.audioClipTips = new AudioClip { name = "audioClipTips", length = 0.5f };
		});
		return go.GetComponent<LevelSelectCheck>();
	}

	static UIAtlas[] Atlases()
	{
		// One atlas per map, created at the root. The level select and clear tests compare the
		// logo sprite's atlas against these by reference, with map 2 at index 1.
		return new[] { Child("Map1", null).AddComponent<UIAtlas>(), Child("Map2", null).AddComponent<UIAtlas>(), Child("Map3", null).AddComponent<UIAtlas>() };
	}

	static void Tap(Camera cam, Vector3 world)
	{
		// The world point is projected through the given camera so the touch lands on that
		// object's screen position. The touch lasts exactly one frame with phase Began; the list
		// is then emptied and one more frame runs, so consecutive taps do not merge.
		Vector3 p = cam.WorldToScreenPoint(world);
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(p.x, p.y), phase = TouchPhase.Began, tapCount = 1 });
		Frames(1);
		Input.SetTouches();
		Frames(1);
	}

	// ---- N1 ArchiveManager ----

	[Fact]
	public void ArchiveSlotIsCreatedReadWrittenAndDeletedApartFromTheOther()
	{
		// A bare manager is used here instead of Slot so the state before creation can be checked:
		// not created, and an empty string for field 0.
		ArchiveManager first = new GameObject("First").AddComponent<ArchiveManager>();
		first.setIndex(0);
		Assert.False(first.isCreate());
		Assert.Equal("", first.GetXMLData(0));
		Assert.True(first.CreateFile("Ann", 0));
		Assert.True(Saved(0));
		// Creating slot 0 also writes CalPuzzle0 in PlayerPrefs as eighteen '0' characters, the
		// same length as the eighteen lights the clear test reads from CalPuzzle2.
		Assert.Equal(new string('0', 18), PlayerPrefs.GetString("CalPuzzle0"));
		first.SetXmlData(5, "120");

		Slot(1, "Bob");
		// Slot 1 is created after slot 0 is written, and each keeps its own values. Slot 0 has
		// Ann, 120 in field 5 and the default 3 in field 4; slot 1 has Bob and 0 in field 5.
		Assert.Equal(new[] { "Ann", "120", "3", "Bob", "0" }, new[] { Field(0, 0), Field(0, 5), Field(0, 4), Field(1, 0), Field(1, 5) });
		// Field 6 starts as a 180-character string; the HUD tests build their own 180-character
		// value for the same field.
		Assert.Equal(180, Field(0, 6).Length);

		// Erasing removes slot 0's file and resets the manager to uncreated, while slot 1 still
		// reads Bob.
		first.EraseXmlData();
		Assert.False(first.isCreate());
		Assert.False(Saved(0));
		Assert.Equal(new[] { "", "Bob" }, new[] { Field(0, 0), Field(1, 0) });
		Assert.Empty(Engine.Errors);
	}

	// ---- N2 archive screen ----

	[Fact]
	public void NamingASlotCreatesItShowsItsStatsEntersWithTheIntroOnceAndErasesAfterConfirmation()
	{
		// Three slot buttons, each carrying the ArchiveManager, UIInput and UICheckbox that
		// ArchiveControl sits beside, plus its name and four stat labels.
		var slots = new ArchiveControl[3];
		for (int i = 0; i < 3; i++)
		{
			// n is copied on each pass so the lambda captures this pass's value even if Build ran
			// it later; the for variable itself is shared across passes.
			int n = i;
			slots[i] = Build("Archive" + i, g =>
			{
				g.AddComponent<ArchiveManager>();
				g.AddComponent<UIInput>();
				g.AddComponent<UICheckbox>();
				ArchiveControl a = g.AddComponent<ArchiveControl>();
				a.ArchiveNum = n;
				a.btnNameEN = "New Game";
				a.btnName = Text("Name", g);
				a.bananaNum = Text("Banana", g);
				a.goldNum = Text("Gold", g);
				a.balloonNum = Text("Balloon", g);
				a.gameProcess = Text("Progress", g);
			}).GetComponent<ArchiveControl>();
		}
		// Each slot is given the other two in order. Slot 0 gets 1 and 2, slot 1 gets 2 and 0, and
		// slot 2 gets 0 and 1.
		for (int i = 0; i < 3; i++) slots[i].m_gArchives = new[] { slots[(i + 1) % 3], slots[(i + 2) % 3] };
		GameObject inputLayer = Layer("InputLayer", "Keyboard");
		inputLayer.SetActiveRecursively(false);
		// Only slot 1 gets a typed label, an event receiver and an OK button, so the naming flow
		// is exercised on that slot alone. The test expects slot 1's name mesh to show the typed
		// text followed by a bar.
		InputSelected inputButton = Add<InputSelected>("InputButton", c => c.InputLayer = inputLayer);
		UIInput slotInput = slots[1].GetComponent<UIInput>();
		slotInput.label = new GameObject("TypedLabel").AddComponent<UILabel>();
		slotInput.eventReceiver = slots[1].gameObject;
		Build("TypedText", g => { InputText t = g.AddComponent<InputText>(); (t.label, t.textmesh) = (slotInput.label, slots[1].btnName); });
		InputFinish ok = Add<InputFinish>("OK", c => c.input = slotInput);
		GameObject confirm = Layer("EraseTips", "Yes", "No");
		EraseArchive erase = Add<EraseArchive>("Erase", e => { e.m_gTipsLayer = confirm; e.m_gArchives = slots; });
		GameObject menuCamera = new GameObject("MenuCamera");
		LevelSelectCheck levels = LevelSelectScene(false);
		GameObject cgCamera = new GameObject("CGCamera");
		cgCamera.SetActive(false);
		// The intro has five panels that all start off and three layers with target points. Its
		// skip button holds the intro camera as current and the level camera as target; the test
		// waits past 8 seconds for that switch.
		CGControl cg = Build("CG", g =>
		{
			CGControl c = g.AddComponent<CGControl>();
			c.m_gTextures = new GameObject[5];
			for (int i = 0; i < 5; i++) { c.m_gTextures[i] = Child("Panel" + i, g); c.m_gTextures[i].SetActive(false); }
			c.m_CGLayerTfs = new[] { Child("Layer0", g), Child("Layer1", g), Child("Layer2", g) };
			c.m_V3TargetPoints = new[] { Child("Target0", g).transform, Child("Target1", g).transform, Child("Target2", g).transform };
			c.skipBtn = Child("Skip", g).AddComponent<ChangeCamera>();
			c.skipBtn.cameras = new GameObject[0];
			c.skipBtn.curCamera = cgCamera;
			c.skipBtn.targetCamera = levels.camera.gameObject;
		}).GetComponent<CGControl>();
		// Enter starts on the menu camera with the intro camera as target, knows all three slots
		// with slot 0 as default, and reaches both the level screen and the intro.
		EnterSelLevel enter = Build("Enter", g =>
		{
			g.AddComponent<UIInput>();
			EnterSelLevel e = g.AddComponent<EnterSelLevel>();
			(e.defaultArchive, e.curCamera, e.targetCamera, e.levelControl, e.CGController, e.archives) = (slots[0], menuCamera, cgCamera, levels, cg, slots);
		}).GetComponent<EnterSelLevel>();
		// Two frames let every object's start-up run before the first check, and the uncreated
		// slot 1 then shows the English placeholder.
		Frames(2);
		Assert.Equal("New Game", slots[1].btnName.text);

		Send(inputButton, "OnClick");
		Assert.True(inputLayer.transform.Find("Keyboard").gameObject.activeInHierarchy);
		// NGUI selects the touched slot, then clicks it; OK with nothing typed leaves it empty.
		Send(slots[1], "OnSelect", true);
		Send(slots[1], "OnClick");
		Frames(1);
		// With nothing typed, the name mesh shows only the bar. OK then leaves the slot uncreated
		// with no file, and its label returns to the placeholder.
		Assert.Equal("|", slots[1].btnName.text);
		Send(ok, "OnClick");
		Frames(1);
		Assert.True(!slots[1].isCreated && !Saved(1));
		Assert.Equal("New Game", slots[1].btnName.text);
		Send(slots[1], "OnClick");
		slotInput.text = "Ann";
		Frames(1);
		Assert.Equal("Ann|", slots[1].btnName.text);
		Send(ok, "OnClick");
		Frames(1);
		// Naming creates only slot 1's file, stores Ann in field 0, selects the slot in
		// PlayerPrefs, and fills the stat labels with a new slot's values: 0, 0, 3 and 0.00%.
		Assert.True(slots[1].isCreated && Saved(1) && !Saved(0));
		Assert.Equal("Ann", Field(1, 0));
		Assert.Equal("Ann", slots[1].btnName.text);
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedArchive"));
		Assert.Equal(new[] { "0", "0", "3", "0.00%" }, new[] { slots[1].bananaNum.text, slots[1].goldNum.text, slots[1].balloonNum.text, slots[1].gameProcess.text });
		// Cancelling a name on another slot keeps this one selected.
		Send(slots[2], "OnClick");
		Send(slots[2], "OnSubmit");
		Assert.True(slots[1].isSelected && PlayerPrefs.HasKey("SelectedArchive"));

		// On the first entry the menu camera goes off and the intro camera on, and the key label
		// shows x0 for the new slot. Field 13 becomes "1", and the second entry below depends on
		// that to skip the intro.
		Send(enter, "OnClick");
		Assert.False(menuCamera.activeSelf);
		Assert.True(cgCamera.activeSelf);
		Assert.Equal("x0", levels.keyLabel.text);
		Assert.Equal("1", Field(1, 13));
		// 0.6 s in, the first intro panel is showing; 8 s later, the skip button's switch has
		// turned on the level camera.
		Seconds(0.6f);
		Assert.True(cg.m_gTextures[0].activeSelf);
		Seconds(8f);
		Assert.True(levels.camera.gameObject.activeSelf);

		// The intro plays once per slot: the second entry goes straight to the map.
		cgCamera.SetActive(true);
		// The cameras are reset by hand so that the second entry's own camera change is what the
		// asserts see.
		levels.camera.gameObject.SetActive(false);
		Send(enter, "OnClick");
		Assert.False(cg.m_gTextures[0].activeSelf);
		Assert.False(cgCamera.activeSelf);
		Assert.True(levels.camera.gameObject.activeSelf);

		// Erase first shows the Yes/No layer. Cancel keeps the file; a second click followed by OK
		// removes the layer, the file, the created state and the SelectedArchive key, and after a
		// frame the label falls back to the placeholder.
		Send(erase, "OnClick");
		Assert.True(confirm.transform.Find("Yes").gameObject.activeInHierarchy);
		Send(erase, "OnCancel");
		Assert.True(Saved(1));
		Send(erase, "OnClick");
		Send(erase, "OnOK");
		Assert.False(confirm.activeSelf || Saved(1) || slots[1].isCreated || PlayerPrefs.HasKey("SelectedArchive"));
		Frames(1);
		Assert.Equal("New Game", slots[1].btnName.text);
		Assert.Empty(Engine.Errors);
	}

	// ---- N3 level select ----

	[Fact]
	public void LevelSelectWalksToATappedLevelShowsLockTipsUnlocksWithAKeyAndGoLoadsTheMission()
	{
		// Slot 0 has field 2 at 2, one key in field 9 and 40 gold in field 5. After one frame,
		// button index 2 shows without its lock child, while index 3 is hidden with its lock child
		// on.
		Select(0, (2, "2"), (9, "1"), (5, "40"));
		LevelSelectCheck levels = LevelSelectScene(true);
		LeveSelect go = Add<LeveSelect>("Go", c => c.levelNameLabel = levels.selectNameLabel);
		Frames(1);
		Assert.Equal(new[] { "40", "x1" }, new[] { levels.goldLabel.text, levels.keyLabel.text });
		Assert.True(levels.m_gLevelButtons[2].activeSelf && levels.m_gLevelButtons[3].transform.GetChild(0).gameObject.activeSelf);
		Assert.False(levels.m_gLevelButtons[3].activeSelf || levels.m_gLevelButtons[2].transform.GetChild(0).gameObject.activeSelf);

		// Tapping Level1-3 at x = -30 changes the selected name at once. After 2.1 s, map 0's
		// marker has moved over that button.
		Tap(levels.camera, levels.m_gLevelButtons[2].transform.position);
		Assert.Equal("Level1-3", levels.selectNameLabel.text);
		Seconds(2.1f);
		Vector3 marker = levels.m_gTipObjects[0].transform.position;
		Assert.Equal(levels.m_gLevelButtons[2].transform.position.x, marker.x, 2);
		Assert.InRange(marker.y, 15f, 17f);

		// A locked level shows its tip; dragging past the only open map shows the locked-map tip.
		Tap(levels.camera, levels.m_gLevelButtons[4].transform.position);
		// Level1-5 is locked, so only the locked-level tip shows and the selection stays on
		// Level1-3. The layer is then switched off by hand so the drag's own tip can be seen.
		Assert.True(levels.tipsLabel01.activeInHierarchy);
		Assert.False(levels.tipsLabel02.activeSelf);
		Assert.Equal("Level1-3", levels.selectNameLabel.text);
		levels.m_gTipsLayer.SetActiveRecursively(false);
		// A drag of -120 moves toward the next map; with only the first map open, it shows the
		// locked-map tip and not the locked-level one.
		Send(levels, "OnDrag", new Vector2(-120, 0));
		Assert.True(levels.tipsLabel02.activeSelf);
		Assert.False(levels.tipsLabel01.activeSelf);

		// Spending the key raises field 2 from 2 to 3, drops field 9 from 1 to 0, updates the
		// label to x0 and shows button index 3.
		Send(levels, "UnLockNextLevel");
		Assert.Equal(new[] { "3", "0", "x0" }, new[] { Field(0, 2), Field(0, 9), levels.keyLabel.text });
		Assert.True(levels.m_gLevelButtons[3].activeSelf);

		// Go copies the selected name into Globe.loadName and LastLevel, and LoadingMission is
		// loaded once.
		Send(go, "OnClick");
		Frames(1);
		Assert.Equal("Level1-3", Globe.loadName);
		Assert.Equal("Level1-3", PlayerPrefs.GetString("LastLevel"));
		Assert.Equal(new[] { "LoadingMission" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void LevelSelectReturnsToTheLastLevelAndDragsStopAtTheThirdMapWhenAllAreOpen()
	{
		// With field 2 at 18 and LastLevel set to Level2-6, start-up consumes the LastLevel key
		// and selects Level2-6. It shows the next-map tip, uses map 2's logo, and puts map 1's
		// marker over button 11 at x = 1150.
		Select(0, (2, "18"));
		PlayerPrefs.SetString("LastLevel", "Level2-6");
		LevelSelectCheck levels = LevelSelectScene(true);
		Frames(1);
		Assert.False(PlayerPrefs.HasKey("LastLevel"));
		Assert.Equal("Level2-6", levels.selectNameLabel.text);
		Assert.True(levels.m_gNextMapTips.activeSelf);
		Assert.Same(levels.LevelLogos[1], levels.levelLogo.atlas);
		Assert.Equal(levels.m_gLevelButtons[11].transform.position.x, levels.m_gTipObjects[1].transform.position.x, 2);

		// Three drags of -120, each given 1.2 s. The camera ends at x = 2000 on the third map at
		// Level3-1 with the tips layer off, so extra drags stop there; one +120 drag brings it
		// back to x = 1000.
		for (int i = 0; i < 3; i++)
		{
			Send(levels, "OnDrag", new Vector2(-120, 0));
			Seconds(1.2f);
		}
		Assert.Equal(2000f, levels.camera.transform.position.x, 1);
		Assert.Equal("Level3-1", levels.selectNameLabel.text);
		Assert.Same(levels.LevelLogos[2], levels.levelLogo.atlas);
		Assert.False(levels.m_gTipsLayer.activeSelf);
		Send(levels, "OnDrag", new Vector2(120, 0));
		Seconds(1.2f);
		Assert.Equal(1000f, levels.camera.transform.position.x, 1);

		// A slot with all eighteen levels open: the key unlocks nothing more and is kept.
		Select(1, (2, "17"), (9, "1"));
		// initData rereads the newly selected slot 1 without rebuilding the screen.
		levels.initData();
		// With field 2 at 17, the key is not spent: field 2 stays 17, field 9 stays 1 and the
		// label stays x1.
		Send(levels, "UnLockNextLevel");
		Assert.Equal(new[] { "17", "1", "x1" }, new[] { Field(1, 2), Field(1, 9), levels.keyLabel.text });
		Assert.Empty(Engine.Errors);
	}

	// ---- N4 bank ----

	[DllImport("__Internal")]
	static extern int StoreCalls();

	// The bank: the goods carousel (icons 100 apart) and the buy button beside it sharing its count and gold labels.
	static (selectGoods goods, IAP buy) BankScene()
	{
		// Both labels are single objects shared by the carousel and the buy button, so what either
		// one writes is what both show; the bank test reads gold back through buy.goldNumLabel.
		TextMesh count = Text("GoodsNum", null), gold = Text("GoldNum", null);
		selectGoods goods = Build("Goods", g =>
		{
			g.AddComponent<ArchiveManager>();
			selectGoods s = g.AddComponent<selectGoods>();
			s.shopLayer = Layer("Shop", "Panel");
			for (int i = 0; i < 4; i++)
			{
				// Icons start at x = 0, 100, 200 and 300. The selected good is expected at x = 0,
				// so choosing good 1 shifts every icon by -100.
				s.m_gGoodsIcons[i] = Child("Icon" + i, g);
				s.m_gGoodsIcons[i].transform.position = new Vector3(i * 100, 0, 0);
				s.m_gSmallIcon[i] = Child("Small" + i, g);
			}
			s.goodsName = Text("Name", g);
			s.goodInfo = Text("Info", g);
			s.priceText = Text("Price", g);
			s.m_priceSprite = Child("PriceSprite", g).AddComponent<UISprite>();
			s.priceAtlas = new[] { new GameObject("Dollar").AddComponent<UIAtlas>(), new GameObject("Coin").AddComponent<UIAtlas>() };
			s.tipsLayer = Layer("GoldTips", "Label");
			s.goodsNumLabel = count;
			s.goldNumLabel = gold;
		}).GetComponent<selectGoods>();
		IAP buy = Build("Buy", g =>
		{
			g.AddComponent<ArchiveManager>();
			IAP b = g.AddComponent<IAP>();
			b.m_gTipsLayer = Layer("BuyTips", "Window");
			b.tipsLabel = Text("Tip", b.m_gTipsLayer.transform.GetChild(0).gameObject);
			// Success tips are indexed by good in both the English and the CH array; buying the
			// key expects the second English entry, "key bought".
			b.succesTipsEN = new[] { "got", "key bought", "owl", "balloon" };
			b.succesTipsCH = new[] { "CH", "CH key", "CH owl", "CH balloon" };
			b.failTipsEN = "not enough gold";
			b.failTipsCH = "CH not enough gold";
			b.goodsNumLabel = count;
			b.goldNumLabel = gold;
			b.keyNumLabel = Text("Keys", null);
			b.audioClipTips = new AudioClip { name = "audioClipTips", length = 0.5f };
		}).GetComponent<IAP>();
		return (goods, buy);
	}

	[Fact]
	public void BankCarouselMovesOneGoodPerDragAndBuysHpAndKeyWithGold()
	{
		// Level select loads the slot's counts, which the bank shows and writes back.
		Select(0, (5, "400"), (8, "2"), (10, "1"));
		LevelSelectScene(false);
		(selectGoods goods, IAP buy) = BankScene();
		// After one frame SelectGood is 4 with HP first. Throughout this test the stored value
		// reads as the good index plus four: HP is 4 and Key is 5.
		Frames(1);
		Assert.Equal(4, PlayerPrefs.GetInt("SelectGood"));
		// InitGoods fills the labels from the slot, with an HP count of 2 from field 8 and 400
		// gold from field 5, and leaves fields 5, 8 and 10 as they were.
		Send(goods, "InitGoods");
		Assert.Equal(new[] { "HP", "2", "400" }, new[] { goods.goodsName.text, goods.goodsNumLabel.text, goods.goldNumLabel.text });
		Assert.Equal(new[] { "400", "2", "1" }, new[] { Field(0, 5), Field(0, 8), Field(0, 10) });

		// Two -80 drags advance by a single good, to Key at index 1, priced 300, with none owned.
		// Its icon moves to x = 0 and the first icon to -100, and only its small icon shows.
		Send(goods, "OnDrag", new Vector2(-80, 0));
		Send(goods, "OnDrag", new Vector2(-80, 0));
		Seconds(0.5f);
		Assert.Equal(1, goods.getCurGood());
		Assert.Equal(5, PlayerPrefs.GetInt("SelectGood"));
		Assert.Equal(new[] { "Key", "300", "0" }, new[] { goods.goodsName.text, goods.priceText.text, goods.goodsNumLabel.text });
		Assert.Equal(0f, goods.m_gGoodsIcons[1].transform.position.x, 2);
		Assert.Equal(-100f, goods.m_gGoodsIcons[0].transform.position.x, 2);
		Assert.True(goods.m_gSmallIcon[1].activeSelf);
		Assert.False(goods.m_gSmallIcon[0].activeSelf);

		// Buying the key with 400 gold sets field 9 to 1 and gold to 400 - 300 = 100. The static
		// key count, the key label and the English success tip all follow.
		Send(buy, "OnClick");
		Assert.Equal("1", Field(0, 9));
		Assert.Equal("100", Field(0, 5));
		Assert.Equal(1, ArchiveManager.getKeyNum());
		Assert.Equal("x1", buy.keyNumLabel.text);
		Assert.Equal("key bought", buy.tipsLabel.text);

		// A +80 drag returns to HP. Buying it takes gold from 100 to 70 and HP from 2 to 3, so HP
		// costs 30 here.
		Send(goods, "OnDrag", new Vector2(80, 0));
		Seconds(0.5f);
		Assert.Equal(4, PlayerPrefs.GetInt("SelectGood"));
		Send(buy, "OnClick");
		Assert.Equal("3", Field(0, 8));
		Assert.Equal("70", Field(0, 5));
		Assert.Equal("70", buy.goldNumLabel.text);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Language 0 tries the key (good 1) and language 1 tries HP (good 0). Both cost more than 20
	/// gold (300 and 30 in the bank test), so the tip shows in the chosen language and fields 5, 8
	/// and 9 are unchanged.
	/// </summary>
	[Theory]
	[InlineData(0, 1, "not enough gold")]
	[InlineData(1, 0, "CH not enough gold")]
	public void TooLittleGoldShowsTheTipInTheChosenLanguage(int lauguage, int good, string tip)
	{
		PlayerPrefs.SetInt("Lauguage", lauguage);
		Select(0, (5, "20"));
		ArchiveManager.setGoldNum(20);
		(selectGoods goods, IAP buy) = BankScene();
		Frames(1);
		Send(goods, "InitGoods");
		if (good == 1) Send(goods, "OnDrag", new Vector2(-80, 0));
		Send(buy, "OnClick");
		Assert.Equal(tip, buy.tipsLabel.text);
		Assert.True(buy.tipsLabel.gameObject.activeInHierarchy);
		Assert.Equal(new[] { "20", "0", "0" }, new[] { Field(0, 5), Field(0, 8), Field(0, 9) });
	}

	[Fact]
	public void StoreGoodsAndRestoreReachTheStoreOnlyOnIPhoneAndGrantNothing()
	{
		// The test starts on Android, so the first buy must not reach the store; switching to
		// iPhone later is what lets the next buy through.
		Application.platform = RuntimePlatform.Android;
		Select(0, (5, "50"));
		ArchiveManager.setGoldNum(50);
		(selectGoods goods, IAP buy) = BankScene();
		var bags = new SelectCoinBag[3];
		for (int i = 0; i < 3; i++)
		{
			int n = i;
			// Coin bag numbers start at 1, so clicking bag index 1 stores 2 in SelectGood, unlike
			// the carousel's values of four and up. Each bag is then given the other two, as with
			// the archive slots.
			bags[i] = Build("CoinBag" + i, g => { g.AddComponent<UICheckbox>(); g.AddComponent<SelectCoinBag>().goodsIndex = n + 1; }).GetComponent<SelectCoinBag>();
		}
		for (int i = 0; i < 3; i++) bags[i].coinbags = new[] { bags[(i + 1) % 3], bags[(i + 2) % 3] };
		ExitBank bank = Build("Bank", g =>
		{
			g.AddComponent<ArchiveManager>();
			ExitBank e = g.AddComponent<ExitBank>();
			(e.selectgoods, e.goldNumLabel01, e.goldNumLabel02, e.coinbags) = (goods, Text("Gold01", g), Text("Gold02", g), bags);
		}).GetComponent<ExitBank>();
		RestoreCallBack restore = Add<RestoreCallBack>("Restore");
		Frames(1);
		Send(goods, "InitGoods");
		// The bank object starts inactive and is turned on by hand before enterBank. enterBank
		// clears SelectGood to -1 and shows the slot's 50 gold.
		Assert.False(bank.gameObject.activeSelf);
		bank.gameObject.SetActive(true);
		Send(bank, "enterBank");
		Assert.Equal(-1, PlayerPrefs.GetInt("SelectGood"));
		Assert.Equal("50", bank.goldNumLabel02.text);

		// StoreCalls is read before and after the clicks. The test expects it to stay put on
		// Android and to grow by one for each buy or restore on iPhone.
		int calls = StoreCalls();
		Send(bags[1], "OnClick");
		Assert.Equal(2, PlayerPrefs.GetInt("SelectGood"));
		Assert.False(bags[0].GetComponent<UICheckbox>().isChecked);
		Send(buy, "OnClick");
		Assert.Equal(calls, StoreCalls());

		Application.platform = RuntimePlatform.IPhonePlayer;
		Send(buy, "OnClick");
		Assert.Equal(calls + 1, StoreCalls());
		Send(restore, "OnClick");
		Assert.Equal(calls + 2, StoreCalls());
		// Neither the purchase nor the restore grants anything: gold stays 50, fields 8 to 11 stay
		// 0, and no buy tip is shown.
		Assert.Equal(new[] { "50", "0", "0", "0", "0" }, new[] { Field(0, 5), Field(0, 8), Field(0, 9), Field(0, 10), Field(0, 11) });
		Assert.False(buy.tipsLabel.gameObject.activeInHierarchy);

		// A second click on the same bag clears SelectGood to -1. exitBank after a carousel drag
		// then writes the carousel's Key value, 5.
		Send(bags[1], "OnClick");
		Assert.Equal(-1, PlayerPrefs.GetInt("SelectGood"));
		Send(goods, "OnDrag", new Vector2(-80, 0));
		Send(bank, "exitBank");
		Assert.Equal(5, PlayerPrefs.GetInt("SelectGood"));
		Assert.Empty(Engine.Errors);
	}

	// ---- N5 settings, pause, scene buttons, tips, panel, camera, checkpoints, credits ----

	// The touch controls object the settings and pause buttons look up by name.
	static PlayerTouchKeys2 TouchControls()
	{
		// The helper sets only the four pad object fields. The settings test reads
		// m_touchDirectLeft, so the control script must take it from these objects.
		return Build("ControlIos", g =>
		{
			PlayerTouchKeys2 k = g.AddComponent<PlayerTouchKeys2>();
			GameObject Pad(string name) { GameObject p = Child(name, g); p.AddComponent<GUITexture>(); p.AddComponent<PlayerTouchPad>(); return p; }
			k.m_ObjectDirectLeft = Pad("Left");
			k.m_ObjectDirectRight = Pad("Right");
			k.m_ObjectJump = Pad("Jump");
			k.m_ObjectAssist = Pad("Assist");
		}).GetComponent<PlayerTouchKeys2>();
	}

	[Fact]
	public void SettingButtonsTogglePrefsAndShowTheirState()
	{
		// Music starts at 0, and after one frame the test expects the checkbox checked with both
		// background sources disabled.
		PlayerPrefs.SetInt("Music", 0);
		var music = new[] { Add<AudioSource>("Music1"), Add<AudioSource>("Music2") };
		SoundSetting musicButton = Build("MusicButton", g =>
		{
			g.AddComponent<UICheckbox>();
			SoundSetting m = g.AddComponent<SoundSetting>();
			m.type = SoundSetting.SoundType.Music;
			m.audiosourceBG = music;
		}).GetComponent<SoundSetting>();
		LauguageSetting lauguage = Build("LauguageButton", g =>
		{
			LauguageSetting l = g.AddComponent<LauguageSetting>();
			l.btnName = Text("Label", g);
			l.btnNameEN = "English";
			l.btnNameCH = "CH";
			l.LogoSp = new[] { Child("LogoEN", g), Child("LogoCH", g) };
		}).GetComponent<LauguageSetting>();
		TextMesh local = Build("Title", g => { g.AddComponent<TextMesh>(); LocalLauguage l = g.AddComponent<LocalLauguage>(); l.btnNameEN = "Settings"; l.btnNameCH = "CH Settings"; }).GetComponent<TextMesh>();
		PlayerTouchKeys2 controls = TouchControls();
		ControlMode mode = Add<ControlMode>("ModeButton", c => c.btnName = Text("Label", c.gameObject));
		Frames(1);
		Assert.True(musicButton.GetComponent<UICheckbox>().isChecked);
		Assert.False(music[0].enabled || music[1].enabled);
		Assert.Equal(new[] { "English", "Settings", "Manul Mode" }, new[] { lauguage.btnName.text, local.text, mode.btnName.text });

		// One click stores 1 under Music and enables both sources.
		Send(musicButton, "OnClick");
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.True(music[0].enabled && music[1].enabled);

		// Language and control mode each flip from 0 to 1 and back, and the label changes appear
		// after one frame. At 1 the texts switch to the CH versions, the second logo shows, the
		// mode label is emptied and the left pad's isAccelMove is set.
		Send(lauguage, "OnClick");
		Send(mode, "OnClick");
		Frames(1);
		Assert.Equal(new[] { 1, 1 }, new[] { PlayerPrefs.GetInt("Lauguage"), PlayerPrefs.GetInt("ControlMode") });
		Assert.True(lauguage.LogoSp[1].activeSelf && !lauguage.LogoSp[0].activeSelf);
		Assert.True(controls.m_touchDirectLeft.isAccelMove);
		Assert.Equal(new[] { "CH", "CH Settings", "" }, new[] { lauguage.btnName.text, local.text, mode.btnName.text });
		Send(lauguage, "OnClick");
		Send(mode, "OnClick");
		Frames(1);
		Assert.Equal(new[] { 0, 0 }, new[] { PlayerPrefs.GetInt("Lauguage"), PlayerPrefs.GetInt("ControlMode") });
		Assert.Equal(new[] { "English", "Settings", "Manul Mode" }, new[] { lauguage.btnName.text, local.text, mode.btnName.text });
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PauseResumesThroughGameStateAndSceneButtonsLoadTheirScene()
	{
		// Both save-point keys are set so the test can see them deleted during the scene's
		// start-up frame.
		PlayerPrefs.SetFloat("savePointX", 12f);
		PlayerPrefs.SetFloat("savePointCarY", 3f);
		PlayerTouchKeys2 controls = TouchControls();
		AudioSource bg = Add<AudioSource>("BGMusic", c => c.clip = new AudioClip { name = "bg", length = 60f });
		GameObject pauseLayer = Layer("PauseLayer", "Resume");
		PauseMenu pause = Add<PauseMenu>("Pause", p => { p.pauseLayer = pauseLayer; p.BGMusic = bg; });
		PauseMenu resume = Add<PauseMenu>("Resume", p => { p.isPauseBtn = false; p.pauseLayer = pauseLayer; p.BGMusic = bg; });
		GameObject backLayer = Layer("BackLayer", "Sure");
		BackMenu back = Add<BackMenu>("Back", c => c.pauseLayer = backLayer);
		Build("NewGame", g => g.AddComponent<NewGame>());
		ButtonCallBack go = Add<ButtonCallBack>("Go", b => { b.sceneName = "LoadingMission"; b.loadname = "Level2-1"; });
		Frames(1);
		Assert.False(PlayerPrefs.HasKey("savePointX") || PlayerPrefs.HasKey("savePointCarY"));
		Assert.False(backLayer.activeSelf);
		Assert.True(bg.isPlaying);

		// Pause sets GameState's pause, shows the Resume child, hides the touch controls and stops
		// the music. Resume undoes each of these, and Back then pauses again with its own layer.
		Send(pause, "OnClick");
		Assert.True(GameState.isPause() && pauseLayer.transform.GetChild(0).gameObject.activeInHierarchy);
		Assert.False(controls.gameObject.activeSelf || bg.isPlaying);
		Send(resume, "OnClick");
		Assert.False(GameState.isPause() || pauseLayer.activeSelf);
		Assert.True(controls.m_ObjectJump.activeInHierarchy && bg.isPlaying);
		Send(back, "OnClick");
		Assert.True(GameState.isPause() && backLayer.transform.GetChild(0).gameObject.activeInHierarchy);

		// With Music at 0, a pause and resume leaves the background music stopped.
		PlayerPrefs.SetInt("Music", 0);
		Send(pause, "OnClick");
		Send(resume, "OnClick");
		Assert.False(bg.isPlaying);

		// The Go button loads its sceneName once and passes its loadname through Globe.loadName.
		Send(go, "OnClick");
		Frames(1);
		Assert.Equal("Level2-1", Globe.loadName);
		Assert.Equal(new[] { "LoadingMission" }, Engine.LevelsLoaded);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TipsLayerShowsAndHidesSettingsPanelSlidesAndCreditsScrollAndDrag()
	{
		// The tips layer starts on with its window off. showLayer turns the window on, and OnOK
		// turns it off again while the layer itself stays on.
		GameObject tips = Layer("Tips", "Window");
		ButtonEvent tipsButton = Add<ButtonEvent>("TipsButton", c => c.tipsLayer = tips);
		GameObject panel = new GameObject("Panel");
		panel.transform.localPosition = new Vector3(105, 0, 0);
		ShowSettingLayer gear = Add<ShowSettingLayer>("Gear", c => c.target = panel);
		Stuff credits = Build("Credits", g =>
		{
			g.AddComponent<BoxCollider>();
			Stuff s = g.AddComponent<Stuff>();
			(s.s_bIsAutoMove, s.maxY, s.listsTf) = (true, 20, Child("List", g).transform);
		}).GetComponent<Stuff>();
		GameObject window = tips.transform.GetChild(0).gameObject;
		Frames(1);
		Assert.True(tips.activeSelf && credits.gameObject.activeSelf);
		Assert.False(window.activeSelf || credits.listsTf.gameObject.activeSelf);

		Send(tipsButton, "showLayer");
		Assert.True(window.activeInHierarchy);
		Send(tipsButton, "OnOK");
		Assert.True(tips.activeSelf && !window.activeSelf);

		// Each gear click moves the panel between local x = 105 and 0 within 0.3 s and flips the
		// gear's x scale between 0.5 and -0.5.
		Send(gear, "OnClick");
		Seconds(0.3f);
		Assert.Equal(Vector3.zero, panel.transform.localPosition);
		Assert.Equal(0.5f, gear.transform.localScale.x);
		Send(gear, "OnClick");
		Seconds(0.3f);
		Assert.Equal(105f, panel.transform.localPosition.x, 3);
		Assert.Equal(-0.5f, gear.transform.localScale.x);

		// Ten frames after ShowLayer the list is at y = 10, and one second later it has stopped at
		// maxY = 20. The test expects y = 5 two frames after the first drag of -10, and 0 after
		// the second.
		Send(credits, "ShowLayer");
		Frames(10);
		Assert.True(credits.listsTf.gameObject.activeInHierarchy);
		Assert.Equal(10f, credits.listsTf.localPosition.y, 3);
		Seconds(1f);
		Assert.Equal(20f, credits.listsTf.localPosition.y, 3);
		Send(credits, "OnDrag", new Vector2(0, -10));
		Frames(2);
		Assert.Equal(5f, credits.listsTf.localPosition.y, 3);
		Send(credits, "OnDrag", new Vector2(0, -10));
		Frames(1);
		Assert.Equal(0f, credits.listsTf.localPosition.y, 3);
		// HideLayer turns off both the list and the collider.
		Send(credits, "HideLayer");
		Assert.False(credits.listsTf.gameObject.activeSelf || credits.GetComponent<BoxCollider>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(0, 3, false)]
	[InlineData(1, 0, false)]
	[InlineData(2, 1, true)]
	[InlineData(3, 2, true)]
	public void MenuCameraFollowsTheMenuIndexAndClearsTheSlotOnlyForAFreshMenu(int menuIndex, int camera, bool keepsSlot)
	{
		// Menu indices map to cameras as 0 to 3, 1 to 0, 2 to 1 and 3 to 2. Only indices 2 and 3
		// keep SelectedArchive and LastLevel, and every case leaves the menu index at 1.
		GameState.setMenuIndex(menuIndex);
		PlayerPrefs.SetInt("SelectedArchive", 2);
		PlayerPrefs.SetString("LastLevel", "Level1-2");
		var cameras = new GameObject[4];
		for (int i = 0; i < 4; i++) cameras[i] = new GameObject("Camera" + i);
		// The cameras are checked straight after the object is built, with no frame run, so the
		// switch happens while it is being set up.
		Add<ChangeCamera>("Cameras", c => c.cameras = cameras);
		for (int i = 0; i < 4; i++) Assert.Equal(i == camera, cameras[i].activeSelf);
		Assert.Equal(new[] { keepsSlot, keepsSlot }, new[] { PlayerPrefs.HasKey("SelectedArchive"), PlayerPrefs.HasKey("LastLevel") });
		Assert.Equal(1, GameState.getMenuIndex());
	}

	// ---- N6 HUD, N7 clear window ----

	static GameObject Animated(string name, GameObject parent, params string[] clips)
	{
		// Each clip is 1 s long and added under its own name, so IsPlaying checks by that name
		// work; a null parent gives a root object.
		GameObject go = parent != null ? Child(name, parent) : new GameObject(name);
		Animation a = go.AddComponent<Animation>();
		foreach (string c in clips) a.AddClip(new AnimationClip { name = c, length = 1f }, c);
		return go;
	}

	// The clear window beside the HUD, with its puzzle collection layer of 18 lights.
	static LevelClear ClearScene()
	{
		// Window-up lasts 0.5 s. The puzzle layer is a separate root object with 18 lights and a
		// stone gate whose "Take 001" clip the full-clear test checks.
		return Build("LevelClear", g =>
		{
			g.AddComponent<Animation>().AddClip(new AnimationClip { name = "Window-up", length = 0.5f }, "Window-up");
			LevelClear c = g.AddComponent<LevelClear>();
			(c.levelName, c.goldLabel, c.puzzleLabel) = (Text("LevelName", g), Text("Gold", g), Text("Puzzle", g));
			(c.m_gGoldCal, c.m_gPuzzleCal) = (Child("GoldRow", g), Child("PuzzleRow", g));
			c.targetPoint = new[] { Child("GoldTarget", g).transform, Child("PuzzleTarget", g).transform };
			c.levelLogo = Child("Logo", g).AddComponent<UISprite>();
			c.LevelLogos = Atlases();
			GameObject layer = new GameObject("PuzzleLayer");
			PuzzleCollection p = layer.AddComponent<PuzzleCollection>();
			p.lights = new GameObject[18];
			for (int i = 0; i < 18; i++) p.lights[i] = Child("Light" + i, layer);
			p.stonegate = Animated("StoneGate", layer, "Take 001");
			c.puzzleCalLayer = p;
		}).GetComponent<LevelClear>();
	}

	// The level's HUD object "GameGUI": hearts, counters, prop buttons, tips, fail and death layers, the owl.
	static GameUI HudScene(LevelClear clear)
	{
		// Passing null for clear is used both by the death test and by the challenge clear, which
		// only checks the archive afterwards.
		return Build("GameGUI", g =>
		{
			g.AddComponent<ArchiveManager>();
			g.AddComponent<AudioSource>().clip = new AudioClip { name = "bg", length = 60f };
			GameUI u = g.AddComponent<GameUI>();
			for (int i = 0; i < 3; i++) u.blood[i] = Child("Heart" + i, g);
			for (int i = 0; i < 4; i++)
			{
				u.icon[i] = Child("Icon" + i, g);
				u.rewardNum[i] = Text("Count" + i, g);
				u.rewardNum[i].gameObject.AddComponent<MeshRenderer>();
			}
			u.propTipsTextEN = new[] { "no HP", "no owl", "no balloon" };
			u.propTipsTextCH = new[] { "CH HP", "CH owl", "CH balloon" };
			u.m_gPropTips = Layer("PropTips", "Window");
			u.propTipsLabel = Text("Tip", u.m_gPropTips.transform.GetChild(0).gameObject);
			u.clearLayer = clear;
			u.failLayer = Animated("FailLayer", null, "Window-up");
			u.failLayer.AddComponent<FailLayerControl>().player = Animated("Hero", u.failLayer, "act_herostand0000", "act_heroCry");
			u.deadAnimateSp = Animated("Dead", null, "DeadAnimate");
			u.m_BalloonPropTf = Animated("BalloonProp", g, "propTipAnimate").transform;
			u.m_gHPProp = Animated("HPProp", g, "propTipAnimate").transform;
			u.m_gOwlProp = Animated("OwlProp", g, "propTipAnimate").transform;
			Child("Background", u.m_gHPProp.gameObject);
			Child("Background", u.m_gOwlProp.gameObject);
			u.m_gOwl = new GameObject("Owl");
			(u.BalloonPropLabel, u.HPPropLabel, u.owlPropLable, u.m_gGameTimeLabel) = (Text("BalloonNum", g), Text("HPNum", g), Text("OwlNum", g), Text("Time", g));
		}).GetComponent<GameUI>();
	}

	/// <summary>
	/// Each pickup is a trigger tagged as its item at the given point. The hero is placed at the
	/// same point, so every pickup overlaps it; only puzzle pickups get an index, here 3.
	/// </summary>
	static GameObject Pickup(string tag, Vector3 at)
	{
		return Build(tag, g =>
		{
			g.tag = tag;
			g.transform.position = at;
			g.AddComponent<BoxCollider>().isTrigger = true;
			if (tag == "Puzzle") g.AddComponent<PuzzleIndex>().index = 3;
		});
	}

	static string Counts(GameUI hud)
	{
		// Joins the four counters in order, for example "10,5,1,2".
		return string.Join(",", System.Array.ConvertAll(hud.rewardNum, t => t.text));
	}

	[Fact]
	public void HudFollowsPickupsInjuriesAndPropsThenClearWritesTheArchiveAndOpensLevelClear()
	{
		// Loading Level1-2 first makes it the current level that the HUD and clear window read,
		// and it becomes the first entry of Engine.LevelsLoaded.
		Application.LoadLevel("Level1-2");
		Frames(1);
		// Position 10 of slot 1's 180-character puzzle string is set. The other pairs give 10
		// gold, field 3 at 5, field 4 at 2, one HP prop in field 8, one owl in field 10 and field
		// 2 at 1.
		char[] puzzles = new string('0', 180).ToCharArray();
		puzzles[10] = '1';
		Select(1, (5, "10"), (3, "5"), (4, "2"), (8, "1"), (10, "1"), (2, "1"), (6, new string(puzzles)));
		LevelClear clear = ClearScene();
		GameUI hud = HudScene(clear);
		Build("PlayingGUI", g => g.AddComponent<GameCollection>());
		GameObject hero = Build("Hero", g => { g.AddComponent<playerController>(); g.AddComponent<HeroCollection>(); g.transform.position = new Vector3(0, 0, 50); });
		Frames(1);
		// StartGame fills the counters from the slot as 10, 5, 1 and 2, and the HP and owl labels
		// as x1 each.
		GameCollection.StartGame();
		Assert.Equal("10,5,1,2", Counts(hud));
		Assert.Equal(new[] { "x1", "x1" }, new[] { hud.HPPropLabel.text, hud.owlPropLable.text });

		Pickup("Gold", new Vector3(0, 0, 50));
		Pickup("Candy", new Vector3(0, 0, 50));
		Pickup("Puzzle", new Vector3(0, 0, 50));
		Pickup("Life", new Vector3(0, 0, 50));
		// After 1.5 s the gold, candy and puzzle pickups have each raised their counter by one, to
		// 11, 6, 2 and 2, and the static gold count is 11.
		Seconds(1.5f);
		Assert.Equal("11,6,2,2", Counts(hud));
		Assert.Equal(11, ArchiveManager.getGoldNum());
		// A heart at full life keeps the three.
		Assert.Equal(3, GameCollection.GetLifeCount());

		// A hit takes a heart and a life; the HP prop gives both back, and after the protection so does a heart.
		hero.SendMessage("DidInjury", 1);
		// A hit scales the third heart to zero, plays the HP prop hint and takes a life. The HP
		// prop restores both and takes field 8 from 1 to 0.
		Seconds(0.3f);
		Assert.Equal(Vector3.zero, hud.blood[2].transform.localScale);
		Assert.True(hud.m_gHPProp.animation.IsPlaying("propTipAnimate"));
		Assert.Equal(2, GameCollection.GetLifeCount());
		Send(hud, "useHPProp");
		Seconds(0.3f);
		Assert.Equal(Vector3.one, hud.blood[2].transform.localScale);
		Assert.Equal(new[] { "x0", "0" }, new[] { hud.HPPropLabel.text, Field(1, 8) });
		Assert.Equal(3, GameCollection.GetLifeCount());
		// After 4 s, a second hit followed at once by a life pickup leaves the heart at full scale
		// and three lives.
		Seconds(4f);
		hero.SendMessage("DidInjury", 1);
		Pickup("Life", new Vector3(0, 0, 50));
		Seconds(0.3f);
		Assert.Equal(Vector3.one, hud.blood[2].transform.localScale);
		Assert.Equal(3, GameCollection.GetLifeCount());
		// With no HP prop left, using one pauses the game and shows the English tip until
		// hideTipsLayer unpauses. The owl prop works once, setting field 10 to 0, and the next use
		// tips in the same way.
		Send(hud, "useHPProp");
		Assert.True(GameState.isPause() && hud.propTipsLabel.gameObject.activeInHierarchy);
		Assert.Equal("no HP", hud.propTipsLabel.text);
		Send(hud, "hideTipsLayer");
		Assert.False(GameState.isPause() || hud.m_gPropTips.activeSelf);
		Send(hud, "useOwlProp");
		Assert.True(hud.m_gOwl.activeSelf);
		Assert.Equal("0", Field(1, 10));
		Send(hud, "useOwlProp");
		Assert.Equal("no owl", hud.propTipsLabel.text);
		Send(hud, "hideTipsLayer");

		// Clearing hides the HUD, shows gold 11 and 2 of 7 puzzles, and raises field 2 from 1 to 2
		// while writing the run's gold and counts. It sets position 12 beside the existing flag at
		// 10, and sets MainMenu with menu index 3; 5.2 s later LoadingBackMission is loaded.
		hud.showClearLayer();
		Assert.True(clear.gameObject.activeSelf && !hud.gameObject.activeSelf);
		Assert.Equal(new[] { "11", "2/7", "  Clear Level1-2" }, new[] { clear.goldLabel.text, clear.puzzleLabel.text, clear.levelName.text });
		Assert.Equal(new[] { "2", "11", "6", "2" }, new[] { Field(1, 2), Field(1, 5), Field(1, 3), Field(1, 4) });
		Assert.Equal("1010000000", Field(1, 6).Substring(10, 10));
		Assert.Equal(180, Field(1, 6).Length);
		Assert.True(Globe.loadName == "MainMenu" && GameState.getMenuIndex() == 3);
		Seconds(5.2f);
		Assert.Equal(new[] { "Level1-2", "LoadingBackMission" }, Engine.LevelsLoaded);

		// The challenge level's slot starts where the 180 flags end: clearing it keeps them.
		string before = Field(1, 6);
		// In Level3-7, with a new HUD and no clear window, clearing appends ten zero flags after
		// the first 180 and leaves those 180 unchanged.
		Application.LoadLevel("Level3-7");
		Frames(1);
		hud = HudScene(null);
		Frames(1);
		hud.startGame();
		hud.showClearLayer();
		Assert.Equal(before + "0000000000", Field(1, 6));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("2", "0", false, "Level1-2", "1", "0")]
	[InlineData("0", "1", true, "Level1-2", "0", "0")]
	[InlineData("0", "0", true, "LoadingBackMission", "3", "0")]
	public void DeathReloadsWithABalloonOrTheBalloonPropElseShowsTheFailScreen(string balloons, string props, bool useProp, string level, string balloonsAfter, string propsAfter)
	{
		// In the first row, two balloons reload the level and leave one. In the second, the
		// balloon prop is used during the death animation, reloads the level and is spent. In the
		// third there is neither, so the tip and fail window show and LoadingBackMission follows 3
		// s later, with field 4 reading 3.
		Application.LoadLevel("Level1-2");
		Frames(1);
		Select(0, (4, balloons), (11, props));
		GameUI hud = HudScene(null);
		Frames(1);
		hud.startGame();
		hud.showDeadAnimate();
		Assert.True(hud.deadAnimateSp.animation.IsPlaying("DeadAnimate"));
		if (useProp)
		{
			Assert.Equal("x" + props, hud.BalloonPropLabel.text);
			Send(hud, "useBalloonProp");
		}
		Seconds(2f);
		if (level == "LoadingBackMission")
		{
			Assert.Equal("no balloon", hud.propTipsLabel.text);
			Assert.True(hud.failLayer.activeSelf && hud.failLayer.animation.IsPlaying("Window-up"));
			Seconds(3f);
		}
		Assert.Equal(level, Engine.LevelsLoaded[Engine.LevelsLoaded.Count - 1]);
		// There are two loads in every row: the Level1-2 load at the start and the one the death
		// caused.
		Assert.Equal(2, Engine.LevelsLoaded.Count);
		Assert.Equal(new[] { balloonsAfter, propsAfter }, new[] { Field(0, 4), Field(0, 11) });
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData("111111111111111101", "Level3-7")]
	[InlineData("000000000000000000", "LoadingBackMission")]
	public void AFullClearLightsItsPuzzlePieceAndAllEighteenOpenTheChallengeLevel(string collected, string level)
	{
		// Positions 10 to 16 of slot 2's string are set, seven flags, so the clear reads 7/7.
		// CalPuzzle2 gets the row's eighteen lights.
		Application.LoadLevel("Level1-2");
		Frames(1);
		char[] puzzles = new string('0', 180).ToCharArray();
		for (int i = 10; i < 17; i++) puzzles[i] = '1';
		Select(2, (6, new string(puzzles)));
		PlayerPrefs.SetString("CalPuzzle2", collected);
		LevelClear clear = ClearScene();
		GameUI hud = HudScene(clear);
		Frames(1);
		hud.startGame();
		hud.showClearLayer();
		Assert.Equal("7/7", clear.puzzleLabel.text);
		// At 1.1 s the puzzle layer is up, with light 0 matching the first collected flag and
		// light 16 still off. By 6.1 s light 16 is on and stored as '1' in CalPuzzle2.
		Seconds(1.1f);
		PuzzleCollection layer = clear.puzzleCalLayer;
		Assert.True(layer.gameObject.activeSelf);
		Assert.Equal(collected[0] == '1', layer.lights[0].activeSelf);
		Assert.False(layer.lights[16].activeSelf);
		Seconds(5f);
		Assert.True(layer.lights[16].activeSelf);
		Assert.Equal('1', PlayerPrefs.GetString("CalPuzzle2")[16]);
		// In the first row every light except index 16 was already on, so lighting it completes
		// all eighteen: the stone gate plays and Level3-7 loads. With all zeros, only light 16
		// comes on and the return goes to LoadingBackMission.
		Assert.Equal(level == "Level3-7", layer.stonegate.animation.IsPlaying("Take 001"));
		Seconds(2.1f);
		Assert.Equal(level, Engine.LevelsLoaded[Engine.LevelsLoaded.Count - 1]);
		Assert.Empty(Engine.Errors);
	}

	// ---- N8 readouts and equip scripts ----

	[Fact]
	public void ReadoutsCountFramesAndTouchesAndEquipScriptsFillInvEquipment()
	{
		// The two frame-rate readouts and the APM display are compared below. The info board gets
		// a hero and pad whose objects are inactive.
		GUIText fps = Build("FPS", g => g.AddComponent<FPS>()).GetComponent<GUIText>();
		UILabel ngui = Build("NGUIFPS", g => { g.AddComponent<UILabel>(); g.AddComponent<NGUIFPS>(); }).GetComponent<UILabel>();
		Build("APM", g => g.AddComponent<APM_SHOW>());
		// The hero and pad the info board reads are not loaded: their objects are off.
		GameObject hero = new GameObject("Hero"), pad = new GameObject("Pad");
		hero.SetActive(false);
		pad.SetActive(false);
		hero.AddComponent<HeroController>();
		pad.AddComponent<PlayerTouchPad>();
		Add<InfoBroad>("Info", i => (i.m_ObjShow, i.m_ObjPad, i.m_rectInfoBroadSize) = (hero, pad, new Rect(0, 100, 300, 200)));
		Build("Items", g =>
		{
			InvDatabase db = g.AddComponent<InvDatabase>();
			// Only ids 5 and 6 are in the database, while EquipItems also lists 99. The test still
			// expects the sword and shield equipped and the EquipItems script removed afterwards.
			db.items.Add(new InvBaseItem { id16 = 5, name = "Sword", slot = InvBaseItem.Slot.Weapon });
			db.items.Add(new InvBaseItem { id16 = 6, name = "Shield", slot = InvBaseItem.Slot.Shield });
		});
		GameObject equipped = Build("Equipped", g => g.AddComponent<EquipItems>().itemIDs = new[] { 5, 6, 99 });
		InvEquipment random = new GameObject("Random").AddComponent<InvEquipment>();
		EquipRandomItem button = Add<EquipRandomItem>("RandomButton", c => c.equipment = random);
		// Two taps, each a Began touch held for one frame followed by an empty frame, give APM its
		// count of Click:2.
		for (int i = 0; i < 2; i++)
		{
			Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
			Frames(1);
			Input.SetTouches();
			Frames(1);
		}
		Seconds(0.6f);
		// Both readouts show 30.00 after 0.6 s of frames, and the APM Framerate text, parsed after
		// its ten-character prefix, is within 0.1 of 30.
		Assert.Equal("30.00", fps.text);
		Assert.Equal("30.00", ngui.text);
		Assert.Contains(GUI.LastFrame, c => c.Text != null && c.Text.StartsWith("Click:2 "));
		Assert.Contains(GUI.LastFrame, c => c.Text != null && c.Text.StartsWith("Framerate:") && Mathf.Abs(float.Parse(c.Text.Substring(10)) - 30f) < 0.1f);

		InvEquipment eq = equipped.GetComponent<InvEquipment>();
		Assert.Equal("Sword", eq.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal("Shield", eq.GetItem(InvBaseItem.Slot.Shield).baseItem.name);
		Assert.Null(equipped.GetComponent<EquipItems>());
		// One click of the random button leaves exactly one non-null item in the previously empty
		// equipment.
		Send(button, "OnClick");
		Assert.Single(random.equippedItems, it => it != null);
		Assert.Empty(Engine.Errors);
	}
}
