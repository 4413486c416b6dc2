/*
 * Builds each enemy the way its scene lays it out, with box-collider ground, a hero tagged Player
 * carrying a Probe, limit points, attack and area triggers and named clips, then runs frames and
 * checks movement, turning, stuns, deaths and revivals. Revival is driven by moving the hero far
 * away or out of an area and back (Leave), and off-screen behaviour by moving a camera tagged
 * MainCamera. Prefabs sit under an inactive holder, and their spawned copies are told apart from
 * them with Clones. Most tests end by requiring Engine.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Issue 8, jobs E1 to E3: enemies built as their scenes hold them, on box-collider ground, with a hero tagged Player.</summary>
public class EnemyTests : GameTest
{
	/// <summary>Stands for the hero (or an enemy's parent) and records the messages it is sent.</summary>
	public class Probe : MonoBehaviour
	{
		/// <summary>
		/// Damage received is summed, so one hit of 1 reads 1 and two read 2; m_Got keeps the order
		/// of the messages.
		/// </summary>
		public int m_iInjury;
		public List<string> m_Got = new List<string>();
		void DidInjury(int n) { m_iInjury += n; m_Got.Add("DidInjury"); }
		void ActiveEnemyTrigger() { m_Got.Add("ActiveEnemyTrigger"); }
		void jumpReadyFinish() { m_Got.Add("jumpReadyFinish"); }
	}

	static GameObject Node(string name, Transform parent, Vector3 pos, Action<GameObject> setup = null)
	{
		return Build(name, go => { go.transform.position = pos; setup?.Invoke(go); }, parent);
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false)
	{
		// An existing BoxCollider is reused rather than a second one added, so size and trigger
		// apply to the one collider.
		var b = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return b;
	}

	static GameObject Ground(float x, float y, float width = 400f)
	{
		// The box is one unit thick and centred half a unit down, so its top lies exactly at
		// height y; 400 wide and 20 deep by default.
		return Node("Ground", null, new Vector3(x, y - 0.5f, 0f), go => Box(go, new Vector3(width, 1f, 20f)));
	}

	static Probe Hero(Vector3 pos)
	{
		// A CharacterController gives the hero a collider that triggers and attack boxes can
		// detect.
		return Node("Hero", null, pos, go => { go.tag = "Player"; go.AddComponent<CharacterController>(); go.AddComponent<Probe>(); }).GetComponent<Probe>();
	}

	static void Clips(GameObject go, float length, params string[] names)
	{
		// Reuses the object's Animation if present; clips are stored under their own names.
		Animation a = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string n in names) a.AddClip(new AnimationClip { name = n, length = length }, n);
	}

	/// <summary>The parts every enemy prefab has: a body with blank art and an EnemyAttack trigger child.</summary>
	static void Parts(GameObject go, Vector3 attackSize)
	{
		Node("Body", go.transform, go.transform.position, b => b.AddComponent<MeshRenderer>());
		// The attack trigger is a child at the enemy's position, sized per enemy; touching it is
		// what hurts the hero.
		Node("EnemyAttack", go.transform, go.transform.position, a => { Box(a, attackSize, true); a.AddComponent<EnemyAttack>(); });
	}

	/// <summary>A prefab: kept under an inactive holder, so it never wakes, as an asset would not.</summary>
	static GameObject Prefab(string name, Action<GameObject> setup)
	{
		var holder = new GameObject("Prefabs");
		// The holder is inactive before the object is built under it, so none of the prefab's
		// components run; copies made from it are active.
		holder.SetActive(false);
		return Build(name, setup, holder.transform);
	}

	static Renderer Body(GameObject enemy) { return enemy.transform.Find("Body").GetComponent<Renderer>(); }

	static Camera MainCamera(Vector3 pos)
	{
		return Node("Camera", null, pos, go => { go.tag = "MainCamera"; go.AddComponent<Camera>(); }).GetComponent<Camera>();
	}

	// ---------------- E1 ----------------

	static EnemyController Walker(float x, float y, Action<GameObject> more = null)
	{
		return Build("Walker", go =>
		{
			// The walker starts one unit above ground height y and patrols between limit points 10
			// either side of x.
			go.transform.position = new Vector3(x, y + 1f, 0f);
			Clips(go, 0.5f, "Walk", "Standby", "BeAttack", "Death", "Attack", "Dizzy", "BigJumpDown");
			go.AddComponent<EnemyController>();
			Node("MoveLimitPoint01", go.transform, new Vector3(x - 10f, y, 0f));
			Node("MoveLimitPoint02", go.transform, new Vector3(x + 10f, y, 0f));
			// The AI trigger spans 30 × 6 × 10 around the walker, which is how far it notices the
			// hero.
			Node("EnemyAI", go.transform, go.transform.position, a => { Box(a, new Vector3(30f, 6f, 10f), true); a.AddComponent<EnemyAI>(); });
			Parts(go, new Vector3(3f, 2f, 4f));
			more?.Invoke(go);
		}).GetComponent<EnemyController>();
	}

	[Fact]
	public void E1_WalkerPatrolsTurnsAtItsLimitsAndItsAttackZoneHurtsTheHero()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(100f, 1f, 0f));
		EnemyController enemy = Walker(0f, 0f);
		// Walking right from x 0, by 0.9 s it is between x 7 and 10.5; by 2.1 s it has reached the
		// right limit and turned to −1.
		Seconds(0.9f);
		Assert.InRange(enemy.transform.position.x, 7f, 10.5f);
		Seconds(1.2f);
		Assert.Equal(-1, enemy.m_iDirection);
		float turnedAt = enemy.transform.position.x;
		Seconds(0.5f);
		Assert.True(enemy.transform.position.x < turnedAt - 2f);
		Assert.Equal(0, hero.m_iInjury);

		// Placing the hero on the walker puts it inside the attack box, and within 0.6 s the hero
		// has been hurt.
		hero.transform.position = enemy.transform.position;
		Seconds(0.6f);
		Assert.True(hero.m_iInjury > 0);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E1_WalkerTurnsToChaseAHeroBehindItInRangeAndJumpsWhenTold()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(100f, 1f, 0f));
		EnemyController enemy = Walker(0f, 0f);
		Seconds(0.3f);
		Assert.Equal(1, enemy.m_iDirection);
		// Six units behind and 3 along z lies inside the AI box (±15 by ±5), so within a second
		// the walker turns to face it.
		hero.transform.position = new Vector3(enemy.transform.position.x - 6f, 1f, 3f);
		Seconds(1f);
		Assert.Equal(-1, enemy.m_iDirection);

		hero.transform.position = new Vector3(100f, 1f, 0f);
		Seconds(0.5f);
		// Four frames after Jump the walker is airborne above y 2; after 1.5 s it has landed back
		// at y 1 on the ground.
		enemy.Jump();
		Frames(4);
		Assert.True(enemy.IsJumping());
		Assert.True(enemy.transform.position.y > 2f);
		Seconds(1.5f);
		Assert.False(enemy.IsJumping());
		Assert.InRange(enemy.transform.position.y, 0.9f, 1.1f);
	}

	[Fact]
	public void E1_HitsLowerHealthThenKillAndTheRespawnedWalkerHasFullHealth()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(100f, 1f, 0f));
		// Health 2 and rebirth allowed, so one hit leaves it alive and a second starts its respawn
		// cycle.
		EnemyController enemy = Walker(0f, 0f, go => { go.GetComponent<EnemyController>().m_bCanRebirth = true; go.GetComponent<EnemyHealth>().m_iHealth = 2; });
		EnemyHealth health = enemy.GetComponent<EnemyHealth>();
		Frames(2);

		// A hit switches the enemy's box off at once; 0.6 s later health is 1, it walks again and
		// the box is back.
		enemy.SendMessage("BeHurt", 1);
		Assert.False(enemy.GetComponent<BoxCollider>().enabled);
		Seconds(0.6f);
		Assert.Equal(1, health.m_iCurrentHealth);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateMove, enemy.GetEnemyState());
		Assert.True(enemy.GetComponent<BoxCollider>().enabled);

		enemy.SendMessage("BeHurt", 1);
		// The second hit kills it: in Rebirth state, body hidden, and still hidden a second later
		// while the hero is only 100 away.
		Seconds(1.2f);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateRebirth, enemy.GetEnemyState());
		Assert.False(Body(enemy.gameObject).enabled);
		Seconds(1f);
		Assert.False(Body(enemy.gameObject).enabled);

		// With the hero 1000 away it reappears on the next frame with full health, 2, and a
		// further hit only stuns it.
		hero.transform.position = new Vector3(1000f, 1f, 0f);
		Frames(1);
		Assert.True(Body(enemy.gameObject).enabled);
		Assert.Equal(2, health.m_iCurrentHealth);
		enemy.SendMessage("BeHurt", 1);
		Seconds(0.6f);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateMove, enemy.GetEnemyState());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E1_DizzyHaltsTheWalkerAHitCountsOnceAndWithoutRebirthItStaysDown()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(100f, 1f, 0f));
		EnemyController enemy = Walker(0f, 0f);
		Frames(3);
		// While dizzy the walker's x does not change for 1.5 s; by 2.5 s it is walking again and
		// has moved more than 2 units.
		enemy.Dizzy();
		float x = enemy.transform.position.x;
		Seconds(1.5f);
		Assert.Equal(x, enemy.transform.position.x);
		Seconds(1f);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateMove, enemy.GetEnemyState());
		Assert.True(enemy.transform.position.x > x + 2f);

		// Two hits in a row take health to 0; without rebirth it stays in Rebirth state with its
		// body hidden even after the hero goes far.
		enemy.SendMessage("BeHurt", 1);
		enemy.SendMessage("BeHurt", 1);
		Assert.Equal(0, enemy.GetComponent<EnemyHealth>().m_iCurrentHealth);
		Seconds(1.2f);
		hero.transform.position = new Vector3(1000f, 1f, 0f);
		Seconds(0.5f);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateRebirth, enemy.GetEnemyState());
		Assert.False(Body(enemy.gameObject).enabled);
	}

	[Fact]
	public void E1_LeftFacingWalkerIsCarriedWithItsMovingPlatform()
	{
		GameObject platform = Ground(0f, 0f, 40f);
		Hero(new Vector3(100f, 50f, 0f));
		EnemyController enemy = Walker(0f, 0f, go =>
		{
			// Facing left at one unit per second, on ground that is only 40 wide so it can act as
			// a platform.
			go.GetComponent<EnemyController>().m_iDirection = -1;
			go.GetComponent<EnemyController>().m_fWalkSpeed = 1f;
		});
		// Thirty frames move the platform 5 to the right, while the walker's own one second of
		// walking takes it about 1 to the left, about x 4.
		for (int i = 0; i < 30; i++)
		{
			platform.transform.position += new Vector3(5f / 30f, 0f, 0f);
			Engine.Step();
		}
		// Carried 5 to the right, walking 1 to the left.
		Assert.InRange(enemy.transform.position.x, 2.5f, 5f);
	}

	[Fact]
	public void E1_OffScreenWalkerFreezesUntilSeenAgainAndAnAreaTriggerWakesItsEnemy()
	{
		Ground(0f, 0f);
		Hero(new Vector3(100f, 1f, 0f));
		Camera cam = MainCamera(new Vector3(0f, 0f, -50f));
		// ActiveEnemy on the body ties the walker's movement to whether the body is seen by the
		// main camera.
		EnemyController enemy = Walker(0f, 0f, go => go.transform.Find("Body").gameObject.AddComponent<ActiveEnemy>());
		Seconds(0.3f);
		// With the camera 500 away the walker freezes; back in view, it moves again more than a
		// unit in 0.3 s.
		cam.transform.position = new Vector3(500f, 0f, -50f);
		Frames(1);
		float x = enemy.transform.position.x;
		Seconds(0.3f);
		Assert.Equal(x, enemy.transform.position.x);
		cam.transform.position = new Vector3(0f, 0f, -50f);
		Seconds(0.3f);
		Assert.True(enemy.transform.position.x > x + 1f);

		Probe owner = Node("Tubmole", null, new Vector3(50f, 1f, 0f), go => go.AddComponent<Probe>()).GetComponent<Probe>();
		// An area trigger under a parent with a Probe: the hero entering sends ActiveEnemyTrigger
		// to the parent once, then the area's box is switched off.
		GameObject area = Node("Area", owner.transform, new Vector3(50f, 1f, 0f), go => { Box(go, new Vector3(4f, 4f, 4f), true); go.AddComponent<ActiveEnemyTrigger>(); });
		GameObject.FindWithTag("Player").transform.position = new Vector3(50f, 1f, 0f);
		Frames(2);
		Assert.Equal(new[] { "ActiveEnemyTrigger" }, owner.m_Got);
		Assert.False(area.GetComponent<BoxCollider>().enabled);
		Assert.Empty(Engine.Errors);
	}

	// ---------------- E2 ----------------

	/// <summary>The child trigger (ActiveEnemy2) that wakes an enemy while the hero is inside its area.</summary>
	static void Area(GameObject enemy)
	{
		// A 60 × 20 × 30 trigger around the enemy; the hero inside it wakes the enemy, and leaving
		// and coming back is what Leave uses for revival.
		Node("ActiveArea", enemy.transform, enemy.transform.position, a => { Box(a, new Vector3(60f, 20f, 30f), true); a.AddComponent<ActiveEnemy2>(); });
	}

	static void DeathPath()
	{
		// The named iTween path with three points, found by its name in the death tests.
		Node("Paths", null, Vector3.zero, go =>
		{
			var p = go.AddComponent<iTweenPath>();
			p.pathName = "BalloonbirdDeath";
			p.nodes = new List<Vector3> { new Vector3(0f, 0f, 0f), new Vector3(5f, 8f, -2f), new Vector3(10f, -20f, -2f) };
		});
	}

	/// <summary>A ground enemy of the second generation: controller, box, limit point, attack box, area trigger, clips.</summary>
	static GameObject Grunt<T>(float x, float limitX, params string[] clips) where T : MonoBehaviour
	{
		return Build(typeof(T).Name, go =>
		{
			// One unit up with a CharacterController and a unit box; one limit point at limitX
			// marks where it turns.
			go.transform.position = new Vector3(x, 1f, 0f);
			go.AddComponent<CharacterController>();
			Box(go, Vector3.one);
			Clips(go, 0.5f, clips);
			Node("moveLimitPoint_01", go.transform, new Vector3(limitX, 1f, 0f));
			Parts(go, new Vector3(2f, 2f, 2f));
			Area(go);
			// The controller is added last, after its children and clips exist.
			go.AddComponent<T>();
		});
	}

	static void Leave(Probe hero, Vector3 back)
	{
		// Taking the hero far out of the enemy's area for two frames, then back for three, lets
		// the enemy see it leave and return.
		hero.transform.position = new Vector3(500f, 300f, 0f);
		Frames(2);
		hero.transform.position = back;
		Frames(3);
	}

	[Fact]
	public void E2_FrogHopsToItsLimitDiesWhenStompedAndRevivesWhenTheHeroComesBack()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(4f, 1f, 5f));
		GameObject frog = Grunt<FrogController>(0f, 10f, "act_frogJumpUp_ready", "act_frogJumpForward_ready", "act_frogJumpUp_ground",
			"act_frogJumpForward_ground", "act_frogDizzy_start", "act_frogDizzy_loop", "act_frogDizzy_end", "act_frogJumpUp_uping",
			"act_frogJumpForward_uping", "act_frogIdle", "act_frogDead", "rot");
		frog.GetComponent<FrogController>().type = FrogController.Type.JumpForward;
		Probe heard = frog.AddComponent<Probe>();
		// A second frog of the same prefab shares the clips.
		UnityEngine.Object.Instantiate(frog, new Vector3(0f, 1f, -5f), Quaternion.identity);
		// Runs at most 300 frames, ten seconds, until the frog first rises above y 1.5.
		for (int i = 0; i < 300 && frog.transform.position.y < 1.5f; i++) Engine.Step();
		Assert.Equal(new[] { "jumpReadyFinish" }, heard.m_Got);

		// Stunned while rising, it drops where it is and hops on once the stun ends.
		frog.SendMessage("BeAttack");
		float x = frog.transform.position.x;
		Seconds(1f);
		Assert.Equal(x, frog.transform.position.x, 0);
		Seconds(5f);
		Assert.InRange(frog.transform.position.x, 8f, 11f);

		// Stunned then stomped, the revived frog hops again.
		frog.SendMessage("BeAttack");
		frog.SendMessage("BeHurt", 1);
		Seconds(1f);
		Assert.False(Body(frog).enabled);
		Assert.False(frog.GetComponent<BoxCollider>().enabled);
		Assert.Equal(0f, frog.transform.position.x, 1);
		Seconds(2.5f);
		Leave(hero, hero.transform.position);
		Assert.True(Body(frog).enabled);
		Assert.True(frog.GetComponent<BoxCollider>().enabled);
		Assert.True(frog.GetComponent<FrogController>().enabled);
		Seconds(5f);
		Assert.InRange(frog.transform.position.x, 8f, 11f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_MudheadShowsThenThrowsABallThatBreaksOnTheHeroAndDiesByBlowThenRevives()
	{
		Ground(0f, 0f);
		DeathPath();
		Probe hero = Hero(new Vector3(25f, 1f, 0f));
		// The thrown ball is a prefab with its own controller, copied when the mudhead throws.
		GameObject ball = Prefab("MudheadBall", go => { go.AddComponent<CharacterController>(); go.AddComponent<MudheadBallControl>(); });
		GameObject mud = Grunt<MudheadControl>(0f, 10f, "act_mudheadInit", "act_mudheadShow", "act_mudheadMove", "act_mudheadAttack", "act_mudheadDizzy", "act_mudheadDie", "rot");
		Node("FirePoint", mud.transform, new Vector3(0f, 2f, 0f));
		MudheadControl control = mud.GetComponent<MudheadControl>();
		control.fireballPrefab = ball;
		control.moveSpeed = 1f;
		control.fireballLifeTime = 20f;
		// Moving at one unit per second the mudhead has passed x 1.5 by 4.5 s and thrown a ball,
		// which then travels over 2 units in 0.5 s toward the hero at x 25.
		Seconds(4.5f);
		Assert.True(mud.transform.position.x > 1.5f);
		GameObject thrown = GameObject.Find("MudheadBall(Clone)");
		Assert.NotNull(thrown);
		float x = thrown.transform.position.x;
		Seconds(0.5f);
		Assert.True(thrown.transform.position.x > x + 2f);
		// The ball's 20 s lifetime is far off, so its disappearance within five seconds comes from
		// reaching the hero.
		Seconds(5f);
		Assert.False(thrown);

		// A hit of 9999 kills the mudhead: hidden and back at x 0 after 3.5 s, and shown again
		// with its controller on after Leave.
		mud.SendMessage("BeHurt", 9999);
		Seconds(3.5f);
		Assert.False(Body(mud).enabled);
		Assert.Equal(0f, mud.transform.position.x, 1);
		Seconds(2f);
		Leave(hero, hero.transform.position);
		Assert.True(Body(mud).enabled);
		Assert.True(mud.GetComponent<CharacterController>().enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_SpiderPatrolsTurnsIsStunnedAndDiesAndTheClimbingSpiderDropsOnItsCycle()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(-8f, 1f, 5f));
		GameObject spider = Grunt<SpiderControl>(0f, 3f, "act_spiderGun", "act_spiderAttack", "act_spiderDizzy", "act_spiderRun", "act_spiderDead");
		// A one-second death clip sets when the dead spider, which cannot revive, is removed.
		spider.GetComponent<Animation>()["act_spiderDead"].clip.length = 1f;
		spider.GetComponent<SpiderControl>().canRebirth = false;
		Seconds(1.5f);
		Assert.Equal(SpiderControl.MoveDir.moveRight, spider.GetComponent<SpiderControl>().moveDir);
		Seconds(2f);
		// After 3.5 s of patrolling toward the limit at x 3 it is still short of x 2; a stun then
		// holds that x for a second.
		float x = spider.transform.position.x;
		Assert.True(x < 2f);
		spider.SendMessage("BeAttack");
		Seconds(1f);
		Assert.Equal(x, spider.transform.position.x, 2);
		// A hit while stunned switches its box off at once, and within a second the spider is
		// destroyed.
		spider.SendMessage("BeHurt", 1);
		Assert.False(spider.GetComponent<BoxCollider>().enabled);
		Seconds(1f);
		Assert.False(spider);

		GameObject climber = Build("Spider", go =>
		{
			go.transform.position = new Vector3(20f, 10f, 0f);
			Clips(go, 0.5f, "Attack", "Climb");
			// Top point at y 10 and bottom point at y 2; the climbing spider drops to the bottom
			// and climbs back.
			Node("MoveTopPoint", go.transform, new Vector3(20f, 10f, 0f));
			Node("MoveDownPoint", go.transform, new Vector3(20f, 2f, 0f));
			go.AddComponent<Spider>();
		});
		float low = 10f;
		// Over 198 frames, 6.6 s, its lowest height must come near the bottom point, between 1.9
		// and 2.5.
		for (int i = 0; i < 198; i++) { Engine.Step(); low = Mathf.Min(low, climber.transform.position.y); }
		Assert.Equal("SupperEnemy", climber.tag);
		Assert.InRange(low, 1.9f, 2.5f);
		// Two seconds later it has climbed back to y 10.
		Seconds(2f);
		Assert.Equal(10f, climber.transform.position.y, 1);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_FlashZombieJumpsBetweenItsPointsAndBreaksWithoutADeathClip()
	{
		Ground(0f, 0f);
		Hero(new Vector3(5f, 1f, 5f));
		GameObject zombie = Grunt<ZombieControl>(0f, 10f, "act_zombieMove", "act_zombieDizzy_loop");
		zombie.GetComponent<ZombieControl>().type = ZombieControl.Type.FlashType;
		zombie.GetComponent<ZombieControl>().canRebirth = false;
		// The flash zombie jumps: after four frames it is already at its limit x 10 and 1.6 s
		// later back at x 0.
		Frames(4);
		Assert.Equal(10f, zombie.transform.position.x, 1);
		Seconds(1.6f);
		Assert.Equal(0f, zombie.transform.position.x, 1);
		// With no death clip it is still present at 0.8 s and destroyed by 1.2 s.
		zombie.SendMessage("BeHurt", 1);
		Seconds(0.8f);
		Assert.True(zombie);
		Seconds(0.4f);
		Assert.False(zombie);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_SmallDevilFliesBetweenItsPointsAndItsFireballsHurtTheHeroAndEnd()
	{
		Probe hero = Hero(new Vector3(12f, 5f, 0f));
		GameObject ball = Prefab("Fireball", go => { go.AddComponent<CharacterController>(); go.AddComponent<FireBallControl>(); });
		GameObject devil = Build("SmallDevil", go =>
		{
			go.transform.position = new Vector3(0f, 5f, 0f);
			Box(go, Vector3.one);
			Clips(go, 0.5f, "fire", "attack", "flyFoward", "flyUp", "flyDown", "dead", "rot");
			Node("MoveLimitPoint01", go.transform, new Vector3(-8f, 5f, 0f));
			// Both limit points sit at x −8, so the devil flies there and stays.
			Node("MoveLimitPoint02", go.transform, new Vector3(-8f, 5f, 0f));
			// Fire points one unit either side; the two balls thrown from them are more than 5
			// apart half a second later.
			Node("FirePoint01", go.transform, new Vector3(-1f, 5f, 0f));
			Node("FirePoint02", go.transform, new Vector3(1f, 5f, 0f));
			Parts(go, Vector3.one);
			Area(go);
			SmallDevil d = go.AddComponent<SmallDevil>();
			d.type = SmallDevil.Type.Variation2;
			d.startMoveDelay = 0f;
			d.fireballPrefab = ball;
			d.fireballInterval = 1f;
		});
		// With no start delay it is past x −3 after 1.1 s, and by 1.7 s two balls exist besides
		// the prefab.
		Seconds(1.1f);
		Assert.True(devil.transform.position.x < -3f);
		Seconds(0.6f);
		GameObject[] balls = Array.ConvertAll(Array.FindAll(GameObject.FindObjectsOfType<FireBallControl>(), b => b.gameObject != ball), b => b.gameObject);
		Assert.Equal(2, balls.Length);
		Seconds(0.5f);
		Assert.True(Mathf.Abs(balls[0].transform.position.x - balls[1].transform.position.x) > 5f);
		// 3.3 s later one ball has hit the hero for exactly 1 and ended; the other is still there.
		Seconds(3.3f);
		Assert.Equal(1, hero.m_iInjury);
		Assert.Single(Array.FindAll(balls, b => b));

		// Struck in flight, it stays where it was hit until it is hidden.
		Seconds(0.3f);
		float x = devil.transform.position.x;
		devil.SendMessage("BeHurt", 1);
		Seconds(0.6f);
		Assert.Equal(x, devil.transform.position.x);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_MoleWalksDiesOnAHitAndIsSeenAgainWhenRevived()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(-8f, 1f, 5f));
		GameObject mole = Grunt<MoleControl>(0f, 10f, "act_moleIdle", "act_moleDie");
		// It walks toward its limit at x 10 and passes x 2 within a second.
		Seconds(1f);
		Assert.True(mole.transform.position.x > 2f);
		// A hit hides its body and disables its attack box; after Leave it is back at x 0 with
		// both restored.
		mole.SendMessage("BeHurt", 1);
		Seconds(0.3f);
		Assert.False(Body(mole).enabled);
		Assert.False(mole.transform.Find("EnemyAttack").GetComponent<BoxCollider>().enabled);
		Leave(hero, hero.transform.position);
		Assert.Equal(0f, mole.transform.position.x, 0);
		Assert.True(mole.transform.Find("EnemyAttack").GetComponent<BoxCollider>().enabled);
		Assert.True(Body(mole).enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_BalloonbirdRisesFromItsPerchDiesOnAHitAndComesBackWhenTheHeroIsFar()
	{
		DeathPath();
		MainCamera(new Vector3(0f, 20f, -80f));
		Probe hero = Hero(new Vector3(30f, 0f, 0f));
		GameObject bird = Build("Balloonbird", go =>
		{
			Box(go, Vector3.one);
			Clips(go, 0.5f, "Breath", "StopAir", "FlyDown", "BeAttack", "Death");
			// Perch at y 0 and top at y 40, with ActiveEnemy so its actions follow being in view
			// of the camera.
			Node("MoveLimitPoint_01", go.transform, new Vector3(0f, 0f, 0f));
			Node("MoveLimitPoint_02", go.transform, new Vector3(0f, 40f, 0f));
			Parts(go, Vector3.one);
			go.transform.Find("Body").gameObject.AddComponent<ActiveEnemy>();
			go.AddComponent<Enemy_Balloonbird>().m_bCanRebirth = true;
		});
		// Frames at 60 a second after a first at 30: 2.5 s on its perch, then half a second rising
		// at 37.5 a second.
		Frames(1);
		Engine.FrameTime = 1f / 60f;
		// The finally puts the frame time back to 1/30 s, even if the run throws, so later tests
		// keep their timing.
		try { Seconds(3f); } finally { Engine.FrameTime = 1f / 30f; }
		// The bird waits 2.5 s, then rises for 0.5 s at 37.5 a second, 18.75 units, inside 16 to
		// 20.
		Assert.InRange(bird.transform.position.y, 16f, 20f);
		Seconds(1f);
		Assert.True(bird.transform.position.y > 10f);
		// Hit high up it is hidden after 2.5 s; with the hero far, it is shown again within three
		// frames on its perch, y near 0.
		bird.SendMessage("BeHurt", 1);
		Seconds(2.5f);
		Assert.False(Body(bird).enabled);
		hero.transform.position = new Vector3(1000f, 0f, 0f);
		Frames(3);
		Assert.True(Body(bird).enabled);
		Assert.InRange(bird.transform.position.y, -0.5f, 0.5f);
		Assert.Empty(Engine.Errors);
	}

	static GameObject Wizard(int health)
	{
		return Build("FireWizard", go =>
		{
			go.transform.position = new Vector3(0f, 1f, 0f);
			Box(go, Vector3.one);
			// group1 and Particle_Fire are the wizard's named children, present as its scene holds
			// them.
			Node("group1", go.transform, go.transform.position);
			Node("Particle_Fire", go.transform, go.transform.position, p => p.AddComponent<ParticleEmitter>());
			Parts(go, Vector3.one);
			go.transform.Find("Body").gameObject.AddComponent<ActiveEnemy>();
			Enemy_FireWizard w = go.AddComponent<Enemy_FireWizard>();
			w.m_iHealth = health;
			w.m_bCanRebirth = true;
		});
	}

	[Fact]
	public void E2_FireWizardIsHurtOnlyWhenBlownAndASurvivorCanBeHitAgain()
	{
		MainCamera(new Vector3(0f, 0f, -50f));
		Probe hero = Hero(new Vector3(20f, 1f, 0f));
		GameObject wizard = Wizard(2);
		Frames(2);
		BoxCollider box = wizard.GetComponent<BoxCollider>();
		EnemyAttack attack = wizard.GetComponentInChildren<EnemyAttack>();
		// Before being blown, the wizard is tagged BeBlow, its box is a trigger, and its attack
		// mask is 0x888; a hit then changes nothing.
		Assert.Equal("BeBlow", wizard.tag);
		Assert.True(box.isTrigger);
		Assert.Equal(0x888, attack.GetAttackMask());
		wizard.SendMessage("BeHurt", 1);
		Frames(1);
		Assert.True(box.enabled);

		// After BeBlow it is tagged Enemy with a solid box and a mask of 0x110, so a hit disables
		// the box.
		wizard.SendMessage("BeBlow", true);
		Assert.Equal("Enemy", wizard.tag);
		Assert.False(box.isTrigger);
		Assert.Equal(0x110, attack.GetAttackMask());
		wizard.SendMessage("BeHurt", 1);
		Assert.False(box.enabled);
		// With health left after that hit, it returns within 0.5 s to BeBlow with its box and body
		// back.
		Seconds(0.5f);
		Assert.Equal("BeBlow", wizard.tag);
		Assert.True(box.enabled);
		Assert.True(Body(wizard).enabled);

		// A second blow and hit kill it; moving the hero far revives it with its box enabled.
		wizard.SendMessage("BeBlow", true);
		wizard.SendMessage("BeHurt", 1);
		Seconds(1f);
		Assert.False(Body(wizard).enabled);
		hero.transform.position = new Vector3(1000f, 1f, 0f);
		Frames(2);
		Assert.True(Body(wizard).enabled);
		Assert.True(box.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E2_ShaderEnemySleepsUntilTheHeroComesThenHopsAndDiesAndRespawnsOffScreen()
	{
		Ground(0f, 0f);
		Camera cam = MainCamera(new Vector3(0f, 0f, -50f));
		Probe hero = Hero(new Vector3(30f, 1f, 0f));
		GameObject shader = Build("Enemy_shader", go =>
		{
			go.transform.position = new Vector3(0f, 1f, 0f);
			Clips(go, 0.5f, "WakeUp", "Standby", "Renew", "FallDown", "Jump", "Attack", "BeAttack", "Death");
			// An 8-unit trigger sphere: the hero at x 30 leaves it asleep; at (6, 1, 5), about 7.8
			// away, it wakes.
			go.AddComponent<SphereCollider>().radius = 8f;
			go.GetComponent<SphereCollider>().isTrigger = true;
			Node("MoveLimitPoint01", go.transform, new Vector3(-10f, 1f, 0f));
			Node("MoveLimitPoint02", go.transform, new Vector3(10f, 1f, 0f));
			Parts(go, Vector3.one);
			go.transform.Find("Body").gameObject.AddComponent<ActiveEnemy>();
			Enemy_shader e = go.AddComponent<Enemy_shader>();
			e.m_gObjToChangColor = go.transform.Find("Body").gameObject;
			e.m_bCanRebirth = true;
		});
		Seconds(1f);
		Assert.Equal(Enemy_shader.EnemyState.e_EnemyStatSleep, shader.GetComponent<Enemy_shader>().GetEnemyState());
		hero.transform.position = new Vector3(6f, 1f, 5f);
		// Four seconds later it is hopping and has moved past x 3.
		Seconds(4f);
		Assert.Equal(Enemy_shader.EnemyState.e_EnemyStateJump, shader.GetComponent<Enemy_shader>().GetEnemyState());
		Assert.True(shader.transform.position.x > 3f);
		// Each hop starts at 15 upward against gravity 150: under a unit high.
		float low = 99f, high = -99f;
		for (int i = 0; i < 30; i++) { Frames(1); low = Mathf.Min(low, shader.transform.position.y); high = Mathf.Max(high, shader.transform.position.y); }
		Assert.InRange(high - low, 0.3f, 1f);

		// A hit puts it in Rebirth state; with hero and camera far, it is asleep again at its
		// start x 0 within three frames.
		shader.SendMessage("BeHurt", 1);
		Seconds(1.5f);
		Assert.Equal(Enemy_shader.EnemyState.e_EnemyStateRebirth, shader.GetComponent<Enemy_shader>().GetEnemyState());
		hero.transform.position = new Vector3(1000f, 1f, 0f);
		cam.transform.position = new Vector3(1000f, 0f, -50f);
		Frames(3);
		Assert.Equal(Enemy_shader.EnemyState.e_EnemyStatSleep, shader.GetComponent<Enemy_shader>().GetEnemyState());
		Assert.Equal(0f, shader.transform.position.x, 1);
		Assert.Empty(Engine.Errors);
	}

	// ---------------- E3 ----------------

	static T[] Clones<T>(GameObject prefab) where T : Component
	{
		// Leaves out the prefab itself, so only spawned copies are counted.
		return Array.FindAll(GameObject.FindObjectsOfType<T>(), c => c.gameObject != prefab);
	}

	static bool PlaysWithin(Animation anim, string clip, float seconds)
	{
		// Steps one frame at a time for seconds × 30 frames and returns at the first frame the
		// clip is playing.
		for (int i = 0; i < seconds * 30f; i++)
		{
			Engine.Step();
			if (anim.IsPlaying(clip)) return true;
		}
		return false;
	}

	[Fact]
	public void E3_BitersAttackOnTheirCycleAndAHitChomperStaysDead()
	{
		Probe hero = Hero(new Vector3(5f, 1f, 5f));
		GameObject chomper = Build("Chomper", go =>
		{
			go.transform.position = new Vector3(0f, 1f, 0f);
			Clips(go, 0.5f, "Attack", "Standby", "dead");
			// The chomper's mouth is a trigger sphere with EnemyAttack; the chomper must play
			// Attack within five seconds.
			Node("Mouth", go.transform, go.transform.position, m => { m.AddComponent<SphereCollider>().isTrigger = true; m.AddComponent<EnemyAttack>(); });
			Area(go);
			go.AddComponent<ChomperController>();
		});
		GameObject plant = Build("Maneatfl", go => { Clips(go, 0.5f, "Attack", "Standby"); go.AddComponent<Maneatfl>(); });
		Assert.True(PlaysWithin(chomper.GetComponent<Animation>(), "Attack", 5f));
		Assert.True(PlaysWithin(plant.GetComponent<Animation>(), "Attack", 5f));
		Assert.Equal("SupperEnemy", plant.tag);

		// A hit disables the mouth at once; after Leave the chomper stays dead, controller off and
		// playing dead.
		chomper.SendMessage("BeHurt", 1);
		Assert.False(chomper.transform.Find("Mouth").GetComponent<SphereCollider>().enabled);
		Leave(hero, hero.transform.position);
		Assert.False(chomper.GetComponent<ChomperController>().enabled);
		Assert.True(chomper.GetComponent<Animation>().IsPlaying("dead"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_HitPumpkinGivesItsRewardOnceAndItRisesToRest()
	{
		GameObject reward = Prefab("Chest", go => go.AddComponent<PuzzleIndex>());
		GameObject pumpkin = Build("Pumpkin", go =>
		{
			Clips(go, 0.5f, "Play", "Standby");
			// The reward starts from propStartPos at y 2 and rises to y 4, with z from m_fPos_Z,
			// −1.
			Node("propStartPos", go.transform, new Vector3(0f, 2f, 0f));
			PumpkinAttacked p = go.AddComponent<PumpkinAttacked>();
			p.m_gPorpsPre = reward;
			p.puzzleIndex = 3;
			p.m_fPos_Z = -1f;
		});
		// A hit disables the pumpkin's box; within 1.5 s one reward exists carrying index 3.
		pumpkin.SendMessage("BeAttack");
		Assert.False(pumpkin.GetComponent<BoxCollider>().enabled);
		Seconds(1.5f);
		PuzzleIndex[] given = Clones<PuzzleIndex>(reward);
		Assert.Single(given);
		Assert.Equal(3, given[0].index);
		Assert.Equal(new Vector3(0f, 4f, -1f), given[0].transform.position);

		// ReInstanll turns the box back on, but a second hit does not give a second reward.
		pumpkin.SendMessage("ReInstanll");
		Assert.True(pumpkin.GetComponent<BoxCollider>().enabled);
		pumpkin.SendMessage("BeAttack");
		Seconds(1f);
		Assert.Single(Clones<PuzzleIndex>(reward));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_OwlHintsLouderNearerAnUncollectedPuzzlePieceAndIdlesOnceItIsCollected()
	{
		var hud = new GameObject("GameUI");
		// The HUD is inactive so its components do not run; the owl only reads its puzzle flags.
		hud.SetActive(false);
		GameUI gameUI = hud.AddComponent<GameUI>();
		GameObject piece = Node("Puzzle", null, new Vector3(10f, 0f, 0f));
		OwlControl owl = Build("Owl", go =>
		{
			Clips(go, 0.5f, "act_owlClose01", "act_owlIdle");
			OwlControl o = go.AddComponent<OwlControl>();
			o.audioSourceClose01 = Node("Close01", go.transform, Vector3.zero, a => a.AddComponent<AudioSource>()).GetComponent<AudioSource>();
			o.audioSourceClose02 = Node("Close02", go.transform, Vector3.zero, a => a.AddComponent<AudioSource>()).GetComponent<AudioSource>();
			o.puzzleTfs = new[] { piece.transform };
			o.m_gameUI = gameUI;
		}).GetComponent<OwlControl>();
		// An uncollected piece 10 units away gives the first sound and clip; at 3 units the second
		// sound replaces it.
		Frames(2);
		Assert.True(owl.audioSourceClose01.enabled);
		Assert.False(owl.audioSourceClose02.enabled);
		Assert.True(owl.animation.IsPlaying("act_owlClose01"));
		piece.transform.position = new Vector3(3f, 0f, 0f);
		Frames(1);
		Assert.True(owl.audioSourceClose02.enabled);
		Assert.False(owl.audioSourceClose01.enabled);

		// Marking piece 0 collected turns the near sound off and the owl idles.
		gameUI.puzzles[0] = true;
		Frames(1);
		Assert.False(owl.audioSourceClose02.enabled);
		Assert.True(owl.animation.IsPlaying("act_owlIdle"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_GunFiresBulletsThatWindUpFlyAndHurtTheHeroEndingOnContact()
	{
		Probe hero = Hero(new Vector3(15f, 1f, 0f));
		GameObject bullet = Prefab("Bullet", go =>
		{
			go.AddComponent<CharacterController>();
			Clips(go, 0.3f, "ready01", "ready02", "Fly", "FlyLoop");
			Node("EnemyAttack", go.transform, go.transform.position, a => { Box(a, new Vector3(3f, 2f, 2f), true); a.AddComponent<EnemyAttack>(); });
			go.AddComponent<bulletControl>();
		});
		GameObject gun = Build("Biggun", go =>
		{
			go.transform.position = new Vector3(0f, 1f, 0f);
			Clips(go, 0.5f, "biggun_left", "biggun_right");
			// Fire points 2 units right and left of the gun, so bullets can leave either way.
			Node("FirePoint1", go.transform, new Vector3(2f, 1f, 0f));
			Node("FirePoint2", go.transform, new Vector3(-2f, 1f, 0f));
			Area(go);
			BiggunControl b = go.AddComponent<BiggunControl>();
			b.bulletPrefab = bullet;
			b.bulletSpeed = 6f;
		});
		// No bullet in the first 1.5 s; one by 2.2 s, after its wind-up clips.
		Seconds(1.5f);
		Assert.Empty(Clones<bulletControl>(bullet));
		Seconds(0.7f);
		bulletControl first = Assert.Single(Clones<bulletControl>(bullet));
		// At speed 6 a bullet from x 2 covers the 13 units to the hero in about 2.2 s, hurts it
		// and ends; a later one is out left of x −2.
		Seconds(2.2f);
		Assert.False(first);
		Assert.True(hero.m_iInjury > 0);
		Assert.Contains(Clones<bulletControl>(bullet), b => b.transform.position.x < -2f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_MonsterStoneHurtsTheCrouchingHero()
	{
		GameObject hero = Build("Hero", go =>
		{
			go.tag = "Player";
			go.transform.position = new Vector3(0f, 1f, 0f);
			go.AddComponent<playerController>();
			// The hero's crouch trigger is 2 × 1 × 2 at its feet; the stone at x 1 lies inside it.
			Node("Grovel", go.transform, go.transform.position, g => { Box(g, new Vector3(2f, 1f, 2f), true); g.AddComponent<HeroGrovelCollider>(); });
		});
		// The life count is read before the stone appears; three frames later it is one lower.
		int life = GameCollection.GetLifeCount();
		Frames(2);
		Build("Stone", go => { go.transform.position = new Vector3(1f, 1f, 0f); go.AddComponent<MonsterStone>(); });
		Frames(3);
		Assert.Equal(life - 1, GameCollection.GetLifeCount());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_WalkerLeavingTheScreenRemovesItselfUntilItsRespawn()
	{
		Ground(0f, 0f);
		Probe hero = Hero(new Vector3(100f, 1f, 0f));
		Camera cam = MainCamera(new Vector3(0f, 0f, -50f));
		// DestroyObj on the body plus rebirth allowed: leaving the camera's view counts as a death
		// with respawn.
		EnemyController enemy = Walker(0f, 0f, go => { go.transform.Find("Body").gameObject.AddComponent<DestroyObj>(); go.GetComponent<EnemyController>().m_bCanRebirth = true; });
		Frames(3);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateMove, enemy.GetEnemyState());
		// The hero one unit away sets off an attack; moving the camera away puts the walker in
		// Rebirth at once with its body hidden.
		hero.transform.position = enemy.transform.position + new Vector3(1f, 0f, 0f);
		Frames(2);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateAttack, enemy.GetEnemyState());
		cam.transform.position = new Vector3(500f, 0f, -50f);
		Frames(1);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateRebirth, enemy.GetEnemyState());
		Assert.False(Body(enemy.gameObject).enabled);

		// The attack begun before it left stays cancelled, and it comes back once the hero is far.
		hero.transform.position = new Vector3(100f, 1f, 0f);
		// While the hero is 100 away it stays down; at 1000 away it walks again with its body
		// shown.
		Seconds(1.5f);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateRebirth, enemy.GetEnemyState());
		hero.transform.position = new Vector3(1000f, 1f, 0f);
		Frames(1);
		Assert.Equal(EnemyController.EnemyState.e_EnemyStateMove, enemy.GetEnemyState());
		Assert.True(Body(enemy.gameObject).enabled);
	}

	[Fact]
	public void E3_HeldMonsterFollowsTheHandAndFliesWhenThrown()
	{
		Ground(0f, 0f);
		GameObject hero = Build("Hero", go =>
		{
			go.tag = "Player";
			go.transform.position = new Vector3(0f, 1f, 0f);
			go.AddComponent<playerController>();
			Transform t = go.transform;
			// Twelve nested nodes each at (1, 4, 0), ending in hand_l, the bone the held monster
			// follows.
			foreach (string n in "nurbsCircle2/nurbsCircle1/master/root_con_grp/root_con/back/chest/clavicle_l/clavicleTip_l/arm_l/elbow_l/hand_l".Split('/'))
				t = Node(n, t, new Vector3(1f, 4f, 0f)).transform;
		});
		GameObject monster = Build("Mutong", go =>
		{
			go.tag = "Enemy";
			go.transform.position = new Vector3(6f, 1f, 0f);
			go.AddComponent<CharacterController>();
			Node("Catch", go.transform, go.transform.position, c => c.AddComponent<BeCatched>());
		});
		Frames(1);
		GameObject catcher = monster.transform.Find("Catch").gameObject;
		// Catching makes the monster follow the hand: moving the hero 3 right puts the hand, and
		// so the monster, at (4, 4, 0).
		catcher.SendMessage("BeCatchedCheck", hero.transform);
		hero.transform.position = new Vector3(3f, 1f, 0f);
		Frames(2);
		Assert.Equal(new Vector3(4f, 4f, 0f), monster.transform.position);
		// Once caught, the catch object drops its tag.
		Assert.Equal("Untagged", catcher.tag);

		// Thrown right, within 1.5 s it flies past x 14 and comes down to ground height.
		catcher.SendMessage("BeThrowCheck", Vector3.right);
		Seconds(1.5f);
		Assert.True(monster.transform.position.x > 14f);
		Assert.InRange(monster.transform.position.y, 0.9f, 1.6f);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void E3_BirdsAreSpawnedByTheirCreatorDriftAndExpire()
	{
		GameObject bird = Prefab("Bird", go => go.AddComponent<BirdControl>());
		Build("BirdCreater", go => { go.transform.position = new Vector3(0f, 10f, 0f); go.AddComponent<BirdCreater>().birdPrefab = new[] { bird }; });
		// The first bird appears by 2.1 s at the creator's height, y 10, with scale near 1.
		Seconds(2.1f);
		BirdControl first = Assert.Single(Clones<BirdControl>(bird));
		Assert.InRange(first.transform.position.y, 9.5f, 10.5f);
		Assert.InRange(first.transform.localScale.x, 0.8f, 1.2f);
		float x = first.transform.position.x;
		// It drifts about one unit in x per second and is gone 4.1 s later.
		Seconds(1f);
		Assert.InRange(first.transform.position.x - x, 0.9f, 1.1f);
		Seconds(4.1f);
		Assert.False(first);
		Assert.Empty(Engine.Errors);
	}
}
