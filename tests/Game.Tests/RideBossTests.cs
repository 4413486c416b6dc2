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
			Child(g.transform, "ActiveThis", a => a.AddComponent<BoxCollider>().isTrigger = true);
			Clips(g, "Take 001");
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
			// The hero's rebirth broadcasts ReInstanll: car and rider are back on the mole, shown.
			mole.BroadcastMessage("ReInstanll");
			Assert.Equal(Vector3.zero, mole.transform.Find("Car").localPosition);
			Assert.Equal(Vector3.zero, mole.transform.Find("Rider").localPosition);
			Assert.Equal(Quaternion.identity, mole.transform.Find("Rider").localRotation);
			Assert.All(shown, r => Assert.True(r.enabled));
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

	// ---- R3: carts, the boss mole, bombs, the little moles ----

	static Color LightOf(GameObject cart)
	{
		return cart.transform.Find("Light").GetComponent<Light>().color;
	}

	static float Tilt(GameObject cart)
	{
		return Quaternion.Angle(Quaternion.identity, cart.transform.rotation);
	}

	[Fact]
	public void TippedCartsSettleOntoTheRailWhileTheirFrontProbeFindsIt()
	{
		MainCamera(new Vector3(0f, 20f, 150f));
		BossScene boss = Boss(0f);
		boss.Head.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		boss.Carts[2].transform.eulerAngles = new Vector3(0f, 0f, 30f);
		Frames(2);
		float head = Tilt(boss.Head.gameObject), cart = Tilt(boss.Carts[2]);
		Assert.InRange(cart, 15f, 29f);
		Frames(1);
		// Each frame a fifth of the way to the rail's normal.
		Assert.Equal(head * 0.8f, Tilt(boss.Head.gameObject), 2);
		Assert.Equal(cart * 0.8f, Tilt(boss.Carts[2]), 2);
		Seconds(1f);
		Assert.True(Tilt(boss.Head.gameObject) < 0.1f);
		Assert.True(Tilt(boss.Carts[2]) < 0.1f);

		// Past the rail's end only the back probe finds it: the tilt holds.
		GameObject rail = GameObject.Find("Rail");
		rail.transform.position = new Vector3(boss.Carts[2].transform.position.x + 2000f, -5f, 0f);
		boss.Head.transform.eulerAngles = new Vector3(0f, 0f, 30f);
		Frames(1);
		Assert.Equal(30f, Tilt(boss.Head.gameObject), 1);
		NoErrors();
	}

	static GameObject BossMole(BossScene boss)
	{
		// The boss mole rides the head; its targets are the head, then the carts from the tail.
		boss.Head.GetComponent<CharacterController>().radius = 3f;
		return Build("Mole", g =>
		{
			g.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			Clips(g, "act_mole_standby", "act_mole_closeattack", "act_mole_throw_spade", "act_mole_throw_manyweapons", "act_mole_throw_bigboom",
				"act_mole_comeout", "act_mole_comeback", "act_mole_jump", "act_mole_jumpdown_01", "act_mole_jumpdown_02", "act_mole_jumpup_01",
				"act_mole_jumpup_02", "act_mole_injury", "act_mole_injury_comeback", "act_mole_die", "act_mole_comeup");
			Child(g.transform, "Body", b => b.AddComponent<MeshRenderer>());
			g.AddComponent<Enemy_Mole>().m_tfTargets = new[] { boss.Head.transform }.Concat(boss.Carts.Select(c => c.transform)).ToArray();
			g.AddComponent<SendMessageTool>();
			g.transform.position = boss.Head.transform.position + new Vector3(0f, 4.05f, 0f);
		});
	}

	[Fact]
	public void TheBossMoleJumpsOnF4PopsOutOfAFlashingCartHidesAndOnF5RidesBackFromWhereItStood()
	{
		MainCamera(new Vector3(0f, 20f, 150f));
		BossScene boss = Boss(0f);
		GameObject mole = BossMole(boss);
		CharacterController cc = mole.GetComponent<CharacterController>();
		Seconds(0.5f);
		Assert.Equal(boss.Head.transform.position.x, mole.transform.position.x, 1);

		Key(KeyCode.F4);
		for (int i = 0; i < 30 && cc.enabled; i++) Frames(1);
		// Close to the last cart it drops out of sight, and three carts flash red.
		Assert.False(cc.enabled);
		Assert.Equal(Vector3.zero, mole.transform.localScale);
		Seconds(0.5f);
		GameObject[] red = boss.Carts.Where(c => LightOf(c).g == 0f).ToArray();
		Assert.Equal(3, red.Length);
		Seconds(1.7f);
		Assert.Equal(Vector3.one, mole.transform.localScale);
		GameObject under = red.Single(c => Mathf.Abs(c.transform.position.x - mole.transform.position.x) < 4f);
		Assert.Equal(under.transform.position.y + 7f, mole.transform.position.y, 2);
		Seconds(5f);
		Assert.Equal(Vector3.zero, mole.transform.localScale);
		Assert.All(boss.Carts, c => Assert.Equal(Color.green, LightOf(c)));

		// F5 hands it back its controller, carried on from where it stood.
		Key(KeyCode.F5);
		Assert.True(cc.enabled);
		Assert.InRange(mole.transform.position.x - under.transform.position.x, -30f, 30f);
		NoErrors();
	}

	static GameObject Bomb()
	{
		PathOf("Path_Bomb", Vector3.zero, new Vector3(-20f, 10f, 0f), new Vector3(-40f, -20f, 0f));
		// The blast hurts whoever stands in it, as an enemy's attack box does.
		GameObject blast = Prefab("Blast", g => { g.AddComponent<BoxCollider>().isTrigger = true; g.GetComponent<BoxCollider>().size = new Vector3(20f, 20f, 20f); g.AddComponent<EnemyAttack>(); });
		return Prefab("Bomb", g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<SphereCollider>().isTrigger = true;
			g.AddComponent<Rigidbody>().useGravity = false;
			g.AddComponent<WeaponBomb>().m_gBombExplosionEffect = blast;
		});
	}

	[Fact]
	public void AMoleThrowsABombThatFliesLandsOnTheRailAndBlowsUpOnTheHero()
	{
		MainCamera(new Vector3(5000f, 5000f, 1000f));
		BossScene boss = Boss(0f);
		Enemy_Molelittle thrower = boss.Moles[0];
		thrower.m_AttackType = Enemy_Molelittle.AttackType.e_AttackType_Bomb;
		thrower.m_gBomb = Bomb();
		thrower.m_gWeaponPos.transform.localPosition = Vector3.zero;
		thrower.m_gWeaponPos.transform.Find("WeaponPos").localPosition = new Vector3(0f, 10f, 0f);
		GameObject bomb = null;
		for (int i = 0; i < 150 && !bomb; i++) { Frames(1); bomb = Engine.Objects.FirstOrDefault(o => o.name == "Bomb(Clone)"); }
		Assert.True(bomb);
		Assert.Equal(thrower.m_gWeaponPos.transform, bomb.transform.parent);
		Vector3 from = bomb.transform.position;
		Seconds(0.6f);
		// Thrown: off the cart, ahead and up along its path.
		Assert.Null(bomb.transform.parent);
		Assert.True(bomb.transform.position.y > from.y + 2f, "y " + bomb.transform.position.y);
		Assert.True(bomb.transform.position.x < from.x - 20f, "x " + bomb.transform.position.x);
		Seconds(0.7f);
		// Landed on the rail it waits, its reach widened.
		Vector3 at = bomb.transform.position;
		Frames(3);
		Assert.Equal(at, bomb.transform.position);
		Assert.Equal(12.5f, bomb.GetComponent<SphereCollider>().radius);

		GameObject hero = Hero<HeroController_Boss1>(new Vector3(at.x + 20f, 0.05f, 0f));
		Frames(2);
		Assert.True(bomb);
		Input.SetAxis("Horizontal", 1f);
		for (int i = 0; i < 60 && bomb; i++) Frames(1);
		Input.SetAxis("Horizontal", 0f);
		Assert.False(bomb);
		Assert.Contains(Engine.Objects, o => o.name == "Blast(Clone)");
		Frames(3);
		Assert.Equal(2, GameCollection.GetLifeCount());
		NoErrors();
	}

	[Fact]
	public void AKillAfterATimedOutStageBringsTheDetachedCartBackIntoLine()
	{
		MainCamera(new Vector3(0f, 20f, 150f));
		BossScene boss = Boss(0f);
		boss.Stage.m_fKillEnemyTime = new[] { 1f, 1f, 1f };
		boss.Stage.m_iKillEnemyNumAtStage = new[] { 1, 1, 1 };
		MineCar cart = boss.Carts[0].GetComponent<MineCar>();
		boss.Stage.SendMessage("GotoSecondStage");
		Seconds(8.5f);
		// Cart 0 falls 200 behind the line, breaking, and its mole may no longer get out.
		Assert.True(boss.Carts[0].transform.position.x - boss.Head.transform.position.x > 250f);
		Assert.False(boss.Moles[0].m_bCanGetOut);
		Assert.True(boss.Moles[1].m_bCanGetOut);
		Assert.Contains(Engine.Objects, o => o.name == "Effect(Clone)");
		Enemy_Molelittle mole = null;
		for (int i = 0; i < 90 && !mole; i++) { Frames(1); mole = boss.Moles.FirstOrDefault(m => m.m_bIsOuting && m.GetComponent<BoxCollider>().enabled); }
		// What the hero's stomp sends.
		mole.gameObject.SendMessage("BeHurt", 1);
		Frames(1);
		// The cart comes back 200 behind the head, faster, and its mole may get out again.
		Assert.InRange(boss.Carts[0].transform.position.x - boss.Head.transform.position.x, 195f, 200.5f);
		Assert.Equal(150f, cart.m_fWalkSpeed);
		Assert.True(boss.Moles[0].m_bCanGetOut);
		Assert.Equal(2, boss.Stage.m_iNowStage);
		// It lands on a moving platform that keeps pace with the head and carries it back into line within 1.5 s.
		GameObject lift = Box("Lift", "MovePlatform", Vector3.zero, new Vector3(180f, 1f, 100f));
		for (int i = 0; i < 45; i++) { lift.transform.position = boss.Head.transform.position + new Vector3(170f, -0.5f, 0f); Frames(1); }
		Assert.Equal(100f, cart.m_fWalkSpeed);
		Seconds(4f);
		Assert.Equal(88.5f, boss.Carts[0].transform.position.x - boss.Head.transform.position.x, 2);
		Assert.Equal(100f, cart.m_fWalkSpeed);

		// Stage 2 has timed out too; a kill before its first detach cancels it, and stage 4's
		// timeout detaches cart 0 again.
		Assert.False(boss.Moles[0].m_bCanGetOut);
		mole = null;
		for (int i = 0; i < 90 && !mole; i++) { Frames(1); mole = boss.Moles.FirstOrDefault(m => m.m_bIsOuting && m.GetComponent<BoxCollider>().enabled); }
		mole.gameObject.SendMessage("BeHurt", 1);
		Frames(1);
		Assert.Equal(4, boss.Stage.m_iNowStage);
		Assert.True(boss.Moles[0].m_bCanGetOut);
		Seconds(8f);
		Assert.True(boss.Carts[0].transform.position.x - boss.Head.transform.position.x > 250f);
		NoErrors();
	}

	[Fact]
	public void ALittleMoleFlashesItsCartRisesStandsSinksBackAndHides()
	{
		MainCamera(new Vector3(0f, 20f, 150f));
		BossScene boss = Boss(0f);
		boss.Stage.SendMessage("GotoSecondStage");
		Enemy_Molelittle mole = null;
		for (int i = 0; i < 150 && !mole; i++) { Frames(1); mole = boss.Moles.FirstOrDefault(m => m.m_bIsOuting); }
		GameObject cart = mole.m_gMineCar;
		BoxCollider body = mole.GetComponent<BoxCollider>();
		Renderer skin = mole.transform.Find("Body").GetComponent<Renderer>();
		Assert.Equal(0f, LightOf(cart).g);
		Seconds(1.6f);
		// Out of the flashing cart it rises, open to a stomp, up to its standby height.
		Assert.True(body.enabled);
		Assert.True(skin.enabled);
		Assert.True(mole.transform.position.y > cart.transform.position.y);
		Seconds(1f);
		Assert.Equal(cart.transform.Find("StandbyPos").position.y, mole.transform.position.y, 0);
		Seconds(3.5f);
		Assert.False(body.enabled);
		Seconds(1.5f);
		// Back in, hidden; the cart's light turns green and a second later it may come out again.
		Assert.False(skin.enabled);
		Assert.Equal(Color.green, LightOf(cart));
		Assert.True(mole.m_bIsOuting);
		Seconds(1f);
		Assert.False(mole.m_bIsOuting);
		NoErrors();
	}
}
