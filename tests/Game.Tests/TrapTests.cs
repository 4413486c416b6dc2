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
}
