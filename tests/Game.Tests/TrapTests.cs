/*
 * Tests level traps, moving platforms, barrels, breakables and collectibles. Each test assembles a
 * piece from GameObjects, components and marker children, then steps the game and checks
 * positions, colliders, tags, animation state and live clones at chosen points on its timeline.
 * The static helpers at the top build those pieces and query the results. Most pieces are woken in
 * one of two ways: by putting the hero inside a 60-unit activation area, or by sending messages
 * such as checkPlayer, setActive, BeAttack or ReInstanll directly. Several tests finish by
 * requiring Engine.Errors to be empty, so any error the pieces log along the way fails them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Traps, platforms, barrels and collectibles (T1 to T4), each built as its scene holds it.</summary>
public class TrapTests : GameTest
{
	// ---- scene pieces ----

	static GameObject Hero(Vector3 position)
	{
		// The hero gets a non-trigger BoxCollider of default size, 1 unit on each side. It counts
		// as inside a trigger only when its centre is within about a unit of the trigger's own
		// box.
		return Build("Hero", g => { g.tag = "Player"; At(g, position); g.AddComponent<BoxCollider>(); });
	}

	/// <summary>
	/// Positions passed here are world coordinates, not offsets from the parent, because At sets
	/// transform.position. For example, Child(g, "MoveLimitPoint_01", V(10, 5)) lands at (10, 5)
	/// wherever g stands.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		var c = new GameObject(name);
		c.transform.parent = parent.transform;
		At(c, position);
		return c;
	}

	// The activation area the levels put under a moving piece: the hero inside it sends setActive upwards.
	static void ActiveArea(GameObject parent)
	{
		// The area is centred on the parent and sized 60, so it reaches 30 units each way. A hero
		// moved 100 units off, as in the firegun test, is outside it again.
		GameObject area = Child(parent, "ActiveAI", Pos(parent));
		Box(area, true);
		Col(area).size = V(60, 60, 60);
		area.AddComponent<ActiveEnemy2>();
	}

	static Animation Clips(GameObject go, params (string name, float length)[] clips)
	{
		// Reusing an existing Animation means a second Clips call on the same object adds clips to
		// it instead of adding a second component.
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		// Each clip is registered under its own name, so IsPlaying(name) and animation[name] find
		// it by the same string. Its length sets how long it plays: the spring's 0.5 s Jump has
		// finished by the 0.6 s check.
		foreach (var c in clips) anim.AddClip(new AnimationClip { name = c.name, length = c.length }, c.name);
		return anim;
	}

	// A prefab: kept under an inactive holder, so only its copies run.
	static GameObject Prefab(string name, Action<GameObject> setup)
	{
		// Every call makes its own inactive holder. The template is therefore never active in the
		// hierarchy and never counted by Live, which only sees the "(Clone)" copies.
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return Build(name, setup, holder.transform);
	}

	/// <summary>
	/// The bare `o &amp;&amp;` uses Unity's object truth test, so destroyed objects drop out. The
	/// exact-name match means clones must be asked for with their "(Clone)" suffix.
	/// </summary>
	static IEnumerable<GameObject> Live(string name) { return Engine.Objects.Where(o => o && o.name == name && o.activeInHierarchy); }

	/// <summary>
	/// The collider is returned so that callers can set its size.
	/// </summary>
	static BoxCollider Box(GameObject g, bool trigger) { BoxCollider b = g.AddComponent<BoxCollider>(); b.isTrigger = trigger; return b; }
	static BoxCollider Col(GameObject g) { return g.GetComponent<BoxCollider>(); }
	static BoxCollider Col(Component c) { return c.GetComponent<BoxCollider>(); }
	static void At(GameObject g, Vector3 p) { g.transform.position = p; }
	/// <summary>
	/// DeltaAngle from 0 maps eulerAngles.z from [0, 360) onto (−180, 180], so a tilt stored as 340
	/// reads as −20. This is what lets the swing test compare its minimum against a negative range.
	/// </summary>
	static float Z(GameObject g) { return Mathf.DeltaAngle(0f, g.transform.eulerAngles.z); }
	static bool Playing(Component g, string clip) { return g.animation.IsPlaying(clip); }
	static bool Playing(GameObject g, string clip) { return g.animation.IsPlaying(clip); }
	/// <summary>
	/// Nodes are kept in the given order, and the name may be empty, as in the two-way barrel's
	/// path.
	/// </summary>
	static iTweenPath Path(GameObject g, string name, params Vector3[] nodes)
	{
		iTweenPath p = g.AddComponent<iTweenPath>();
		(p.pathName, p.nodes) = (name, nodes.ToList());
		return p;
	}

	/// <summary>
	/// z defaults to 0, so every piece here sits on the z = 0 plane. The only exception is the
	/// camera at z = −10.
	/// </summary>
	static Vector3 V(float x, float y, float z = 0f) { return new Vector3(x, y, z); }
	static Vector3 Pos(GameObject g) { return g.transform.position; }
	static Vector3 Pos(Component c) { return c.transform.position; }

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		// The default tolerance is 0.05, and the failure message prints both vectors.
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " but was " + actual);
	}

	// ---- T1 platforms ----

	[Fact]
	public void PlatformSlowsPausesAndTurnsAtItsLimit()
	{
		// The platform has limit points at x = −6 and x = +6 and an activation area, and the hero
		// stands at the origin inside it.
		GameObject plat = Build("Platform", g =>
		{
			g.AddComponent<PlatFormMove>();
			Child(g, "MoveLimitPoint_01", V(-6, 0));
			Child(g, "MoveLimitPoint_02", V(6, 0));
			ActiveArea(g);
		});
		Hero(V(0, 0));
		Seconds(0.9f);
		// After 0.9 s the platform must still be at x = 0, so any start delay has to be longer
		// than that.
		Assert.Equal(0f, Pos(plat).x, 3);
		float minX = 0f;
		for (int i = 0; i < 120; i++)
		{
			Frames(1);
			minX = Mathf.Min(minX, Pos(plat).x);
		}
		// minX tracks the furthest left the platform gets over 120 frames. It must reach the −6
		// limit to within 0.5 and overshoot it by at most 0.2.
		Assert.InRange(minX, -6.2f, -5.5f);
		// Ending more than a unit right of that minimum shows the platform turned back. If minX is
		// −6, the final x must exceed −5.
		Assert.True(Pos(plat).x > minX + 1f);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Each case puts the platform at (x, y) from the limit point at (10, 5), which acts as the
	/// centre. For (−2, −2) the expected radius is √8 ≈ 2.83, and each case must keep its own
	/// radius from its very first step.
	/// </summary>
	[Theory]
	[InlineData(3f, 0f, 1)]
	[InlineData(-3f, 0f, 1)]
	[InlineData(0f, 3f, -1)]
	[InlineData(0f, -3f, 1)]
	[InlineData(-2f, -2f, -1)]
	public void CircularPlatformOrbitsFromWhereItStands(float x, float y, int direction)
	{
		GameObject plat = Build("Platform", g =>
		{
			At(g, V(10 + x, 5 + y));
			PlatFormMove move = g.AddComponent<PlatFormMove>();
			(move.m_moveType, move.m_iMoveDirection) = (PlatFormMove.MoveType.e_MoveTypeCircular, direction);
			Child(g, "MoveLimitPoint_01", V(10, 5));
			ActiveArea(g);
		});
		Hero(Pos(plat));
		Vector3 start = Pos(plat);
		// The loop waits up to 60 frames and stops on the first frame in which the platform moves.
		for (int i = 0; i < 60 && Pos(plat) == start; i++) Frames(1);
		Vector3 first = Pos(plat);
		Assert.NotEqual(start, first);
		// A first step under 0.2 means the orbit starts where the platform already stands instead
		// of snapping to some fixed angle.
		Assert.True(Vector3.Distance(start, first) < 0.2f, "jumped from " + start + " to " + first);
		Assert.Equal(Mathf.Sqrt(x * x + y * y), Vector3.Distance(first, V(10, 5)), 2);
	}

	[Fact]
	public void MoveStationGoesOutAndBackToItsStart()
	{
		// The paths are registered by name before the station exists. The checked point (58, 10)
		// is the start (50, 10) plus the last node (8, 0) of MoveStationPath1.
		Build("Paths", g => { Path(g, "MoveStationPath1", V(0, 0), V(4, 2), V(8, 0)); Path(g, "MoveStationPath2", V(0, 0), V(-4, 2)); });
		GameObject station = Build("MoveStation", g => { At(g, V(50, 10)); g.AddComponent<MovestationControl>(); ActiveArea(g); });
		Hero(Pos(station));
		// The outward leg is checked at 4.1 s. The return to (50, 10) is checked 2.4 s later, at
		// 6.5 s.
		Seconds(2.1f + 2f);
		Near(V(58, 10), Pos(station), 0.2f);
		Seconds(2.4f);
		Near(V(50, 10), Pos(station), 0.1f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DownStationSlidesDropsAndRespawns()
	{
		// The station runs from MovePoint_01 at (0, 0) to MovePoint_02 at (5, 0) once the hero
		// wakes it.
		GameObject station = Build("DownStation", g =>
		{
			g.AddComponent<DownstationControl>();
			Child(g, "MovePoint_01", V(0, 0));
			Child(g, "MovePoint_02", V(5, 0));
			ActiveArea(g);
		});
		Hero(V(0, 0));
		Seconds(1.5f);
		Assert.InRange(Pos(station).x, 0.5f, 2f);
		Vector3 last = Pos(station);
		// The loop keeps the last position that still had y = 0, so last is where the station
		// stood just before it began to drop. That point must be within 0.21 of the end point.
		for (int i = 0; i < 90 && Pos(station).y == 0f; i++)
		{
			last = Pos(station);
			Frames(1);
		}
		Near(V(5, 0), last, 0.21f);
		// Over the next 0.4 s it must fall below y −5. It must be inactive 0.3 s after that, then
		// active again 0.5 s later, back near x 0 and at y 0.
		Seconds(0.4f);
		Assert.True(Pos(station).y < -5f);
		Seconds(0.3f);
		Assert.False(station.activeSelf);
		Seconds(0.5f);
		Assert.True(station.activeSelf);
		Assert.InRange(Pos(station).x, 0f, 0.3f);
		Assert.Equal(0f, Pos(station).y, 3);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// The creater at (3, 4) is given two templates, and this timeline pins down their order. PlatA
	/// appears between 1.9 and 2.1 s at the creater's position, PlatB by 4.1 s, PlatA is gone by
	/// 7.5 s and back by 8.2 s.
	/// </summary>
	[Fact]
	public void DownplusCreaterSpawnsInTurnAndRests()
	{
		GameObject a = Prefab("PlatA", g => g.AddComponent<BoxCollider>());
		GameObject b = Prefab("PlatB", g => g.AddComponent<BoxCollider>());
		Build("Creater", g => { At(g, V(3, 4)); g.AddComponent<DownplusCreater>().platPrefab = new[] { a, b }; ActiveArea(g); });
		Hero(V(3, 4));
		Seconds(1.9f);
		Assert.Empty(Live("PlatA(Clone)"));
		Seconds(0.2f);
		Near(V(3, 4), Live("PlatA(Clone)").Single().transform.position);
		Seconds(2f);
		Assert.Single(Live("PlatB(Clone)"));
		Seconds(3.4f);
		Assert.Empty(Live("PlatA(Clone)"));
		Seconds(0.7f);
		Assert.Single(Live("PlatA(Clone)"));
	}

	[Fact]
	public void BreakRoadCountsDownShakesAndFalls()
	{
		// Two roads are checked side by side: one of the default type, and a DropFirst one at x =
		// 10.
		GameObject road = Build("BreakRoad", g => g.AddComponent<BreakRoadController>());
		GameObject sink = Build("SinkRoad", g => { At(g, V(10, 0)); g.AddComponent<BreakRoadController>().type = BreakRoadController.Type.DropFirst; });
		Frames(1);
		road.SendMessage("checkPlayer");
		sink.SendMessage("checkPlayer");
		// The road must hold at y 0 for 0.9 s after checkPlayer and have an iTween by 1.2 s. It
		// must be below y −2 by 2.2 s and destroyed by 3.8 s, which is what Assert.False on a
		// destroyed Unity object checks.
		Seconds(0.9f);
		Assert.Equal(0f, Pos(road).y);
		Seconds(0.3f);
		Assert.NotNull(road.GetComponent<iTween>());
		Seconds(1f);
		Assert.True(Pos(road).y < -2f);
		Seconds(1.6f);
		Assert.False(road);
		Seconds(3f);
		// By 6.8 s the DropFirst road has settled near (10, −5). A second checkPlayer then sends
		// it below y −10 within 3 s, and it is destroyed within one more second.
		Near(V(10, -5), Pos(sink), 0.3f);
		sink.SendMessage("checkPlayer");
		Seconds(3f);
		Assert.True(Pos(sink).y < -10f);
		Seconds(1f);
		Assert.False(sink);
	}

	[Fact]
	public void CrackFlatCracksThenFalls()
	{
		// The crack clip must start at the moment of checkPlayer. The flat must stay at y 0
		// through 0.9 s, be below y −5 by 2.5 s and be destroyed by 4.5 s.
		GameObject flat = Build("CrackFlat", g => { g.AddComponent<crackflatControl>(); Clips(g, ("Take 001", 1f)); });
		Frames(1);
		flat.SendMessage("checkPlayer");
		Assert.True(Playing(flat, "Take 001"));
		Seconds(0.9f);
		Assert.Equal(0f, Pos(flat).y);
		Seconds(1.6f);
		Assert.True(Pos(flat).y < -5f);
		Seconds(2f);
		Assert.False(flat);
	}

	[Fact]
	public void SwingFlatSwingsWhileActive()
	{
		GameObject flat = Build("SwingFlat", g => { g.AddComponent<swinghungflatControl>(); Child(g, "eff_fireline000", V(0, 0)); });
		// FindChild returns a Transform, so .gameObject is taken to check its active flag.
		GameObject fire = flat.transform.FindChild("eff_fireline000").gameObject;
		Frames(1);
		Assert.False(fire.activeSelf);
		flat.SendMessage("setActive", true);
		// Over 150 frames the tilt must reach both sides, between 18 and 30 degrees each way. Both
		// bounds start at 0, so the swing has to cross zero for the test to pass.
		float min = 0f, max = 0f;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			float z = Z(flat);
			min = Mathf.Min(min, z);
			max = Mathf.Max(max, z);
		}
		Assert.True(fire.activeSelf);
		Assert.InRange(min, -30f, -18f);
		Assert.InRange(max, 18f, 30f);
		flat.SendMessage("setActive", false);
		// No frames are stepped after setActive false. The tilt must be back at 0 and the fire
		// hidden within the message call itself.
		Assert.Equal(0f, Z(flat), 3);
		Assert.False(fire.activeSelf);
	}

	[Fact]
	public void JumpPadAndFlowerBounce()
	{
		// The spring and the stem are separate objects that carry the clips. The pad and the
		// flower only point at them through g_farther.
		GameObject spring = Build("Spring", null);
		GameObject pad = Build("JumpPad", g => g.AddComponent<JumpPlatform>().g_farther = spring);
		Clips(spring, ("Jump", 0.5f));
		GameObject stem = Build("Stem", null);
		Clips(stem, ("Jump", 1.5f));
		GameObject flower = Build("Flower", g => g.AddComponent<JumpingFlower>().g_farther = stem);
		Frames(1);
		Assert.Equal("JumpPlatform", pad.tag);
		// A flower's stem is expected to run its Jump at speed 3, so its 1.5 s clip lasts 0.5 s
		// and has finished by the 0.6 s check.
		Assert.Equal(3f, stem.animation["Jump"].speed);
		pad.SendMessage("PlayJumpAnimation");
		flower.SendMessage("PlayJumpAnimation");
		Seconds(0.6f);
		Assert.False(Playing(spring, "Jump"));
		Assert.False(Playing(stem, "Jump"));
		pad.SendMessage("PlayJumpAnimation");
		flower.SendMessage("PlayJumpAnimation");
		// The second calls come straight after the first jumps finish. The flower replays at once,
		// but the pad does not, and it replays only by 0.9 s after its first jump.
		Assert.False(Playing(spring, "Jump"));
		Assert.True(Playing(stem, "Jump"));
		Seconds(0.3f);
		pad.SendMessage("PlayJumpAnimation");
		Assert.True(Playing(spring, "Jump"));
	}

	[Fact]
	public void RailWayLeapfrogsTheNextRail()
	{
		GameObject next = Build("Rail2", null);
		GameObject track = Build("Track1", g => At(g, V(100, 0)));
		// The trigger is a child of Track1 and stands at (120, 0). Track1 has no renderer of its
		// own, so GetComponentInChildren below finds the trigger's renderer.
		Build("RailTrigger", g => { g.AddComponent<MeshRenderer>(); Box(g, true); g.AddComponent<RailWay>().m_gNextRailWay = next; At(g, V(120, 0)); }, track.transform);
		Frames(2);
		Assert.False(track.GetComponentInChildren<MeshRenderer>().enabled);
		Near(V(0, 0), Pos(next));
		Hero(V(120, 0));
		Frames(2);
		// Rail2 stays at the origin until the hero enters the trigger, and two frames later it
		// must be at (−815, 0).
		Near(V(-815, 0), Pos(next));
	}

	[Fact]
	public void MapScrollsAndItemBouncesInItsBox()
	{
		GameObject map = Build("Map", g => g.AddComponent<MapMove>());
		GameObject c1 = Build("Corner1", g => At(g, V(0, 0)));
		GameObject c2 = Build("Corner2", g => At(g, V(10, 6)));
		// The corners are assigned crosswise: _01 gets the upper corner (10, 6) and _02 the lower
		// corner (0, 0).
		GameObject item = Build("Item", g => { At(g, V(5, 3)); MoveItem m = g.AddComponent<MoveItem>(); (m.m_gMoveZeroPoint_01, m.m_gMoveZeroPoint_02) = (c2, c1); });
		float minX = 5f, maxX = 5f, minY = 3f, maxY = 3f;
		for (int i = 0; i < 60; i++)
		{
			Frames(1);
			Vector3 p = Pos(item);
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		Assert.Equal(200f, Pos(map).x, 1);
		// The ranges require the item to reach within 0.01 of each edge of the 10 × 6 box and to
		// overshoot it by at most 0.7.
		Assert.InRange(minX, -0.7f, 0.01f);
		Assert.InRange(maxX, 9.99f, 10.7f);
		Assert.InRange(minY, -0.7f, 0.01f);
		Assert.InRange(maxY, 5.99f, 6.7f);
	}

	// ---- T2 hazards ----

	[Fact]
	public void TurnstabsTossInAWave()
	{
		var stabs = new List<StabRotate>();
		GameObject row = Build("Turnstabs", g =>
		{
			for (int i = 0; i < 2; i++)
			{
				GameObject stab = Child(g, "stab" + i, V(i * 2, 0));
				// Every stab gets the same seven clips, with the tosses and falls at 0.4 s and the
				// ground clips at 1 s.
				Clips(stab, ("act_turnstabToss1", 0.4f), ("act_turnstabToss2", 0.4f), ("act_turnstabFall1", 0.4f), ("act_turnstabFall2", 0.4f),
					("act_turnstabGround1", 1f), ("act_turnstabGround2", 1f), ("act_turnstabStop", 0.2f));
				stabs.Add(stab.AddComponent<StabRotate>());
			}
			TurnstabControl control = g.AddComponent<TurnstabControl>();
			(control.turnstabs, control.height) = (stabs.ToArray(), 4f);
			ActiveArea(g);
		});
		Hero(V(0, 0));
		Seconds(0.3f);
		float y0 = Pos(stabs[0]).y, y1 = Pos(stabs[1]).y;
		// At 0.3 s stab0, at x 0, is higher than stab1, at x 2, and both are off the ground, so
		// the wave leads from stab0.
		Assert.True(y0 > y1 && y1 > 0f, y0 + " " + y1);
		float top = 0f;
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			top = Mathf.Max(top, Pos(stabs[0]).y);
		}
		// The peak must land near height = 4, allowing 0.4 short or 0.3 over.
		Assert.InRange(top, 3.6f, 4.3f);
		Seconds(0.6f);
		Assert.All(stabs, s => Assert.Equal(0f, Pos(s).y));
		// Once grounded, each StabRotate must be disabled. About 0.7 s later stab0 is rising again
		// on its second toss clip.
		Assert.All(stabs, s => Assert.False(s.enabled));
		Assert.True(Playing(stabs[0], "act_turnstabGround1"));
		Seconds(0.7f);
		Assert.True(Pos(stabs[0]).y > 0f);
		Assert.True(Playing(stabs[0], "act_turnstabToss2"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StabballCreaterDropsBallsInGroups()
	{
		// The ground box is 100 × 1 × 10 at the origin, spanning y −0.5 to 0.5.
		Build("Ground", g => { g.tag = "Ground"; g.AddComponent<BoxCollider>().size = V(100, 1, 10); });
		GameObject ball = Prefab("Stabball", g => { g.AddComponent<CharacterController>().height = 1f; g.AddComponent<StabballControl>(); });
		Build("StabballCreater", g =>
		{
			At(g, V(0, 5));
			StabballCreater c = g.AddComponent<StabballCreater>();
			(c.BallPrefab, c.groupNum, c.freesePosition, c.freeseRotation) = (ball, 2, new[] { true, false, true }, new[] { false, false, true });
			ActiveArea(g);
		});
		Hero(V(0, 5));
		// The first ball appears between 1.9 and 2.1 s, and a second by 3.1 s. At that point the
		// first is expected at about y 1, resting on the ground.
		Seconds(1.9f);
		Assert.Empty(Live("Stabball(Clone)"));
		Seconds(0.2f);
		StabballControl first = Live("Stabball(Clone)").Single().GetComponent<StabballControl>();
		Assert.Equal(new[] { true, false, true }, first.freesePosition);
		Assert.Equal(new[] { false, false, true }, first.freeseRotation);
		Seconds(1f);
		Assert.Equal(2, Live("Stabball(Clone)").Count());
		Assert.Equal(1f, Pos(first).y, 1);
		// The count stays at 2 through 5.9 s, reaches 3 by 6.6 s, and the first ball is destroyed
		// by 7.3 s.
		Seconds(2.8f);
		Assert.Equal(2, Live("Stabball(Clone)").Count());
		Seconds(0.7f);
		Assert.Equal(3, Live("Stabball(Clone)").Count());
		Seconds(0.7f);
		Assert.False(first);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PerpetualStabballShuttles()
	{
		Build("Ground", g => g.AddComponent<BoxCollider>().size = V(100, 1, 10));
		GameObject ball = Build("Stabball", g =>
		{
			At(g, V(0, 3));
			g.AddComponent<CharacterController>().height = 1f;
			g.AddComponent<StabballControl_Perpetual>();
			// The turning points are (8, 1) and (−8, 1). Within 90 frames the ball must reach at
			// least 6 units out on each side and end near their height.
			Child(g, "MovePoint_01", V(8, 1));
			Child(g, "MovePoint_02", V(-8, 1));
			ActiveArea(g);
		});
		Hero(V(0, 3));
		float minX = 0f, maxX = 0f;
		for (int i = 0; i < 90; i++)
		{
			Frames(1);
			minX = Mathf.Min(minX, Pos(ball).x);
			maxX = Mathf.Max(maxX, Pos(ball).x);
		}
		Assert.InRange(minX, -9f, -6f);
		Assert.InRange(maxX, 6f, 9f);
		Assert.InRange(Pos(ball).y, 0.9f, 1.2f);
	}

	[Fact]
	public void ThrownStabballRisesAndFalls()
	{
		GameObject ball = Build("StabballThrow", g => { At(g, V(0, 1)); g.AddComponent<StabballControl_throw>(); ActiveArea(g); });
		Hero(V(0, 1));
		// The ball waits at y 1 for 0.9 s. Within the next 50 frames it must rise to about 10 and
		// come back down to exactly y 1.
		Seconds(0.9f);
		Assert.Equal(1f, Pos(ball).y);
		float top = 0f;
		for (int i = 0; i < 50; i++)
		{
			Frames(1);
			top = Mathf.Max(top, Pos(ball).y);
		}
		Assert.InRange(top, 9.3f, 10.5f);
		Assert.Equal(1f, Pos(ball).y);
		// It rests for at least 2.5 s and is rising again within the following 0.6 s.
		Seconds(2.5f);
		Assert.Equal(1f, Pos(ball).y);
		Seconds(0.6f);
		Assert.True(Pos(ball).y > 2f);
	}

	[Fact]
	public void WheelBladeShuttlesOrOrbits()
	{
		// Three blades are set up: a shuttle to (10, 0); a circler at (0, 20) around (0, 16),
		// radius 4; and a clockwise one at (23, 12) around (20, 16), radius √(9 + 16) = 5.
		GameObject shuttle = Build("WheelBlade", g => { g.AddComponent<WheelBladeControl>(); Child(g, "MoveLimitPoint01", V(10, 0)); });
		GameObject orbit = Build("WheelBladeCircle", g =>
		{
			At(g, V(0, 20));
			g.AddComponent<WheelBladeControl>().isCircle = true;
			Child(g, "MoveLimitPoint01", V(0, 16));
		});
		GameObject slant = Build("WheelBladeCircle", g =>
		{
			At(g, V(23, 12));
			WheelBladeControl blade = g.AddComponent<WheelBladeControl>();
			(blade.isCircle, blade.CCW) = (true, false);
			Child(g, "MoveLimitPoint01", V(20, 16));
		});
		Frames(1);
		orbit.SendMessage("setActive", true);
		slant.SendMessage("setActive", true);
		// Each circling blade sets off from where it stands.
		Frames(1);
		Near(V(0, 20), Pos(orbit));
		Near(V(23, 12), Pos(slant));
		shuttle.SendMessage("setActive", true);
		Seconds(1.05f);
		Near(V(10, 0), Pos(shuttle), 0.5f);
		Seconds(1f);
		Near(V(0, 0), Pos(shuttle), 0.5f);
		Assert.NotEqual(0f, shuttle.transform.eulerAngles.z);
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			// The circler must hold radius 4 from its centre on every sampled frame, to 2
			// decimals.
			Assert.Equal(4f, Vector3.Distance(Pos(orbit), V(0, 16)), 2);
		}
		Seconds(0.5f);
		// setActive false must return the shuttle to (0, 0) with zero tilt at once, before any
		// frame runs.
		shuttle.SendMessage("setActive", false);
		Assert.Equal(V(0, 0), Pos(shuttle));
		Assert.Equal(0f, shuttle.transform.eulerAngles.z);
	}

	[Fact]
	public void FiregunHurtsOnlyWhileFlaring()
	{
		GameObject gun = null;
		Build("Firegun", g =>
		{
			// The animation belongs to the outer Firegun object. The gun child carries the
			// trigger, the controller and the three flame emitters.
			Clips(g, ("Take 001", 0.5f));
			gun = Build("Gun", c =>
			{
				Box(c, true);
				c.AddComponent<FiregunControl>();
				foreach (string n in new[] { "Huo_Miao", "Huo_Yan", "Xiao_Huo_Qiu" }) Child(c, n, V(0, 0)).AddComponent<ParticleEmitter>();
				ActiveArea(c);
			}, g.transform);
		});
		GameObject hero = Hero(V(0, 0));
		var flames = gun.GetComponentsInChildren<ParticleEmitter>();
		BoxCollider hurt = Col(gun);
		// The trap flares between 4.9 and 5.1 s and is off again by 7.1 s, with its clip playing
		// backwards at speed −1. It flares again between 9.9 and 10.1 s.
		Seconds(4.9f);
		Assert.False(hurt.enabled);
		Seconds(0.2f);
		Assert.True(hurt.enabled);
		Assert.All(flames, f => Assert.True(f.emit));
		Assert.True(Playing(gun.transform.parent, "Take 001"));
		Seconds(2f);
		Assert.False(hurt.enabled);
		Assert.All(flames, f => Assert.False(f.emit));
		Assert.Equal(-1f, gun.transform.parent.animation["Take 001"].speed);
		Seconds(2.8f);
		Assert.False(hurt.enabled);
		Seconds(0.2f);
		Assert.True(hurt.enabled);
		// The hero leaves the area mid-flare: the flare ends with the trap.
		At(hero, V(100, 0));
		Frames(2);
		Assert.False(hurt.enabled);
		Assert.All(flames, f => Assert.False(f.emit));
		Assert.Equal(-1f, gun.transform.parent.animation["Take 001"].speed);
	}

	[Fact]
	public void FireCircleIsPutOutAndRewards()
	{
		// Fire, smoke, the hurt area and the rewards are separate objects that the circle only
		// holds references to.
		GameObject fire = Build("Fire", null);
		GameObject smoke = Build("Smoke", null);
		GameObject hurt = Build("HurtArea", g => g.tag = "SupperEnemy");
		GameObject[] rewards = { Build("Gold1", null), Build("Gold2", null) };
		GameObject circle = Build("FireCircle", g =>
		{
			At(g, V(5, 0));
			Box(g, true);
			FirecircleControl f = g.AddComponent<FirecircleControl>();
			(f.fireEff, f.smokeEff, f.hurtArea, f.rewards, f.rewardnum) = (fire, smoke, hurt, rewards, 2);
		});
		Frames(2);
		Assert.False(smoke.activeSelf);
		Assert.All(rewards, r => Assert.False(r.activeSelf));
		Hero(V(5, 0));
		Frames(2);
		// With the hero inside, the fire must be destroyed and the smoke and both rewards shown.
		// The hurt area is retagged Untagged and the circle's trigger switched off. The smoke
		// itself is destroyed within 0.6 s.
		Assert.False(fire);
		Assert.True(smoke.activeSelf);
		Assert.All(rewards, r => Assert.True(r.activeSelf));
		Assert.Equal("Untagged", hurt.tag);
		Assert.False(Col(circle).enabled);
		Seconds(0.6f);
		Assert.False(smoke);
	}

	[Fact]
	public void StoneFallsAndResetsOnRespawn()
	{
		GameObject map = Build("Map", g => g.AddComponent<ReInstallTest>());
		GameObject hurt = null;
		GameObject stone = Build("Stone", g =>
		{
			At(g, V(5, 0));
			Box(g, true);
			Clips(g, ("Standby", 1f), ("FallDown", 1f));
			// The hurt area sits 20 below the stone, at world (5, −20), as a SupperEnemy-tagged
			// trigger.
			hurt = Child(g, "HurtArea", V(5, -20));
			hurt.tag = "SupperEnemy";
			Box(hurt, true);
			g.AddComponent<StoneFallDown>().m_gSetTrggierFalse = hurt;
		}, map.transform);
		GameObject hero = Hero(V(5, 0));
		Frames(2);
		Assert.False(Col(stone).enabled);
		Seconds(0.9f);
		// FallDown starts between 0.9 and 1.1 s. The hurt area stays a trigger until about 2 s,
		// then turns solid and is untagged.
		Assert.False(Playing(stone, "FallDown"));
		Seconds(0.2f);
		Assert.True(Playing(stone, "FallDown"));
		Assert.True(Col(hurt).isTrigger);
		Seconds(0.9f);
		Assert.False(Col(hurt).isTrigger);
		Assert.Equal("Untagged", hurt.tag);
		// Moving the hero 55 units away keeps it outside the stone's 1-unit trigger while the
		// state after R is checked.
		At(hero, V(-50, 0));
		Key(KeyCode.R);
		Assert.True(Playing(stone, "Standby"));
		Assert.True(Col(stone).enabled);
		Assert.True(Col(hurt).isTrigger);
		Assert.Equal("SupperEnemy", hurt.tag);
		// Triggered again, the stone lands again and the blocker turns solid again.
		At(hero, V(5, 0));
		Seconds(2.2f);
		Assert.False(Col(hurt).isTrigger);
		Assert.Equal("Untagged", hurt.tag);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpperStoneDropsAndResets()
	{
		GameObject hurt = Build("HurtArea", g => Box(g, true));
		GameObject stone = Build("Stone02", g =>
		{
			At(g, V(5, 10));
			Box(g, true);
			Clips(g, ("Standby", 1f), ("FallDown", 1f));
			StoneFallDown_02 s = g.AddComponent<StoneFallDown_02>();
			(s.m_gSetTrggierFalse, s.isUpperLayer) = (hurt, true);
		});
		Frames(2);
		// With no hero nearby, the stone stays at y 10.
		Assert.Equal(10f, Pos(stone).y);
		Hero(V(5, 10));
		Frames(2);
		Assert.True(Playing(stone, "FallDown"));
		Seconds(1.2f);
		// The drop ends 6.5 lower, at y 3.5, and the component is switched off.
		Assert.Equal(3.5f, Pos(stone).y, 3);
		Assert.False(stone.GetComponent<StoneFallDown_02>().enabled);
		Assert.False(Col(hurt).isTrigger);
		stone.SendMessage("ReInstanll");
		Assert.True(Col(hurt).isTrigger);
		Assert.Equal("SupperEnemy", hurt.tag);
		// Back in place, the hero wakes it again and it drops again.
		Frames(2);
		Assert.Equal(10f, Pos(stone).y, 3);
		Assert.True(Playing(stone, "FallDown"));
		Seconds(1.2f);
		Assert.Equal(3.5f, Pos(stone).y, 3);
	}

	[Fact]
	public void StoneRollsWhenPushedUnlessLocked()
	{
		GameObject stone = Build("Stone", g => { At(g, V(3, 1)); g.AddComponent<StoneRollable>(); });
		GameObject hero = Hero(V(0, 0));
		Frames(1);
		Assert.Equal("BeAttack", stone.tag);
		stone.SendMessage("BeAttack", hero.transform);
		// BeAttack must move the hero onto the stone's position (3, 1) within the call.
		Assert.Equal(V(3, 1), Pos(hero));
		Seconds(0.5f);
		Assert.NotEqual(0f, stone.transform.localEulerAngles.x);
		Assert.True(stone.GetComponent<StoneRollable>().m_bRolling);
		Seconds(3f);
		Assert.False(stone.GetComponent<StoneRollable>().m_bRolling);
		// After BeLock, a further BeAttack must leave m_bRolling false.
		stone.SendMessage("BeLock");
		stone.SendMessage("BeAttack", hero.transform);
		Assert.False(stone.GetComponent<StoneRollable>().m_bRolling);
	}

	[Fact]
	public void TotemSinksAndDropsItsObjects()
	{
		GameObject block = Build("Block", g => At(g, V(20, 0)));
		GameObject totem = Build("Totem", g =>
		{
			TotemOrgan t = g.AddComponent<TotemOrgan>();
			(t.m_gObjToRiseUp, t.m_v3ObjRiseUpInitPos) = (new[] { block }, new Vector3[1]);
		});
		Frames(1);
		// After one frame the block is lifted from y 0 to y 60.
		Assert.Equal(60f, Pos(block).y);
		totem.SendMessage("BeAttack", totem.transform);
		Seconds(0.5f);
		// The totem sinks to about y −1 within 0.5 s of BeAttack, and comes back to within 0.1 of
		// y 0 within 0.6 s of StopAttack.
		Assert.Equal(-1f, Pos(totem).y, 1);
		totem.SendMessage("StopAttack");
		Seconds(0.6f);
		Assert.InRange(Pos(totem).y, -0.1f, 0.1f);
		totem.SendMessage("BeAttack", totem.transform);
		Seconds(1.5f);
		Assert.False(Col(totem).enabled);
		// Its collider is off by 1.5 s into the second attack. 2.6 s later the block is down at
		// its original (20, 0), and ReInstanll reverses all of this at once.
		Seconds(2.6f);
		Near(V(20, 0), Pos(block));
		totem.SendMessage("ReInstanll");
		Assert.Equal(60f, Pos(block).y);
		Assert.Equal(0f, Pos(totem).y);
		Assert.True(Col(totem).enabled);
	}

	[Fact]
	public void StakeSinksAndRaisesTheMonster()
	{
		GameObject monster = Build("Monster", g => At(g, V(5, 0)));
		// Stake2 holds the monster and Stake1 holds Stake2, which makes a chain of two stake
		// controllers.
		GameObject partner = Build("Stake2", g => { At(g, V(5, 0)); g.AddComponent<stakeControl>().monsterTf = monster.transform; });
		GameObject stake = Build("Stake1", g => g.AddComponent<stakeControl>().stakeTransfrom2 = partner.transform);
		Frames(1);
		Assert.False(monster.activeSelf);
		stake.SendMessage("BeAttack");
		stake.SendMessage("BeAttack");
		Seconds(1.1f);
		// After two hits and 1.1 s, Stake1 is 2.5 down and Stake2 2.5 up. The monster is shown,
		// above y 0.5 by 1.5 s and back to y 0 by 2.7 s.
		Assert.Equal(-2.5f, Pos(stake).y, 2);
		Assert.Equal(2.5f, Pos(partner).y, 2);
		Assert.True(monster.activeSelf);
		Seconds(0.4f);
		Assert.True(Pos(monster).y > 0.5f);
		Seconds(1.2f);
		Assert.Equal(0f, Pos(monster).y, 2);
	}

	[Fact]
	public void SickleTurnsAndTreeSways()
	{
		GameObject sickle = Build("Sickle", g => { Child(g, "group1", V(0, 0)); Child(g, "polySurface2", V(0, 0)); g.AddComponent<SickelTurn>(); });
		GameObject tree = Build("Tree", g => { Clips(g, ("Take 001", 2f)); g.AddComponent<ShakeTree>().speed = 0.5f; });
		Seconds(0.5f);
		// At 0.5 s the two parts stand at z 75 and 285, which is 360 − 75, so they turn by the
		// same amount in opposite senses.
		Assert.Equal(75f, sickle.transform.FindChild("group1").eulerAngles.z, 0);
		Assert.Equal(285f, sickle.transform.FindChild("polySurface2").eulerAngles.z, 0);
		Assert.Equal(0.5f, tree.animation["Take 001"].speed);
	}

	// ---- T3 barrels and breakables ----

	static GameObject Barrel(Action<GameObject> setup)
	{
		// The barrel is built at the origin with a default 1-unit trigger. Children are parented
		// before setup runs, so if setup moves the barrel they move with it.
		return Build("Barrel", g =>
		{
			Box(g, true);
			GameObject main = Child(g, "MainBarrel", V(0, 0));
			// PointToFire is built at world (0, 6), six above the barrel.
			Child(Child(main, "fun_barrel_01", V(0, 0)), "PointToFire", V(0, 6));
			// The Model child holds the four clips and the BarreAnimation component.
			Clips(Child(g, "Model", V(0, 0)), ("Standby", 1f), ("Move", 1f), ("GetIn", 0.5f), ("GetOut", 0.5f)).gameObject.AddComponent<BarreAnimation>();
			setup(g);
		});
	}

	[Fact]
	public void BarrelCatchesFiresAndResets()
	{
		GameObject target = Build("Target", g => At(g, V(10, 10)));
		GameObject barrel = Barrel(g => g.AddComponent<BarrelController>().m_gTargetToFire = target);
		Animation model = barrel.transform.FindChild("Model").animation;
		Frames(1);
		Assert.Equal("Barrel", barrel.tag);
		Assert.True(model.IsPlaying("Standby"));
		// The hero starts at (0.3, 0.2), inside the barrel's 1-unit trigger.
		GameObject hero = Hero(V(0.3f, 0.2f));
		Frames(2);
		Assert.Same(barrel.transform, hero.transform.parent);
		// Once caught, the hero is parented to the barrel and snapped to its centre.
		Assert.Equal(V(0, 0), Pos(hero));
		Assert.True(model.IsPlaying("GetIn"));
		Seconds(0.6f);
		Assert.Null(hero.transform.parent);
		Near(Pos(target), Pos(hero));
		Assert.True(model.IsPlaying("GetOut"));
		// The barrel is shifted to (3, 0) before ReInstanll, so the reset has to put it back at
		// (0, 0).
		At(barrel, V(3, 0));
		barrel.SendMessage("ReInstanll");
		Assert.Equal(V(0, 0), Pos(barrel));
		At(hero, V(0.3f, 0));
		Frames(2);
		Assert.Same(barrel.transform, hero.transform.parent);

		// A one-shot barrel with no target keeps its aim, and hands the hero back although the flight outlasts the barrel.
		GameObject once = Barrel(g =>
		{
			At(g, V(-50, 0));
			BarrelController b = g.AddComponent<BarrelController>();
			(b.m_barrelType, b.m_bReleasePlayer, b.m_fFireSpeed) = (BarrelController.BarrelType.e_BarrelEmphasize, true, 3f);
		});
		HeroProbe rider = Hero(V(-50, 0)).AddComponent<HeroProbe>();
		Seconds(1.5f);
		Assert.False(once.activeSelf);
		// The one-shot barrel was moved to (−50, 0) after its children were built, so its
		// PointToFire is at (−50, 6). The hero ends there, 6 straight up.
		Near(V(-50, 6), Pos(rider.gameObject));
		// The probe must have received exactly one message, ReleaseControl, so the hero is handed
		// back once even though the barrel is inactive by 1.5 s.
		Assert.Equal(new[] { "ReleaseControl" }, rider.Got);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TwoWayBarrelFiresAlongItsPath()
	{
		GameObject barrel = Barrel(g =>
		{
			At(g, V(20, 0));
			BarrelControllerTwoDir b = g.AddComponent<BarrelControllerTwoDir>();
			(b.m_PointTo_01, b.m_PointTo_02) = (BarrelControllerTwoDir.PointTo.e_PointToUp, BarrelControllerTwoDir.PointTo.e_PointToUpLeft);
			// The path has an empty name and runs from (0, 0) over (−3, 3) to (−6, 0).
			Path(g, "", V(0, 0), V(-3, 3), V(-6, 0));
		});
		Transform main = barrel.transform.FindChild("MainBarrel");
		GameObject hero = Hero(V(20, 0));
		Seconds(0.5f);
		Assert.Same(barrel.transform, hero.transform.parent);
		Assert.Equal(0f, main.eulerAngles.z, 1);
		Seconds(0.7f);
		// By 1.2 s the barrel has turned to 315, which is −45.
		Assert.Equal(315f, main.eulerAngles.z, 1);
		Key(KeyCode.F);
		Seconds(0.8f);
		Assert.Null(hero.transform.parent);
		// After F and 0.8 s the hero is released near (14, 0), which is the barrel's x 20 plus the
		// path's last node x −6.
		Near(V(14, 0), Pos(hero));
	}

	[Fact]
	public void ThrownBarrelKillsBreaksAndOpensDoor()
	{
		GameObject enemy = Build("Enemy", g =>
		{
			g.tag = "Enemy";
			At(g, V(0, 3));
			g.AddComponent<BoxCollider>();
			g.AddComponent<CharacterController>();
			g.AddComponent<bulletControl>();
		});
		GameObject door = Build("HideDoor", g =>
		{
			At(g, V(5, 0));
			Clips(g, ("Take 001", 1f));
			GameObject wall = Child(g, "Wall", V(5, 2));
			wall.tag = "HideDoor";
			wall.AddComponent<BoxCollider>();
			g.AddComponent<HideDoorControl>().breakEff = Child(g, "BreakEff", V(0, 0));
		});
		// The thrown barrel is moved by hand through its CharacterController, so each Move call
		// stands for one leg of a throw.
		GameObject barrel = Build("ThrownBarrel", g => g.AddComponent<CharacterController>().height = 1f);
		barrel.AddComponent<BarrelBeThrow>();
		Frames(1);
		barrel.GetComponent<CharacterController>().Move(V(0, 3));
		Frames(1);
		// Moving up onto the enemy at (0, 3) must destroy the enemy but not the barrel.
		Assert.False(enemy);
		Assert.True(barrel);
		barrel.GetComponent<CharacterController>().Move(V(5, 0));
		Frames(1);
		Assert.False(barrel);
		Assert.True(Playing(door, "Take 001"));
		Assert.True(door.transform.FindChild("BreakEff").gameObject.activeSelf);
		// The door's own root has no BoxCollider, so this finds Wall's, which must now be off.
		Assert.False(door.GetComponentInChildren<BoxCollider>().enabled);
		Seconds(1f);
		Assert.False(door);
	}

	[Fact]
	public void SecretButtonShowsBarrelAndPassBarrelBreaks()
	{
		GameObject button = Build("SecretButton", g => { g.tag = "BeAttack"; Child(g, "button", V(0, 0)); Child(g, "barrel", V(0, 3)); g.AddComponent<SecretButton>(); });
		GameObject pass = Build("PassBarrel", g => g.AddComponent<PassBarrel>().effectObject = Prefab("Boom", null));
		Frames(1);
		GameObject hidden = button.transform.FindChild("barrel").gameObject;
		Assert.False(hidden.activeSelf);
		button.SendMessage("BeAttack");
		// The tag is dropped within the BeAttack call.
		Assert.Equal("Untagged", button.tag);
		Seconds(1.1f);
		// After 1.1 s the button child has sunk to y −1.66 and the hidden barrel is shown.
		Assert.Equal(-1.66f, button.transform.FindChild("button").position.y, 2);
		Assert.True(hidden.activeSelf);
		pass.SendMessage("checkPlayer");
		Frames(1);
		Assert.False(pass);
		// PassBarrel must be gone one frame after checkPlayer and have left exactly one Boom copy.
		Assert.Single(Live("Boom(Clone)"));
	}

	[Fact]
	public void BrokenStoneBreaksInTwoHits()
	{
		GameObject puzzle = Prefab("Puzzle", g => g.AddComponent<PuzzleIndex>());
		GameObject stone = Build("BrokenStone", g =>
		{
			Child(g, "StandPlat", V(0, 0)).AddComponent<BoxCollider>();
			Child(g, "PropStartPos", V(0, 1));
			BrokenStone_new b = g.AddComponent<BrokenStone_new>();
			(b.m_iNum, b.m_gPorpsPre, b.puzzleIndex) = (1, puzzle, 7);
		});
		Frames(1);
		Assert.Equal("BeAttack", stone.tag);
		stone.SendMessage("BeAttack");
		Seconds(1.3f);
		// The stone survives the first hit for at least 1.3 s. The second hit destroys it within
		// 0.6 s.
		Assert.True(stone);
		stone.SendMessage("BeAttack");
		Seconds(0.6f);
		Assert.False(stone);
		GameObject prop = Live("Puzzle(Clone)").Single();
		// The spawned piece must carry the stone's puzzleIndex of 7.
		Assert.Equal(7, prop.GetComponent<PuzzleIndex>().index);
		Seconds(0.9f);
		// The piece rises above y 15 by 0.9 s and lands near (0, −1) by 3.4 s.
		Assert.True(Pos(prop).y > 15f);
		Seconds(2.5f);
		Near(V(0, -1), Pos(prop));
	}

	[Fact]
	public void RewardCaseAndRocketsPopOutRewards()
	{
		GameObject gold = Prefab("Gold", g => g.AddComponent<PuzzleIndex>());
		GameObject box = Build("Rewardscase", g =>
		{
			Clips(g, ("rewardscaseBreak", 1f));
			Child(g, "propStartPos", V(0, 0));
			RewardscaseBreak r = g.AddComponent<RewardscaseBreak>();
			(r.effect, r.m_gPorpsPre, r.puzzleIndex) = (Child(g, "Effect", V(0, 0)), gold, 3);
		});
		var rockets = new List<GameObject>();
		foreach (bool many in new[] { false, true })
			rockets.Add(Build(many ? "Rockets" : "Rocket", g =>
			{
				At(g, V(many ? 20 : 10, 0));
				Clips(g, ("Play", 0.6f), ("Standby", 1f));
				// Each rocket's propStartPos sits at the rocket's own position, x 10 or x 20.
				Child(g, "propStartPos", Pos(g));
				if (many) g.AddComponent<Rockets>().m_gPorpsPre = gold; else g.AddComponent<Rocket>().m_gPorpsPre = gold;
			}));
		Frames(1);
		// The single rocket and the case are each hit twice, and the rocket group once.
		foreach (GameObject o in new[] { rockets[0], box, rockets[0], box, rockets[1] }) o.SendMessage("BeAttack");
		Assert.All(rockets, r => Assert.True(Playing(r, "Play")));
		Seconds(0.7f);
		// Three gold copies in all, and exactly one of them below x 5. That one is the case's, at
		// the origin, since the rockets stand at 10 and 20, and it carries the case's index 3.
		Assert.Equal(3, Live("Gold(Clone)").Count());
		Assert.Equal(3, Live("Gold(Clone)").Single(o => Pos(o).x < 5f).GetComponent<PuzzleIndex>().index);
		Assert.True(Playing(box, "rewardscaseBreak"));
		rockets[1].SendMessage("ReInstanll");
		Assert.True(Col(rockets[1]).enabled);
		Seconds(3f);
		Assert.False(box);
		// Every remaining gold must still be at or above y 0.99 three seconds later, when the case
		// has been destroyed.
		Assert.All(Live("Gold(Clone)"), o => Assert.True(Pos(o).y > 0.99f));
	}

	[Fact]
	public void ShowHidePlaceSlidesAway()
	{
		GameObject map = Build("Map", g => g.AddComponent<ReInstallTest>());
		// The cover is under the map that holds ReInstallTest, so pressing R reaches it.
		GameObject cover = Build("Cover", g => At(g, V(0, 5)), map.transform);
		Build("HidePlace", g => { g.AddComponent<MeshRenderer>(); Box(g, true); g.AddComponent<ShowHidePlace>().m_gObjToHide = cover; }, map.transform);
		GameObject hero = Hero(V(0, 0));
		Seconds(0.5f);
		// At 0.5 s the cover is sliding left, between x −15 and −8. By 1.1 s it is hidden at x
		// −23.
		Assert.InRange(Pos(cover).x, -15f, -8f);
		Seconds(0.6f);
		Assert.False(cover.activeSelf);
		Assert.Equal(-23f, Pos(cover).x, 1);
		// A respawn puts the object back, shown, where it was.
		At(hero, V(-50, 0));
		Key(KeyCode.R);
		Assert.True(cover.activeSelf);
		Assert.Equal(V(0, 5), Pos(cover));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HyacinthLeansAndFliesOff()
	{
		// The HyacinthFly path runs straight up from (0, 0) to (0, 10).
		Build("Path", g => Path(g, "HyacinthFly", V(0, 0), V(0, 10)));
		GameObject flower = Build("Hyacinth", g =>
		{
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
			Clips(g, ("FlyUp", 1f), ("FlyLeft", 1f), ("FlyRight", 1f));
			Child(g, "propPos", V(0, 1));
			FlyHyacinth f = g.AddComponent<FlyHyacinth>();
			(f.m_gNewProp, f.m_fFinishFlyTime) = (Prefab("Prop", null), 1f);
			GameObject pass = Child(g, "Pass", V(0, 0));
			Box(pass, true);
			pass.AddComponent<FlyHyacinthPlayerPass>();
		});
		Frames(1);
		Hero(V(0.5f, 0));
		Frames(2);
		// The hero stands 0.5 to the right, and the flower is expected to play FlyLeft.
		Assert.True(Playing(flower, "FlyLeft"));
		flower.SendMessage("BeBlow");
		// BeBlow must create the Prop copy at once as a child of the flower.
		GameObject prop = flower.transform.FindChild("Prop(Clone)").gameObject;
		Assert.True(Playing(flower, "FlyUp"));
		Seconds(0.8f);
		Assert.InRange(Pos(flower).y, 3f, 9f);
		Seconds(0.6f);
		// At 1.4 s the flower is at the path's end, y 10, with its prop destroyed and its material
		// fully transparent.
		Assert.Equal(10f, Pos(flower).y, 2);
		Assert.False(prop);
		Assert.Equal(0f, flower.renderer.material.color.a, 2);
	}

	// ---- T4 collectibles ----

	static GameObject Prop(string name, string tag, Vector3 position, Transform parent = null)
	{
		// Each collectible gets a tag, a renderer, a trigger, a particle child and Props. The
		// optional parent lets it sit under a map that handles R.
		return Build(name, g =>
		{
			g.tag = tag;
			At(g, position);
			g.AddComponent<MeshRenderer>();
			Box(g, true);
			Child(g, "ParticleEffect", position).AddComponent<ParticleEmitter>();
			g.AddComponent<Props>();
		}, parent);
	}

	[Fact]
	public void PropsHideAndComeBackOnR()
	{
		GameObject map = Build("Map", g => g.AddComponent<ReInstallTest>());
		// Both props stand on the hero at (2, 0), so they are taken as soon as frames run.
		GameObject[] props = { Prop("Gold", "Gold", V(2, 0), map.transform), Prop("Piece", "Puzzle_Up", V(2, 0), map.transform) };
		GameObject hero = Hero(V(2, 0));
		Frames(2);
		Assert.All(props, p => Assert.False(Col(p).enabled));
		Assert.All(props, p => Assert.Equal(0f, p.renderer.material.color.a));
		At(hero, V(-20, 0));
		Key(KeyCode.R);
		Assert.All(props, p => Assert.True(Col(p).enabled));
		Assert.All(props, p => Assert.True(p.GetComponentInChildren<ParticleEmitter>().emit));
		Assert.Equal(1f, props[0].renderer.material.color.a);
		// After R, the gold comes back opaque, while the Puzzle_Up piece comes back at alpha 0.4.
		Assert.Equal(0.4f, props[1].renderer.material.color.a);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PropsActionOrbitsAndDrops()
	{
		// P0 starts at (0, 2) and the other two at the origin.
		var props = new[] { Build("P0", g => { g.AddComponent<BoxCollider>(); At(g, V(0, 2)); }), Build("P1", g => g.AddComponent<BoxCollider>()), Build("P2", g => g.AddComponent<BoxCollider>()) };
		GameObject action = Build("PropsAction", g => { g.AddComponent<MeshRenderer>(); Box(g, true); g.AddComponent<PropsAction>().m_gProps = props; });
		Frames(10);
		// After 10 frames all three are 2 from the origin, and P0 has moved past x −0.5. Every
		// prop ends up on a radius-2 ring around the action.
		Assert.All(props, p => Assert.Equal(2f, Pos(p).magnitude, 3));
		Assert.True(Pos(props[0]).x < -0.5f);
		Hero(V(0, 0));
		Seconds(1.1f);
		// Once the hero enters, all three are below y −195 by 1.1 s, with both collider and
		// RotateItem switched off.
		Assert.All(props, p => Assert.True(Pos(p).y < -195f));
		Assert.All(props, p => Assert.False(Col(p).enabled || p.GetComponent<RotateItem>().enabled));
		action.SendMessage("ReInstanll");
		Frames(3);
		Assert.All(props, p => Assert.Equal(2f, Pos(p).magnitude, 3));
	}

	[Fact]
	public void FireAndShowPropsIntoAnOrbit()
	{
		GameObject prop = Prefab("Coin", g => Box(g, true));
		// A marker carries only a renderer and a position, which makes it enough to serve as an
		// orbit centre or a target point.
		GameObject Marker(string name, Vector3 p) => Build(name, g => { g.AddComponent<MeshRenderer>(); At(g, p); });
		foreach (bool show in new[] { false, true })
			Build(show ? "ShowProps" : "FireProps", g =>
			{
				At(g, V(show ? 50 : 0, 0));
				g.AddComponent<MeshRenderer>();
				Box(g, true);
				// Each rig's centre is 10 above it and its target 4 to the right of that, so the
				// orbit radius is 4.
				GameObject center = Marker("Center", Pos(g) + V(0, 10)), target = Marker("Target", Pos(g) + V(4, 10));
				if (show)
				{
					ShowProps p = g.AddComponent<ShowProps>();
					(p.m_gPropPre, p.m_gFirePos, p.m_gCircleMoveCenter, p.m_gTargetPoint, p.m_gNewProps, p.m_fTriggerTime) = (prop, g, center, target, new GameObject[4], 1f);
				}
				else
				{
					FireProps p = g.AddComponent<FireProps>();
					(p.m_gPropPre, p.m_gFirePos, p.m_gCircleMoveCenter, p.m_gTargetPoint, p.m_gNewProp) = (prop, g, center, target, new GameObject[4]);
				}
				// Each rig places its own hero at its own position, which makes two heroes in all.
				Hero(Pos(g));
			});
		Seconds(2f);
		// At 2 s only four copies are orbiting, and four stand left of x 10, on the FireProps side
		// at x 0.
		Assert.Equal(4, Live("Coin(Clone)").Count(c => c.GetComponent<RotateItem>() != null));
		Assert.Equal(4, Live("Coin(Clone)").Count(c => Pos(c).x < 10f));
		Seconds(1f);
		Assert.Equal(8, Live("Coin(Clone)").Count(c => c.GetComponent<RotateItem>() != null && Col(c).enabled));
		// By 3 s all eight coins orbit with their colliders on. Each sits 4 from its own rig's
		// centre, (0, 10) or (50, 10).
		Assert.All(Live("Coin(Clone)"), c => Assert.Equal(4f, Vector3.Distance(Pos(c), V(Pos(c).x < 10 ? 0 : 50, 10)), 2));
	}

	[Fact]
	public void MovePropPopsUpThenCanBeTaken()
	{
		// The hero's collider is 400 tall, so it overlaps the prop at any height it reaches.
		GameObject hero = Build("Hero", g => { g.tag = "Player"; g.AddComponent<BoxCollider>().size = V(4, 400, 4); });
		GameObject prop = Build("Banana", g =>
		{
			g.AddComponent<Rigidbody>();
			g.AddComponent<MeshRenderer>();
			Box(g, true);
			Child(g, "Particle_star2", V(0, 0)).AddComponent<ParticleEmitter>();
			g.AddComponent<Props>();
			g.AddComponent<MoveProps>();
		});
		Seconds(0.5f);
		Assert.True(Pos(prop).y > 5f);
		// At 0.5 s the prop is above y 5, while z stays between 0 and 0.5.
		Assert.InRange(Pos(prop).z, 0f, 0.5f);
		Seconds(0.6f);
		Assert.True(Col(prop).enabled);
		Assert.False(prop.GetComponentInChildren<ParticleEmitter>().emit);
		// Stepping out and back in makes the hero enter the now-enabled trigger afresh, instead of
		// having overlapped it since before the trigger was on.
		At(hero, V(50, 0));
		Frames(2);
		At(hero, V(Pos(prop).x, 0));
		Frames(2);
		Assert.False(Col(prop).enabled);
	}

	[Fact]
	public void PropButtonCallsBackOrShowsTip()
	{
		GameObject receiver = Build("Road", g => g.AddComponent<BreakRoadController>());
		GameObject tips = Build("Tips", g => g.SetActive(false));
		UIAtlas[] atlases = { Build("Grey", g => g.AddComponent<UIAtlas>()).GetComponent<UIAtlas>(), Build("Lit", g => g.AddComponent<UIAtlas>()).GetComponent<UIAtlas>() };
		GameObject button = Build("KeyProp", g =>
		{
			PropControl p = g.AddComponent<PropControl>();
			(p.propLabel, p.propIcon, p.propIconAtlas, p.eventReseaver, p.callbackFunction, p.m_gTipsLayer) = (g.AddComponent<TextMesh>(), g.AddComponent<UISprite>(), atlases, receiver, "checkPlayer", tips);
			p.propLabel.text = "x0";
		});
		Frames(1);
		// With the label at "x0" the first atlas is shown, and a click opens the tips while the
		// road's component stays disabled.
		Assert.Same(atlases[0], button.GetComponent<UISprite>().atlas);
		button.SendMessage("OnClick");
		Assert.True(tips.activeSelf);
		Assert.False(receiver.GetComponent<BreakRoadController>().enabled);
		button.GetComponent<TextMesh>().text = "x2";
		Frames(1);
		// With "x2" the second atlas is shown, and a click now leaves the road's component
		// enabled.
		Assert.Same(atlases[1], button.GetComponent<UISprite>().atlas);
		button.SendMessage("OnClick");
		Assert.True(receiver.GetComponent<BreakRoadController>().enabled);
	}

	static GameObject Reward(string tag, Vector3 position)
	{
		return Build("Reward", g =>
		{
			g.tag = tag;
			At(g, position);
			g.AddComponent<MeshRenderer>();
			Box(g, true);
			// The idle particle child is handed to RewardControl as g_idleEffect.
			g.AddComponent<RewardControl>().g_idleEffect = Child(g, "Idle", position).AddComponent<ParticleEmitter>();
		});
	}

	[Fact]
	public void RewardFliesToItsIcon()
	{
		Build("GameGUI", g =>
		{
			g.AddComponent<ArchiveManager>();
			GameUI ui = g.AddComponent<GameUI>();
			(ui.m_gPropTips, ui.m_gOwl, ui.blood[0]) = (Child(g, "Tips", V(0, 0)), Child(g, "Owl", V(0, 0)), Child(g, "Blood", V(0, 0)));
			ui.m_gGameTimeLabel = Child(g, "Time", V(0, 0)).AddComponent<TextMesh>();
			for (int i = 0; i < 4; i++)
			{
				// The icons stand at (0, 20), (5, 20), (10, 20) and (15, 20).
				ui.icon[i] = Child(g, "Icon" + i, V(i * 5, 20));
				ui.rewardNum[i] = Child(g, "Num" + i, V(0, 0)).AddComponent<TextMesh>();
				ui.rewardNum[i].gameObject.AddComponent<MeshRenderer>();
			}
		});
		GameObject candy = Reward("Candy", V(0, 0));
		candy.transform.parent = Build("Map", g => g.AddComponent<ReInstallTest>()).transform;
		GameObject hero = Hero(V(0, 0));
		Seconds(0.5f);
		Assert.False(Col(candy).enabled);
		// Half a second after being taken, the candy is 5 to 15 units from Icon1 at (5, 20) and
		// scaled below half size.
		Assert.InRange(Vector3.Distance(Pos(candy), V(5, 20)), 5f, 15f);
		Assert.True(candy.transform.localScale.x < 0.5f);
		// A reset mid-flight puts it back whole, to be taken again.
		At(hero, V(-50, 0));
		Key(KeyCode.R);
		// After R mid-flight it is back at the origin at full scale. Taken again, it is inactive
		// within 1.5 s.
		Near(V(0, 0), Pos(candy));
		Assert.Equal(1f, candy.transform.localScale.x, 3);
		At(hero, V(0, 0));
		Seconds(1.5f);
		Assert.False(candy.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RewardSleepsOutOfView()
	{
		// The camera looks from z −10, so the reward at the origin is in view and one at (500, 0)
		// is not.
		Build("Camera", g => { g.tag = "MainCamera"; At(g, V(0, 0, -10)); g.AddComponent<Camera>(); });
		GameObject gold = Reward("Gold", V(0, 0));
		RewardControl reward = gold.GetComponent<RewardControl>();
		Frames(1);
		Assert.True(reward.enabled);
		Assert.True(reward.g_idleEffect.emit);
		At(gold, V(500, 0));
		Frames(1);
		// One frame after leaving view, the reward's component is disabled and its particles stop.
		Assert.False(reward.enabled);
		Assert.False(reward.g_idleEffect.emit);
	}

	[Fact]
	public void BananasGiveThePuzzleOnce()
	{
		Transform banana = Prefab("Banana", g => { g.AddComponent<MeshRenderer>(); Box(g, true); g.AddComponent<Props>(); Child(g, "ActiveAI", V(0, 0)); }).transform;
		GameObject puzzle = Prefab("Puzzle", g => g.AddComponent<PuzzleIndex>());
		Build("BananaPlatform", g =>
		{
			Child(g, "RewardPoint", V(0, 5));
			BananaPlatformRot b = g.AddComponent<BananaPlatformRot>();
			(b.bananaPrefab, b.rewardPrefab, b.puzzleIndex, b.num, b.rotSpeed) = (banana, puzzle, 4, 4f, 0f);
			ActiveArea(g);
		});
		GameObject hero = Hero(V(0, 3));
		// The hero visits (0, 3), (3, 0), (0, −3) and then detours to (−20, 0), holding each point
		// for two frames.
		foreach (Vector3 p in new[] { V(3, 0), V(0, -3), V(-20, 0) })
		{
			Frames(2);
			At(hero, p);
		}
		Seconds(1f);
		Assert.Empty(Live("Puzzle(Clone)"));
		// Only at the fourth point, (−3, 0), does a puzzle appear, matching num = 4. It appears at
		// RewardPoint (0, 5) carrying index 4, and no second copy follows.
		At(hero, V(-3, 0));
		Seconds(0.6f);
		GameObject given = Live("Puzzle(Clone)").Single();
		Assert.Equal(4, given.GetComponent<PuzzleIndex>().index);
		Assert.Equal(V(0, 5), Pos(given));
		Seconds(1f);
		Assert.Single(Live("Puzzle(Clone)"));
	}
}
