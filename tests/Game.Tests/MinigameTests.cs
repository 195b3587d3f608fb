/*
 * Builds the minigames with hand-made prefabs and checks their spawning, scoring and blocking.
 * Director prepares the two-wave target setup shared by the first two tests, Targets finds spawned
 * targets by tag, and Skeleton makes Spine data whose animations each last 0.5 s. Time advances in
 * fixed steps through Host.Frames, so the expected strings record exactly on which step each
 * target and counter change happened.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The minigames.</summary>
public class MinigameTests
{
	[Fact]
	public void TargetWavesLeaveTheSpawnerWithTheirDelaysAndCountDown()
	{
		Host.Boot();
		var spawner = new GameObject("Spawner").AddComponent<Minigame1Spawner>();
		spawner.transform.position = new Vector3(5, 2, 0);
		var director = Director(spawner);
		var fsm = director.GetComponent<PlayMakerFSM>();
		// StartSpawning runs on entering Spawning, and the director ends the run by sending
		// SpawnFinished.
		fsm.AddState("Spawning", new Call { Enter = director.StartSpawning });
		fsm.AddState("Done");
		fsm.AddTransition("Spawning", "SpawnFinished", "Done");
		Host.Frames(1, 0.5f);
		// Half-second frames: targets 1 s apart, 1.5 s to the next wave, whose targets are 2 s apart.
		var seen = Targets().Length + ":" + director.remainingTargetsCountLabel.text;
		for (int frame = 2; frame <= 13; frame++)
		{
			if (frame == 8)
				spawner.ShootingDirection = Minigame1Spawner.ShootingDirectionType.Right;
			Host.Frames(1, 0.5f);
			seen += " " + Targets().Length + ":" + director.remainingTargetsCountLabel.text;
		}
		// The label drops by a whole wave at a time: 5 until the third target is out, then 2, then
		// 0 once the fifth is.
		Assert.Equal("1:5 1:5 2:5 2:5 3:2 3:2 3:2 4:2 4:2 4:2 4:2 5:0 5:0", seen);
		Assert.Equal("Spawning", fsm.Fsm.ActiveStateName);
		// SpawnFinished comes one step after the last target.
		Host.Frames(1, 0.5f);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		// Each target got its force once: ±10 for half a second.
		var flights = Targets().Select(t => t.transform.localScale.x + ":" + t.GetComponent<Rigidbody2D>().velocity.x);
		// Scale x carries the wave's size of 2 or 4, and velocity x is -5 for the first wave and
		// +5 after the switch.
		Assert.Equal(new[] { "2:-5", "2:-5", "2:-5", "4:5", "4:5" }, flights);
	}

	[Fact]
	public void StopSpawningEndsTheWaves()
	{
		Host.Boot();
		var spawner = new GameObject("Spawner").AddComponent<Minigame1Spawner>();
		spawner.transform.position = new Vector3(5, 2, 0);
		var director = Director(spawner);
		director.StartSpawning();
		// The first target spawns at once, on the spawner's position.
		Assert.Equal(spawner.transform.position, Targets()[0].transform.position);
		Host.Frames(1, 0.5f);
		// Stopping after one step leaves the single target and the count of 5, even twenty steps
		// later.
		director.StopSpawning();
		Host.Frames(20, 0.5f);
		Assert.Single(Targets());
		Assert.Equal("5", director.remainingTargetsCountLabel.text);
	}

	[Fact]
	public void BasketsVisitEachLocationInTurnWithItsScore()
	{
		Host.Boot();
		var popup = Engine.Prefab("Score");
		popup.tag = "Score";
		// Only +2 and +3 popups exist, so a score of 1 gets no animation name.
		popup.AddComponent<SkeletonAnimation>().Initialize(Skeleton("+2_animation", "+3_animation"));
		var prefab = Engine.Prefab("Basket");
		prefab.tag = "Basket";
		prefab.AddComponent<SkeletonAnimation>().Initialize(Skeleton("bm_idle", "bm_hit"), "bm_idle", true);
		prefab.AddComponent<Basket>().ScorePrefab = popup;
		var director = new GameObject("Minigame2").AddComponent<Minigame2Director>();
		// Nothing spawned yet: nothing to destroy.
		director.Reset();
		director.ArchetypePrefab = prefab.transform;
		director.SpawnLocations = new List<GameObject>();
		foreach (int score in new[] { 2, 3, 1 })
		{
			var location = new GameObject("Location").AddComponent<BasketLocation>();
			location.Score = score;
			location.transform.position = new Vector3(score * 10, 5, 0);
			director.SpawnLocations.Add(location.gameObject);
		}
		var seen = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			director.SpawnBasket();
			var basket = GameObject.FindGameObjectsWithTag("Basket").Last().GetComponent<Basket>();
			basket.ShowScore();
			// The popup shows at the basket, the basket at its location.
			var score = GameObject.FindGameObjectsWithTag("Score").Last();
			seen.Add(score.transform.position.x + ":" + basket.Score + ":" + score.GetComponent<SkeletonAnimation>().AnimationName);
			// Moving past the last location wraps to the first, so the fourth basket is again at x
			// 20 with score 2.
			director.MoveToNextLocation();
		}
		Assert.Equal(new[] { "20:2:+2_animation", "30:3:+3_animation", "10:1:", "20:2:+2_animation" }, seen);

		// Reset drops the newest basket and starts again from the first location.
		director.Reset();
		// The dropped basket is gone by the next frame, leaving three of four.
		Host.Frames(1);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Basket").Length);
		director.SpawnBasket();
		var last = GameObject.FindGameObjectsWithTag("Basket").Last().GetComponent<SkeletonAnimation>();
		Assert.Equal(20, last.transform.position.x);
		// The hit animation lasts 0.5 s: it is still playing after 0.25 s and back on the looping
		// idle after 0.75 s.
		last.state.SetAnimation(0, "bm_hit", false);
		Host.Frames(1, 0.25f);
		Assert.Equal("bm_hit", last.AnimationName);
		Host.Frames(2, 0.25f);
		Assert.Equal("bm_idle", last.AnimationName);
	}

	[Fact]
	public void Minigame3BlocksTheCameraAndTheRtButton()
	{
		var level = Host.Level("C03-S01");
		var director = new GameObject("Minigame3").AddComponent<Minigame3Director>();
		var camera = level.CameraManager;
		// Each block call sets its flag and each unblock clears it.
		director.BlockCamera();
		director.BlockRTButtonUI();
		Assert.True(camera.ZoomBlocked && camera.FocusBlocked && level.UI.RTButtonBlocked);
		director.UnblockCamera();
		director.UnblockRTButtonUI();
		Assert.False(camera.ZoomBlocked || camera.FocusBlocked || level.UI.RTButtonBlocked);
	}

	// Two waves from one spawner: 3 targets of size 2, then 2 of size 4.
	static Minigame1Director Director(Minigame1Spawner spawner)
	{
		var target = Engine.Prefab("Target");
		target.tag = "Target";
		target.AddComponent<Rigidbody2D>().gravityScale = 0;
		var director = new GameObject("Minigame1").AddComponent<Minigame1Director>();
		director.ArchetypePrefab = target;
		director.SpawnLocations = new List<GameObject> { spawner.gameObject };
		// The lists are indexed per wave, entry 0 for the first wave and entry 1 for the second.
		director.SpawnAmounts = new List<int> { 3, 2 };
		director.SpawnDelays = new List<int> { 1, 2 };
		director.SpawnFrequencies = new List<float> { 1.5f, 1 };
		director.SpawnSizes = new List<float> { 2, 4 };
		// Equal minimum and maximum fix the force at 10 on x and 20 on y, so the velocities are
		// exact.
		director.MinForceX = director.MaxForceX = 10;
		director.MinForceY = director.MaxForceY = 20;
		director.remainingTargetsCountLabel = new GameObject("Remaining").AddComponent<UILabel>();
		return director;
	}

	static GameObject[] Targets()
	{
		return GameObject.FindGameObjectsWithTag("Target");
	}

	static Spine.SkeletonData Skeleton(params string[] animations)
	{
		var data = new Spine.SkeletonData();
		// A root bone with no parent, then each named animation with a length of 0.5 s.
		data.AddBone("root", null, 0, 0, 0);
		foreach (string name in animations)
			data.AddAnimation(name, 0.5f);
		return data;
	}
}
