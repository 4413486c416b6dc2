/*
 * Drives the cutscene, hidden-mission and tutorial components through simulated frames and checks
 * what they do over time: story panels and camera switches, scripted camera and actor steps,
 * flipbook sheets, hidden-mission rounds with their entry, clock, tally and complete overlay, and
 * tutorial hints. Each test builds its scene with Build and the helpers here, advances time with
 * Frames or Seconds, then asserts positions, active flags, playing clips and the messages
 * collected by Messages. The waits in each test fall between the components' own deadlines, so
 * lengthening or shortening one changes which state an assert sees. Each test ends by requiring
 * Engine.Errors to be empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Cutscenes, hidden missions and tutorials (jobs C1 to C3).</summary>
public class CutsceneTests : GameTest
{
	/// <summary>Stands in for the hero's and the barrel's receivers: records the messages the missions send them.</summary>
	public class Messages : MonoBehaviour
	{
		/// <summary>
		/// Messages are kept in arrival order and tests compare the whole list, so a missing, extra
		/// or repeated message fails them.
		/// </summary>
		public List<string> Got = new List<string>();
		/// <summary>
		/// The sender's object name is kept, so the list shows which GotoPoint (Entry or Exit) took
		/// control of the hero.
		/// </summary>
		void GetControl(Transform by) { Got.Add("GetControl " + by.name); }
		void SetPosition(Vector3 at) { Got.Add("SetPosition"); }
		void ReleaseControl() { Got.Add("ReleaseControl"); }
		void DestroyBarrel() { Got.Add("DestroyBarrel"); }
		void Back() { Got.Add("Back"); }
	}

	/// <summary>
	/// Positions within a hundredth of a unit count as equal, which absorbs float drift from moves
	/// and tweens.
	/// </summary>
	static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

	static Animation Anim(GameObject go, float length, params string[] clips)
	{
		Animation a = go.AddComponent<Animation>();
		// Nothing plays on its own, so any clip that IsPlaying reports was started by the code
		// under test.
		a.playAutomatically = false;
		// Each clip is stored under its own name with the same length, so clips can be looked up
		// by name and their timings are known in seconds.
		foreach (string c in clips) a.AddClip(new AnimationClip { name = c, length = length }, c);
		return a;
	}

	static GameObject Point(string name, Vector3 at, Transform parent = null)
	{
		return Build(name, go => go.transform.position = at, parent);
	}

	/// <summary>
	/// The hero has the Player tag, a solid box that triggers can detect, the Messages recorder,
	/// and one-second stand, flap and cry clips used by the fail layer.
	/// </summary>
	static GameObject Hero(Vector3 at)
	{
		return Build("Hero", go =>
		{
			go.tag = "Player";
			go.transform.position = at;
			go.AddComponent<BoxCollider>();
			go.AddComponent<Messages>();
			Anim(go, 1f, "act_herostand0000", "act_heroFlap", "act_heroCry");
		});
	}

	static List<string> Got(GameObject go) { return go.GetComponent<Messages>().Got; }

	/// <summary>
	/// The box is a trigger, so objects that enter it are reported without being blocked; size is
	/// the full extent, centred on the position.
	/// </summary>
	static GameObject Trigger(string name, Vector3 at, Vector3 size, Transform parent = null)
	{
		return Build(name, go =>
		{
			go.transform.position = at;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
		}, parent);
	}

	static GameObject Label(string name, Transform parent) { return Build(name, go => go.AddComponent<GUIText>(), parent); }

	// ---- C1: story panels, camera and actor steps, flipbooks ----

	// The story scene: CG camera, level camera, the skip button (camera switch + SkipCG), three layers of panels.
	static CGControl Story(out GameObject cgCamera, out GameObject levelCamera, out GameObject skip, out GameObject[] panels, out Transform[] layers, out Transform[] targets)
	{
		// The CG camera starts active and the level camera inactive, so a camera switch shows up
		// as both flags flipping.
		GameObject cgCam = cgCamera = Build("CGCamera", go => go.AddComponent<Camera>());
		GameObject levelCam = levelCamera = Build("LevelCamera", go => go.AddComponent<Camera>());
		levelCam.SetActive(false);
		var ls = layers = new Transform[3];
		var ps = panels = new GameObject[6];
		var ts = targets = new Transform[3];
		// Each of the three layers gets two panels, all hidden at first; layer i's target sits at
		// x −5, 0 and 5 for i = 0, 1, 2, at y 3 and z 1.
		GameObject story = Build("CG", go =>
		{
			for (int i = 0; i < 3; i++)
			{
				ls[i] = Build("Layer" + i, null, go.transform).transform;
				ps[2 * i] = Build("Panel" + 2 * i, null, ls[i]);
				ps[2 * i + 1] = Build("Panel" + (2 * i + 1), null, ls[i]);
				ts[i] = Point("Target" + i, new Vector3(-5 + 5 * i, 3, 1)).transform;
			}
			foreach (GameObject p in ps) p.SetActive(false);
		});
		CGControl cg = story.AddComponent<CGControl>();
		// The arrays go in by index: panels 2i and 2i+1 are children of layer i, and target i
		// belongs to layer i.
		cg.m_CGLayerTfs = new[] { ls[0].gameObject, ls[1].gameObject, ls[2].gameObject };
		cg.m_gTextures = ps;
		cg.m_V3TargetPoints = ts;
		// One button carries both the CG-to-level camera switch and SkipCG, and the controller
		// gets the same ChangeCamera, so a skip and the story's normal end both go through one
		// switch.
		skip = Build("SkipButton", go =>
		{
			ChangeCamera change = go.AddComponent<ChangeCamera>();
			change.cameras = new GameObject[0];
			change.curCamera = cgCam;
			change.targetCamera = levelCam;
			go.AddComponent<SkipCG>().controller = cg;
		});
		cg.skipBtn = skip.GetComponent<ChangeCamera>();
		return cg;
	}

	[Fact]
	public void StoryPanelsAdvanceOnTheirTimersAndEndInTheCameraSwitch()
	{
		CGControl cg = Story(out GameObject cgCamera, out GameObject levelCamera, out _, out GameObject[] panels, out Transform[] layers, out Transform[] targets);
		// One frame first lets the scene's components start before the story is played.
		Frames(1);
		cg.showCG(true);
		// Playing moves the last layer to z −4 at once, before any timer runs.
		Assert.Equal(new Vector3(0, 0, -4), layers[2].localPosition);
		// Timeline: at 1 s only layer 0's panel is up; by 2.5 s layer 0 has reached target 0 with
		// the CG camera still on; by 8 s every layer is on its target, panels 2 and 4 are shown
		// and the cameras have switched.
		Seconds(1f);
		Assert.True(panels[0].activeSelf);
		Assert.False(panels[2].activeSelf);
		Seconds(1.5f);
		Assert.True(Near(targets[0].position, layers[0].position));
		Assert.True(cgCamera.activeSelf);
		Seconds(5.5f);
		Assert.True(panels[2].activeSelf && panels[4].activeSelf);
		Assert.True(Near(targets[1].position, layers[1].position) && Near(targets[2].position, layers[2].position));
		Assert.False(cgCamera.activeSelf);
		Assert.True(levelCamera.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SkipOrAStoryNotToPlayGoesStraightToTheLevelCamera()
	{
		CGControl cg = Story(out GameObject cgCamera, out GameObject levelCamera, out GameObject skip, out GameObject[] panels, out _, out _);
		Frames(1);
		cg.showCG(true);
		Seconds(1f);
		// A skip one second in switches cameras at once; the following eight seconds must then run
		// without errors while the story's timers are still pending.
		skip.SendMessage("OnClick");
		Assert.False(cgCamera.activeSelf);
		Assert.True(levelCamera.activeSelf);
		Seconds(8f);
		Assert.Empty(Engine.Errors);

		// A story already seen: no panel shows, the camera switches at once.
		cgCamera.SetActive(true);
		levelCamera.SetActive(false);
		foreach (GameObject p in panels) p.SetActive(false);
		// Here the cameras and panels are put back as they were before play and showCG(false) is
		// called; the camera must switch in the same call and no panel may appear in the next
		// three seconds.
		cg.showCG(false);
		Assert.False(cgCamera.activeSelf);
		Assert.True(levelCamera.activeSelf);
		Seconds(3f);
		Assert.False(panels[0].activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void CameraStepsRunInOrderCallTheDirectorAndEndInMissionSelect()
	{
		// The story follows the menu's first start of a slot, which read the slot and sent the player here.
		GameCollection.InitMissionDate(0, "Tester");
		GameCollection.s_bPlayGameFirstTime = false;
		// Clips by actor index; actors 2 and 5 have none, and actor 3 also gets Home_Idle as its
		// default clip, checked later as playing.
		string[][] clips =
		{
			new[] { "act_mole_throw_manyweapons" }, new[] { "Car_MoveAway" }, new string[0],
			new[] { "Home_Destroy", "Home_Cut" }, new[] { "Brinono_Fall", "act_brinono_rush_01" }, new string[0],
		};
		var actors = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			int n = i;
			actors[i] = Build("Actor" + i, go =>
			{
				// Actor i starts at x 10 + i, so the asserts can tell where the director moved it:
				// actor 0 is at the origin after the first frame and back at x 10 later.
				go.transform.position = new Vector3(10 + n, 1, 0);
				Animation a = Anim(go, 2f, clips[n]);
				if (n == 3) a.clip = new AnimationClip { name = "Home_Idle", length = 2f };
			}).transform;
		}
		GameObject director = Build("Director", go => go.AddComponent<CG_Stage_01>().m_tfActor = actors);
		Transform look = Point("LookAt", new Vector3(0, 0, 10)).transform;
		// Thirteen steps 10 units apart in x, each ending after 0.3 s; step 1 is Normal, step 2
		// Shade, the rest Imme. The last one ends near 13 × 0.3 = 3.9 s, which is when the loading
		// call is expected.
		var steps = new Transform[13];
		for (int i = 0; i < 13; i++)
		{
			int n = i;
			steps[i] = Build("Step" + i, go =>
			{
				go.transform.position = new Vector3(10 * n, 5, -20);
				CG_CameraStep s = go.AddComponent<CG_CameraStep>();
				s.m_eCameraType = n == 1 ? CG_CameraStep.eCGCameraType.e_CGCameraType_Normal
					: n == 2 ? CG_CameraStep.eCGCameraType.e_CGCameraType_Shade : CG_CameraStep.eCGCameraType.e_CGCameraType_Imme;
				s.m_tfCGCameraMoveLookTo = look;
				s.m_fCGCameraTimeOut = 0.3f;
			}).transform;
		}
		GameObject cam = Build("CGCamera", go =>
		{
			go.tag = "MainCamera";
			go.AddComponent<Camera>();
			CG_Camera c = go.AddComponent<CG_Camera>();
			c.m_tfDirector = director.transform;
			c.m_testTartget = steps;
		});

		Frames(1);
		// After one frame the camera already stands on step 0, and the director has placed its
		// actors.
		Assert.True(Near(steps[0].position, cam.transform.position));
		Assert.Equal(new Vector3(13, 1, 0), actors[3].position);
		Assert.Equal(Vector3.zero, actors[0].position);
		Seconds(0.4f);
		// About 0.43 s in, the camera has left step 0 (x 0) but not reached step 1 (x 10): step 1
		// is a Normal step and its move takes time instead of a jump.
		Assert.InRange(cam.transform.position.x, 1f, 9.9f);
		Seconds(0.9f);
		Assert.Equal(new Vector3(10, 1, 0), actors[0].position);
		Assert.Equal(new Vector3(12, 1, 0), actors[2].position);
		Assert.True(actors[3].animation.IsPlaying("Home_Idle"));
		// At about 3.48 s the camera is on step 11, whose 0.3 s slot starts near 11 × 0.3 = 3.3 s,
		// and the director's late effects are checked: actor 5 rides on the car, actor 1, which
		// plays Car_MoveAway at half speed, and actor 4 rushes.
		Seconds(2.15f);
		Assert.True(Near(steps[11].position, cam.transform.position));
		Assert.Same(actors[1], actors[5].parent);
		Assert.Equal(0.5f, actors[1].animation["Car_MoveAway"].speed);
		Assert.True(actors[1].animation.IsPlaying("Car_MoveAway"));
		Assert.True(actors[4].animation.IsPlaying("act_brinono_rush_01"));
		Assert.True(actors[4].position.x < 13.5f);
		// Nothing is loaded until the last step ends; then one ShortLoading is requested and the
		// level to load after it is Mission_Select_1.
		Assert.Empty(Engine.LevelsLoaded);
		Seconds(0.4f);
		Assert.Equal(new[] { "ShortLoading" }, Engine.LevelsLoaded);
		Assert.Equal("Mission_Select_1", GameCollection.s_strLoadLevelName);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ActorWalksToEachStepThenPlaysItsArriveClip()
	{
		// The same clip instances go to the steps and to the actor's Animation, so the names the
		// steps play exist on the actor.
		var walk = new AnimationClip { name = "walk", length = 1f };
		var wave = new AnimationClip { name = "wave", length = 1f };
		// Step A is 10 units along x and step B 10 further along z; each step gives the actor 1.5
		// s before it moves on.
		Transform[] steps =
		{
			Point("StepA", new Vector3(10, 0, 0)).transform,
			Point("StepB", new Vector3(10, 0, 10)).transform,
		};
		foreach (Transform s in steps)
		{
			CG_MotionStep step = s.gameObject.AddComponent<CG_MotionStep>();
			step.m_clipMove = walk;
			step.m_clipArrive = wave;
			step.m_fMotionStepTimeOut = 1.5f;
		}
		GameObject actor = Build("Mole", go =>
		{
			Animation a = go.AddComponent<Animation>();
			a.AddClip(walk, "walk");
			a.AddClip(wave, "wave");
			go.AddComponent<CG_MotionManager>().m_tfMoveToPos = steps;
		});
		Animation anim = actor.animation;

		// After three frames the actor walks and is partway to step A; by about 0.7 s it is within
		// 2 units and has swapped walk for wave.
		Frames(3);
		Assert.True(anim.IsPlaying("walk"));
		Assert.InRange(actor.transform.position.x, 0.5f, 8f);
		Seconds(0.6f);
		Assert.True(Vector3.Distance(actor.transform.position, steps[0].position) < 2f);
		Assert.True(anim.IsPlaying("wave"));
		Assert.False(anim.IsPlaying("walk"));
		// About 2.3 s in, after step A's 1.5 s, it has reached step B and waves there too.
		Seconds(1.6f);
		Assert.True(Vector3.Distance(actor.transform.position, steps[1].position) < 2f);
		Assert.True(anim.IsPlaying("wave"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FlipbookPlaysItsSheetTheGivenTimesThenHides()
	{
		GameObject sheet = Build("Splash", go =>
		{
			go.AddComponent<MeshRenderer>();
			// A 2 × 2 sheet of four frames; m_fFps is used here as 0.1 s per frame, and the sheet
			// plays twice.
			PlayAniWithFrame f = go.AddComponent<PlayAniWithFrame>();
			f.m_iColCount = 2;
			f.m_iRowCount = 2;
			f.m_iTotalFrames = 4;
			f.m_fFps = 0.1f;
			f.m_iPlayTime = 2;
			// A child renderer is added so the end check covers children being hidden as well as
			// the sheet itself.
			Build("Drops", c => c.AddComponent<MeshRenderer>(), go.transform);
		});
		PlayAniWithFrame flip = sheet.GetComponent<PlayAniWithFrame>();
		Material m = sheet.renderer.material;
		// Two columns and two rows make each frame half the texture in each direction.
		Assert.Equal(new Vector2(0.5f, 0.5f), m.GetTextureScale("_MainTex"));
		// At 0.35 s the frame index is 3, shown at offset (0.5, 0); at 0.45 s it has wrapped to
		// frame 0 of the second play at offset (0, 0.5).
		Seconds(0.35f);
		Assert.Equal(new Vector2(0.5f, 0f), m.GetTextureOffset("_MainTex"));
		Seconds(0.1f);
		Assert.Equal(new Vector2(0f, 0.5f), m.GetTextureOffset("_MainTex"));
		Assert.True(flip.GetIsPlaying());
		// Two plays of four 0.1 s frames last 0.8 s: still playing at 0.75 s, stopped at 1.05 s.
		Seconds(0.3f);
		Assert.True(flip.GetIsPlaying());
		Seconds(0.3f);
		Assert.False(flip.GetIsPlaying());
		Assert.All(sheet.GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
		Assert.Empty(Engine.Errors);
	}

	// ---- C2: hidden missions ----

	static HideMission_01 Mission01(float time, int props)
	{
		// A round with a time label, no barrels, the given time limit and the number of props that
		// completes it.
		return Build("HideMission01", go =>
		{
			HideMission_01 m = go.AddComponent<HideMission_01>();
			m.m_gtGameTime = Label("Time", go.transform);
			m.m_gBarrel = new GameObject[0];
			m.m_fGameTime = time;
			m.m_iTotalProps = props;
		}).GetComponent<HideMission_01>();
	}

	static GameObject Prop(string tag, Vector3 at, Transform parent)
	{
		// Each prop is tagged with its kind, does not rotate, and its box is a trigger so the hero
		// passes through and is detected.
		return Build(tag, go =>
		{
			go.tag = tag;
			go.transform.position = at;
			go.AddComponent<MeshRenderer>();
			go.AddComponent<Props>().m_bRotate = false;
			go.GetComponent<BoxCollider>().isTrigger = true;
		}, parent);
	}

	[Fact]
	public void EnteringAHiddenMissionTakesTheHeroAndRunsTheLoading()
	{
		// The hero starts clear of the entry box and is only moved in once the scene has run two
		// frames.
		GameObject hero = Hero(new Vector3(-10, 0, 0));
		HideMission_01 mission = Mission01(30f, 10);
		GameObject loader = Build("Loading", go => go.AddComponent<HideMissionLoading>().m_tfHideMissionNo = mission.transform);
		Transform inside = Point("Inside", new Vector3(100, 5, 0)).transform;
		GameObject entry = Build("Entry", go =>
		{
			GotoPoint p = go.AddComponent<GotoPoint>();
			p.m_LoadingScene = loader;
			p.m_tfTargetPos = inside;
			// The entry box is 2 × 4 × 2 at the origin, so moving the hero to the origin is what
			// sets it off.
			go.GetComponent<BoxCollider>().size = new Vector3(2, 4, 2);
		});
		Frames(2);
		hero.transform.position = Vector3.zero;
		Frames(2);
		// The entry takes control of the hero once and disables its own box so it cannot fire
		// again while the hero stays inside.
		Assert.Equal(new[] { "GetControl Entry" }, Got(hero));
		Assert.False(entry.GetComponent<BoxCollider>().enabled);
		// By 1.3 s the hero has been placed at the inside point but the round has not started; by
		// 1.9 s control is released, the loading object hidden, and the round's clock has begun
		// counting down from 30.
		Seconds(1.3f);
		Assert.Equal(inside.position, hero.transform.position);
		Assert.Equal(new[] { "GetControl Entry", "SetPosition" }, Got(hero));
		Assert.False(mission.m_bStartingGame);
		Seconds(0.6f);
		Assert.Equal("ReleaseControl", Got(hero)[2]);
		Assert.False(loader.activeSelf);
		Assert.True(mission.m_bStartingGame);
		Assert.True(mission.m_fGameTime < 30f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RoundCountsItsPropsAndTheTallyReturnsTheHeroToTheLevel()
	{
		GameObject hero = Hero(new Vector3(-10, 0, 0));
		HideMission_01 mission = Mission01(30f, 3);
		string[] tags = { "Candy", "Gold", "Balloon" };
		// Three props at x 10, 20 and 30 inside the round, plus the puzzle piece at x 40 that the
		// round keeps hidden at first.
		for (int i = 0; i < 3; i++) Prop(tags[i], new Vector3(10 * (i + 1), 0, 0), mission.transform);
		mission.m_gHideObj = Prop("Puzzle", new Vector3(40, 0, 0), mission.transform);
		Transform back = Point("BackInLevel", new Vector3(-50, 0, 0)).transform;
		GameObject complete = Build("CompleteLayer", null);
		GotoPoint exit = Build("Exit", go =>
		{
			go.transform.position = new Vector3(20, 10, 0);
			GotoPoint p = go.AddComponent<GotoPoint>();
			p.m_CompleteScene = complete;
			p.m_PlayingScene = mission.gameObject;
			p.m_tfTargetPos = back;
			// The exit box sits at y 10 and is one unit tall, out of the hero's reach at y 0; the
			// time-out test shows the round growing it to 100 high.
			go.GetComponent<BoxCollider>().size = new Vector3(100, 1, 4);
		}).GetComponent<GotoPoint>();
		mission.outDetectArea = exit;
		HideMissionCount tally = Build("HideMissionClearLayer", go =>
		{
			HideMissionCount c = go.AddComponent<HideMissionCount>();
			Anim(go, 0.5f, "Window-up");
			c.player = hero;
			c.BGMusic = go.AddComponent<AudioSource>();
			c.BGMusic.clip = new AudioClip { name = "BGMusic", length = 60f };
			c.BGMusic.loop = true;
			c.targetPoint = new Transform[6];
			// Six slots high above the tally, which its icons fly to; the puzzle icon is checked
			// at slot 5.
			for (int i = 0; i < 6; i++) c.targetPoint[i] = Point("Slot" + i, new Vector3(i, 50, 0), go.transform).transform;
			c.Banana = Build("Banana", null, go.transform);
			c.Gold = Build("Gold", null, go.transform);
			c.Balloon = Build("Balloon", null, go.transform);
			c.Puzzle = Build("Puzzle", null, go.transform);
			c.bananaLabel = Build("BananaLabel", l => l.AddComponent<TextMesh>(), go.transform).GetComponent<TextMesh>();
			c.goldLabel = Build("GoldLabel", l => l.AddComponent<TextMesh>(), go.transform).GetComponent<TextMesh>();
			c.balloonLabel = Build("BalloonLabel", l => l.AddComponent<TextMesh>(), go.transform).GetComponent<TextMesh>();
		}).GetComponent<HideMissionCount>();
		Frames(2);
		Assert.False(mission.m_gHideObj.activeSelf);
		Assert.False(tally.goldLabel.gameObject.activeSelf);
		// The round is started by message, as its scene does.
		mission.SendMessage("StartGame");

		// Visiting x 10, 20 and 30 collects all three props, which reveals the puzzle piece while
		// the exit still sends the hero nothing.
		for (int i = 1; i <= 3; i++)
		{
			hero.transform.position = new Vector3(10 * i, 0, 0);
			Frames(2);
		}
		Assert.True(mission.m_gHideObj.activeSelf);
		Assert.Empty(Got(hero));
		// Taking the puzzle ends the round: the exit takes the hero, the tally labels appear and
		// the background music stops.
		hero.transform.position = new Vector3(40, 0, 0);
		Frames(3);
		Assert.Equal(new[] { "GetControl Exit" }, Got(hero));
		Assert.False(mission.m_bStartingGame);
		Assert.True(tally.goldLabel.gameObject.activeSelf);
		Assert.False(tally.BGMusic.isPlaying);
		// By 1.2 s each count reads 1; after six more seconds the puzzle icon sits on slot 5, the
		// hero is back in the level with control returned, the round hidden and the music playing
		// again.
		Seconds(1.2f);
		Assert.Equal("1", tally.bananaLabel.text);
		Assert.Equal("1", tally.goldLabel.text);
		Assert.Equal("1", tally.balloonLabel.text);
		Seconds(6f);
		Assert.True(Near(tally.targetPoint[5].position, tally.Puzzle.transform.position));
		Assert.Equal(back.position, hero.transform.position);
		Assert.Equal(new[] { "GetControl Exit", "SetPosition", "ReleaseControl" }, Got(hero));
		Assert.False(mission.gameObject.activeSelf);
		Assert.False(tally.goldLabel.gameObject.activeSelf);
		Assert.True(tally.BGMusic.isPlaying);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClockPausesShowsHundredthsAndTimeOutOpensTheExit()
	{
		// A 1.5 s limit is short enough to run out within the test.
		HideMission_01 mission = Mission01(1.5f, 10);
		TextMesh clock = Build("Clock", go => go.AddComponent<TextMesh>()).GetComponent<TextMesh>();
		mission.m_gGameTimeLabel = clock;
		mission.outDetectArea = Build("Exit", go => go.AddComponent<GotoPoint>()).GetComponent<GotoPoint>();
		Frames(1);
		// While paused the round is started, and half a second later the time must still be
		// exactly 1.5.
		GameState.pause();
		mission.StartGame();
		Seconds(0.5f);
		Assert.Equal(1.5f, mission.m_fGameTime);
		GameState.play();
		// Ten frames of 1/30 s leave 1.5 − 0.333 = 1.167 s, shown as seconds and hundredths,
		// 01:16.
		Frames(10);
		Assert.Equal("01:16", clock.text);
		// At the end the time is clamped to 0, the round disables itself, and the exit box is made
		// 100 high so the hero can reach it.
		Seconds(1.5f);
		Assert.Equal(0f, mission.m_fGameTime);
		Assert.False(mission.enabled);
		Assert.Equal("00:00", clock.text);
		Assert.Equal(100f, mission.outDetectArea.GetComponent<BoxCollider>().size.y);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SecondRoundRevealsItsHiddenPropThenTimesOutIntoTheCompleteOverlay()
	{
		// The barrel records messages, so the round's end can be checked by the DestroyBarrel it
		// sends.
		GameObject barrel = Build("Barrel", go => go.AddComponent<Messages>());
		GameObject hidden = Point("HiddenPuzzle", new Vector3(0, -10, 5));
		GameObject spot = Point("PuzzleSpot", new Vector3(3, 4, 7));
		HideMission_02 mission = Build("HideMission02", go =>
		{
			HideMission_02 m = go.AddComponent<HideMission_02>();
			m.m_gtGameTime = Label("Time", go.transform);
			m.m_gBarrel = barrel;
			m.m_gHideObj = hidden;
			m.m_gHideObjPos = spot;
			m.m_iTotalProps = 2;
			m.m_fGameTime = 3f;
		}).GetComponent<HideMission_02>();
		Transform logo = null;
		GameObject overlay = Build("CompleteLayer", go =>
		{
			HideMissionComplete c = go.AddComponent<HideMissionComplete>();
			c.playingScene = mission.gameObject;
			// Overlay parts are placed at x 0.5 with a screen height; Font parts get a GUIText,
			// the rest a GUITexture.
			Transform Part(string name, float y, bool text) => Build(name, p =>
			{
				p.transform.position = new Vector3(0.5f, y, 0);
				if (text) p.AddComponent<GUIText>(); else p.AddComponent<GUITexture>();
			}, go.transform).transform;
			c.m_tfBackGround = Part("Background", 0.5f, false);
			logo = c.m_tfLogo = Part("Logo", 0.9f, false);
			c.m_tfBroad = new[] { Part("Broad0", 0.2f, false), Part("Broad1", 0.4f, false), Part("Broad2", 0.6f, false) };
			c.m_tfIcon = new[] { Part("Icon0", 0.2f, false), Part("Icon1", 0.4f, false), Part("Icon2", 0.6f, false) };
			c.m_tfFont = new[] { Part("Font0", 0.2f, true), Part("Font1", 0.4f, true), Part("Font2", 0.6f, true) };
		});
		mission.m_objCompleteScene = overlay;
		GameCollection.InitMissionDate(0, "Ann");
		// The gold shown on the overlay's first line comes from this value, read back as "5".
		GameCollection.s_iTempGold.Encrypt(5);
		Frames(1);
		// After one frame the overlay is lowered by 3 below its set height, 0.9 − 3, out of view.
		Assert.Equal(0.9f - 3f, logo.position.y, 3);
		mission.StartGame();
		Assert.True(mission.m_gtGameTime.guiText.enabled);
		// Two props collected of a total of two reveal the hidden piece, which moves to the spot's
		// x and y (3, 4) with z 0.
		mission.SendMessage("PropsNumberAddOne", "Candy");
		mission.SendMessage("PropsNumberAddOne", "Gold");
		Seconds(2.2f);
		Assert.True(Near(new Vector3(3, 4, 0), hidden.transform.position));
		Assert.Empty(Engine.Errors);
		// After 3.2 s the three-second limit has passed: the clock reads 0.00 and the barrel has
		// been told once to go.
		Seconds(1f);
		Assert.False(mission.m_bStartingGame);
		Assert.Equal("0.00", mission.m_gtGameTime.guiText.text);
		Assert.Equal(new[] { "DestroyBarrel" }, Got(barrel));
		// 3.5 s later the logo is back up at 0.9 and the gold reads 5; the round itself is still
		// active until 1.5 s after that.
		Seconds(3.5f);
		Assert.Equal(0.9f, logo.position.y, 3);
		Assert.Equal("5", overlay.transform.Find("Font0").guiText.text);
		Assert.True(mission.gameObject.activeSelf);
		Seconds(1.5f);
		Assert.False(mission.gameObject.activeSelf);
		// Three seconds after the reveal the overlay drops away again and stops updating.
		Seconds(1f);
		Assert.Equal(0.9f - 3f, logo.position.y, 3);
		Assert.False(overlay.GetComponent<HideMissionComplete>().enabled);
		Assert.Empty(Engine.Errors);
	}

	static GameObject Ring(GameObject prop, GameObject centre)
	{
		// Gives a prop a RotateItem turning it about the given centre.
		prop.AddComponent<RotateItem>().m_gRotateCenter = centre;
		return prop;
	}

	static MonoBehaviour Round(int n, string name)
	{
		return Build(name, go =>
		{
			Label("Time", go.transform);
			// dynamic lets one helper set the same-named fields on the three round types, which
			// share no declared base type here.
			dynamic m = n == 3 ? go.AddComponent<HideMission_03>() : n == 4 ? (MonoBehaviour)go.AddComponent<HideMission_04>() : go.AddComponent<HideMission_05>();
			m.m_gtGameTime = go.transform.Find("Time").gameObject;
			m.m_fGameTime = 1f;
			m.m_iTotalProps = 2;
			if (n == 3)
			{
				GameObject centre = m.m_gRotateCenter = Point("Centre", Vector3.zero, go.transform);
				m.m_gCandyPrefab = Ring(Prop("Candy", new Vector3(0, 2, 0), go.transform), centre);
				m.m_gGoldPrefab = Ring(Prop("Gold", new Vector3(0, 3, 0), go.transform), centre);
				m.m_iCandyNumber = 2;
				m.m_iGoldNumber = 1;
			}
		}).GetComponents<MonoBehaviour>()[0];
	}

	[Theory]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	public void LaterRoundsEndOnAllCollectedOrOnTimeOut(int round)
	{
		// Three rounds of the same kind: one collects both props, one is left to time out, one has
		// a callback that sends Back to a receiver.
		dynamic collected = Round(round, "Collected"), timed = Round(round, "Timed"), called = Round(round, "Called");
		GameObject receiver = Build("Receiver", go => go.AddComponent<Messages>());
		called.SetCallByBrinonoIn(receiver, "Back", null);
		Frames(1);
		collected.StartGame();
		timed.StartGame();
		called.StartGame();
		// Two collections reach the total of two, so "collected" stops at once and "called" sends
		// Back exactly once; "timed" is still running.
		for (int i = 0; i < 2; i++)
		{
			((GameObject)collected.gameObject).SendMessage("PropsNumberAddOne", "Candy");
			((GameObject)called.gameObject).SendMessage("PropsNumberAddOne", "Gold");
		}
		Assert.False((bool)collected.m_bStartingGame);
		Assert.True((bool)timed.m_bStartingGame);
		Assert.Equal(new[] { "Back" }, Got(receiver));
		// The one-second limit has passed for "timed", whose label then reads 0.00.
		Seconds(1.2f);
		Assert.False((bool)timed.m_bStartingGame);
		Assert.Equal("0.00", (string)timed.m_gtGameTime.guiText.text);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RoundThreeEndsWhenTheHeroHasTakenEveryRingProp()
	{
		GameObject hero = Hero(new Vector3(-10, 0, 0));
		var round = (HideMission_03)Round(3, "HideMission03");
		(round.m_iGoldNumber, round.m_iTotalProps, round.m_fGameTime) = (2, 4, 30f);
		Frames(1);
		round.SendMessage("StartGame");
		// Exactly four Props are found once the round starts, one per ring prop expected.
		Props[] ring = Object.FindObjectsOfType<Props>();
		Assert.Equal(4, ring.Length);
		foreach (Props prop in ring)
		{
			hero.transform.position = prop.transform.position;
			Frames(2);
		}
		// Touching each prop disables its collider, and the round ends long before its 30 s limit,
		// so collection and not time ended it.
		Assert.All(ring, p => Assert.False(p.collider.enabled));
		Assert.False(round.m_bStartingGame);
		Assert.True(round.m_fGameTime > 29f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameOverTriggersEndTheRoundAndTheFailLayerCries()
	{
		GameObject hero = Hero(new Vector3(-10, 0, 0));
		var round5 = (HideMission_05)Round(5, "HideMission05");
		// A trigger pit at the origin belongs to round 5, and a deadline trigger at x 20 names
		// round 4; each round may only be ended by its own one.
		Build("Pit", go => { go.transform.position = Vector3.zero; go.AddComponent<BoxCollider>().isTrigger = true; go.AddComponent<GameOverZero>(); }, round5.transform);
		var round4 = (HideMission_04)Round(4, "HideMission04");
		Trigger("Deadline", new Vector3(20, 0, 0), Vector3.one, null).AddComponent<HideMissionGameOver>().m_gHideMission = round4.gameObject;
		round4.m_fGameTime = round5.m_fGameTime = 30f;
		Frames(1);
		round4.StartGame();
		round5.StartGame();
		// The hero at the origin ends round 5 and leaves round 4 running; moving it to x 20 then
		// ends round 4.
		hero.transform.position = Vector3.zero;
		Frames(2);
		Assert.False(round5.m_bStartingGame);
		Assert.True(round4.m_bStartingGame);
		hero.transform.position = new Vector3(20, 0, 0);
		Frames(2);
		Assert.False(round4.m_bStartingGame);

		// The fail layer takes the hero and, once shown, plays stand, then cry by 1.2 s, then
		// stand again by 2.8 s.
		GameObject fail = Build("FailLayer", go => go.AddComponent<FailLayerControl>().player = hero);
		fail.SendMessage("showLayer");
		Frames(1);
		Assert.True(hero.animation.IsPlaying("act_herostand0000"));
		Seconds(1.2f);
		Assert.True(hero.animation.IsPlaying("act_heroCry"));
		Seconds(1.6f);
		Assert.True(hero.animation.IsPlaying("act_herostand0000"));
		Assert.Empty(Engine.Errors);
	}

	// ---- C3: tutorials ----

	[Theory]
	[InlineData(TutorialsControl.TutorialsType.Tutorials_jump, 3, 0f, 0.1f)]
	[InlineData(TutorialsControl.TutorialsType.Tutorials_roll, 1, 4f, 1f)]
	public void TheGuideShowsItsHintWhenThePlayerEntersAndHidesOnExit(TutorialsControl.TutorialsType type, int button, float x, float y)
	{
		// The hero starts 20 units left, outside the guide box (2 units) and the CheckOut box (10
		// wide), both centred on the origin.
		GameObject hero = Hero(new Vector3(-20, 0, 0));
		GameObject monkey = Build("Monkey", go => Anim(go, 0.5f, "act_npcShow", "act_npcHide"));
		var buttons = new Tutorials[4];
		GameObject layer = Build("TutorialsLayer", go =>
		{
			for (int i = 0; i < 4; i++) buttons[i] = Build("Button" + i, b => b.AddComponent<Tutorials>(), go.transform).GetComponent<Tutorials>();
		});
		// The guide's small box makes it show its hint; the wider CheckOut box leaving is what
		// hides it.
		TutorialsControl guide = Trigger("Guide", Vector3.zero, new Vector3(2, 2, 2)).AddComponent<TutorialsControl>();
		guide.monkey = monkey;
		guide.TutorialsLayer = layer;
		guide.tutorialsIndex = type;
		guide.buttons = buttons;
		Trigger("CheckOut", Vector3.zero, new Vector3(10, 4, 4)).AddComponent<CheckOut>().tutorialsController = guide;
		// Before the hero arrives the layer is hidden and the monkey plays its hide clip.
		Frames(2);
		Assert.False(layer.activeSelf);
		Assert.True(monkey.animation.IsPlaying("act_npcHide"));

		hero.transform.position = Vector3.zero;
		Frames(2);
		// On entry the monkey shows at once but the layer waits: it appears within half a second
		// with only the button for this tutorial type.
		Assert.True(monkey.animation.IsPlaying("act_npcShow"));
		Assert.False(layer.activeSelf);
		Seconds(0.5f);
		Transform hint = buttons[button].transform;
		Assert.True(layer.activeSelf);
		Assert.True(hint.gameObject.activeSelf);
		Assert.False(buttons[0].gameObject.activeSelf);
		Vector3 rest = new Vector3(x, y, 0);
		// Jump rests at (0, 0.1) on button 3, roll at (4, 1) on button 1, given by the test data.
		Assert.True(Near(rest, hint.localPosition));
		bool pressed = false;
		// Within 30 frames, one second, the hint must reach its pressed place, 2 right and 2 down
		// from rest.
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			pressed |= Near(rest + new Vector3(2, -2, 0), hint.localPosition);
		}
		Assert.True(pressed);

		// Leaving the CheckOut box hides the layer and the hint, and the monkey goes back to its
		// hide clip.
		hero.transform.position = new Vector3(-20, 0, 0);
		Frames(2);
		Assert.False(layer.activeSelf);
		Assert.False(hint.gameObject.activeInHierarchy);
		Assert.True(monkey.animation.IsPlaying("act_npcHide"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StoppedHintsNoLongerBlinkOrPress()
	{
		Tutorials blinking = Build("Jump", go => go.AddComponent<Tutorials>()).GetComponent<Tutorials>();
		Tutorials pressing = Build("Roll", go => go.AddComponent<Tutorials>()).GetComponent<Tutorials>();
		blinking.showButton(new Vector3(0, 0.1f, 0));
		// Both hints are set moving and after 0.5 s sit 2 right and 2 down from rest: (0, 0.1) to
		// (2, −1.9) and (4, 1) to (6, −1).
		blinking.blink(1);
		pressing.showButton(new Vector3(4, 1, 0));
		pressing.pressed(0.2f);
		Seconds(0.5f);
		Assert.True(Near(new Vector3(2, -1.9f, 0), blinking.transform.localPosition));
		Assert.True(Near(new Vector3(6, -1, 0), pressing.transform.localPosition));
		// After stop and 0.3 s to settle, both must stay on their rest positions for each of 180
		// frames, six seconds.
		blinking.stop();
		pressing.stop();
		Seconds(0.3f);
		for (int i = 0; i < 180; i++)
		{
			Frames(1);
			Assert.True(Near(new Vector3(0, 0.1f, 0), blinking.transform.localPosition), "blinking at frame " + i);
			Assert.True(Near(new Vector3(4, 1, 0), pressing.transform.localPosition), "pressing at frame " + i);
		}
		Assert.Empty(Engine.Errors);
	}
}
