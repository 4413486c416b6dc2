/*
 * Builds the tub ride, the rocket ride and the boss stage out of plain GameObjects, then drives
 * each scene with scripted keys, axes, touches and sent messages, stepping the engine by frames or
 * seconds and checking positions, flags, PlayerPrefs and the HUD. The internal helpers (Clips,
 * Child, Box, MainCamera, ControlIos, Hero, GameGUI, Tub, Boss, Prefab, NoErrors) are shared with
 * the other ride tests, and every test ends with NoErrors so any logged engine error fails it.
 * Several helpers find earlier objects by name or tag, so order matters: MainCamera comes before
 * Hero<HeroController>, and GameGUI, which loads a level, is called before anything else is built.
 * State also carries through PlayerPrefs and GameCollection's statics.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>R1-R3: the tub ride, the rocket ride and the boss stage, each built as its scene holds it.</summary>
public class RideTests : GameTest
{
	// ---- scene pieces ----

	static readonly string[] s_HeroClips =
	{
		"act_brinono_standby_01", "act_brinono_injury_01", "act_brinono_death_01", "act_brinono_move_02", "act_brinono_move_03",
		"act_brinono_move_04", "act_brinono_jump_02", "act_brinono_jump_04", "act_brinono_jump_05", "act_brinono_jump_07",
		"act_brinono_grovel_01", "act_brinono_grovel_03", "act_brinono_huff_01", "act_brinono_huff_02", "act_brinono_huff_03",
		"act_brinono_attack_01", "act_brinono_attack_02", "act_brinono_rush_01", "act_brinono_rush_02", "act_brinono_catch_01",
		"act_brinono_catchwall_01", "act_brinono_catchwall_standby_01", "act_brinono_catchwall_move_01", "act_brinono_catchwall_standby_02",
		"act_brinono_catchwall_move_02", "act_brinono_float_01", "act_brinono_rebound_01", "act_brinono_rebound_02", "act_brinono_rebound_03",
		"act_brinono_move_06", "act_brinono_move_07", "act_brinono_barrel_out_1"
	};

	/// <summary>
	/// Each name becomes a 0.5 s AnimationClip registered under that same name, so code that plays
	/// or queries a clip by name finds it. Repeated calls add to the one Animation component
	/// instead of adding a second.
	/// </summary>
	internal static void Clips(GameObject go, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip { name = n, length = 0.5f }, n);
	}

	/// <summary>
	/// A null setup just builds an empty named child, which is enough where the code under test
	/// only looks up a child transform by name.
	/// </summary>
	internal static GameObject Child(Transform parent, string name, System.Action<GameObject> setup = null)
	{
		return Build(name, setup, parent);
	}

	/// <summary>
	/// The tag is what the ride code reacts to ("Ground", "MovePlatform", "DeathArea",
	/// "SaveCarPoint", "RailRay" and so on). Boxes are solid unless trigger is set.
	/// </summary>
	internal static GameObject Box(string name, string tag, Vector3 pos, Vector3 size, bool trigger = false)
	{
		return Build(name, g =>
		{
			g.tag = tag;
			g.transform.position = pos;
			var b = g.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
		});
	}

	internal static Camera MainCamera(Vector3 pos)
	{
		// The world's left is +x: the camera looks down -z.
		return Build("Main Camera", g =>
		{
			// Camera.main finds the camera by this tag, and Hero<HeroController> relies on
			// Camera.main to attach CameraScrolling.
			g.tag = "MainCamera";
			g.transform.position = pos;
			g.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			g.AddComponent<Camera>();
		}).GetComponent<Camera>();
	}

	static PlayerTouchPad Pad(Transform parent, string name, string key, bool left)
	{
		return Child(parent, name, g =>
		{
			g.transform.position = new Vector3(1f, 0f, 0f);
			g.AddComponent<GUITexture>();
			var p = g.AddComponent<PlayerTouchPad>();
			// The key names the input axis or button the pad feeds. The left and right pads both
			// use "Horizontal" and are told apart only by isLeft.
			p.m_strButtonKey = key;
			p.isLeft = left;
		}).GetComponent<PlayerTouchPad>();
	}

	internal static PlayerTouchKeys2 ControlIos()
	{
		// Four pads: two direction halves, jump and assist. The touch-layout test reads the
		// resulting m_touchDirectLeft, m_touchJump and m_touchAssist from this component.
		return Build("ControlIos", g =>
		{
			var k = g.AddComponent<PlayerTouchKeys2>();
			k.m_ObjectDirectLeft = Pad(g.transform, "Left", "Horizontal", true).gameObject;
			k.m_ObjectDirectRight = Pad(g.transform, "Right", "Horizontal", false).gameObject;
			k.m_ObjectJump = Pad(g.transform, "Jump", "Jump", false).gameObject;
			k.m_ObjectAssist = Pad(g.transform, "Assist", "Fire1", false).gameObject;
		}).GetComponent<PlayerTouchKeys2>();
	}

	static void ControlPad()
	{
		// The single-pad layout: one direction pad with m_bButton off, plus jump and assist.
		Build("ControlPad", g =>
		{
			var k = g.AddComponent<PlayerTouchKeys>();
			k.m_ObjectDirect = Pad(g.transform, "Direct", "Horizontal", true).gameObject;
			k.m_ObjectDirect.GetComponent<PlayerTouchPad>().m_bButton = false;
			k.m_ObjectJump = Pad(g.transform, "Jump", "Jump", false).gameObject;
			k.m_ObjectAssist = Pad(g.transform, "Assist", "Fire1", false).gameObject;
		});
	}

	/// <summary>The on-foot hero of a level: ControlPad, PlayingGUI with GameCollection, a SaveList with one checkpoint.</summary>
	internal static GameObject Hero<T>(Vector3 pos) where T : MonoBehaviour
	{
		// Both lookups go by name, so calling Hero twice in one test reuses the first ControlPad
		// and PlayingGUI instead of building duplicates.
		if (!GameObject.Find("ControlPad")) ControlPad();
		if (!GameObject.Find("PlayingGUI")) Build("PlayingGUI", g => g.AddComponent<GameCollection>());
		GameObject save = Build("SaveList", g =>
		{
			// The one save point sits 8 below and 8 toward -z of the birth position, so a revive
			// returns the hero to the birth x. The boss death test relies on this when it expects
			// x near 0.
			GameObject point = Child(g.transform, "Born", p => { p.transform.position = pos - new Vector3(0f, 8f, 8f); Clips(p, "act_savePointIdle", "act_savePointSaving"); p.AddComponent<BornLimit>(); });
			var list = g.AddComponent<SaveList>();
			list.m_ObjSavePoint = new[] { point };
			list.m_iChangeViewLimit = new[] { 0 };
		});
		// The on-foot hero is born into the view of the level's CameraScrolling.
		if (typeof(T) == typeof(HeroController) && !Object.FindObjectOfType(typeof(CameraScrolling)))
			Camera.main.gameObject.AddComponent<CameraScrolling>().m_objViewLimitList = new[] { Build("View", v => v.AddComponent<ViewLimit>()) };
		// The hero is tagged "Player", which the tub, rocket and pit triggers test for.
		return Build("Brinono", g =>
		{
			g.tag = "Player";
			g.transform.position = pos;
			var cc = g.AddComponent<CharacterController>();
			cc.center = new Vector3(0f, 1f, 0f);
			Clips(g, s_HeroClips);
			Child(g.transform, "Body", b => b.AddComponent<MeshRenderer>());
			T hero = g.AddComponent<T>();
			SaveList own = g.GetComponent<SaveList>();
			// If adding T left a SaveList on the hero itself, that list gets the same save points
			// and view limit as the separate SaveList object.
			if (own) { own.m_ObjSavePoint = save.GetComponent<SaveList>().m_ObjSavePoint; own.m_iChangeViewLimit = new[] { 0 }; }
			// T must declare a public field named m_ObjSaveList; otherwise GetField returns null
			// and this line throws. The field points at the hero when it carries its own SaveList,
			// else at the SaveList object.
			typeof(T).GetField("m_ObjSaveList").SetValue(hero, own ? g : save);
		});
	}

	static TextMesh Label(Transform parent, string name)
	{
		return Child(parent, name, g => { g.AddComponent<MeshRenderer>(); g.AddComponent<TextMesh>(); }).GetComponent<TextMesh>();
	}

	static Transform PropTip(Transform parent, string name)
	{
		GameObject tip = Child(parent, name, g => { Clips(g, "propTipAnimate"); Child(g.transform, "Background"); });
		return tip.transform;
	}

	/// <summary>The level HUD (GameGUI with GameUI) on a named save slot, in a level whose name is "LevelW-S".</summary>
	internal static GameUI GameGUI()
	{
		// The level name has the "LevelW-S" form the summary names. One frame is stepped before
		// anything else is built.
		Application.LoadLevel("Level2-6");
		Frames(1);
		// A throwaway ArchiveManager creates save file "Bri" in slot 0 and is destroyed at once,
		// so the only ArchiveManager left is the one on GameGUI.
		var slot = Build("Slot", g => g.AddComponent<ArchiveManager>()).GetComponent<ArchiveManager>();
		slot.setIndex(0);
		slot.CreateFile("Bri", 0);
		Object.DestroyImmediate(slot.gameObject);
		return Build("GameGUI", g =>
		{
			g.AddComponent<ArchiveManager>();
			g.AddComponent<AudioSource>();
			var ui = g.AddComponent<GameUI>();
			// These writes go into GameUI's own arrays and assume it already sizes them to at
			// least 3 blood and 4 icon/reward entries.
			for (int i = 0; i < 3; i++) ui.blood[i] = Child(g.transform, "Blood" + i);
			for (int i = 0; i < 4; i++) { ui.icon[i] = Child(g.transform, "Icon" + i); ui.rewardNum[i] = Label(g.transform, "Num" + i); }
			ui.m_gPropTips = Child(g.transform, "PropTips");
			ui.propTipsLabel = Label(g.transform, "PropTipsLabel");
			// The death screen the tests watch: the crash tests wait for it to become active.
			ui.deadAnimateSp = Child(g.transform, "DeadAnimate", d => Clips(d, "DeadAnimate"));
			ui.m_gHPProp = PropTip(g.transform, "HPProp");
			ui.m_gOwlProp = PropTip(g.transform, "OwlProp");
			ui.m_gOwl = Child(g.transform, "Owl");
			ui.HPPropLabel = Label(g.transform, "HPLabel");
			ui.owlPropLable = Label(g.transform, "OwlLabel");
			ui.m_gGameTimeLabel = Label(g.transform, "TimeLabel");
		}).GetComponent<GameUI>();
	}

	internal static void NoErrors()
	{
		// The failure message lists every recorded error, one per line.
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	// ---- R1: the tub ride ----

	internal static GameObject Tub(GameObject hero, Vector3 pos)
	{
		// Tagged "Player" like the hero, with a trigger box 6 high that reaches from its base to y
		// 6 for touching enemies and checkpoints.
		return Build("Tub", g =>
		{
			g.tag = "Player";
			g.transform.position = pos;
			g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			var box = g.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 3f, 0f);
			box.size = new Vector3(4f, 6f, 4f);
			Clips(g, "act_brinono_tub_move_01", "act_brinono_tub_jump_01", "act_brinono_tub_jump_03", "act_brinono_tub_jump_05",
				"act_brinono_tub_grovel_1", "act_brinono_tub_grovel_2", "act_brinono_tub_in_1", "act_brinono_tub_out_1", "act_brinono_tub_hurt_1");
			g.AddComponent<AudioSource>();
			g.AddComponent<HeroCamera>();
			Child(g.transform, "mo", m => m.AddComponent<MeshRenderer>());
			var t = g.AddComponent<HeroTubController>();
			// The hero it carries; once the tub takes him he is deactivated, and OutCarDetect
			// brings him back.
			t.player = hero.transform;
			t.m_objWheels = new GameObject[4];
			for (int i = 0; i < 4; i++) t.m_objWheels[i] = Child(g.transform, "Wheel" + i);
		});
	}

	[Fact]
	public void TheHeroBoardsTheTubFromAboveItDrivesJumpsDucksAndLetsHimOffAtOutCarDetect()
	{
		MainCamera(new Vector3(0f, 10f, 50f));
		Box("Ground", "Ground", new Vector3(0f, -5f, 0f), new Vector3(2000f, 10f, 50f));
		ControlIos();
		GameObject hero = Hero<HeroController>(new Vector3(0f, 4f, 0f));
		GameObject tub = Tub(hero, Vector3.zero);
		// Half a second is enough for the boarding: the hero is hidden and the tub's body shown.
		Seconds(0.5f);
		Assert.False(hero.activeSelf);
		Assert.True(tub.transform.Find("mo").gameObject.activeSelf);
		float x = tub.transform.position.x;
		Seconds(1f);
		// It drives itself toward -x at its walk speed, 75 a second.
		Assert.InRange(tub.transform.position.x, x - 80f, x - 65f);

		// Space held for 0.3 s lifts the tub above y 10. Within 1.5 s after release it is back on
		// the ground at y 0.
		Input.SetKey(KeyCode.Space, true);
		Seconds(0.3f);
		Input.SetKey(KeyCode.Space, false);
		Assert.True(tub.transform.position.y > 10f, "y " + tub.transform.position.y);
		Seconds(1.5f);
		Assert.InRange(tub.transform.position.y, -0.01f, 0.01f);
		// Holding LeftControl ducks, which is checked by the first grovel clip playing.
		Input.SetKey(KeyCode.LeftControl, true);
		Frames(2);
		Assert.True(tub.animation.IsPlaying("act_brinono_tub_grovel_1"));
		Input.SetKey(KeyCode.LeftControl, false);

		// A platform moving 60 a second under it carries it on top of its own 75: 65.5 in 0.5 s.
		x = tub.transform.position.x;
		GameObject lift = Box("Lift", "MovePlatform", tub.transform.position + new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 50f));
		// Fifteen frames at -2 each move the platform 30; the tub's own drive adds to that.
		for (int i = 0; i < 15; i++) { lift.transform.position += new Vector3(-2f, 0f, 0f); Frames(1); }
		Assert.Equal(65.5f, x - tub.transform.position.x, 1);
		// A trigger 20 ahead in the driving direction: reaching it ends the ride, hiding the tub
		// and showing the hero.
		Box("Out", "Untagged", tub.transform.position + new Vector3(-20f, 2f, 0f), new Vector3(4f, 10f, 50f), true).AddComponent<OutCarDetect>();
		Seconds(1f);
		Assert.False(tub.activeSelf);
		Assert.True(hero.activeSelf);
		NoErrors();
	}

	[Fact]
	public void TheTubKeepsCarCheckpointsAndCrashingIntoADeathAreaShowsTheDeathScreen()
	{
		// The stored car checkpoint is read when the tub starts, so it must be in PlayerPrefs
		// before Tub is built. The tub is built at x 0 and is at x 40 one frame later.
		PlayerPrefs.SetFloat("savePointCarX", 40f);
		PlayerPrefs.SetFloat("savePointCarY", 0f);
		GameUI ui = GameGUI();
		MainCamera(new Vector3(0f, 10f, 50f));
		Box("Ground", "Ground", new Vector3(0f, -5f, 0f), new Vector3(2000f, 10f, 50f));
		ControlIos();
		GameObject hero = Hero<HeroController>(new Vector3(40f, 4f, 10f));
		GameObject tub = Tub(hero, new Vector3(0f, 0f, 10f));
		Frames(1);
		// The saved car checkpoint puts the tub back where it was, on its own depth.
		Assert.Equal(40f, tub.transform.position.x, 3);
		Assert.Equal(10f, tub.transform.position.z, 3);
		Seconds(0.5f);
		// Passing the SaveCarPoint trigger 10 ahead overwrites savePointCarX/Y with that trigger's
		// position. The pit 40 ahead comes after it.
		GameObject check = Box("Check", "SaveCarPoint", tub.transform.position + new Vector3(-10f, 2f, 0f), new Vector3(2f, 10f, 50f), true);
		Box("Pit", "DeathArea", tub.transform.position + new Vector3(-40f, 2f, 0f), new Vector3(2f, 10f, 50f), true);
		Seconds(0.5f);
		Assert.Equal(check.transform.position.x, PlayerPrefs.GetFloat("savePointCarX"), 3);
		Assert.Equal(check.transform.position.y, PlayerPrefs.GetFloat("savePointCarY"), 3);
		Seconds(1f);
		Assert.False(tub.activeSelf);
		// The death screen is not shown at the crash itself but some seconds later.
		Assert.False(ui.deadAnimateSp.activeSelf);
		Seconds(4f);
		Assert.True(ui.deadAnimateSp.activeSelf);
		NoErrors();
	}

	[Theory]
	[InlineData(0, 700f, "Accel Mode")]
	[InlineData(1, 100f, "Manul Mode")]
	public void TheTouchKeysLayOutByControlModeAndTheModeButtonFlipsIt(int mode, float jumpX, string label)
	{
		// Mode 0 puts the jump pad under a touch at x 700, mode 1 under x 100. Mode 1 is the tilt
		// mode: isAccelMove is true exactly when mode is 1.
		PlayerPrefs.SetInt("ControlMode", mode);
		Application.platform = RuntimePlatform.Android;
		PlayerTouchKeys2 keys = ControlIos();
		TextMesh text = Label(null, "ModeLabel");
		GameObject button = Build("ModeButton", g => g.AddComponent<ControlMode>().btnName = text);
		Frames(1);
		Assert.Equal(mode == 1, keys.m_touchDirectLeft.isAccelMove);
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(jumpX, 50f), phase = TouchPhase.Began });
		Frames(1);
		Assert.True(keys.m_touchJump.IsFingerDown());
		Assert.False(keys.m_touchAssist.IsFingerDown());
		// OnClick flips the stored mode (0 to 1 or 1 to 0) and labels the button with the mode now
		// in force. Starting from 0 it reads "Accel Mode"; starting from 1, "Manul Mode".
		button.SendMessage("OnClick");
		Frames(1);
		Assert.Equal(1 - mode, PlayerPrefs.GetInt("ControlMode"));
		Assert.Equal(label, text.text);
		NoErrors();
	}

	[Fact]
	public void TheProgressBarFillsOnTapsOnceAcceptedAndDrainsOnlyAboveItsFloor()
	{
		var bar = Build("Tub", g =>
		{
			var p = g.AddComponent<ProgressBarGUI>();
			// Textures are named so the drawn calls in GUI.LastFrame can be picked out by texture
			// name.
			p.m_textureBackground = new Texture2D(200, 20) { name = "m_textureBackground" };
			p.m_textureForeground = new Texture2D(200, 20) { name = "m_textureForeground" };
			p.m_t2dDamage = new Texture2D(4, 1) { name = "m_t2dDamage" };
			p.m_rectProgress = new Rect(10f, 10f, 0f, 0f);
			p.m_fNoTouchSubPercent = 0.1f;
		}).GetComponent<ProgressBarGUI>();
		// One tap is a touch that begins on one frame and is released on the next, so each tap
		// costs two frames.
		void Tap(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(400f, 200f), phase = TouchPhase.Began });
				Frames(1);
				Input.SetTouches();
				Frames(1);
			}
		}
		Tap(1);
		// Taps before AcceptMouseDown are ignored, so the bar stays at 0.
		Assert.Equal(0f, bar.m_fPercent);
		bar.SendMessage("AcceptMouseDown");
		Tap(10);
		// Each tap adds a twentieth of what was left when taps were accepted.
		Assert.Equal(0.5f, bar.m_fPercent, 3);
		// The drawn foreground width is the fill times the 200-pixel texture width: 0.5 gives 100.
		Assert.Contains(GUI.LastFrame, c => c.Texture == "m_textureForeground" && Mathf.Abs(c.Rect.width - 100f) < 0.01f);
		Seconds(1f);
		// A full second with no taps leaves 0.5 unchanged. Six more taps take it above that level,
		// and within a second it drains, but not below 0.74.
		Assert.Equal(0.5f, bar.m_fPercent, 3);
		Tap(6);
		float full = bar.m_fPercent;
		Seconds(1f);
		Assert.InRange(bar.m_fPercent, 0.74f, full - 0.01f);
		NoErrors();
	}

	// ---- R2: the rocket ride ----

	[Fact]
	public void TheRocketTakesTheHeroClimbsWhileJumpIsHeldBreaksABarrelAndDiesOnAWall()
	{
		GameUI ui = GameGUI();
		MainCamera(new Vector3(0f, 10f, 50f));
		Box("Ground", "Ground", new Vector3(0f, -5f, 0f), new Vector3(2000f, 10f, 50f));
		PlayerTouchKeys2 keys = ControlIos();
		GameObject hero = Hero<HeroController>(new Vector3(0f, 4f, 0f));
		// The rocket is built untagged; the 1.3 s check below expects it to have taken the
		// "Player" tag and hidden the hero.
		GameObject rocket = Build("Rocket", g =>
		{
			g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			var box = g.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.center = new Vector3(0f, 3f, 0f);
			box.size = new Vector3(4f, 6f, 4f);
			Clips(g, "act_heroflyIdle", "act_heroflyJumpdown");
			g.AddComponent<HeroCamera>();
			Child(g.transform, "mo", m => m.AddComponent<MeshRenderer>());
			var r = g.AddComponent<rocketControl>();
			r.player = hero.transform;
			r.m_input = keys;
			r.flyEffect = Child(g.transform, "Fly");
			r.startEffect = Child(g.transform, "Start");
		});
		// Nothing in this scene starts the HUD on its own; the level start does it as the hero's respawn would.
		GameCollection.StartGame();
		Seconds(1.3f);
		Assert.False(hero.activeSelf);
		Assert.True(rocket.CompareTag("Player"));
		Assert.InRange(rocket.transform.position.y, 3f, 5.5f);

		float y = rocket.transform.position.y;
		Input.SetKey(KeyCode.Space, true);
		Seconds(1f);
		Input.SetKey(KeyCode.Space, false);
		float top = rocket.transform.position.y;
		// Holding jump climbs at flyUpSpeed, 5 a second.
		Assert.InRange(top - y, 4.5f, 5.5f);
		// While climbing it also keeps moving toward -x, by more than 4 in that second.
		Assert.True(rocket.transform.position.x < -4f);
		Seconds(0.5f);
		Assert.True(rocket.transform.position.y < top);

		Vector3 at = rocket.transform.position;
		// The SavePoint trigger is 1.5 ahead and the barrel 3 ahead. The saved y is the trigger's
		// y plus 5, while x is the trigger's own.
		GameObject check = Box("Check", "SavePoint", at + new Vector3(-1.5f, 0f, 0f), new Vector3(1f, 20f, 50f), true);
		GameObject barrel = Box("Barrel", "Finish", at + new Vector3(-3f, 0f, 0f), new Vector3(2f, 40f, 50f));
		barrel.AddComponent<PassBarrel>();
		Seconds(1f);
		// PassBarrel's barrel is gone after the rocket reaches it, and the rocket survives.
		Assert.False(barrel);
		Assert.Equal(check.transform.position.x, PlayerPrefs.GetFloat("savePointX"), 3);
		Assert.Equal(check.transform.position.y + 5f, PlayerPrefs.GetFloat("savePointY"), 3);
		Assert.True(rocket.activeSelf);
		// Let go, it lands nose down and stays on the ground while it turns.
		Seconds(3f);
		Assert.InRange(rocket.transform.position.y, -0.1f, 0.5f);
		Assert.Equal(45f, rocket.transform.eulerAngles.x, 1f);

		// An untagged solid wall 2 ahead is enough to destroy the rocket; the death screen follows
		// within a further second.
		Box("Wall", "Untagged", rocket.transform.position + new Vector3(-2f, 0f, 0f), new Vector3(2f, 40f, 50f));
		Seconds(1f);
		Assert.False(rocket.activeSelf);
		Seconds(1f);
		Assert.True(ui.deadAnimateSp.activeSelf);
		NoErrors();
	}

	// ---- R3: the boss stage on mine carts ----

	internal sealed class BossScene
	{
		public Boss01_Stage Stage;
		public MineCarHead Head;
		/// <summary>
		/// The Carts array is handed to the head before any cart exists, and Boss fills its slots
		/// in place, so the head sees every cart through the same array.
		/// </summary>
		public GameObject[] Carts = new GameObject[5];
		public Enemy_Molelittle[] Moles = new Enemy_Molelittle[5];
		public GameObject SpeedUpPrefab, HeartPrefab;
	}

	internal static GameObject Prefab(string name, System.Action<GameObject> setup)
	{
		// A prefab in the stand-in's world: kept far out of every view and reach.
		return Build(name, g => { g.transform.position = new Vector3(0f, -5000f, 0f); setup(g); });
	}

	internal static BossScene Boss(float headX)
	{
		var s = new BossScene();
		// A fixed seed makes the stage's and moles' random choices repeat from run to run.
		Random.InitState(3);
		// The rail is one 4000-wide box tagged "RailRay", centred on x 0, with its top at y 0.
		Box("Rail", "RailRay", new Vector3(0f, -5f, 0f), new Vector3(4000f, 10f, 100f));
		GameObject effect = Prefab("Effect", g => { });
		GameObject shovel = Prefab("Shovel", g => { g.AddComponent<WeaponShovel>(); Child(g.transform, "WeaponShovel"); });
		s.SpeedUpPrefab = Prefab("SpeedUpProp", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<SpeedUp>().m_gEffect = effect;
		});
		s.HeartPrefab = Prefab("Heart", g => { g.AddComponent<MeshRenderer>(); g.AddComponent<BoxCollider>().isTrigger = true; });
		GameObject stage = Build("Enemy", g =>
		{
			Child(g.transform, "SpeedUpProps");
			Child(g.transform, "Hearts");
			GameObject head = Child(g.transform, "MineCarHead", h =>
			{
				h.transform.position = new Vector3(headX, 2f, 0f);
				h.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
				Child(h.transform, "Light", l => l.AddComponent<Light>());
				var mh = h.AddComponent<MineCarHead>();
				mh.m_bLockHorizonalSpeed = true;
				// With no wheels the wheel-turning code has nothing to rotate. The head's own
				// m_mineCar array starts with five empty slots.
				mh.m_objWheels = new GameObject[0];
				mh.m_gMineCar = s.Carts;
				mh.m_mineCar = new MineCar[5];
			});
			for (int i = 0; i < 5; i++)
			{
				GameObject cart = s.Carts[i] = Child(g.transform, "MineCar" + i, c =>
				{
					// Every cart starts at the same spot, 100 behind the head; the head's line
					// code spreads them to their places (see the spacing check in the speed-up
					// test).
					c.transform.position = new Vector3(headX + 100f, 2f, 0f);
					c.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
					Child(c.transform, "Light", l => l.AddComponent<Light>());
					Child(c.transform, "EffectPos");
					Child(c.transform, "StandbyPos", p => p.transform.localPosition = new Vector3(0f, 8f, 0f));
					Child(c.transform, "InitPos", p => p.transform.localPosition = new Vector3(0f, 0f, 0f));
					var mc = c.AddComponent<MineCar>();
					mc.m_bLockHorizonalSpeed = true;
					mc.m_objWheels = new GameObject[0];
					mc.m_gDestroyEffect = effect;
				});
				// The weapon mount is a child of the cart, with its own WeaponPos child that the
				// bomb test moves to set where a thrown weapon starts.
				GameObject weaponPos = Child(cart.transform, "Weapon", w => Child(w.transform, "WeaponPos"));
				// Moles are built at the root, not under their carts; the speed-up test expects a
				// mole to end up parented to its cart.
				s.Moles[i] = Build("Molelittle" + i, m =>
				{
					m.tag = "Enemy";
					m.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
					Child(m.transform, "EnemyAttack", a => a.AddComponent<EnemyAttack>());
					Child(m.transform, "EffectPos");
					Child(m.transform, "Body", b => b.AddComponent<MeshRenderer>());
					Clips(m, "Attack", "GetOutUp", "GetOutFall", "Standby", "GetIn", "BeHurt");
					var ml = m.AddComponent<Enemy_Molelittle>();
					ml.m_gMineCar = cart;
					ml.m_gShovel = shovel;
					ml.m_gWeaponPos = weaponPos;
					// Every mole starts by getting out of its cart; tests switch single moles to
					// shovel or bomb attacks afterwards.
					ml.m_AttackType = Enemy_Molelittle.AttackType.e_AttackType_GetOutMineCar;
				}).GetComponent<Enemy_Molelittle>();
			}
			s.Head = head.GetComponent<MineCarHead>();
			var st = g.AddComponent<Boss01_Stage>();
			st.m_gMineCarHead = head;
			// The stage gets the moles in cart order, so index i here is mole i in every test.
			st.m_gMolelittle = s.Moles.Select(m => m.gameObject).ToArray();
			st.m_gSpeedUpPre = s.SpeedUpPrefab;
			st.m_gHeartPre = s.HeartPrefab;
		});
		s.Stage = stage.GetComponent<Boss01_Stage>();
		return s;
	}

	static T Field<T>(object o, string name)
	{
		// Reads an instance field by name whether public or not. An unknown name makes GetField
		// return null, and GetValue then throws.
		return (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(o);
	}

	[Fact]
	public void BossCartsDriveInLineAndAMoleThrowsAShovelThenCallsASpeedUp()
	{
		MainCamera(new Vector3(-150f, 20f, 150f));
		BossScene boss = Boss(0f);
		boss.Moles[0].m_AttackType = Enemy_Molelittle.AttackType.e_AttackType_OneShovel;
		// Every second throw asks the stage for a speed-up prop, which the later child count
		// checks.
		boss.Moles[0].m_iAttackTimeToNewProp = 2;
		Seconds(1f);
		float headX = boss.Head.transform.position.x;
		Assert.InRange(headX, -110f, -60f);
		// Cart i sits (5 - i) gaps of 15 behind the head, plus the head's own offset of 13.5.
		for (int i = 0; i < 5; i++) Assert.Equal(headX + (5 - i) * 15f + 13.5f, boss.Carts[i].transform.position.x, 3);
		// The mole has been moved under its own cart.
		Assert.Equal(boss.Carts[0].transform, boss.Moles[0].transform.parent);

		Seconds(3.5f);
		Assert.Contains(Engine.Objects, o => o.name == "Shovel(Clone)");
		Seconds(3f);
		// The second throw asks the stage for a speed-up, placed one screen width behind mole 0.
		Transform props = boss.Stage.transform.Find("SpeedUpProps");
		Assert.Equal(1, props.childCount);

		// A platform moving 60 a second under the head carries it on top of its own 100: 78 in 0.5 s.
		headX = boss.Head.transform.position.x;
		GameObject lift = Box("Lift", "MovePlatform", boss.Head.transform.position + new Vector3(0f, -0.5f, 0f), new Vector3(100f, 1f, 100f));
		for (int i = 0; i < 15; i++) { lift.transform.position += new Vector3(-2f, 0f, 0f); Frames(1); }
		Assert.Equal(78f, headX - boss.Head.transform.position.x, 1);
		NoErrors();
	}

	[Fact]
	public void ASpeedUpLeavingTheViewIsReplacedAndAHeartLeavingItIsRemoved()
	{
		Vector3 away = new Vector3(5000f, 5000f, 1000f);
		// The camera is placed far from everything, so no prop is in view until it is moved next
		// to one.
		Camera cam = MainCamera(away);
		BossScene boss = Boss(0f);
		boss.Moles[0].m_AttackType = Enemy_Molelittle.AttackType.e_AttackType_OneShovel;
		// With a value of 1 the very first throw asks for a speed-up.
		boss.Moles[0].m_iAttackTimeToNewProp = 1;
		Seconds(4f);
		Transform props = boss.Stage.transform.Find("SpeedUpProps");
		Transform first = props.GetChild(0);
		// One frame in view, then out of view again, is what makes the prop count as having left
		// the view.
		cam.transform.position = first.position + new Vector3(0f, 0f, 100f);
		Frames(1);
		cam.transform.position = away;
		Frames(2);
		// SpeedUp asks for its replacement by a name Boss01_Stage receives.
		Assert.False(first);
		Assert.Equal(1, props.childCount);

		Seconds(6f);
		Transform hearts = boss.Stage.transform.Find("Hearts");
		Transform heart = hearts.GetChild(0);
		Assert.NotNull(heart.GetComponent<DestroyObjInvisible>());
		// A heart that has never been seen survives frames out of view; only one that was seen and
		// then left the view is removed.
		Frames(3);
		Assert.True(heart);
		cam.transform.position = heart.position + new Vector3(0f, 0f, 100f);
		Frames(1);
		cam.transform.position = away;
		Frames(2);
		Assert.False(heart);
		NoErrors();
	}

	[Fact]
	public void TheBossHeroTakesASpeedUpAndStompsAMoleOutOfItsCartToTheNextStage()
	{
		MainCamera(new Vector3(0f, 20f, 150f));
		BossScene boss = Boss(0f);
		// One kill per stage is enough to move the stage on.
		boss.Stage.m_iKillEnemyNumAtStage = new[] { 1, 1, 1 };
		boss.Moles[0].m_AttackType = Enemy_Molelittle.AttackType.e_AttackType_OneShovel;
		// The horizontal speed locks are released on the head and every cart for this test.
		boss.Head.m_bLockHorizonalSpeed = false;
		foreach (GameObject c in boss.Carts) c.GetComponent<MineCar>().m_bLockHorizonalSpeed = false;
		GameObject hero = Hero<HeroController_Boss1>(new Vector3(-60f, 0f, 0f));
		Box("Ground", "Ground", new Vector3(-60f, -1f, 0f), new Vector3(20f, 2f, 50f));
		Frames(1);
		boss.Stage.SendMessage("NewSpeedUpProps");
		Frames(1);
		// Placing the hero on the prop collects it: the stage stays at 1, and mole 0 now throws
		// bombs.
		hero.transform.position = boss.Stage.transform.Find("SpeedUpProps").GetChild(0).position;
		Frames(2);
		Assert.Equal(1, boss.Stage.m_iNowStage);
		Assert.Equal(Enemy_Molelittle.AttackType.e_AttackType_Bomb, boss.Moles[0].m_AttackType);

		// What the tub sends when it catches up with the carts: the running stage.
		boss.Stage.SendMessage("GotoSecondStage");
		Seconds(7f);
		// Above y 8 means the mole has risen out of its cart toward its standby point 8 above the
		// cart. The hero is dropped 4 above it to stomp it.
		Enemy_Molelittle mole = boss.Moles.First(m => m.m_bIsOuting && m.transform.position.y > 8f);
		Vector3 top = mole.transform.position;
		hero.transform.position = top + new Vector3(0f, 4f, 0f);
		Seconds(0.5f);
		// One stomp with a kill target of 1 moves the running stage from 1 to 2 and switches the
		// mole's collider off.
		Assert.Equal(1, boss.Stage.m_iGlobalStage);
		Assert.Equal(2, boss.Stage.m_iNowStage);
		Assert.False(mole.GetComponent<BoxCollider>().enabled);
		NoErrors();
	}

	[Fact]
	public void TheBossHeroDiesInADeathAreaAndRevivesAtTheCheckpointForABamboo()
	{
		Box("Ground", "Ground", new Vector3(0f, -1f, 0f), new Vector3(400f, 2f, 50f));
		GameObject hero = Hero<HeroController_Boss1>(new Vector3(0f, 0f, 0f));
		var ctrl = hero.GetComponent<HeroController_Boss1>();
		Seconds(0.5f);
		// The bamboo count is read after the hero settles. A death in a pit should cost exactly
		// one, while the life count reads 3.
		int bamboo = GameCollection.s_iBamboo;
		Box("Pit", "DeathArea", new Vector3(30f, 1f, 0f), new Vector3(4f, 4f, 50f), true);
		hero.transform.position = new Vector3(30f, 0f, 0f);
		Frames(2);
		Assert.Equal(HeroController_Boss1.eMotion.e_Motion_Die, ctrl.m_eMotion);
		Seconds(3.5f);
		Assert.Equal(bamboo - 1, (int)GameCollection.s_iBamboo);
		Assert.Equal(3, GameCollection.GetLifeCount());
		// The revive puts the hero back at the save point's x, the birth x of 0.
		Assert.InRange(hero.transform.position.x, -0.5f, 0.5f);
		Assert.NotEqual(HeroController_Boss1.eMotion.e_Motion_Die, ctrl.m_eMotion);
		NoErrors();
	}

	[Fact]
	public void TheBossHeroIsCarriedByAMovingPlatformOnlyWhileOnIt()
	{
		Box("Ground", "Ground", new Vector3(0f, -5f, 0f), new Vector3(400f, 10f, 50f));
		GameObject plat = Box("Platform", "MovePlatform", new Vector3(0f, 10f, 0f), new Vector3(10f, 2f, 50f));
		GameObject hero = Hero<HeroController_Boss1>(new Vector3(0f, 12f, 0f));
		Seconds(0.5f);
		for (int i = 0; i < 20; i++)
		{
			// Twenty frames at 0.5 each carry the platform 10 along +x. Space is held on frames 10
			// to 12, so the hero rides about half of that before jumping off.
			plat.transform.position += new Vector3(0.5f, 0f, 0f);
			// The hero jumps off the moving platform.
			Input.SetKey(KeyCode.Space, i >= 10 && i < 13);
			Frames(1);
		}
		Assert.InRange(hero.transform.position.x, 4f, 11f);
		// With the platform dropped far below, the hero stands on the ground, and his x must not
		// change over the next second.
		plat.transform.position = new Vector3(0f, -100f, 0f);
		Seconds(1.5f);
		float x = hero.transform.position.x;
		Seconds(1f);
		Assert.Equal(x, hero.transform.position.x, 2);
		NoErrors();
	}
}
