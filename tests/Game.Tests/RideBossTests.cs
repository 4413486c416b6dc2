using System.Linq;
using UnityEngine;
using Xunit;
using static RideTests;

/// <summary>R1 and R3, second part: the tub's stomp and crash, the carts' tilt, the boss mole, bombs, the little moles' round trip and a cart's reconnection.</summary>
public class RideBossTests : GameTest
{
	static GameObject PathOf(string name, params Vector3[] nodes)
	{
		return Build(name, g => { var p = g.AddComponent<iTweenPath>(); p.pathName = name; p.nodes.AddRange(nodes); });
	}

	// ---- R1: a tub mole on the tub's road ----

	static GameObject Tubmole(Vector3 pos)
	{
		PathOf("carFallDwon", Vector3.zero, new Vector3(10f, 10f, 0f), new Vector3(20f, -40f, 0f));
		PathOf("tubmoleFallDown", Vector3.zero, new Vector3(10f, 15f, 0f), new Vector3(20f, -40f, 0f));
		return Build("Tubmole", g =>
		{
			g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			g.AddComponent<BoxCollider>().isTrigger = true;
			Child(g.transform, "EffectPos");
			var m = g.AddComponent<Enemy_tubmole>();
			m.m_objWheels = new GameObject[4];
			for (int i = 0; i < 4; i++) m.m_objWheels[i] = Child(g.transform, "Wheel" + i);
			m.m_gObjCar = Child(g.transform, "Car", c => c.AddComponent<MeshRenderer>());
			// The rider is what the tub touches: an "Enemy" trigger under the mole's root.
			m.m_gObjTubomle = Child(g.transform, "Rider", r =>
			{
				r.tag = "Enemy";
				r.AddComponent<MeshRenderer>();
				var b = r.AddComponent<BoxCollider>();
				b.isTrigger = true;
				b.center = new Vector3(0f, 4f, 0f);
				b.size = new Vector3(10f, 8f, 4f);
			});
			g.transform.position = pos;
		});
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheTubStompsATubMoleFromAboveAndBouncesButCrashesIntoItOnTheGround(bool jump)
	{
		GameUI ui = GameGUI();
		MainCamera(new Vector3(0f, 10f, 50f));
		Box("Ground", "Ground", new Vector3(0f, -5f, 0f), new Vector3(2000f, 10f, 50f));
		ControlIos();
		GameObject hero = Hero<HeroController>(new Vector3(0f, 4f, 0f));
		GameObject tub = Tub(hero, Vector3.zero);
		Seconds(0.5f);
		Vector3 at = tub.transform.position;
		GameObject mole = Tubmole(at + new Vector3(-48f, 0f, 0f));
		BoxCollider body = mole.GetComponent<BoxCollider>();
		if (jump) Key(KeyCode.Space);
		for (int i = 0; i < 40 && tub.activeSelf && body.enabled; i++) Frames(1);
		if (jump)
		{
			// Coming down on the rider hurts the mole (BeHurt) and pushes the tub up again.
			Assert.False(body.enabled);
			Assert.False(mole.GetComponent<CharacterController>().enabled);
			Assert.Equal(1, tub.GetComponent<HeroTubController>().m_iAttackCombo);
			float y = tub.transform.position.y;
			Seconds(0.3f);
			Assert.True(tub.transform.position.y > y + 8f, "bounce " + y + " -> " + tub.transform.position.y);
			// The rider falls along its path, then the mole is hidden.
			Seconds(5f);
			Assert.True(mole.transform.Find("Rider").position.y < -30f);
			Renderer[] shown = mole.GetComponentsInChildren<Renderer>();
			Assert.Equal(2, shown.Length);
			Assert.All(shown, r => Assert.False(r.enabled));
			Assert.True(tub.activeSelf);
			Assert.False(ui.deadAnimateSp.activeSelf);
		}
		else
		{
			// Driving into it crashes the tub; the death screen follows.
			Assert.False(tub.activeSelf);
			Assert.True(body.enabled);
			Seconds(5f);
			Assert.True(ui.deadAnimateSp.activeSelf);
		}
		NoErrors();
	}
}
