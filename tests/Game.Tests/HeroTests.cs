using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Records the messages the hero sends to the objects around it.</summary>
public class HeroProbe : MonoBehaviour
{
	/// <summary>
	/// Names are appended in arrival order and never cleared here, so Assert.Equal on the whole
	/// list checks both which messages came and their sequence.
	/// </summary>
	public List<string> Got = new List<string>();
	/// <summary>
	/// SendMessage finds these private handlers by name, so a renamed handler shows up as a failed
	/// assertion, not a build error; BeBlow's side flag is not recorded, only its arrival.
	/// </summary>
	void BeBlow(bool heroOnRight) { Got.Add("BeBlow"); }
	void ReInstanll() { Got.Add("ReInstanll"); }
	void Fire() { Got.Add("Fire"); }
	void ReleaseControl() { Got.Add("ReleaseControl"); }
	void PlayJumpAnimation() { Got.Add("PlayJumpAnimation"); }
}

/// <summary>The hero plays (H1-H6): a small level with ground, checkpoints, the control pad, the camera rig and the hero.</summary>
public class HeroTests : GameTest
{
	/// <summary>
	/// Each name gets the act_brinono_ prefix in Level, so every listed clip exists on the hero's
	/// Animation, all with the same 0.5 s length.
	/// </summary>
	static readonly string[] s_Clips =
	{
		"standby_01", "injury_01", "death_01", "move_02", "move_03", "move_04", "move_06", "move_07", "jump_02", "jump_04", "jump_05",
		"jump_07", "grovel_01", "grovel_03", "huff_01", "huff_02", "huff_03", "attack_01", "attack_02", "rush_01", "rush_02", "catch_01",
		"catchwall_01", "catchwall_standby_01", "catchwall_move_01", "catchwall_standby_02", "catchwall_move_02", "float_01",
		"rebound_01", "rebound_02", "rebound_03", "barrel_out_1"
	};

	/// <summary>
	/// Set by Level and reused by the test body; tests that build their own hero leave these unset.
	/// </summary>
	GameObject m_Hero, m_Map, m_Camera;
	/// <summary>
	/// Index 0 sits at x 0 and index 1 at x -40; the same array is handed to the hero's SaveList.
	/// </summary>
	GameObject[] m_Saves;
	HeroController m_Ctrl;
	PlayerTouchKeys m_Keys;

	/// <summary>
	/// Reuses an Animation already on the object, so calling twice adds clips to one component;
	/// each clip is registered under its own name.
	/// </summary>
	static void Clips(GameObject go, float length, params string[] names)
	{
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip { name = n, length = length }, n);
	}

	/// <summary>
	/// Goes through Build, so tag, position and collider size are set before the object is active;
	/// the trigger boxes are the zones tests step into (blowable flower, pit, pickups).
	/// </summary>
	static GameObject Box(string name, Vector3 pos, Vector3 size, string tag = null, bool trigger = false, Transform parent = null)
	{
		return Build(name, go =>
		{
			if (tag != null) go.tag = tag;
			go.transform.position = pos;
			BoxCollider b = go.AddComponent<BoxCollider>();
			b.size = size;
			b.isTrigger = trigger;
		}, parent);
	}

	/// <summary>
	/// The GUITexture is added before PlayerTouchPad, both while inactive; a button pad names the
	/// input button it reads, and the non-button pad is the direction pad, flagged as the left one.
	/// </summary>
	static GameObject Pad(string name, string button, bool isButton)
	{
		return Build(name, go =>
		{
			go.AddComponent<GUITexture>();
			PlayerTouchPad p = go.AddComponent<PlayerTouchPad>();
			p.m_strButtonKey = button;
			p.m_bButton = isButton;
			p.isLeft = !isButton;
		});
	}

	/// <summary>
	/// The three pads are built first, so they are already active when the ControlPad that
	/// references them is switched on; direction has no button name, jump reads Jump and assist
	/// reads Fire2, the buttons Tap presses.
	/// </summary>
	static PlayerTouchKeys ControlPad()
	{
		GameObject direct = Pad("Direct", "", false), jump = Pad("Jump", "Jump", true), assist = Pad("Assist", "Fire2", true);
		return Build("ControlPad", go =>
		{
			PlayerTouchKeys k = go.AddComponent<PlayerTouchKeys>();
			k.m_ObjectDirect = direct;
			k.m_ObjectJump = jump;
			k.m_ObjectAssist = assist;
		}).GetComponent<PlayerTouchKeys>();
	}

	/// <summary>Ground at y 0, two checkpoints (x 0 and -40, z -8 as the lane is 8 behind them), the pad, the camera rig, the hero.</summary>
	void Level(int bamboo = 1)
	{
		// GameCollection comes first and the hero after the map and checkpoints it is given; the
		// views and camera need the hero's transform, so they come last.
		Build("PlayingGUI", go => go.AddComponent<GameCollection>());
		m_Keys = ControlPad();
		m_Map = Build("Map", null);
		// Centred at y -5 with height 10, the top face is at y 0; it spans x -200 to 200 and is
		// parented under Map, which the hero gets as m_tfMap.
		Box("Ground", new Vector3(0, -5, 0), new Vector3(400, 10, 40), parent: m_Map.transform);
		m_Saves = new GameObject[2];
		for (int i = 0; i < 2; i++)
			m_Saves[i] = Build("Save" + i, go =>
			{
				// x = -40 * i gives 0 for Save0 and -40 for Save1; H3 moves the hero to x -40 to
				// reach the second one.
				go.transform.position = new Vector3(-40 * i, 0, -8);
				// 40 deep around z -8, the collider spans z -28 to 12, so the hero's lane at z 0
				// passes through it.
				go.AddComponent<BoxCollider>().size = new Vector3(6, 10, 40);
				Clips(go, 0.5f, "act_savePointIdle", "act_savePointSaving", "act_savePointSaved");
				go.AddComponent<BornLimit>();
			}, m_Map.transform);
		m_Hero = Build("Hero", go =>
		{
			go.tag = "Player";
			// Centre 2.5 with height 5 puts the capsule's bottom at the hero's origin, so a
			// grounded hero's y sits near the ground top, which the jump heights are measured
			// from.
			CharacterController cc = go.AddComponent<CharacterController>();
			cc.radius = 1.5f;
			cc.height = 5f;
			cc.center = new Vector3(0, 2.5f, 0);
			Clips(go, 0.5f, System.Array.ConvertAll(s_Clips, c => "act_brinono_" + c));
			SaveList save = go.AddComponent<SaveList>();
			save.m_ObjSavePoint = m_Saves;
			// Two entries, one per checkpoint, matching the two views built below; H3 expects view
			// index 1 after respawning at the second checkpoint.
			save.m_iChangeViewLimit = new[] { 0, 1 };
			HeroController h = go.AddComponent<HeroController>();
			h.m_ObjSaveList = go;
			h.m_tfMap = m_Map.transform;
			ArgsCameraTarget args = go.AddComponent<ArgsCameraTarget>();
			// H6 expects the camera goal 2.5 ahead of the walking hero, within this 5 limit.
			args.m_vec2MaxLookAhead = new Vector2(5, 5);
			Build("Body", b => b.AddComponent<MeshRenderer>(), go.transform);
			Build("Detect", d =>
			{
				BoxCollider b = d.AddComponent<BoxCollider>();
				// 16 wide centred on the hero, the box reaches 8 either side along x; the H2
				// enemies placed 4 to 6 away fall inside it.
				b.size = new Vector3(16, 5, 10);
				b.center = new Vector3(0, 2.5f, 0);
				d.AddComponent<HeroDetectEnemy>();
			}, go.transform);
		});
		m_Ctrl = m_Hero.GetComponent<HeroController>();
		GameObject[] views = new GameObject[2];
		for (int i = 0; i < 2; i++)
			views[i] = Build("View" + i, go =>
			{
				ViewLimit v = go.AddComponent<ViewLimit>();
				v.m_tfCameraFocus = m_Hero.transform;
				// The rect covers x -200 to 200 and y -20 to 180; H6 expects the camera held with
				// its view's bottom on y -20.
				v.m_rectArea = new Rect(-200, -20, 400, 200);
				// View 0 is 50 back and view 1 is 70 back; H6 checks the camera's z against both.
				v.m_fCameraDefaultDistance = 50 + 20 * i;
			});
		m_Camera = Build("Camera", go =>
		{
			go.tag = "MainCamera";
			// Turned 180° about y, the camera looks down -z and its right is world -x, which is
			// why Right walks the hero toward -x.
			go.transform.rotation = Quaternion.Euler(0, 180, 0);
			go.AddComponent<Camera>();
			go.AddComponent<CameraScrolling>().m_objViewLimitList = views;
		});
		// What the loaded save slot holds when a level starts.
		GameCollection.s_eShopTool = new MagicNum(0);
		// Set after RestoreStatics and before the first frame; with bamboo 1, H3 expects exactly
		// one respawn and then the hero stays dead.
		GameCollection.s_iBamboo = new MagicNum(bamboo);
		// One step so the freshly built level has run a frame before the test acts.
		Frames(1);
	}

	/// <summary>
	/// After the hold, one more frame so the release is seen before the caller goes on.
	/// </summary>
	static void Hold(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Seconds(seconds);
		Input.SetKey(key, false);
		Frames(1);
	}

	/// <summary>
	/// Each tap is one frame down and one up, so two taps take four frames; H1 expects that to read
	/// as a tap count of 2.
	/// </summary>
	static void Tap(string button, int times = 1)
	{
		for (int i = 0; i < times; i++)
		{
			Input.SetButton(button, true);
			Frames(1);
			Input.SetButton(button, false);
			Frames(1);
		}
	}

	/// <summary>
	/// Steps seconds * 30 frames, rounded, taking the highest y after each; 1.5 s gives 45 samples,
	/// and zero seconds returns float.MinValue.
	/// </summary>
	float Top(float seconds)
	{
		float top = float.MinValue;
		for (int i = 0; i < Mathf.RoundToInt(seconds * 30); i++)
		{
			Frames(1);
			top = Mathf.Max(top, m_Hero.transform.position.y);
		}
		return top;
	}

	// ---- H1 ----

	[Fact]
	public void KeysAndTouchesBecomeThePadsDirectionJumpAndAssistWithTapCounts()
	{
		// No level here: only the pads, read from keyboard and buttons on the default platform.
		PlayerTouchKeys keys = ControlPad();
		Frames(1);
		Input.SetKey(KeyCode.RightArrow, true);
		Input.SetKey(KeyCode.DownArrow, true);
		Input.SetButton("Jump", true);
		Frames(1);
		// Right and Down together give (1, -1): x from the horizontal arrows, y negative for Down.
		Assert.Equal(new Vector2(1, -1), keys.m_touchDirect.m_vec2Position);
		// True on the first read after the press and false on the next read in the same frame,
		// while IsFingerDown stays true.
		Assert.True(keys.m_touchJump.IsFingerNewDown());
		Assert.False(keys.m_touchJump.IsFingerNewDown());
		Assert.True(keys.m_touchJump.IsFingerDown());
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetKey(KeyCode.DownArrow, false);
		Input.SetButton("Jump", false);
		Tap("Fire2", 2);
		Assert.Equal(2, keys.m_touchAssist.m_iTapCount);
		Assert.False(keys.m_touchJump.IsFingerDown());
		// A second with no taps clears the assist tap count back to 0.
		Seconds(1f);
		Assert.Equal(0, keys.m_touchAssist.m_iTapCount);

		// On a phone the pads read touches inside the rect their owner gives them.
		Engine.Reset();
		// Reset cleared all objects, so a fresh pad set is built after switching to Android.
		Application.platform = RuntimePlatform.Android;
		keys = ControlPad();
		Frames(1);
		// As PlayerTouchKeys2 does: the pad's image sits at the right edge, its touch rect reaches back from it.
		keys.m_touchDirect.transform.position = new Vector3(1, 0, 0);
		// With the image at x 1 and a width of -Screen.width, the touch rect reaches left from the
		// right edge, 150 high; the touch at (40, 40) is expected to count on the pad.
		keys.m_touchDirect.AdjustResolution(-Screen.width, 150);
		Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(40, 40), phase = TouchPhase.Began });
		Frames(1);
		// The touch well to the left of the pad's image reads as full left, (-1, 0).
		Assert.Equal(new Vector2(-1, 0), keys.m_touchDirect.m_vec2Position);
		Assert.True(keys.m_touchDirect.IsFingerDown());
		// Ending the touch records its tap count of 2 and drops the direction to zero; only an
		// empty touch list clears finger-down.
		Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(40, 40), phase = TouchPhase.Ended, tapCount = 2 });
		Frames(1);
		Assert.Equal(2, keys.m_touchDirect.m_iTapCount);
		Assert.Equal(Vector2.zero, keys.m_touchDirect.m_vec2Position);
		Input.SetTouches();
		Frames(1);
		Assert.False(keys.m_touchDirect.IsFingerDown());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ButtonChecksCountKeysOnDesktopAndNguiPressesOnPhones()
	{
		// Each ButtonCheck gets a BoxCollider beside it and its type set before activation.
		ButtonCheck Check(ButtonCheck.ButtonType type) => Build(type.ToString(), go =>
		{
			go.AddComponent<BoxCollider>();
			go.AddComponent<ButtonCheck>().buttonType = type;
		}).GetComponent<ButtonCheck>();
		UserInput input = Build("UserInput", go => go.AddComponent<UserInput>()).GetComponent<UserInput>();
		input.m_assistBtn = Check(ButtonCheck.ButtonType.skillBtn);
		input.m_MoveLeft = Check(ButtonCheck.ButtonType.leftBtn);
		Frames(1);
		Tap("Fire2", 2);
		Assert.Equal(2, input.m_assistBtn.TapCount());
		Input.SetKey(KeyCode.LeftArrow, true);
		Frames(1);
		Assert.True(input.m_MoveLeft.IsFingerDown());
		Assert.False(input.m_assistBtn.IsFingerDown());
		// A second with no taps clears the count, as with the touch pads.
		Seconds(1f);
		Assert.Equal(0, input.m_assistBtn.TapCount());

		Engine.Reset();
		// On iPhone the check starts disabled and is driven only by OnPress messages.
		Application.platform = RuntimePlatform.IPhonePlayer;
		ButtonCheck skill = Check(ButtonCheck.ButtonType.skillBtn);
		Assert.False(skill.enabled);
		// Three press and release pairs, one frame apart, count as three taps.
		for (int i = 0; i < 3; i++)
		{
			skill.gameObject.SendMessage("OnPress", true);
			Frames(1);
			skill.gameObject.SendMessage("OnPress", false);
			Frames(1);
		}
		Assert.Equal(3, skill.TapCount());
		// A press with no frame step already reads as finger-down.
		skill.gameObject.SendMessage("OnPress", true);
		Assert.True(skill.IsFingerDown());
		Seconds(1f);
		Assert.Equal(0, skill.TapCount());
		Assert.Empty(Engine.Errors);
	}

	// ---- H2 ----

	[Fact]
	public void WalkingMovesAndTurnsTheHeroAndShortAndHeldJumpsReachDifferentHeights()
	{
		Level();
		Seconds(1f);
		// One second lets the hero settle onto the ground before the start position is taken.
		Assert.True(m_Ctrl.IsGrounded());
		Vector3 start = m_Hero.transform.position;
		Assert.Equal(0f, start.z);
		// Right on the pad walks toward -x (the camera looks down -z) and turns the hero.
		Input.SetKey(KeyCode.RightArrow, true);
		Seconds(1f);
		Assert.Equal(HeroController.eMotion.e_Motion_Move, m_Ctrl.m_eMotion);
		// One second of walking must cover more than 15 units toward -x.
		Assert.True(m_Hero.transform.position.x < start.x - 15f);
		// Facing is the sign of localScale.x: negative after walking toward -x, positive two
		// frames into Left.
		Assert.True(m_Hero.transform.localScale.x < 0f);
		Input.SetKey(KeyCode.RightArrow, false);
		Seconds(1f);
		Assert.Equal(HeroController.eMotion.e_Motion_Stand, m_Ctrl.m_eMotion);
		Input.SetKey(KeyCode.LeftArrow, true);
		Frames(2);
		Assert.True(m_Hero.transform.localScale.x > 0f);
		Input.SetKey(KeyCode.LeftArrow, false);
		Seconds(1f);

		float ground = m_Hero.transform.position.y;
		Tap("Jump");
		// Heights are taken from the standing y; one tap must peak between m_fMinHeight and 4
		// above it, while holding Jump for the full 1.5 s must beat m_fMaxHeight by more than 5.
		float low = Top(1.5f) - ground;
		Assert.True(m_Ctrl.IsGrounded());
		Input.SetButton("Jump", true);
		float high = Top(1.5f) - ground;
		Input.SetButton("Jump", false);
		Seconds(0.5f);
		Assert.InRange(low, m_Ctrl.m_fMinHeight, m_Ctrl.m_fMinHeight + 4f);
		Assert.True(high > m_Ctrl.m_fMaxHeight + 5f, "held jump " + high);
		Assert.True(m_Ctrl.IsGrounded());
		Assert.Equal(HeroController.eJump.e_Jump_Ground, m_Ctrl.m_eJump);
		// The hero never leaves the lane at z 0.
		Assert.Equal(0f, m_Hero.transform.position.z);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Move-limit points sit 5 either side of the enemy along x; m_bCanControl is false on its
	/// EnemyController.
	/// </summary>
	static GameObject Enemy(Vector3 pos)
	{
		return Build("Enemy", go =>
		{
			go.transform.position = pos;
			Clips(go, 0.5f, "Standby", "Walk", "BeAttack", "Death", "Dizzy", "Attack", "BigJumpDown");
			Build("MoveLimitPoint01", c => c.transform.position = pos + new Vector3(-5, 0, 0), go.transform);
			Build("MoveLimitPoint02", c => c.transform.position = pos + new Vector3(5, 0, 0), go.transform);
			Build("EnemyAttack", c => c.AddComponent<EnemyAttack>(), go.transform);
			Build("Body", c => c.AddComponent<MeshRenderer>(), go.transform);
			Build("AI", c => c.AddComponent<EnemyAI>(), go.transform);
			go.AddComponent<EnemyController>().m_bCanControl = false;
		});
	}

	[Fact]
	public void CrouchBlowReachesABlowableDoubleTapHitsAnEnemyInRangeAndStompingBounces()
	{
		Level();
		Seconds(1f);
		// Crouching straight from a walk keeps the hero facing -x.
		Input.SetKey(KeyCode.RightArrow, true);
		Seconds(0.3f);
		Input.SetKey(KeyCode.DownArrow, true);
		Frames(1);
		Input.SetKey(KeyCode.RightArrow, false);
		Vector3 at = m_Hero.transform.position;
		// Placed 3 toward -x, in front of the hero; centred 2.5 up with height 5, the trigger
		// spans the hero's body height.
		HeroProbe flower = Box("Flower", at + new Vector3(-3, 2.5f, 0), new Vector3(4, 5, 10), "BeBlow", true).AddComponent<HeroProbe>();
		Input.SetKey(KeyCode.DownArrow, true);
		Seconds(0.7f);
		Assert.Equal(HeroController.eMotion.e_Motion_Crouch, m_Ctrl.m_eMotion);
		// Holding assist while crouched must switch to the blow motion and send BeBlow to the
		// flower within 0.5 s.
		Input.SetButton("Fire2", true);
		Seconds(0.5f);
		Assert.Equal(HeroController.eMotion.e_Motion_Blow, m_Ctrl.m_eMotion);
		Assert.Contains("BeBlow", flower.Got);
		Input.SetButton("Fire2", false);
		Input.SetKey(KeyCode.DownArrow, false);
		Object.Destroy(flower.gameObject);
		Seconds(1f);
		Assert.Equal(HeroController.eMotion.e_Motion_Stand, m_Ctrl.m_eMotion);

		// 6 toward -x from where the crouch began, inside the 8-unit reach of the hero's Detect
		// box.
		EnemyHealth near = Enemy(at + new Vector3(-6, 1, 0)).GetComponent<EnemyHealth>();
		Frames(2);
		// A double tap of assist attacks; the enemy in range is expected at 0 health at once.
		Tap("Fire2", 2);
		Assert.Equal(HeroController.eMotion.e_Motion_Attack, m_Ctrl.m_eMotion);
		Assert.Equal(0, near.m_iCurrentHealth);
		Seconds(2f);
		// An enemy removed while in range (one that does not come back) leaves the next in range still hit.
		GameObject gone = Enemy(at + new Vector3(-5, 1, 0));
		Frames(2);
		// Destroyed after two frames, so it was already in range; the enemy at -4 must still be
		// hit.
		Object.Destroy(gone);
		EnemyHealth next = Enemy(at + new Vector3(-4, 1, 0)).GetComponent<EnemyHealth>();
		Frames(2);
		Tap("Fire2", 2);
		Assert.Equal(0, next.m_iCurrentHealth);
		Seconds(2f);

		// The hero is then dropped from y 6 onto this enemy at x 60.
		EnemyHealth below = Enemy(new Vector3(60, 1, 0)).GetComponent<EnemyHealth>();
		Frames(1);
		m_Ctrl.SetPosition(new Vector3(60, 6, 0));
		float top = Top(1.5f);
		Assert.Equal(0, below.m_iCurrentHealth);
		// Dropped from 6, it bounces far higher.
		Assert.True(top > 9f, "bounce " + top);
		// Stomping costs no life: the count stays at 3.
		Assert.Equal(3, GameCollection.GetLifeCount());
		Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
	}

	[Fact]
	public void RushGrabAndClimbRidingBouncePadAndBarrelHandOver()
	{
		Level();
		Seconds(1f);
		// Jump at a layer-9 wall, grab it with assist and climb it.
		GameObject wall = Box("Wall", new Vector3(-10, 20, 0), new Vector3(2, 40, 40));
		wall.layer = 9;
		Input.SetKey(KeyCode.RightArrow, true);
		Frames(3);
		Tap("Jump");
		Input.SetButton("Fire2", true);
		// Steps up to 20 frames, stopping as soon as the grab starts, so the assert below fails
		// only if no grab came in 20 frames.
		for (int i = 0; i < 20 && m_Ctrl.m_eMotion != HeroController.eMotion.e_Motion_Grab; i++) Frames(1);
		Input.SetKey(KeyCode.RightArrow, false);
		Input.SetButton("Fire2", false);
		Assert.Equal(HeroController.eMotion.e_Motion_Grab, m_Ctrl.m_eMotion);
		float y = m_Hero.transform.position.y;
		Hold(KeyCode.UpArrow, 0.5f);
		// Half a second holding Up must climb more than 8.
		Assert.True(m_Hero.transform.position.y > y + 8f, "climbed to " + m_Hero.transform.position.y);
		Tap("Jump");
		Assert.Equal(HeroController.eMotion.e_Motion_Move, m_Ctrl.m_eMotion);
		Object.Destroy(wall);
		// x 150 is still over the ground, which spans -200 to 200.
		m_Ctrl.SetPosition(new Vector3(150, 1, 0));
		Seconds(1f);

		// Rush: assist while walking.
		Input.SetKey(KeyCode.RightArrow, true);
		Seconds(0.5f);
		Input.SetButton("Fire2", true);
		Frames(1);
		Assert.Equal(HeroController.eMotion.e_Motion_Rush, m_Ctrl.m_eMotion);
		float x = m_Hero.transform.position.x;
		Seconds(0.3f);
		// Over 0.3 s the rush must cover more than 1.5 times the walk distance, m_fWalkSpeed *
		// 0.3.
		Assert.True(x - m_Hero.transform.position.x > m_Ctrl.m_fWalkSpeed * 0.3f * 1.5f);
		Seconds(0.5f);
		// After 0.8 s the rush is over and the hero is back to walking, though assist is still
		// held.
		Assert.Equal(HeroController.eMotion.e_Motion_Move, m_Ctrl.m_eMotion);
		Input.SetButton("Fire2", false);
		Input.SetKey(KeyCode.RightArrow, false);
		Seconds(1f);

		// Riding a moving platform.
		GameObject lift = Box("Lift", new Vector3(60, 2, 0), new Vector3(10, 4, 40), "MovePlatform");
		m_Ctrl.SetPosition(new Vector3(60, 5, 0));
		Seconds(0.5f);
		x = m_Hero.transform.position.x;
		// Twenty steps of 0.2 move the lift 4 along x; a riding hero must move 3.5 to 4.5.
		for (int i = 0; i < 20; i++)
		{
			lift.transform.position += new Vector3(0.2f, 0, 0);
			Frames(1);
		}
		Assert.InRange(m_Hero.transform.position.x - x, 3.5f, 4.5f);

		// A bounce pad throws the hero up.
		HeroProbe pad = Box("Flower", new Vector3(120, 1, 0), new Vector3(10, 2, 40), "JumpPlatform").AddComponent<HeroProbe>();
		m_Ctrl.SetPosition(new Vector3(120, 3, 0));
		float top = Top(1.5f);
		Assert.Contains("PlayJumpAnimation", pad.Got);
		// The pad's top is at y 2, so the peak must beat that plus FlowerJumpHeight, less 1.
		Assert.True(top > 2f + m_Ctrl.FlowerJumpHeight - 1f, "bounce " + top);
		Seconds(1f);

		// A barrel takes control of the hero, fires on jump and hands it back.
		HeroProbe barrel = Build("Barrel", go => { go.tag = "Barrel"; go.AddComponent<HeroProbe>(); }).GetComponent<HeroProbe>();
		// GetControl hides the hero by scaling it to zero; Jump then sends Fire to the barrel, and
		// ReleaseControl sends ReleaseControl and restores scale one.
		m_Hero.SendMessage("GetControl", barrel.transform);
		Assert.Equal(Vector3.zero, m_Hero.transform.localScale);
		Tap("Jump");
		Assert.Equal(new[] { "Fire" }, barrel.Got);
		m_Ctrl.ReleaseControl();
		Assert.Equal(new[] { "Fire", "ReleaseControl" }, barrel.Got);
		Assert.Equal(Vector3.one, m_Hero.transform.localScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StandingOnASeesawEndTiltsItThatWayAndTheMiddleOrSteppingOffLetsItEaseBack()
	{
		Level();
		GameObject anchor = Build("Anchor", go => go.transform.position = new Vector3(100, 1, 0));
		// The board is a child of Anchor, and Tilt reads the anchor's rotation, not the board's.
		seesawController seesaw = Box("Seesaw", new Vector3(100, 1, 0), new Vector3(12, 1, 40), "MovePlatform", parent: anchor.transform).AddComponent<seesawController>();
		// DeltaAngle maps eulerAngles.z from 0..360 into -180..180, so 357 reads as -3.
		float Tilt() => Mathf.DeltaAngle(0f, anchor.transform.eulerAngles.z);
		// Places the hero x from the board's centre, 2 up, waits, and returns the tilt.
		float Stand(float x, float seconds = 2f)
		{
			m_Ctrl.SetPosition(new Vector3(100 + x, 2, 0));
			Seconds(seconds);
			return Tilt();
		}
		// Each end tilts the board its way; the middle or stepping off lets it ease more than halfway back.
		float right = Stand(2f);
		Assert.True(right < -3f, "tilt " + right);
		// The middle must ease the tilt more than halfway back: with right at -6, between -3 and
		// 0.
		Assert.InRange(Stand(0f), right / 2f, 0f);
		float left = Stand(-2f);
		Assert.True(left > 3f, "tilt " + left);
		// x -50 is off the board; the tilt must fall from left to below half of it, never past -1.
		Assert.InRange(Stand(-50f, 3f), -1f, left / 2f);
		// Off an end that tilts it by a part degree, the board comes back level and then rests.
		Stand(1.25f);
		// After 8 s off the board the tilt must be within 0.2 of level, and the seesawController
		// is expected disabled.
		Assert.InRange(Stand(-50f, 8f), -0.2f, 0.2f);
		Assert.False(seesaw.enabled);
		Assert.Empty(Engine.Errors);
	}

	// Walking into an enemy's side: its centre code 1 takes 1, 8-12 take code-7, 13 kills, 14 is ignored.
	[Theory]
	[InlineData(EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_1, 2)]
	[InlineData(EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_Power_2, 1)]
	[InlineData(EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_X, 3 - 9999)]
	[InlineData(EnemyAttack.eAttackMaskCenter.e_AttackMaskCenter_S, 3)]
	public void SideContactWithAnEnemyHurtsByItsAttackCode(EnemyAttack.eAttackMaskCenter code, int life)
	{
		Level();
		// A 2 by 4 box tagged Enemy at x -10, in the path of a hero walking right toward -x.
		GameObject spike = Box("Spike", new Vector3(-10, 2, 0), new Vector3(2, 4, 10), "Enemy");
		Build("EnemyAttack", go => go.AddComponent<EnemyAttack>().m_eAttackMaskCenter = code, spike.transform);
		Seconds(1f);
		Hold(KeyCode.RightArrow, 1f);
		// Life starts at 3, so expected values 2, 1, 3 - 9999 and 3 mean: lose 1, lose 2, a kill
		// far below zero, and nothing.
		Assert.Equal(life, GameCollection.GetLifeCount());
		// The die motion is expected exactly when life is at or below zero.
		Assert.Equal(life <= 0, m_Ctrl.m_eMotion == HeroController.eMotion.e_Motion_Die);
		Assert.Empty(Engine.Errors);
	}

	// ---- H3 ----

	[Fact]
	public void HitsTakeLifeWithProtectionAndDeathRespawnsAtTheLastCheckpointUntilBambooRunsOut()
	{
		Level(bamboo: 1);
		// A probe under Map catches the ReInstanll message sent on respawn; none may arrive while
		// the hero is dead.
		HeroProbe stone = Build("Stone", go => go.AddComponent<HeroProbe>(), m_Map.transform).GetComponent<HeroProbe>();
		// A DeathArea trigger well below the ground; moving the hero into it starts death.
		Box("Pit", new Vector3(100, -30, 0), new Vector3(10, 10, 40), "DeathArea", true);
		Seconds(1f);
		// The level starts with the hero above the first checkpoint and full life.
		Assert.Equal(3, GameCollection.GetLifeCount());
		Assert.InRange(m_Hero.transform.position.x, -0.1f, 0.1f);

		// The first hit takes 1 and slows time to 0.1; an immediate second hit is ignored during
		// protection.
		m_Hero.SendMessage("DidInjury", 1);
		Assert.Equal(2, GameCollection.GetLifeCount());
		Assert.Equal(0.1f, Time.timeScale);
		m_Hero.SendMessage("DidInjury", 1);
		Assert.Equal(2, GameCollection.GetLifeCount());
		// One second on, time runs at 1 again; 4 s more outlasts protection so the third hit
		// counts.
		Seconds(1f);
		Assert.Equal(1f, Time.timeScale);
		Seconds(4f);
		m_Hero.SendMessage("DidInjury", 1);
		Assert.Equal(1, GameCollection.GetLifeCount());

		// Reaching the second checkpoint records it.
		m_Ctrl.SetPosition(new Vector3(-40, 0.5f, 0));
		// Five seconds on the checkpoint at x -40 so it is recorded.
		Seconds(5f);
		m_Ctrl.SetPosition(new Vector3(100, -30, 0));
		Frames(2);
		Assert.Equal(HeroController.eMotion.e_Motion_Die, m_Ctrl.m_eMotion);
		// Camera updating is off while the hero dies.
		Assert.False(CameraScrolling.s_bCameraUpdate);
		// Still dead at 2 s; by 3.5 s the respawn has come and used up the one bamboo.
		Seconds(2f);
		Assert.Equal(HeroController.eMotion.e_Motion_Die, m_Ctrl.m_eMotion);
		Assert.Empty(stone.Got);
		Seconds(1.5f);
		Assert.Equal(0, (int)GameCollection.s_iBamboo);
		Assert.NotEqual(HeroController.eMotion.e_Motion_Die, m_Ctrl.m_eMotion);
		// Respawned at the recorded checkpoint x -40 with life back to 3.
		Assert.InRange(m_Hero.transform.position.x, -40.1f, -39.9f);
		Assert.Equal(3, GameCollection.GetLifeCount());
		Assert.Equal(new[] { "ReInstanll" }, stone.Got);
		Assert.True(CameraScrolling.s_bCameraUpdate);
		// Camera updating is back on, with view index 1 chosen.
		Assert.Equal(1, m_Camera.GetComponent<CameraScrolling>().m_iViewLimitIndex);

		// With no bamboo left the hero stays dead.
		Seconds(5f);
		// Bamboo is 0 now, so falling again leaves the hero dead and sends no second ReInstanll.
		m_Ctrl.SetPosition(new Vector3(100, -30, 0));
		Seconds(5f);
		Assert.Equal(HeroController.eMotion.e_Motion_Die, m_Ctrl.m_eMotion);
		Assert.Single(stone.Got);
		Assert.Empty(Engine.Errors);
	}

	// ---- H4 ----

	static GameObject Child(string name, Transform parent, bool renderer = true)
	{
		return Build(name, go => { if (renderer) go.AddComponent<MeshRenderer>(); }, parent);
	}

	/// <summary>
	/// Three hearts, four icons with number labels, a tip, a time label and an owl; ArchiveManager
	/// sits on the same object as GameUI.
	/// </summary>
	static GameUI GameGUI()
	{
		return Build("GameGUI", go =>
		{
			go.AddComponent<ArchiveManager>();
			GameUI ui = go.AddComponent<GameUI>();
			for (int i = 0; i < 3; i++) ui.blood[i] = Child("Heart" + i, go.transform);
			for (int i = 0; i < 4; i++)
			{
				ui.icon[i] = Child("Icon" + i, go.transform);
				ui.rewardNum[i] = Child("Num" + i, go.transform).AddComponent<TextMesh>();
			}
			ui.m_gPropTips = Child("PropTips", go.transform);
			ui.m_gGameTimeLabel = Child("Time", go.transform).AddComponent<TextMesh>();
			ui.m_gOwl = Child("Owl", go.transform);
		}).GetComponent<GameUI>();
	}

	[Fact]
	public void PickupsCountIntoGameUiTheCrouchTriggerHurtsTheBlinkAndTintApply()
	{
		GameUI ui = GameGUI();
		GameObject hero = Build("Hero", go =>
		{
			go.tag = "Player";
			go.AddComponent<CharacterController>();
			go.AddComponent<playerController>();
			go.AddComponent<HeroCollection>();
		});
		GameObject grovel = Build("Grovel", go =>
		{
			go.AddComponent<BoxCollider>().isTrigger = true;
			go.AddComponent<HeroGrovelCollider>();
		}, hero.transform);
		// All four pickups sit at the origin, where the hero stands, so the hero overlaps each
		// trigger.
		Box("Gold", Vector3.zero, Vector3.one, "Gold", true);
		Box("Candy", Vector3.zero, Vector3.one, "Candy", true);
		Box("Balloon", Vector3.zero, Vector3.one, "Balloon", true);
		// Index 4 is expected to set ui.puzzles[3].
		Box("Puzzle", Vector3.zero, Vector3.one, "Puzzle", true).AddComponent<PuzzleIndex>().index = 4;
		// Three life so the crouch hit below can take one.
		GameCollection.BloodAdd(3);
		Seconds(1.5f);
		// Each of the four reward labels shows 1 after one pickup of each kind.
		Assert.Equal(new[] { "1", "1", "1", "1" }, System.Array.ConvertAll(ui.rewardNum, t => t.text));
		Assert.True(ui.puzzles[3]);
		Assert.Equal(1, ArchiveManager.getGoldNum());
		Assert.Equal(1, ArchiveManager.getBalloonNum());

		// An enemy reaching the crouch trigger hurts the hero; an untagged one does not.
		Box("Rock", new Vector3(0, 0, 5), Vector3.one);
		// Both boxes sit at z 5 and the crouch trigger is moved onto them; only the Enemy-tagged
		// spider may cost life, 3 to 2.
		Box("Spider", new Vector3(0, 0, 5), Vector3.one, "Enemy");
		grovel.transform.position = new Vector3(0, 0, 5);
		Frames(2);
		Assert.Equal(2, GameCollection.GetLifeCount());
		Assert.True(hero.GetComponent<playerController>().isHurting);

		// The blink hides and shows every renderer below the hero, not the hero's own.
		GameObject body = Child("Body", hero.transform), eye = Child("Eye", body.transform);
		// The hero gets its own renderer so the check can show SHFade leaves it alone.
		hero.AddComponent<MeshRenderer>();
		var fade = new SHFade(hero);
		fade.SetVisible(false);
		Assert.False(body.renderer.enabled || eye.renderer.enabled);
		Assert.True(hero.renderer.enabled);
		fade.SetVisible(true);
		Assert.True(body.renderer.enabled && eye.renderer.enabled);

		// The tint: the body's children black, eyes red, mouth black.
		GameObject look = Build("Look", go =>
		{
			Child("Arm", body.transform);
			HeroNewStlye style = go.AddComponent<HeroNewStlye>();
			style.m_tfBody = body.transform;
			style.m_tfEye = new[] { Child("EyeL", go.transform).transform };
			style.m_tfMouth = Child("Mouth", go.transform).transform;
		});
		Frames(1);
		// Arm is a child of the body, so it turns black.
		Assert.Equal(Color.black, body.transform.Find("Arm").renderer.material.color);
		Assert.Equal(Color.red, look.transform.Find("EyeL").renderer.material.color);
		Assert.Equal(Color.black, look.transform.Find("Mouth").renderer.material.color);
		// The body's own renderer stays white; only its children are tinted.
		Assert.Equal(Color.white, body.renderer.material.color);
		Assert.Empty(Engine.Errors);
	}

	// ---- H5 ----

	static readonly string[] s_HeroClips =
	{
		"act_heroJump_ready", "act_heroJump_ground", "act_heroJump_jump", "act_heroJump_fall", "act_heroRoll_ready", "act_heroRoll_roll",
		"act_heroRoll_end", "act_heroGroveling", "act_heroGroveled", "act_heroCatch", "act_heroCatched", "act_heroThrow", "act_heroFall_ground",
		"act_heroFall_air", "act_heroHurt", "act_heroDie", "act_heroFlap", "act_herorun0000", "act_heroSlip", "act_heroDizzy", "act_heroGrabMove",
		"act_heroGrabIdle", "act_heroBrake_rotate", "act_heroBrake", "act_heroPat", "act_heroGrabRope", "act_herostand0000",
		"act_heroFlowerJump", "act_heroFlowerJump_fall"
	};

	[Fact]
	public void TheOnFootHerosStatePlaysItsClipWithDustAndHurtEffects()
	{
		Box("Ground", new Vector3(0, -5, 0), new Vector3(400, 10, 40));
		GameObject dust = null, hurt = null;
		GameObject hero = Build("Hero", go =>
		{
			go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
			go.AddComponent<playerController>();
			Clips(go, 0.5f, s_HeroClips);
			playerAnimation pa = go.AddComponent<playerAnimation>();
			// Every joint the animation script needs is pointed at the hero itself.
			pa.upBodyJoint = pa.upBodyJoint2 = pa.handJoint = pa.downBodyJoint = go.transform;
			pa.DustEffect = dust = Child("Dust", go.transform);
			pa.HurtEffect = hurt = Child("Hurt", go.transform);
			pa.patEffectPrefab = Child("Pat", go.transform);
		});
		CharacterController cc = hero.GetComponent<CharacterController>();
		playerController player = hero.GetComponent<playerController>();
		Animation anim = hero.animation;
		// Three life so the hits below can take life before the kill.
		GameCollection.BloodAdd(3);
		Frames(2);
		Assert.True(anim.IsPlaying("act_herostand0000"));
		Assert.False(dust.activeSelf);

		// Walking on the ground: the run clip and the dust; standing again: the stand clip.
		for (int i = 0; i < 10; i++)
		{
			// Each frame moves the hero by (12, -5) per second times deltaTime: sideways plus a
			// push down that keeps it grounded.
			cc.Move(new Vector3(12, -5, 0) * Time.deltaTime);
			Frames(1);
		}
		Assert.True(player.grounded);
		Assert.True(anim.IsPlaying("act_herorun0000"));
		Assert.True(dust.activeSelf);
		// One frame with only the downward push returns to the stand clip.
		cc.Move(new Vector3(0, -5, 0) * Time.deltaTime);
		Frames(1);
		Assert.True(anim.IsPlaying("act_herostand0000"));

		// A hit: the hurt clip over everything, the hurt effect, the life taken, 4 s of protection.
		hero.SendMessage("DidInjury", 1);
		Frames(1);
		Assert.True(player.isHurting);
		Assert.True(anim.IsPlaying("act_heroHurt"));
		// The hurt clip is on layer 20, above the movement clips, and the dust is switched off.
		Assert.Equal(20, anim["act_heroHurt"].layer);
		Assert.True(hurt.activeSelf);
		Assert.False(dust.activeSelf);
		Assert.Equal(2, GameCollection.GetLifeCount());
		hero.SendMessage("DidInjury", 1);
		Assert.Equal(2, GameCollection.GetLifeCount());
		// Protection lasts 4 s; just past it, the hurt flag and effect are gone.
		Seconds(4.1f);
		Assert.False(player.isHurting);
		Assert.False(hurt.activeSelf);
		// A hit of 5 against 2 life kills at once; the die clip plays by the next frame.
		hero.SendMessage("DidInjury", 5);
		Assert.True(player.dead);
		Frames(1);
		Assert.True(anim.IsPlaying("act_heroDie"));
		Assert.Empty(Engine.Errors);
	}

	// ---- H6 ----

	[Fact]
	public void ScrollingCameraFollowsWithLookAheadInsideItsBoundsSwitchesViewsAndCameraAreasSetTheOffset()
	{
		Level();
		Seconds(2f);
		Vector3 hero = m_Hero.transform.position, cam = m_Camera.transform.position;
		// After 2 s the camera sits over the hero's x, 10 above, and at z 50, view 0's distance.
		Assert.Equal(hero.x, cam.x, 1);
		Assert.Equal(hero.y + 10f, cam.y, 1);
		Assert.Equal(50f, cam.z, 1);

		// Walking toward -x at 25 looks 2.5 ahead.
		CameraScrolling scrolling = m_Camera.GetComponent<CameraScrolling>();
		Input.SetKey(KeyCode.RightArrow, true);
		Seconds(0.5f);
		Assert.Equal(m_Hero.transform.position.x - 2.5f, scrolling.GetGoalPosition().x, 1);
		Input.SetKey(KeyCode.RightArrow, false);
		Seconds(1f);

		// Far below the view's rect the camera is held with its view's bottom on the rect's.
		m_Ctrl.SetPosition(new Vector3(0, -300, 0));
		// Half the view height at distance 50 for a 60° field is tan(30°) * 50, about 28.87, so
		// the goal y is -20 + 28.87, about 8.87.
		float halfHeight = Mathf.Tan(30f * Mathf.Deg2Rad) * 50f;
		Assert.Equal(-20f + halfHeight, scrolling.GetGoalPosition().y, 1);
		m_Ctrl.SetPosition(new Vector3(0, 1, 0));
		Seconds(1f);

		// The second view is 70 back, and its snap puts the camera there at once; while the camera is locked it stays put.
		scrolling.SetView(1);
		// SetView snaps the camera to view 1's 70 at once, and it stays there.
		Assert.Equal(70f, m_Camera.transform.position.z, 1);
		Seconds(2f);
		Assert.Equal(70f, m_Camera.transform.position.z, 1);
		// With s_bCameraUpdate false the camera must not move at all while the hero is moved.
		CameraScrolling.s_bCameraUpdate = false;
		cam = m_Camera.transform.position;
		m_Ctrl.SetPosition(new Vector3(30, 1, 0));
		Seconds(0.5f);
		Assert.Equal(cam, m_Camera.transform.position);
		CameraScrolling.s_bCameraUpdate = true;

		// A camera area applies its offset to both cameras while the hero is inside and restores the one before.
		float goal = scrolling.GetGoalPosition().y;
		// The zone spans x -110 to -90 and y 0 to 10, so a hero set at x -100 stands inside it.
		Build("Zone", go =>
		{
			go.transform.position = new Vector3(-100, 5, 0);
			go.AddComponent<BoxCollider>().size = new Vector3(20, 10, 40);
			go.AddComponent<CameraArea>().m_vec3CameraOffset = new Vector3(0, 15, 0);
		});
		m_Ctrl.SetPosition(new Vector3(-100, 1, 0));
		Seconds(0.5f);
		Assert.Equal(new Vector3(0, 15, 0), HeroCamera.GetCameraOffset());
		// The usual 10 above the hero plus the area's 15 gives 25.
		Assert.Equal(m_Hero.transform.position.y + 25f, scrolling.GetGoalPosition().y, 1);
		m_Ctrl.SetPosition(new Vector3(-150, 1, 0));
		Seconds(0.5f);
		// At x -150 the hero is out of the zone; the offset returns to zero and the goal to its
		// earlier height.
		Assert.Equal(Vector3.zero, HeroCamera.GetCameraOffset());
		Assert.Equal(goal, scrolling.GetGoalPosition().y, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HeroCameraFollowsSwitchesViewsHoldsAFixedPointAndScreenStretchAndDarkness()
	{
		Box("Ground", new Vector3(0, -5, 0), new Vector3(400, 10, 40));
		GameObject camera = Build("Camera", go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); });
		GameObject hero = Build("Hero", go =>
		{
			go.tag = "Player";
			go.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
			go.AddComponent<playerController>();
			go.AddComponent<HeroCamera>();
		});
		Seconds(4f);
		// After 4 s on the ground the camera is expected within 0.1 of (-4, 5, 15).
		Assert.True(Vector3.Distance(new Vector3(-4, 5, 15), camera.transform.position) < 0.1f, camera.transform.position.ToString());

		// Entering a view trigger raises the camera to that view's height.
		Build("View", go =>
		{
			go.transform.position = new Vector3(0, 0, 0);
			go.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
			// The view trigger at the origin, where the hero stands, raises the camera to 25, 20
			// above the 5 seen before.
			go.AddComponent<ViewLimit2>().m_fCameraDefaultHeight = 20;
			go.AddComponent<SetThisView>();
		});
		Seconds(4f);
		Assert.Equal(25f, camera.transform.position.y, 1);

		// A fixed point holds the camera; releasing it snaps back to the follow spot.
		HeroCamera.SetFixed(true, new Vector3(100, 100, 100));
		Frames(1);
		// A fixed point places the camera exactly there on the next frame.
		Assert.Equal(new Vector3(100, 100, 100), camera.transform.position);
		HeroCamera.SetFixed(false, Vector3.zero);
		Frames(1);
		// Releasing it snaps straight back to the follow spot, now 25 high.
		Assert.True(Vector3.Distance(new Vector3(-4, 25, 15), camera.transform.position) < 0.1f);

		// FixedScreen stretches x for the aspect against 480x320.
		float Stretch(int w, int h)
		{
			// Each call leaves its background in place and builds a new one at scale x 2 after the
			// resolution change.
			Screen.SetResolution(w, h, false);
			GameObject bg = Build("Bg", go => { go.transform.localScale = new Vector3(2, 1, 1); go.AddComponent<FixedScreen>(); });
			Frames(1);
			return bg.transform.localScale.x;
		}
		// 960x640 has the same 1.5 aspect as 480x320, so 2 stays 2; 800x480 has 1.667, giving 2 *
		// 1.667 / 1.5, about 2.22; 640x1440 is expected at 3.
		Assert.Equal(3f, Stretch(640, 1440), 3);
		Assert.Equal(2f, Stretch(960, 640), 3);
		Assert.Equal(2f * (800f / 480f) / 1.5f, Stretch(800, 480), 3);

		// DarkTheMap darkens every renderer below the listed scenery, then lights it again.
		GameObject scenery = Child("Scenery", null), tree = Child("Tree", scenery.transform), leaf = Child("Leaf", tree.transform);
		// Only scenery is listed; the renderers below it are darkened, not its own.
		DarkTheMap dark = Build("Dark", go => go.AddComponent<DarkTheMap>().m_Things = new[] { scenery }).GetComponent<DarkTheMap>();
		Frames(1);
		Assert.Equal(new Color(0, 0, 0, 1), tree.renderer.material.color);
		Assert.Equal(new Color(0, 0, 0, 1), leaf.renderer.material.color);
		Assert.Equal(Color.white, scenery.renderer.material.color);
		// SetDark(false) lights them at once, with no frame step.
		dark.SetDark(false);
		Assert.Equal(Color.white, leaf.renderer.material.color);
		Assert.Empty(Engine.Errors);
	}
}
