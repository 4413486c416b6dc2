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
	// ---- T2 hazards ----

	[Fact]
	public void TurnstabsAreTossedInAWaveWhenTheHeroComesNear()
	{
		var stabs = new List<StabRotate>();
		GameObject row = Build("Turnstabs", g =>
		{
			for (int i = 0; i < 2; i++)
			{
				GameObject stab = Child(g, "stab" + i, new Vector3(i * 2f, 0f, 0f));
				Clips(stab, ("act_turnstabToss1", 0.4f), ("act_turnstabToss2", 0.4f), ("act_turnstabFall1", 0.4f), ("act_turnstabFall2", 0.4f),
					("act_turnstabGround1", 1f), ("act_turnstabGround2", 1f), ("act_turnstabStop", 0.2f));
				stabs.Add(stab.AddComponent<StabRotate>());
			}
			TurnstabControl control = g.AddComponent<TurnstabControl>();
			control.turnstabs = stabs.ToArray();
			control.height = 4f;
			ActiveArea(g);
		});
		Hero(Vector3.zero);
		Seconds(0.3f);
		float y0 = stabs[0].transform.position.y, y1 = stabs[1].transform.position.y;
		Assert.True(y0 > y1 && y1 > 0f, y0 + " " + y1);
		float top = 0f;
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			top = Mathf.Max(top, stabs[0].transform.position.y);
		}
		Assert.InRange(top, 3.6f, 4.3f);
		Seconds(0.6f);
		Assert.All(stabs, s => Assert.Equal(0f, s.transform.position.y));
		Assert.All(stabs, s => Assert.False(s.enabled));
		Assert.True(stabs[0].animation.IsPlaying("act_turnstabGround1"));
		Seconds(0.7f);
		Assert.True(stabs[0].transform.position.y > 0f);
		Assert.True(stabs[0].animation.IsPlaying("act_turnstabToss2"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StabballCreaterDropsFrozenBallsInGroupsThatLandOnTheGround()
	{
		Build("Ground", g =>
		{
			g.tag = "Ground";
			g.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f);
		});
		GameObject ball = Prefab("Stabball", g =>
		{
			g.AddComponent<CharacterController>().height = 1f;
			g.AddComponent<StabballControl>();
		});
		Build("StabballCreater", g =>
		{
			g.transform.position = new Vector3(0f, 5f, 0f);
			StabballCreater c = g.AddComponent<StabballCreater>();
			c.BallPrefab = ball;
			c.groupNum = 2;
			c.freesePosition = new[] { true, false, true };
			c.freeseRotation = new[] { false, false, true };
			ActiveArea(g);
		});
		Hero(new Vector3(0f, 5f, 0f));
		Seconds(1.9f);
		Assert.Empty(Live("Stabball(Clone)"));
		Seconds(0.2f);
		StabballControl first = Live("Stabball(Clone)").Single().GetComponent<StabballControl>();
		Assert.Equal(new[] { true, false, true }, first.freesePosition);
		Assert.Equal(new[] { false, false, true }, first.freeseRotation);
		Seconds(1f);
		Assert.Equal(2, Live("Stabball(Clone)").Count());
		Assert.Equal(1f, first.transform.position.y, 1);
		Assert.Equal(0f, first.transform.position.x, 3);
		Seconds(2.8f);
		Assert.Equal(2, Live("Stabball(Clone)").Count());
		Seconds(0.7f);
		Assert.Equal(3, Live("Stabball(Clone)").Count());
		Seconds(0.7f);
		Assert.False(first);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PerpetualStabballShuttlesAlongTheGroundBetweenItsPoints()
	{
		Build("Ground", g => g.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 10f));
		GameObject ball = Build("Stabball", g =>
		{
			g.transform.position = new Vector3(0f, 3f, 0f);
			g.AddComponent<CharacterController>().height = 1f;
			g.AddComponent<StabballControl_Perpetual>();
			Child(g, "MovePoint_01", new Vector3(8f, 1f, 0f));
			Child(g, "MovePoint_02", new Vector3(-8f, 1f, 0f));
			ActiveArea(g);
		});
		Hero(new Vector3(0f, 3f, 0f));
		float minX = 0f, maxX = 0f;
		for (int i = 0; i < 90; i++)
		{
			Frames(1);
			minX = Mathf.Min(minX, ball.transform.position.x);
			maxX = Mathf.Max(maxX, ball.transform.position.x);
		}
		Assert.InRange(minX, -9f, -6f);
		Assert.InRange(maxX, 6f, 9f);
		Assert.InRange(ball.transform.position.y, 0.9f, 1.2f);
	}

	[Fact]
	public void ThrownStabballRisesToItsHeightFallsBackAndWaits()
	{
		GameObject ball = Build("StabballThrow", g =>
		{
			g.transform.position = new Vector3(0f, 1f, 0f);
			g.AddComponent<StabballControl_throw>();
			ActiveArea(g);
		});
		Hero(new Vector3(0f, 1f, 0f));
		Seconds(0.9f);
		Assert.Equal(1f, ball.transform.position.y);
		float top = 0f;
		for (int i = 0; i < 50; i++)
		{
			Frames(1);
			top = Mathf.Max(top, ball.transform.position.y);
		}
		Assert.InRange(top, 9.3f, 10.5f);
		Assert.Equal(1f, ball.transform.position.y);
		Seconds(2.5f);
		Assert.Equal(1f, ball.transform.position.y);
		Seconds(0.6f);
		Assert.True(ball.transform.position.y > 2f);
	}

	[Fact]
	public void WheelBladeShuttlesToItsLimitOrOrbitsItAndResetsWhenLeft()
	{
		GameObject shuttle = Build("WheelBlade", g =>
		{
			g.AddComponent<WheelBladeControl>();
			Child(g, "MoveLimitPoint01", new Vector3(10f, 0f, 0f));
		});
		GameObject orbit = Build("WheelBladeCircle", g =>
		{
			g.transform.position = new Vector3(0f, 20f, 0f);
			g.AddComponent<WheelBladeControl>().isCircle = true;
			Child(g, "MoveLimitPoint01", new Vector3(0f, 16f, 0f));
		});
		Frames(1);
		shuttle.SendMessage("setActive", true);
		orbit.SendMessage("setActive", true);
		Seconds(1.05f);
		Near(new Vector3(10f, 0f, 0f), shuttle.transform.position, 0.5f);
		Seconds(1f);
		Near(Vector3.zero, shuttle.transform.position, 0.5f);
		Assert.NotEqual(0f, shuttle.transform.eulerAngles.z);
		for (int i = 0; i < 30; i++)
		{
			Frames(1);
			Assert.Equal(4f, Vector3.Distance(orbit.transform.position, new Vector3(0f, 16f, 0f)), 2);
		}
		Seconds(0.5f);
		shuttle.SendMessage("setActive", false);
		Assert.Equal(Vector3.zero, shuttle.transform.position);
		Assert.Equal(0f, shuttle.transform.eulerAngles.z);
		Seconds(1f);
		Assert.Equal(Vector3.zero, shuttle.transform.position);
	}

	[Fact]
	public void FiregunFlaresWithItsHurtColliderOnOnlyWhileBurning()
	{
		GameObject gun = null;
		Build("Firegun", g =>
		{
			Clips(g, ("Take 001", 0.5f));
			gun = Build("Gun", c =>
			{
				c.AddComponent<BoxCollider>().isTrigger = true;
				c.AddComponent<FiregunControl>();
				foreach (string n in new[] { "Huo_Miao", "Huo_Yan", "Xiao_Huo_Qiu" }) Child(c, n, Vector3.zero).AddComponent<ParticleEmitter>();
				ActiveArea(c);
			}, g.transform);
		});
		Hero(Vector3.zero);
		var flames = gun.GetComponentsInChildren<ParticleEmitter>();
		BoxCollider hurt = gun.GetComponent<BoxCollider>();
		Seconds(4.9f);
		Assert.False(hurt.enabled);
		Assert.All(flames, f => Assert.False(f.emit));
		Seconds(0.2f);
		Assert.True(hurt.enabled);
		Assert.All(flames, f => Assert.True(f.emit));
		Assert.True(gun.transform.parent.animation.IsPlaying("Take 001"));
		Seconds(2f);
		Assert.False(hurt.enabled);
		Assert.All(flames, f => Assert.False(f.emit));
		Assert.Equal(-1f, gun.transform.parent.animation["Take 001"].speed);
		Seconds(2.8f);
		Assert.False(hurt.enabled);
		Seconds(0.2f);
		Assert.True(hurt.enabled);
	}

	[Fact]
	public void FireCircleIsPutOutByTheHeroAndShowsItsRewards()
	{
		GameObject fire = Build("Fire", null);
		GameObject smoke = Build("Smoke", null);
		GameObject hurt = Build("HurtArea", g => g.tag = "SupperEnemy");
		GameObject[] rewards = { Build("Gold1", null), Build("Gold2", null) };
		GameObject circle = Build("FireCircle", g =>
		{
			g.transform.position = new Vector3(5f, 0f, 0f);
			g.AddComponent<BoxCollider>().isTrigger = true;
			FirecircleControl f = g.AddComponent<FirecircleControl>();
			f.fireEff = fire;
			f.smokeEff = smoke;
			f.hurtArea = hurt;
			f.rewards = rewards;
			f.rewardnum = 2;
		});
		Frames(2);
		Assert.False(smoke.activeSelf);
		Assert.All(rewards, r => Assert.False(r.activeSelf));
		Hero(new Vector3(5f, 0f, 0f));
		Frames(2);
		Assert.False(fire);
		Assert.True(smoke.activeSelf);
		Assert.All(rewards, r => Assert.True(r.activeSelf));
		Assert.Equal("Untagged", hurt.tag);
		Assert.False(circle.GetComponent<BoxCollider>().enabled);
		Seconds(0.6f);
		Assert.False(smoke);
	}

	[Fact]
	public void StoneFallsWhenTheHeroPassesAndIsSetBackByTheRespawn()
	{
		GameObject map = Build("Map", g => g.AddComponent<ReInstallTest>());
		GameObject hurt = null;
		GameObject stone = Build("Stone", g =>
		{
			g.transform.position = new Vector3(5f, 0f, 0f);
			g.AddComponent<BoxCollider>().isTrigger = true;
			Clips(g, ("Standby", 1f), ("FallDown", 1f));
			hurt = Child(g, "HurtArea", new Vector3(5f, -20f, 0f));
			hurt.tag = "SupperEnemy";
			hurt.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<StoneFallDown>().m_gSetTrggierFalse = hurt;
		}, map.transform);
		GameObject hero = Hero(new Vector3(5f, 0f, 0f));
		Frames(2);
		Assert.False(stone.GetComponent<BoxCollider>().enabled);
		Seconds(0.9f);
		Assert.False(stone.animation.IsPlaying("FallDown"));
		Seconds(0.2f);
		Assert.True(stone.animation.IsPlaying("FallDown"));
		Assert.True(hurt.GetComponent<BoxCollider>().isTrigger);
		Seconds(0.9f);
		Assert.False(hurt.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal("Untagged", hurt.tag);
		hero.transform.position = new Vector3(-50f, 0f, 0f);
		Key(KeyCode.R);
		Assert.True(stone.animation.IsPlaying("Standby"));
		Assert.True(stone.GetComponent<BoxCollider>().enabled);
		Assert.True(hurt.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal("SupperEnemy", hurt.tag);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UpperStoneDropsItsHeightOnceTriggeredAndStops()
	{
		GameObject hurt = Build("HurtArea", g => g.AddComponent<BoxCollider>().isTrigger = true);
		GameObject stone = Build("Stone02", g =>
		{
			g.transform.position = new Vector3(5f, 10f, 0f);
			g.AddComponent<BoxCollider>().isTrigger = true;
			Clips(g, ("Standby", 1f), ("FallDown", 1f));
			StoneFallDown_02 s = g.AddComponent<StoneFallDown_02>();
			s.m_gSetTrggierFalse = hurt;
			s.isUpperLayer = true;
		});
		Frames(2);
		Assert.Equal(10f, stone.transform.position.y);
		Hero(new Vector3(5f, 10f, 0f));
		Frames(2);
		Assert.True(stone.animation.IsPlaying("FallDown"));
		Seconds(1.2f);
		Assert.Equal(3.5f, stone.transform.position.y, 3);
		Assert.False(stone.GetComponent<StoneFallDown_02>().enabled);
		Assert.False(hurt.GetComponent<BoxCollider>().isTrigger);
		stone.SendMessage("ReInstanll");
		Assert.True(hurt.GetComponent<BoxCollider>().isTrigger);
		Assert.Equal("SupperEnemy", hurt.tag);
	}

	[Fact]
	public void StoneRollsWhenPushedUnlessLocked()
	{
		GameObject stone = Build("Stone", g =>
		{
			g.transform.position = new Vector3(3f, 1f, 0f);
			g.AddComponent<StoneRollable>();
		});
		GameObject hero = Hero(Vector3.zero);
		Frames(1);
		Assert.Equal("BeAttack", stone.tag);
		Assert.True(stone.GetComponent<BoxCollider>().isTrigger);
		stone.SendMessage("BeAttack", hero.transform);
		Assert.Equal(new Vector3(3f, 1f, 0f), hero.transform.position);
		Seconds(0.5f);
		Assert.NotEqual(0f, stone.transform.localEulerAngles.x);
		Assert.True(stone.GetComponent<StoneRollable>().m_bRolling);
		Seconds(3f);
		Assert.False(stone.GetComponent<StoneRollable>().m_bRolling);
		stone.SendMessage("BeLock");
		stone.SendMessage("BeAttack", hero.transform);
		Assert.False(stone.GetComponent<StoneRollable>().m_bRolling);
	}

	[Fact]
	public void TotemSinksUnderTheHeroAndDropsItsObjectsIn()
	{
		GameObject block = Build("Block", g => g.transform.position = new Vector3(20f, 0f, 0f));
		GameObject totem = Build("Totem", g =>
		{
			TotemOrgan t = g.AddComponent<TotemOrgan>();
			t.m_gObjToRiseUp = new[] { block };
			t.m_v3ObjRiseUpInitPos = new Vector3[1];
		});
		Frames(1);
		Assert.Equal(60f, block.transform.position.y);
		totem.SendMessage("BeAttack", totem.transform);
		Seconds(0.5f);
		Assert.Equal(-1f, totem.transform.position.y, 1);
		totem.SendMessage("StopAttack");
		Seconds(0.6f);
		Assert.InRange(totem.transform.position.y, -0.1f, 0.1f);
		totem.SendMessage("BeAttack", totem.transform);
		Seconds(1.5f);
		Assert.False(totem.GetComponent<BoxCollider>().enabled);
		Seconds(2.6f);
		Near(new Vector3(20f, 0f, 0f), block.transform.position);
		totem.SendMessage("ReInstanll");
		Assert.Equal(60f, block.transform.position.y);
		Assert.Equal(0f, totem.transform.position.y);
		Assert.True(totem.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void StakeSinksAndItsPartnerRaisesTheMonster()
	{
		GameObject monster = Build("Monster", g => g.transform.position = new Vector3(5f, 0f, 0f));
		GameObject partner = Build("Stake2", g =>
		{
			g.transform.position = new Vector3(5f, 0f, 0f);
			g.AddComponent<stakeControl>().monsterTf = monster.transform;
		});
		GameObject stake = Build("Stake1", g => g.AddComponent<stakeControl>().stakeTransfrom2 = partner.transform);
		Frames(1);
		Assert.False(monster.activeSelf);
		stake.SendMessage("BeAttack");
		stake.SendMessage("BeAttack");
		Seconds(1.1f);
		Assert.Equal(-2.5f, stake.transform.position.y, 2);
		Assert.Equal(2.5f, partner.transform.position.y, 2);
		Assert.True(monster.activeSelf);
		Seconds(0.4f);
		Assert.True(monster.transform.position.y > 0.5f);
		Seconds(1.2f);
		Assert.Equal(0f, monster.transform.position.y, 2);
	}

	[Fact]
	public void SickleTurnsBothWaysAndTheTreeSwaysAtItsSpeed()
	{
		GameObject sickle = Build("Sickle", g =>
		{
			Child(g, "group1", Vector3.zero);
			Child(g, "polySurface2", Vector3.zero);
			g.AddComponent<SickelTurn>();
		});
		GameObject tree = Build("Tree", g =>
		{
			Clips(g, ("Take 001", 2f));
			g.AddComponent<ShakeTree>().speed = 0.5f;
		});
		Seconds(0.5f);
		Assert.Equal(75f, sickle.transform.FindChild("group1").eulerAngles.z, 0);
		Assert.Equal(285f, sickle.transform.FindChild("polySurface2").eulerAngles.z, 0);
		Assert.Equal(0.5f, tree.animation["Take 001"].speed);
	}
	// ---- T3 barrels and breakables ----

	static GameObject Barrel(Action<GameObject> setup)
	{
		return Build("Barrel", g =>
		{
			g.AddComponent<BoxCollider>().isTrigger = true;
			GameObject main = Child(g, "MainBarrel", Vector3.zero);
			Child(Child(main, "fun_barrel_01", Vector3.zero), "PointToFire", new Vector3(0f, 6f, 0f));
			Clips(Child(g, "Model", Vector3.zero), ("Standby", 1f), ("Move", 1f), ("GetIn", 0.5f), ("GetOut", 0.5f)).gameObject.AddComponent<BarreAnimation>();
			setup(g);
		});
	}

	[Fact]
	public void BarrelCatchesTheHeroFiresItAtItsTargetAndResetsOnRespawn()
	{
		GameObject target = Build("Target", g => g.transform.position = new Vector3(10f, 10f, 0f));
		GameObject barrel = Barrel(g => g.AddComponent<BarrelController>().m_gTargetToFire = target);
		Animation model = barrel.transform.FindChild("Model").animation;
		Frames(1);
		Assert.Equal("Barrel", barrel.tag);
		Assert.True(model.IsPlaying("Standby"));
		GameObject hero = Hero(new Vector3(0.3f, 0.2f, 0f));
		Frames(2);
		Assert.Same(barrel.transform, hero.transform.parent);
		Assert.Equal(Vector3.zero, hero.transform.position);
		Assert.True(model.IsPlaying("GetIn"));
		Seconds(0.6f);
		Assert.Null(hero.transform.parent);
		Near(target.transform.position, hero.transform.position);
		Assert.True(model.IsPlaying("GetOut"));
		barrel.transform.position = new Vector3(3f, 0f, 0f);
		barrel.SendMessage("ReInstanll");
		Assert.Equal(Vector3.zero, barrel.transform.position);
		hero.transform.position = new Vector3(0.3f, 0f, 0f);
		Frames(2);
		Assert.Same(barrel.transform, hero.transform.parent);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TwoWayBarrelSwingsBetweenItsAimsAndFiresAlongItsPath()
	{
		GameObject barrel = Barrel(g =>
		{
			g.transform.position = new Vector3(20f, 0f, 0f);
			BarrelControllerTwoDir b = g.AddComponent<BarrelControllerTwoDir>();
			b.m_PointTo_01 = BarrelControllerTwoDir.PointTo.e_PointToUp;
			b.m_PointTo_02 = BarrelControllerTwoDir.PointTo.e_PointToUpLeft;
			g.AddComponent<iTweenPath>().nodes = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(-3f, 3f, 0f), new Vector3(-6f, 0f, 0f) };
		});
		Transform main = barrel.transform.FindChild("MainBarrel");
		GameObject hero = Hero(new Vector3(20f, 0f, 0f));
		Seconds(0.5f);
		Assert.Same(barrel.transform, hero.transform.parent);
		Assert.Equal(0f, main.eulerAngles.z, 1);
		Seconds(0.7f);
		Assert.Equal(315f, main.eulerAngles.z, 1);
		Key(KeyCode.F);
		Seconds(0.8f);
		Assert.Null(hero.transform.parent);
		Near(new Vector3(14f, 0f, 0f), hero.transform.position);
	}

	[Fact]
	public void ThrownBarrelKillsEnemiesBreaksOnWallsAndOpensTheHiddenDoor()
	{
		GameObject enemy = Build("Enemy", g =>
		{
			g.tag = "Enemy";
			g.transform.position = new Vector3(0f, 3f, 0f);
			g.AddComponent<BoxCollider>();
			g.AddComponent<CharacterController>();
			g.AddComponent<bulletControl>();
		});
		GameObject door = Build("HideDoor", g =>
		{
			g.transform.position = new Vector3(5f, 0f, 0f);
			Clips(g, ("Take 001", 1f));
			GameObject wall = Child(g, "Wall", new Vector3(5f, 2f, 0f));
			wall.tag = "HideDoor";
			wall.AddComponent<BoxCollider>();
			g.AddComponent<HideDoorControl>().breakEff = Child(g, "BreakEff", Vector3.zero);
		});
		GameObject barrel = Build("ThrownBarrel", g => g.AddComponent<CharacterController>().height = 1f);
		barrel.AddComponent<BarrelBeThrow>();
		Frames(1);
		barrel.GetComponent<CharacterController>().Move(new Vector3(0f, 3f, 0f));
		Frames(1);
		Assert.False(enemy);
		Assert.True(barrel);
		barrel.GetComponent<CharacterController>().Move(new Vector3(5f, 0f, 0f));
		Frames(1);
		Assert.False(barrel);
		Assert.True(door.animation.IsPlaying("Take 001"));
		Assert.True(door.transform.FindChild("BreakEff").gameObject.activeSelf);
		Assert.False(door.GetComponentInChildren<BoxCollider>().enabled);
		Seconds(1f);
		Assert.False(door);
	}

	[Fact]
	public void SecretButtonSinksAndShowsItsBarrelAndTheRocketBreaksAPassBarrel()
	{
		GameObject button = Build("SecretButton", g =>
		{
			g.tag = "BeAttack";
			Child(g, "button", Vector3.zero);
			Child(g, "barrel", new Vector3(0f, 3f, 0f));
			g.AddComponent<SecretButton>();
		});
		GameObject pass = Build("PassBarrel", g => g.AddComponent<PassBarrel>().effectObject = Prefab("Boom", null));
		Frames(1);
		GameObject hidden = button.transform.FindChild("barrel").gameObject;
		Assert.False(hidden.activeSelf);
		button.SendMessage("BeAttack");
		Assert.Equal("Untagged", button.tag);
		Seconds(1.1f);
		Assert.Equal(-1.66f, button.transform.FindChild("button").position.y, 2);
		Assert.True(hidden.activeSelf);
		pass.SendMessage("checkPlayer");
		Frames(1);
		Assert.False(pass);
		Assert.Single(Live("Boom(Clone)"));
	}

	[Fact]
	public void BrokenStoneBreaksInTwoHitsAndDropsItsPuzzle()
	{
		GameObject puzzle = Prefab("Puzzle", g => g.AddComponent<PuzzleIndex>());
		GameObject stone = Build("BrokenStone", g =>
		{
			Child(g, "StandPlat", Vector3.zero).AddComponent<BoxCollider>();
			Child(g, "PropStartPos", new Vector3(0f, 1f, 0f));
			BrokenStone_new b = g.AddComponent<BrokenStone_new>();
			b.m_iNum = 1;
			b.m_gPorpsPre = puzzle;
			b.puzzleIndex = 7;
		});
		Frames(1);
		Assert.Equal("BeAttack", stone.tag);
		stone.SendMessage("BeAttack");
		Seconds(1.3f);
		Assert.True(stone);
		stone.SendMessage("BeAttack");
		Seconds(0.6f);
		Assert.False(stone);
		GameObject prop = Live("Puzzle(Clone)").Single();
		Assert.Equal(7, prop.GetComponent<PuzzleIndex>().index);
		Seconds(0.9f);
		Assert.True(prop.transform.position.y > 15f);
		Seconds(2.5f);
		Near(new Vector3(0f, -1f, 0f), prop.transform.position);
	}

	[Fact]
	public void RewardCaseAndRocketsPopOutOneRewardWhenHit()
	{
		GameObject gold = Prefab("Gold", g => g.AddComponent<PuzzleIndex>());
		GameObject box = Build("Rewardscase", g =>
		{
			Clips(g, ("rewardscaseBreak", 1f));
			Child(g, "propStartPos", Vector3.zero);
			RewardscaseBreak r = g.AddComponent<RewardscaseBreak>();
			r.effect = Child(g, "Effect", Vector3.zero);
			r.m_gPorpsPre = gold;
			r.puzzleIndex = 3;
		});
		var rockets = new List<GameObject>();
		foreach (bool many in new[] { false, true })
			rockets.Add(Build(many ? "Rockets" : "Rocket", g =>
			{
				g.transform.position = new Vector3(many ? 20f : 10f, 0f, 0f);
				Clips(g, ("Play", 0.6f), ("Standby", 1f));
				Child(g, "propStartPos", g.transform.position);
				if (many) g.AddComponent<Rockets>().m_gPorpsPre = gold; else g.AddComponent<Rocket>().m_gPorpsPre = gold;
			}));
		Frames(1);
		foreach (GameObject o in new[] { rockets[0], box, rockets[0], box, rockets[1] }) o.SendMessage("BeAttack");
		Assert.All(rockets, r => Assert.True(r.animation.IsPlaying("Play")));
		Assert.All(rockets, r => Assert.False(r.GetComponent<BoxCollider>().enabled));
		Seconds(0.7f);
		Assert.Equal(3, Live("Gold(Clone)").Count());
		Assert.Equal(3, Live("Gold(Clone)").Single(o => o.transform.position.x < 5f).GetComponent<PuzzleIndex>().index);
		Assert.True(box.animation.IsPlaying("rewardscaseBreak"));
		rockets[1].SendMessage("ReInstanll");
		Assert.True(rockets[1].GetComponent<BoxCollider>().enabled);
		Seconds(3f);
		Assert.False(box);
		Assert.All(Live("Gold(Clone)"), o => Assert.True(o.transform.position.y > 0.99f));
	}

	[Fact]
	public void ShowHidePlaceSlidesItsCoverAwayWhenTheHeroEnters()
	{
		GameObject cover = Build("Cover", g => g.transform.position = new Vector3(0f, 5f, 0f));
		Build("HidePlace", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<ShowHidePlace>().m_gObjToHide = cover;
		});
		Hero(Vector3.zero);
		Seconds(0.5f);
		Assert.InRange(cover.transform.position.x, -15f, -8f);
		Seconds(0.6f);
		Assert.False(cover.activeSelf);
		Assert.Equal(-23f, cover.transform.position.x, 1);
	}

	[Fact]
	public void HyacinthLeansAsTheHeroPassesAndFliesOffWithItsPropWhenBlown()
	{
		Build("Path", g =>
		{
			iTweenPath p = g.AddComponent<iTweenPath>();
			p.pathName = "HyacinthFly";
			p.nodes = new List<Vector3> { Vector3.zero, new Vector3(0f, 10f, 0f) };
		});
		GameObject flower = Build("Hyacinth", g =>
		{
			g.AddComponent<BoxCollider>();
			g.AddComponent<MeshRenderer>();
			Clips(g, ("FlyUp", 1f), ("FlyLeft", 1f), ("FlyRight", 1f));
			Child(g, "propPos", new Vector3(0f, 1f, 0f));
			FlyHyacinth f = g.AddComponent<FlyHyacinth>();
			f.m_gNewProp = Prefab("Prop", null);
			f.m_fFinishFlyTime = 1f;
			GameObject pass = Child(g, "Pass", Vector3.zero);
			pass.AddComponent<BoxCollider>().isTrigger = true;
			pass.AddComponent<FlyHyacinthPlayerPass>();
		});
		Frames(1);
		Hero(new Vector3(0.5f, 0f, 0f));
		Frames(2);
		Assert.True(flower.animation.IsPlaying("FlyLeft"));
		flower.SendMessage("BeBlow");
		GameObject prop = flower.transform.FindChild("Prop(Clone)").gameObject;
		Assert.True(flower.animation.IsPlaying("FlyUp"));
		Seconds(0.8f);
		Assert.InRange(flower.transform.position.y, 3f, 9f);
		Seconds(0.6f);
		Assert.Equal(10f, flower.transform.position.y, 2);
		Assert.False(prop);
		Assert.Equal(0f, flower.renderer.material.color.a, 2);
	}
	// ---- T4 collectibles ----

	static GameObject Prop(string name, string tag, Vector3 position, Transform parent = null)
	{
		return Build(name, g =>
		{
			g.tag = tag;
			g.transform.position = position;
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			Child(g, "ParticleEffect", position).AddComponent<ParticleEmitter>();
			g.AddComponent<Props>();
		}, parent);
	}

	[Fact]
	public void PropsHideWhenTakenAndComeBackOnTheRespawnKey()
	{
		GameObject map = Build("Map", g => g.AddComponent<ReInstallTest>());
		GameObject[] props = { Prop("Gold", "Gold", new Vector3(2f, 0f, 0f), map.transform), Prop("Piece", "Puzzle_Up", new Vector3(2f, 0f, 0f), map.transform) };
		GameObject hero = Hero(new Vector3(2f, 0f, 0f));
		Frames(2);
		Assert.All(props, p => Assert.False(p.GetComponent<BoxCollider>().enabled));
		Assert.All(props, p => Assert.Equal(0f, p.renderer.material.color.a));
		Assert.All(props, p => Assert.False(p.GetComponentInChildren<ParticleEmitter>().emit));
		hero.transform.position = new Vector3(-20f, 0f, 0f);
		Key(KeyCode.R);
		Assert.All(props, p => Assert.True(p.GetComponent<BoxCollider>().enabled));
		Assert.All(props, p => Assert.True(p.GetComponentInChildren<ParticleEmitter>().emit));
		Assert.Equal(1f, props[0].renderer.material.color.a);
		Assert.Equal(0.4f, props[1].renderer.material.color.a);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PropsActionOrbitsItsPropsDropsThemForTheHeroAndRaisesThemOnRespawn()
	{
		var props = new[] { Build("P0", g => { g.AddComponent<BoxCollider>(); g.transform.position = new Vector3(0f, 2f, 0f); }), Build("P1", g => g.AddComponent<BoxCollider>()), Build("P2", g => g.AddComponent<BoxCollider>()) };
		GameObject action = Build("PropsAction", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<PropsAction>().m_gProps = props;
		});
		Frames(10);
		Assert.All(props, p => Assert.Equal(2f, p.transform.position.magnitude, 3));
		Assert.True(props[0].transform.position.x < -0.5f);
		Hero(Vector3.zero);
		Seconds(1.1f);
		Assert.All(props, p => Assert.True(p.transform.position.y < -195f));
		Assert.All(props, p => Assert.False(p.GetComponent<BoxCollider>().enabled || p.GetComponent<RotateItem>().enabled));
		action.SendMessage("ReInstanll");
		Frames(3);
		Assert.All(props, p => Assert.Equal(2f, p.transform.position.magnitude, 3));
	}

	[Fact]
	public void FirePropsAndShowPropsSendTheirPropsIntoAnOrbit()
	{
		GameObject prop = Prefab("Coin", g => g.AddComponent<BoxCollider>().isTrigger = true);
		GameObject Marker(string name, Vector3 p) => Build(name, g => { g.AddComponent<MeshRenderer>(); g.transform.position = p; });
		foreach (bool show in new[] { false, true })
			Build(show ? "ShowProps" : "FireProps", g =>
			{
				g.transform.position = new Vector3(show ? 50f : 0f, 0f, 0f);
				g.AddComponent<MeshRenderer>();
				g.AddComponent<BoxCollider>().isTrigger = true;
				GameObject center = Marker("Center", g.transform.position + new Vector3(0f, 10f, 0f)), target = Marker("Target", g.transform.position + new Vector3(4f, 10f, 0f));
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
				Hero(g.transform.position);
			});
		Seconds(2f);
		Assert.Equal(4, Live("Coin(Clone)").Count(c => c.GetComponent<RotateItem>() != null));
		Assert.Equal(4, Live("Coin(Clone)").Count(c => c.transform.position.x < 10f));
		Seconds(1f);
		Assert.Equal(8, Live("Coin(Clone)").Count(c => c.GetComponent<RotateItem>() != null && c.GetComponent<BoxCollider>().enabled));
		Assert.All(Live("Coin(Clone)"), c => Assert.Equal(4f, Vector3.Distance(c.transform.position, new Vector3(c.transform.position.x < 10f ? 0f : 50f, 10f, 0f)), 2));
	}

	[Fact]
	public void MovePropPopsUpAndCanBeTakenOnlyOnceItSettles()
	{
		GameObject hero = Build("Hero", g => { g.tag = "Player"; g.AddComponent<BoxCollider>().size = new Vector3(4f, 400f, 4f); });
		GameObject prop = Build("Banana", g =>
		{
			g.AddComponent<Rigidbody>();
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			Child(g, "Particle_star2", Vector3.zero).AddComponent<ParticleEmitter>();
			g.AddComponent<Props>();
			g.AddComponent<MoveProps>();
		});
		Seconds(0.5f);
		Assert.True(prop.transform.position.y > 5f);
		Assert.InRange(prop.transform.position.z, 0f, 0.5f);
		Seconds(0.6f);
		Assert.True(prop.GetComponent<BoxCollider>().enabled);
		Assert.False(prop.GetComponentInChildren<ParticleEmitter>().emit);
		hero.transform.position = new Vector3(50f, 0f, 0f);
		Frames(2);
		hero.transform.position = new Vector3(prop.transform.position.x, 0f, 0f);
		Frames(2);
		Assert.False(prop.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void PropButtonCallsBackWhileItHasKeysAndShowsTheTipWithout()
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
		Assert.Same(atlases[0], button.GetComponent<UISprite>().atlas);
		button.SendMessage("OnClick");
		Assert.True(tips.activeSelf);
		Assert.False(receiver.GetComponent<BreakRoadController>().enabled);
		button.GetComponent<TextMesh>().text = "x2";
		Frames(1);
		Assert.Same(atlases[1], button.GetComponent<UISprite>().atlas);
		button.SendMessage("OnClick");
		Assert.True(receiver.GetComponent<BreakRoadController>().enabled);
	}

	static GameObject Reward(string tag, Vector3 position)
	{
		return Build("Reward", g =>
		{
			g.tag = tag;
			g.transform.position = position;
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<RewardControl>().g_idleEffect = Child(g, "Idle", position).AddComponent<ParticleEmitter>();
		});
	}

	[Fact]
	public void RewardFliesToItsGameUIIconAndShrinks()
	{
		Build("GameGUI", g =>
		{
			g.AddComponent<ArchiveManager>();
			GameUI ui = g.AddComponent<GameUI>();
			(ui.m_gPropTips, ui.m_gOwl, ui.blood[0]) = (Child(g, "Tips", Vector3.zero), Child(g, "Owl", Vector3.zero), Child(g, "Blood", Vector3.zero));
			ui.m_gGameTimeLabel = Child(g, "Time", Vector3.zero).AddComponent<TextMesh>();
			for (int i = 0; i < 4; i++)
			{
				ui.icon[i] = Child(g, "Icon" + i, new Vector3(i * 5f, 20f, 0f));
				ui.rewardNum[i] = Child(g, "Num" + i, Vector3.zero).AddComponent<TextMesh>();
				ui.rewardNum[i].gameObject.AddComponent<MeshRenderer>();
			}
		});
		GameObject candy = Reward("Candy", Vector3.zero);
		Hero(Vector3.zero);
		Seconds(0.5f);
		Assert.False(candy.GetComponent<BoxCollider>().enabled);
		Assert.InRange(Vector3.Distance(candy.transform.position, new Vector3(5f, 20f, 0f)), 5f, 15f);
		Assert.True(candy.transform.localScale.x < 0.5f);
		Seconds(1f);
		Assert.False(candy.activeSelf);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RewardWakesInViewAndSleepsOutOfIt()
	{
		Build("Camera", g => { g.tag = "MainCamera"; g.transform.position = new Vector3(0f, 0f, -10f); g.AddComponent<Camera>(); });
		GameObject gold = Reward("Gold", Vector3.zero);
		RewardControl reward = gold.GetComponent<RewardControl>();
		Frames(1);
		Assert.True(reward.enabled);
		Assert.True(reward.g_idleEffect.emit);
		gold.transform.position = new Vector3(500f, 0f, 0f);
		Frames(1);
		Assert.False(reward.enabled);
		Assert.False(reward.g_idleEffect.emit);
	}

	[Fact]
	public void BananaPlatformGivesItsPuzzleOnceEveryBananaIsEaten()
	{
		Transform banana = Prefab("Banana", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<BoxCollider>().isTrigger = true;
			g.AddComponent<Props>();
			Child(g, "ActiveAI", Vector3.zero);
		}).transform;
		GameObject puzzle = Prefab("Puzzle", g => g.AddComponent<PuzzleIndex>());
		Build("BananaPlatform", g =>
		{
			Child(g, "RewardPoint", new Vector3(0f, 5f, 0f));
			BananaPlatformRot b = g.AddComponent<BananaPlatformRot>();
			(b.bananaPrefab, b.rewardPrefab, b.puzzleIndex, b.num, b.rotSpeed) = (banana, puzzle, 4, 4f, 0f);
			ActiveArea(g);
		});
		GameObject hero = Hero(new Vector3(0f, 3f, 0f));
		foreach (Vector3 p in new[] { new Vector3(3f, 0f, 0f), new Vector3(0f, -3f, 0f), new Vector3(-20f, 0f, 0f) })
		{
			Frames(2);
			hero.transform.position = p;
		}
		Seconds(1f);
		Assert.Empty(Live("Puzzle(Clone)"));
		hero.transform.position = new Vector3(-3f, 0f, 0f);
		Seconds(0.6f);
		GameObject given = Live("Puzzle(Clone)").Single();
		Assert.Equal(4, given.GetComponent<PuzzleIndex>().index);
		Assert.Equal(new Vector3(0f, 5f, 0f), given.transform.position);
		Seconds(1f);
		Assert.Single(Live("Puzzle(Clone)"));
	}
}
