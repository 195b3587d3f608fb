/*
 * Checks that the enemy and particle optimisers switch objects on and off by their x distance from
 * the level camera's parent. It also checks that a distance optimiser does the same for a listed
 * set around a target and drops destroyed entries, and that the garbage collector component forces
 * a full collection on a fixed period. Each test builds objects with At, lets the components run
 * through Host.Frames and then reads activeSelf or the generation 2 collection count.
 */
using System;
using System.Collections.Generic;
using ParticlePlayground;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The optimisers and the garbage collector.</summary>
public class OptimizerTests
{
	/// <summary>
	/// The parent is assigned before the position, so x is a world position whatever the parent's
	/// own transform is.
	/// </summary>
	static GameObject At(string name, float x, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, 0, 0);
		return go;
	}

	[Fact]
	public void EnemiesAndParticlesWakeNearTheLevelCamera()
	{
		Host.Level("C01-S01");
		// Every distance in this test is measured from this x, the level camera's parent.
		float x = Camera.main.transform.parent.position.x;
		var enemies = new GameObject("Enemies").transform;
		// Exclude sits 50 units ahead, as far as Fire, yet the assertions expect it to stay
		// active: its name alone sets it apart from the distance rule.
		GameObject near = At("Soldier", x + 10, enemies), far = At("Drone", x - 50, enemies), exclude = At("Exclude", x + 50, enemies);
		PlaygroundParticlesC smoke = At("Smoke", x + 30).AddComponent<PlaygroundParticlesC>(), fire = At("Fire", x + 50).AddComponent<PlaygroundParticlesC>();
		// Distortion and Steam also sit at 50 units, where Fire is put to sleep, yet both are
		// expected awake: one by its name, the other because its snapshots list is not empty.
		var distortion = At("Distortion", x + 50).AddComponent<PlaygroundParticlesC>();
		var steam = At("Steam", x + 50).AddComponent<PlaygroundParticlesC>();
		steam.snapshots.Add(steam);
		var optimizers = new GameObject("Optimizers");
		optimizers.AddComponent<EnemiesOptimizer>();
		optimizers.AddComponent<ParticleOptimizer>();
		// A single frame is enough for the first pass: Soldier at +10 and Smoke at +30 wake, while
		// Drone at -50 and Fire at +50 sleep.
		Host.Frames(1);
		Assert.True(near.activeSelf);
		Assert.False(far.activeSelf);
		Assert.True(exclude.activeSelf);
		Assert.True(smoke.gameObject.activeSelf);
		Assert.False(fire.gameObject.activeSelf);
		Assert.True(distortion.gameObject.activeSelf && steam.gameObject.activeSelf);

		// A woken enemy stays awake; particle systems follow the distance both ways, every half second.
		near.transform.position = smoke.transform.position = new Vector3(x + 60, 0, 0);
		far.transform.position = fire.transform.position = new Vector3(x - 15, 0, 0);
		// Six 0.1 s frames span the half-second period, so a new pass sees Drone and Fire at -15
		// and wakes them and puts Smoke at +60 to sleep, but Soldier at +60 stays awake.
		Host.Frames(6, 0.1f);
		Assert.True(near.activeSelf && far.activeSelf && fire.gameObject.activeSelf);
		Assert.False(smoke.gameObject.activeSelf);
	}

	[Fact]
	public void DistanceOptimizerSwitchesEveryHalfSecondAndDropsDestroyedObjects()
	{
		Host.Boot();
		var target = new GameObject("Target").transform;
		GameObject a = At("A", 20), b = At("B", 21), c = At("C", -5);
		var optimizer = new GameObject("Optimizer").AddComponent<DistanceOptimizer>();
		optimizer.Target = target;
		optimizer.Objects = new List<GameObject> { a, b, c };
		// With the target at the origin, A at 20 and C at -5 are in reach and B at 21 is not, so
		// the cut-off lies between 20 and 21.
		Host.Frames(1, 0.1f);
		Assert.True(a.activeSelf && c.activeSelf);
		Assert.False(b.activeSelf);

		// At 41 the result swaps: A is now 21 away and B only 20.
		target.position = new Vector3(41, 0, 0);
		Object.Destroy(c);
		// Three 0.1 s frames stay inside the half second, so nothing has switched yet and the
		// destroyed C is still counted.
		Host.Frames(3, 0.1f);
		Assert.True(a.activeSelf);
		Assert.Equal(3, optimizer.Objects.Count);
		// The next three frames cross the period: A goes off, B comes on and the destroyed entry
		// is removed from Objects.
		Host.Frames(3, 0.1f);
		Assert.False(a.activeSelf);
		Assert.True(b.activeSelf);
		Assert.Equal(new[] { a, b }, optimizer.Objects);
	}

	[Fact]
	public void GarbageCollectorCollectsEveryTwoSeconds()
	{
		Host.Boot();
		new GameObject("GC").AddComponent<GarbageCollector>();
		int count = GC.CollectionCount(2);
		// The first frame collects at once; 18 more frames bring the total to 1.9 s and add
		// nothing; two more pass 2 s and collect again.
		Host.Frames(1, 0.1f);
		Assert.Equal(count + 1, GC.CollectionCount(2));
		Host.Frames(18, 0.1f);
		Assert.Equal(count + 1, GC.CollectionCount(2));
		Host.Frames(2, 0.1f);
		Assert.Equal(count + 2, GC.CollectionCount(2));
	}
}
