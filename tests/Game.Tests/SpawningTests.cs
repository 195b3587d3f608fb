/*
 * Exercises the spawners and effect helpers built around PathologicalGames spawn pools: area and
 * FX spawners on their check cooldowns, autodespawn, autodestroy and fade-out timers, blood
 * particles, explosion force, sprite movement, particle scaling, and the PlayMaker actions that
 * destroy pools. Most frames run at Dt, a quarter second, and each timer setting is a small
 * multiple of Dt, so the assertions count frames against it. At, Make, Body and Spawn build
 * objects, gravity-free bodies and pooled instances, which the tests read back through
 * pool.spawned and pool.despawned.
 */
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using ParticlePlayground;
using PathologicalGames;
using Spine;
using UnityEngine;
using Xunit;

/// <summary>Spawning and effects.</summary>
public class SpawningTests
{
	/// <summary>
	/// A quarter second per frame: the 0.5 s and 1.5 s timers below end on whole frames.
	/// </summary>
	const float Dt = 0.25f;

	static GameObject At(string name, float x = 0, float y = 0, GameObject parent = null)
	{
		var go = new GameObject(name);
		// localPosition places a child relative to its parent; without a parent it is a world
		// position.
		go.transform.parent = parent ? parent.transform : null;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static T Make<T>(string name, float x = 0, float y = 0) where T : Component
	{
		return At(name, x, y).AddComponent<T>();
	}

	static Rigidbody2D Body(GameObject go)
	{
		var body = go.AddComponent<Rigidbody2D>();
		// No gravity, so any velocity comes only from the script being tested.
		body.gravityScale = 0;
		return body;
	}

	static Transform Spawn(SpawnPool pool, GameObject prefab)
	{
		// Every spawn is at the origin with no rotation; the pooled scripts decide where things
		// move from there.
		return pool.Spawn(prefab.transform, Vector3.zero, Quaternion.identity);
	}

	[Fact]
	public void AreaSpawnerFillsItsPoolAndAutodespawnReturnsTheEffectsRestarted()
	{
		Host.Boot();
		var pool = Make<SpawnPool>("FX");
		var data = new SkeletonData();
		data.AddAnimation("burst", 1);
		var prefab = Engine.Prefab("Spark");
		prefab.AddComponent<SpriteRenderer>();
		prefab.AddComponent<SkeletonAnimation>().Initialize(data, "burst");
		var despawn = prefab.AddComponent<Autodespawn>();
		despawn.PoolName = "FX";
		despawn.Delay = 1.5f;
		// The spawner stands at (10, 5) with a 4 by 2 area, so spawns land between x 8 and 12.
		var spawner = Make<AreaSpawner>("Spawner", 10, 5);
		spawner.gameObject.layer = 9;
		spawner.PoolName = "FX";
		spawner.ObjectToSpawn = prefab.transform;
		spawner.Percent = 100;
		spawner.CheckCD = Dt;
		spawner.MinimunCD = 2 * Dt;
		spawner.SpawnArea = new Rect(0, 0, 4, 2);
		spawner.OrderInLayer = 7;
		spawner.RandomScale = true;
		spawner.ScaleFrom = 2;
		spawner.ScaleTo = 3;

		// The first check waits CheckCD plus MinimunCD, 0.75 s, so frames 1 and 2 spawn nothing
		// and frame 3 spawns.
		Host.Frames(2, Dt);
		Assert.Empty(pool.spawned);
		Host.Frames(1, Dt);
		var first = pool.spawned.Single();
		Assert.InRange(first.position.x, 8, 12);
		Assert.Equal(9, first.gameObject.layer);
		Assert.Equal(7, first.GetComponent<SpriteRenderer>().sortingOrder);
		Assert.InRange(first.localScale.x, 2, 3);
		// Clearing the track lets the later assertion show the animation was started again.
		first.GetComponent<SkeletonAnimation>().state.ClearTracks();

		// The next check waits CheckCD + MinimunCD.
		Host.Frames(3, Dt);
		Assert.Single(pool.spawned);
		// Three frames cover the 0.75 s wait, and the spawn comes on the fourth.
		Host.Frames(1, Dt);
		Assert.Equal(2, pool.spawned.Count);
		Host.Frames(2, Dt);
		// Spawned at frame 3 and checked at frame 9, the first spark has had its 1.5 s delay and
		// is back in the pool.
		Assert.Contains(first, pool.despawned);
		Host.Frames(2, Dt);
		// At frame 11 the spawner reuses the despawned spark, and burst is playing again on its
		// cleared track.
		Assert.Equal("burst", first.GetComponent<SkeletonAnimation>().AnimationName);
	}

	[Fact]
	public void AreaSpawnerWithoutPoolInstantiatesAndSetsChildRenderersAndRotation()
	{
		Host.Boot();
		var prefab = Engine.Prefab("Rock");
		prefab.tag = "Rock";
		prefab.layer = 3;
		At("Shard", 0, 0, prefab).AddComponent<SpriteRenderer>();
		var spawner = Make<AreaSpawner>("Spawner");
		spawner.transform.rotation = Quaternion.Euler(0, 0, 90);
		spawner.PoolName = "";
		spawner.UsePrefabLayer = true;
		spawner.ObjectToSpawn = prefab.transform;
		spawner.Percent = 100;
		spawner.CheckCD = Dt;
		spawner.OrderInLayer = 2;
		spawner.RandomRotation = true;
		spawner.RotationFrom = spawner.RotationTo = 30;

		Host.Frames(1, Dt);
		var rock = GameObject.FindGameObjectsWithTag("Rock").Single();
		Assert.Equal(3, rock.layer);
		Assert.Equal(2, rock.GetComponentInChildren<SpriteRenderer>().sortingOrder);
		// The spawner's 90 degrees with 30 added or taken away gives 60 or 120.
		Assert.Contains(Mathf.RoundToInt(rock.transform.rotation.eulerAngles.z), new[] { 60, 120 });
	}

	[Fact]
	public void AutodespawnRestartsTk2dChildrenAndAutodestroyWaitsItsDelay()
	{
		Host.Boot();
		var pool = Make<SpawnPool>("FX");
		var prefab = Engine.Prefab("Smoke");
		prefab.AddComponent<tk2dSpriteAnimator>();
		At("Puff", 0, 0, prefab).AddComponent<tk2dSpriteAnimator>();
		var despawn = prefab.AddComponent<Autodespawn>();
		despawn.Autoplay = Structs.Animator.TK2D;
		despawn.DespawnChilds = true;
		despawn.PoolName = "FX";
		despawn.Delay = 2 * Dt;
		var smoke = Spawn(pool, prefab);
		var animators = smoke.GetComponentsInChildren<tk2dSpriteAnimator>();
		Host.Frames(2, Dt);
		// After 0.5 s, two frames, the smoke is despawned and inactive.
		Assert.False(smoke.gameObject.activeSelf);
		foreach (var animator in animators)
			animator.Stop();
		Assert.Same(smoke, Spawn(pool, prefab));
		// Respawning returns the same instance and starts every animator again, the child's
		// included.
		Assert.All(animators, a => Assert.True(a.Playing));

		// No pool of that name: the object stays.
		despawn.PoolName = "Missing";
		var stray = (GameObject)Object.Instantiate(prefab);
		var doomed = Make<Autodestroy>("Doomed");
		doomed.Delay = 2 * Dt;
		Host.Frames(2, Dt);
		// Still there after two frames (0.5 s), and gone one frame later.
		Assert.True(doomed);
		Host.Frames(1, Dt);
		Assert.False(doomed);
		// No pool named Missing exists, so after three frames the stray copy is still active.
		Assert.True(stray.activeSelf);
	}

	[Fact]
	public void FadeOutsDestroyOrDespawnToThePoolAndReset()
	{
		Host.Boot();
		var sprite = Make<SpriteRenderer>("Decal");
		var fade = sprite.gameObject.AddComponent<AutoFadeOut>();
		fade.InitialDelay = 2 * Dt;
		fade.DecayValue = 0.25f;
		Host.Frames(5, Dt);
		// Two frames of delay, then three frames at 0.25 each take alpha from 1 to 0.25.
		Assert.Equal(0.25f, sprite.color.a);
		Host.Frames(1, Dt);
		// The sixth frame reaches zero and destroys the object.
		Assert.False(sprite);

		var pool = Make<SpawnPool>("FX");
		var prefab = Engine.Prefab("Shell");
		prefab.AddComponent<tk2dSprite>();
		var pooled = prefab.AddComponent<AutoFadeOut>();
		pooled.UsePool = "FX";
		pooled.InitialDelay = Dt;
		pooled.DecayValue = 0.5f;
		var shell = Spawn(pool, prefab).GetComponent<tk2dSprite>();
		Host.Frames(2, Dt);
		Assert.Equal(0.5f, shell.color.a);
		Host.Frames(1, Dt);
		Assert.Contains(shell.transform, pool.despawned);
		Assert.Equal(1, shell.color.a);
		// One frame of delay, then 0.5 per frame reaches zero on frame 3. Despawning puts the
		// shell back in the pool with alpha 1 and its delay restored.
		Assert.Equal(Dt, shell.GetComponent<AutoFadeOut>().InitialDelay);
	}

	[Fact]
	public void BloodIsThrownAwayFromTheObject()
	{
		Host.Boot();
		var pool = Make<SpawnPool>("FX_Pool");
		var drop = Engine.Prefab("Drop");
		Body(drop);
		drop.transform.localScale = new Vector3(3, 3, 1);
		var blood = Make<BloodParticles>("Enemy", 5);
		blood.ParticleImage = drop;
		blood.Particles = 3;
		blood.MinForceX = blood.MaxForceX = 30;
		blood.MinForceY = blood.MaxForceY = 60;
		blood.MinScale = blood.MaxScale = 0.5f;
		blood.EmitBloodParticles(At("Hit", 2, 1));
		Assert.Equal(3, pool.spawned.Count);
		// All three drops start at the hit point (2, 1) with MinScale's 0.5 replacing the prefab's
		// 3.
		Assert.All(pool.spawned, p => Assert.True(p.position == new Vector3(2, 1, 0) && p.localScale.x == 0.5f));
		Host.Frames(1, 1);
		// The hit at x 2 is left of the enemy at 5, so each drop flies left: x is -30, y is 60.
		Assert.All(pool.spawned, p => Assert.True(p.GetComponent<Rigidbody2D>().velocity == new Vector2(-30, 60)));

		// On awake: from itself, to the right; MinScale 0 keeps the scale.
		var prefab = Engine.Prefab("Corpse");
		var auto = prefab.AddComponent<BloodParticles>();
		auto.ParticleImage = drop;
		auto.Particles = 1;
		auto.MinForceX = auto.MaxForceX = 30;
		auto.AutoEmitOnAwake = true;
		Object.Instantiate(prefab, new Vector3(-4, 0, 0), Quaternion.identity);
		var last = pool.spawned.Last();
		Assert.Equal(3, last.localScale.x);
		Host.Frames(1, 1);
		Assert.Equal(30, last.GetComponent<Rigidbody2D>().velocity.x);

		var improved = Make<BloodParticlesImproved>("Boss");
		improved.Particles = Engine.Prefab("Splash");
		improved.Particles.tag = "Splash";
		var neck = At("Neck", 7, 2);
		// A null target makes no splash. The two calls after it place one splash at the neck and
		// one at the given point.
		improved.EmitBloodParticles(null);
		improved.EmitBloodParticles(neck);
		improved.EmitBloodParticles(neck, Vector3.one);
		var splashes = GameObject.FindGameObjectsWithTag("Splash");
		Assert.True(splashes[0].transform.position == new Vector3(7, 2, 0) && splashes[1].transform.position == Vector3.one);
	}

	[Fact]
	public void FxGeneratorKeepsItsMinimumCooldownAfterAHit()
	{
		Host.Boot();
		var data = new SkeletonData();
		data.AddAnimation("animation", 10);
		var skeleton = Make<SkeletonAnimation>("Torch");
		skeleton.Initialize(data);
		var fx = skeleton.gameObject.AddComponent<AutoFXGenerator>();
		fx.Percent = 100;
		fx.CheckCD = Dt;
		fx.MinimunCD = 2 * Dt;
		string plays = "";
		for (int i = 0; i < 8; i++)
		{
			Host.Frames(1, Dt);
			plays += skeleton.AnimationName == null ? "." : "x";
			skeleton.state.ClearTracks();
		}
		// The first effect comes at 0.75 s, frame 3, and the next waits another four frames, to
		// frame 7. The track is cleared every frame so each new play can be seen.
		Assert.Equal("..x...x.", plays);
	}

	[Fact]
	public void ExplosionAutoMoveAndParticleScale()
	{
		Host.Boot();
		var prefab = Engine.Prefab("Crate");
		Body(At("Near", 1, 0, prefab));
		Body(At("Below", 0, -3, prefab));
		Body(At("Far", 5, 0, prefab));
		var blast = prefab.AddComponent<AddExplosionForce2dToChildren>();
		blast.Delay = 2 * Dt;
		blast.ExplosionForce = 8;
		blast.ExplosionRadius = 4;
		// The instance at (1, 1, 1) puts Near at (2, 1), Below at (1, -2) and Far at (6, 1), 1, 3
		// and 5 units from its centre.
		var pieces = ((GameObject)Object.Instantiate(prefab, Vector3.one, Quaternion.identity)).GetComponentsInChildren<Rigidbody2D>();
		Host.Frames(2, Dt);
		Assert.All(pieces, b => Assert.True(b.velocity == Vector2.zero));
		// On the third frame: Near gets 8 × 0.75 × 0.25 = 1.5 along +x, Below gets 0.5 along -y,
		// and Far, past the radius, gets a negative factor and 0.5 along -x.
		Host.Frames(1, Dt);
		// 8 × (1 - distance / 4) for 0.25 s; the far one is pulled in.
		Assert.Equal(new[] { 1.5f, -0.5f, -0.5f }, pieces.Select(b => b.velocity.x + b.velocity.y));

		var body = Body(At("Cloud"));
		var mover = body.gameObject.AddComponent<AutoMoveSprite>();
		mover.X = 3;
		mover.Y = 4;
		Host.Frames(2, 1);
		Assert.True(body.velocity == new Vector2(3, 4));

		var parent = new GameObject("Ship");
		parent.transform.localScale = new Vector3(2, 2, 2);
		var particles = At("Exhaust", 0, 0, parent).AddComponent<PlaygroundParticlesC>();
		var scaler = particles.gameObject.AddComponent<AutoscaleParticle>();
		scaler.TargetScale = 0.5f;
		scaler.ParentScale = parent;
		Make<AutoscaleParticle>("Bare");
		Host.Frames(1);
		// The target scale of 0.5 times the parent's scale of 2 gives 1.
		Assert.Equal(1, particles.scale);
		// Bare has no particle system and no parent, and the test expects it to log no exception.
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void PoolActionsDestroyOnePoolOrAll()
	{
		Host.Boot();
		var a = Make<SpawnPool>("A");
		var b = Make<SpawnPool>("B");
		var prefab = Engine.Prefab("Bit");
		var bit = Spawn(a, prefab);
		var other = Spawn(b, prefab);
		var fsm = new GameObject("Level").AddComponent<PlayMakerFSM>();
		var one = new PmtDestroyPool();
		fsm.AddState("Idle");
		fsm.AddState("One", one);
		fsm.AddState("All", new PmtDestroyAllPools());
		fsm.AddTransition(null, "ONE", "One");
		fsm.AddTransition(null, "ALL", "All");
		fsm.AddState("Done");
		fsm.AddTransition("One", "FINISHED", "Done");
		fsm.AddTransition("All", "FINISHED", "Done");
		one.poolName = new FsmString { Value = "A" };
		// One frame lets the FSM start before events are sent.
		Host.Frames(1);
		fsm.SendEvent("ONE");
		Host.Frames(1);
		SpawnPool found;
		Assert.False(PoolManager.Pools.TryGetValue("A", out found));
		Assert.False(a || bit);
		Assert.True(b && other);
		// ONE removes pool A from PoolManager and destroys it with its spawned bit, leaves pool B
		// untouched and finishes to Done.
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		fsm.SendEvent("ALL");
		Host.Frames(1);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		Assert.False(PoolManager.Pools.TryGetValue("B", out found));
		// ALL removes the remaining pool B and its instance.
		Assert.False(b || other);
	}
}
