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
		return Build("Hero", g => { g.tag = "Player"; g.transform.position = position; g.AddComponent<BoxCollider>(); });
	}

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		var c = new GameObject(name);
		c.transform.parent = parent.transform;
		c.transform.position = position;
		return c;
	}

	// The activation area the levels put under a moving piece: the hero inside it sends setActive upwards.
	static void ActiveArea(GameObject parent)
	{
		GameObject area = Child(parent, "ActiveAI", parent.transform.position);
		area.AddComponent<BoxCollider>().isTrigger = true;
		area.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 60f);
		area.AddComponent<ActiveEnemy2>();
	}

	static Animation Clips(GameObject go, params (string name, float length)[] clips)
	{
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (var c in clips) anim.AddClip(new AnimationClip { name = c.name, length = c.length }, c.name);
		return anim;
	}

	// A prefab: kept under an inactive holder, so only its copies run.
	static GameObject Prefab(string name, Action<GameObject> setup)
	{
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		return Build(name, setup, holder.transform);
	}

	static AudioClip Sound(string name) { return new AudioClip { name = name, length = 0.5f }; }

	static IEnumerable<GameObject> Live(string name) { return Engine.Objects.Where(o => o && o.name == name && o.activeInHierarchy); }

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.05f)
	{
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + " but was " + actual);
	}

	// ---- T1 platforms ----

	[Fact]
	public void PlatformSlowsBeforeItsLeftLimitPausesAndTurnsBack()
	{
		GameObject plat = Build("Platform", g =>
		{
			g.AddComponent<PlatFormMove>();
			Child(g, "MoveLimitPoint_01", new Vector3(-6f, 0f, 0f));
			Child(g, "MoveLimitPoint_02", new Vector3(6f, 0f, 0f));
			ActiveArea(g);
		});
		Hero(Vector3.zero);
		Seconds(0.9f);
		Assert.Equal(0f, plat.transform.position.x, 3);
		float minX = 0f;
		for (int i = 0; i < 120; i++)
		{
			Frames(1);
			minX = Mathf.Min(minX, plat.transform.position.x);
		}
		Assert.InRange(minX, -6.2f, -5.5f);
		Assert.True(plat.transform.position.x > minX + 1f);
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(3f, 0f, 1)]
	[InlineData(-3f, 0f, 1)]
	[InlineData(0f, 3f, -1)]
	[InlineData(0f, -3f, 1)]
	[InlineData(-2f, -2f, -1)]
	public void CircularPlatformStartsItsOrbitWhereItStands(float x, float y, int direction)
	{
		GameObject plat = Build("Platform", g =>
		{
			g.transform.position = new Vector3(10f + x, 5f + y, 0f);
			PlatFormMove move = g.AddComponent<PlatFormMove>();
			move.m_moveType = PlatFormMove.MoveType.e_MoveTypeCircular;
			move.m_iMoveDirection = direction;
			Child(g, "MoveLimitPoint_01", new Vector3(10f, 5f, 0f));
			ActiveArea(g);
		});
		Hero(plat.transform.position);
		Vector3 start = plat.transform.position;
		for (int i = 0; i < 60 && plat.transform.position == start; i++) Frames(1);
		Vector3 first = plat.transform.position;
		Assert.NotEqual(start, first);
		Assert.True(Vector3.Distance(start, first) < 0.2f, "jumped from " + start + " to " + first);
		Assert.Equal(Mathf.Sqrt(x * x + y * y), Vector3.Distance(first, new Vector3(10f, 5f, 0f)), 2);
	}

	[Fact]
	public void MoveStationGoesAlongItsPathAndComesBackToWhereItStarted()
	{
		Build("Paths", g =>
		{
			iTweenPath p1 = g.AddComponent<iTweenPath>();
			p1.pathName = "MoveStationPath1";
			p1.nodes = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(4f, 2f, 0f), new Vector3(8f, 0f, 0f) };
			iTweenPath p2 = g.AddComponent<iTweenPath>();
			p2.pathName = "MoveStationPath2";
			p2.nodes = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(-4f, 2f, 0f) };
		});
		GameObject station = Build("MoveStation", g =>
		{
			g.transform.position = new Vector3(50f, 10f, 0f);
			g.AddComponent<MovestationControl>();
			ActiveArea(g);
		});
		Hero(station.transform.position);
		Seconds(2.1f + 2f);
		Near(new Vector3(58f, 10f, 0f), station.transform.position, 0.2f);
		Seconds(2.4f);
		Near(new Vector3(50f, 10f, 0f), station.transform.position, 0.1f);
		Assert.Empty(Engine.Errors);
	}
	[Fact]
	public void DownStationSlidesToItsEndDropsAndRespawnsAtItsOrigin()
	{
		GameObject station = Build("DownStation", g =>
		{
			g.AddComponent<DownstationControl>();
			Child(g, "MovePoint_01", Vector3.zero);
			Child(g, "MovePoint_02", new Vector3(5f, 0f, 0f));
			ActiveArea(g);
		});
		Hero(Vector3.zero);
		Seconds(1.5f);
		Assert.InRange(station.transform.position.x, 0.5f, 2f);
		Vector3 last = station.transform.position;
		for (int i = 0; i < 90 && station.transform.position.y == 0f; i++)
		{
			last = station.transform.position;
			Frames(1);
		}
		Near(new Vector3(5f, 0f, 0f), last, 0.21f);
		Seconds(0.4f);
		Assert.True(station.transform.position.y < -5f);
		Seconds(0.3f);
		Assert.False(station.activeSelf);
		Seconds(0.5f);
		Assert.True(station.activeSelf);
		Assert.InRange(station.transform.position.x, 0f, 0.3f);
		Assert.Equal(0f, station.transform.position.y, 3);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DownplusCreaterSpawnsItsPlatformsInTurnAndRestsBetweenGroups()
	{
		GameObject a = Prefab("PlatA", g => g.AddComponent<BoxCollider>());
		GameObject b = Prefab("PlatB", g => g.AddComponent<BoxCollider>());
		Build("Creater", g =>
		{
			g.transform.position = new Vector3(3f, 4f, 0f);
			g.AddComponent<DownplusCreater>().platPrefab = new[] { a, b };
			ActiveArea(g);
		});
		Hero(new Vector3(3f, 4f, 0f));
		Seconds(1.9f);
		Assert.Empty(Live("PlatA(Clone)"));
		Seconds(0.2f);
		Near(new Vector3(3f, 4f, 0f), Live("PlatA(Clone)").Single().transform.position);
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
		GameObject road = Build("BreakRoad", g => g.AddComponent<BreakRoadController>());
		GameObject sink = Build("SinkRoad", g =>
		{
			g.transform.position = new Vector3(10f, 0f, 0f);
			g.AddComponent<BreakRoadController>().type = BreakRoadController.Type.DropFirst;
		});
		Frames(1);
		road.SendMessage("checkPlayer");
		sink.SendMessage("checkPlayer");
		Seconds(0.9f);
		Assert.Equal(0f, road.transform.position.y);
		Seconds(0.3f);
		Assert.NotNull(road.GetComponent<iTween>());
		Seconds(1f);
		Assert.True(road.transform.position.y < -2f);
		Seconds(1.6f);
		Assert.False(road);
		Seconds(3f);
		Near(new Vector3(10f, -5f, 0f), sink.transform.position, 0.3f);
		sink.SendMessage("checkPlayer");
		Seconds(3f);
		Assert.True(sink.transform.position.y < -10f);
		Seconds(1f);
		Assert.False(sink);
	}

	[Fact]
	public void CrackFlatPlaysItsCrackThenFallsAndGoes()
	{
		GameObject flat = Build("CrackFlat", g =>
		{
			g.AddComponent<crackflatControl>();
			Clips(g, ("Take 001", 1f));
		});
		Frames(1);
		flat.SendMessage("checkPlayer");
		Assert.True(flat.animation.IsPlaying("Take 001"));
		Seconds(0.9f);
		Assert.Equal(0f, flat.transform.position.y);
		Seconds(1.6f);
		Assert.True(flat.transform.position.y < -5f);
		Seconds(2f);
		Assert.False(flat);
	}

	[Fact]
	public void SeesawTiltsUnderThePlayerAndEasesBackWhenLeft()
	{
		GameObject anchor = Build("Anchor", null);
		GameObject board = Build("Seesaw", g => g.AddComponent<seesawController>(), anchor.transform);
		Frames(1);
		for (int i = 0; i < 60; i++)
		{
			board.SendMessage("colliderPlayer", 1f);
			Frames(1);
		}
		float tilt = Mathf.DeltaAngle(0f, anchor.transform.eulerAngles.z);
		Assert.InRange(tilt, -3f, -1.5f);
		for (int i = 0; i < 60; i++)
		{
			board.SendMessage("colliderPlayer", -1f);
			Frames(1);
		}
		float back = Mathf.DeltaAngle(0f, anchor.transform.eulerAngles.z);
		Assert.True(back > 3f);
		Seconds(10f);
		// Left alone it stops itself once its target is level again, short of level itself.
		Assert.False(board.GetComponent<seesawController>().enabled);
		Assert.InRange(Mathf.DeltaAngle(0f, anchor.transform.eulerAngles.z), 0f, back - 0.1f);
	}

	[Fact]
	public void SwingingFlatSwingsWithItsFireWhileActiveAndLevelsWhenLeft()
	{
		GameObject flat = Build("SwingFlat", g =>
		{
			g.AddComponent<swinghungflatControl>();
			Child(g, "eff_fireline000", Vector3.zero);
		});
		GameObject fire = flat.transform.FindChild("eff_fireline000").gameObject;
		Frames(1);
		Assert.False(fire.activeSelf);
		flat.SendMessage("setActive", true);
		float min = 0f, max = 0f;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			float z = Mathf.DeltaAngle(0f, flat.transform.eulerAngles.z);
			min = Mathf.Min(min, z);
			max = Mathf.Max(max, z);
		}
		Assert.True(fire.activeSelf);
		Assert.InRange(min, -30f, -18f);
		Assert.InRange(max, 18f, 30f);
		flat.SendMessage("setActive", false);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, flat.transform.eulerAngles.z), 3);
		Assert.False(fire.activeSelf);
	}

	[Fact]
	public void JumpPlatformAndFlowerBounceWhenTheHeroLandsOnThem()
	{
		GameObject spring = Build("Spring", null);
		GameObject pad = Build("JumpPad", g => g.AddComponent<JumpPlatform>().g_farther = spring);
		Clips(spring, ("Jump", 0.5f));
		GameObject stem = Build("Stem", null);
		Clips(stem, ("Jump", 1.5f));
		GameObject flower = Build("Flower", g => g.AddComponent<JumpingFlower>().g_farther = stem);
		Frames(1);
		Assert.Equal("JumpPlatform", pad.tag);
		Assert.Equal(3f, stem.animation["Jump"].speed);
		pad.SendMessage("PlayJumpAnimation");
		flower.SendMessage("PlayJumpAnimation");
		Seconds(0.3f);
		Assert.True(spring.animation.IsPlaying("Jump"));
		Assert.True(stem.animation.IsPlaying("Jump"));
		Seconds(0.3f);
		Assert.False(spring.animation.IsPlaying("Jump"));
		Assert.False(stem.animation.IsPlaying("Jump"));
		pad.SendMessage("PlayJumpAnimation");
		flower.SendMessage("PlayJumpAnimation");
		Assert.False(spring.animation.IsPlaying("Jump"));
		Assert.True(stem.animation.IsPlaying("Jump"));
		Seconds(0.3f);
		pad.SendMessage("PlayJumpAnimation");
		Assert.True(spring.animation.IsPlaying("Jump"));
	}

	[Fact]
	public void RailWayMovesTheNextRailAheadWhenTheHeroEnters()
	{
		GameObject next = Build("Rail2", null);
		GameObject track = Build("Track1", g => g.transform.position = new Vector3(100f, 0f, 0f));
		Build("RailTrigger", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<RailWay>().m_gNextRailWay = next;
			g.transform.position = new Vector3(120f, 0f, 0f);
		}, track.transform);
		Frames(2);
		Assert.False(track.GetComponentInChildren<MeshRenderer>().enabled);
		Near(Vector3.zero, next.transform.position);
		Hero(new Vector3(120f, 0f, 0f));
		Frames(2);
		Near(new Vector3(-815f, 0f, 0f), next.transform.position);
	}

	[Fact]
	public void MapMoveScrollsAndMoveItemBouncesInsideItsBox()
	{
		GameObject map = Build("Map", g => g.AddComponent<MapMove>());
		GameObject c1 = Build("Corner1", g => g.transform.position = new Vector3(0f, 0f, 0f));
		GameObject c2 = Build("Corner2", g => g.transform.position = new Vector3(10f, 6f, 0f));
		GameObject item = Build("Item", g =>
		{
			g.transform.position = new Vector3(5f, 3f, 0f);
			MoveItem m = g.AddComponent<MoveItem>();
			m.m_gMoveZeroPoint_01 = c2;
			m.m_gMoveZeroPoint_02 = c1;
		});
		float minX = 5f, maxX = 5f, minY = 3f, maxY = 3f;
		for (int i = 0; i < 60; i++)
		{
			Frames(1);
			Vector3 p = item.transform.position;
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		Assert.Equal(200f, map.transform.position.x, 1);
		Assert.InRange(minX, -0.7f, 0.01f);
		Assert.InRange(maxX, 9.99f, 10.7f);
		Assert.InRange(minY, -0.7f, 0.01f);
		Assert.InRange(maxY, 5.99f, 6.7f);
	}
}
