/*
 * Runs the Spine helper actions and components against a small skeleton built in code, then checks
 * the skeleton, its renderers and the FSMs it drives. Skeleton gives every test the same data: a
 * root bone, a badge slot with a pc skin attachment, a half-second attack, and a one-second
 * looping idle that fires alert halfway through, so quarter-second frames line up with animation
 * ends and the event. Actions are placed in FSM states and run by stepping frames; the activator
 * and event listener are checked through completion counts and FSM state names.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Spine;
using UnityEngine;
using Xunit;

/// <summary>The Spine helpers.</summary>
public class SpineHelperTests
{
	static SkeletonAnimation Skeleton(GameObject go)
	{
		var data = new SkeletonData();
		data.AddBone("root", null, 0, 0, 0);
		data.AddSlot("badge", "root", "badge");
		// In the pc skin, the badge slot shows pc-badge; AutoSelectSkin is checked against this
		// below.
		data.AddAttachment("pc", "badge", "badge", "pc-badge");
		data.AddAnimation("attack", 0.5f);
		data.AddAnimation("idle", 1).AddEvent(0.5f, "alert");
		var skeleton = go.AddComponent<SkeletonAnimation>();
		// Idle starts looping at once, so its alert event arrives half a second into any test.
		skeleton.Initialize(data, "idle", true);
		return skeleton;
	}

	static FsmString Text(string value)
	{
		return new FsmString { Value = value };
	}

	[Fact]
	public void AnAttackEndsInIdleAndASpineEventReachesTheFsm()
	{
		Host.Boot();
		var enemy = new GameObject("Enemy");
		var sprite = new GameObject("Body").AddComponent<SpriteRenderer>();
		sprite.transform.parent = enemy.transform;
		var skeleton = Skeleton(enemy);
		var fsm = enemy.AddComponent<PlayMakerFSM>();
		fsm.FsmName = "Main";
		var attack = new SpinePlayAnimation();
		var idle = new SpinePlayAnimation();
		var flip = new SpineFlip();
		var tint = new SpineSetColor();
		var layer = new SpineChangeLayer();
		var clear = new SpineClearTrack();
		fsm.AddState("Attack", attack);
		fsm.AddState("Idle", idle, flip, tint, layer);
		fsm.AddState("Alert", clear);
		fsm.AddTransition("Attack", "END", "Idle");
		fsm.AddTransition("Idle", "alert", "Alert");
		attack.animation = Text("attack");
		attack.EndEvent = Text("END");
		idle.animation = Text("idle");
		idle.loop = true;
		flip.flipX = true;
		tint.color = new FsmColor { Value = Color.red };
		layer.orderLayer = 5;
		clear.track = -1;
		enemy.AddComponent<SpineEventListener>();

		// Two quarter-second frames finish the 0.5 s attack. Its END event moves the FSM to Idle,
		// whose actions set the animation, flip, tint and the child sprite's layer.
		Host.Frames(2, 0.25f);
		Assert.Equal("Idle", fsm.Fsm.ActiveStateName);
		Assert.Equal("idle", skeleton.AnimationName);
		Assert.True(skeleton.Skeleton.flipX);
		Assert.Equal(5, sprite.sortingOrder);
		tint.color.Value = Color.green;
		Host.Frames(2, 0.25f);
		// Without everyFrame, the tint applied on entry stays red after the value changes.
		Assert.Equal(Color.red, skeleton.skeleton.GetColor());
		Assert.Equal("Alert", fsm.Fsm.ActiveStateName);
		// Two more frames reach idle's alert event. The listener sends it to Main, and Alert's
		// clear with track -1 empties every track.
		Assert.Null(skeleton.AnimationName);
	}

	[Fact]
	public void LeavingTheStateDropsTheEndEventAndAnEmptyNameOnlyClears()
	{
		Host.Boot();
		var owner = new GameObject("Owner");
		var child = new GameObject("Child");
		child.transform.parent = owner.transform;
		var skeleton = Skeleton(child);
		var fsm = owner.AddComponent<PlayMakerFSM>();
		var play = new SpinePlayAnimation();
		fsm.AddState("Play", play);
		fsm.AddState("Other", new SpinePlayAnimation());
		fsm.AddState("Done");
		fsm.AddTransition("Play", "LEAVE", "Other");
		fsm.AddTransition(null, "END", "Done");
		play.animation = Text("attack");
		play.EndEvent = Text("END");
		play.track = 1;
		Host.Frames(1, 0.25f);
		fsm.SendEvent("LEAVE");
		Host.Frames(3, 0.25f);
		// The attack ended on track 1 after the state was left, and no END arrived, so the FSM
		// stays in Other.
		Assert.Equal("Other", fsm.Fsm.ActiveStateName);
		Assert.Null(skeleton.state.GetCurrent(0));
		// Other's play action has no animation name, so it only clears track 0 and leaves the
		// attack on track 1.
		Assert.Equal("attack", skeleton.state.GetCurrent(1).animation.name);
	}

	[Fact]
	public void OneTrackClearedColourEveryFrameOwnRendererAndMissingSkeletonWarns()
	{
		Host.Boot();
		var boss = new GameObject("Boss");
		var skeleton = Skeleton(boss);
		var sprite = boss.AddComponent<SpriteRenderer>();
		skeleton.state.SetAnimation(1, "attack", false);
		skeleton.Skeleton.flipY = true;
		var fsm = boss.AddComponent<PlayMakerFSM>();
		var clear = new SpineClearTrack();
		var tint = new SpineSetColor();
		var layer = new SpineChangeLayer();
		var flip = new SpineFlip();
		fsm.AddState("Hurt", clear, tint, layer, flip);
		clear.track = 1;
		tint.color = new FsmColor { Value = Color.red };
		tint.everyFrame = true;
		layer.orderLayer = 3;
		Host.Frames(1);
		// Clearing track 1 leaves idle on track 0.
		Assert.Equal("idle", skeleton.AnimationName);
		Assert.Null(skeleton.state.GetCurrent(1));
		Assert.Equal(3, sprite.sortingOrder);
		// The flip action with its defaults turns the earlier flipY off.
		Assert.False(skeleton.Skeleton.flipY);
		tint.color.Value = Color.green;
		Host.Frames(1);
		// With everyFrame set, the tint picks up the new green on the next frame.
		Assert.Equal(Color.green, skeleton.skeleton.GetColor());

		var empty = new GameObject("Empty").AddComponent<PlayMakerFSM>();
		empty.AddState("Broken", new SpinePlayAnimation(), new SpineClearTrack(), new SpineFlip(), new SpineChangeLayer());
		empty.AddState("After");
		empty.AddTransition("Broken", "FINISHED", "After");
		Host.Frames(1);
		Assert.Equal(4, Engine.Log.FindAll(l => l.Contains("Missing Skeleton Animation component")).Count);
		// Each of the four actions logs that the skeleton is missing, and the state never
		// finishes, so the FSM stays in Broken.
		Assert.Equal("Broken", empty.Fsm.ActiveStateName);
	}

	[Fact]
	public void ActivatorListenerAndSkinSelector()
	{
		Host.Boot();
		var npc = new GameObject("Npc");
		var skeleton = Skeleton(npc);
		var activator = npc.AddComponent<SpineAnimationActivator>();
		int completes = 0;
		skeleton.state.Complete += (state, track, loops) => completes++;
		skeleton.timeScale = 0;
		activator.Animate("dance", true);
		activator.AnimateWithLoop("dance");
		activator.AnimateWithoutLoop("dance");
		Assert.Equal(0, skeleton.timeScale);
		// There is no dance animation, so all three calls change nothing: time scale stays 0 and
		// idle keeps playing.
		Assert.Equal("idle", skeleton.AnimationName);
		activator.AnimateWithLoop("attack");
		Assert.Equal(1, skeleton.timeScale);
		Host.Frames(4, 0.25f);
		// Looping the half-second attack resets time scale to 1, and four quarter-second frames
		// complete it twice.
		Assert.Equal(2, completes);
		activator.AnimateWithoutLoop("attack");
		Host.Frames(4, 0.25f);
		skeleton.timeScale = 0;
		activator.Animate("attack", false);
		Host.Frames(4, 0.25f);
		// Each of the two one-shot plays adds one completion. The second one is called after time
		// scale was set back to 0, so it too restarts playback.
		Assert.Equal(4, completes);

		var target = new GameObject("Target").AddComponent<PlayMakerFSM>();
		target.FsmName = "Main";
		target.AddState("Calm");
		target.AddState("Alerted");
		target.AddTransition("Calm", "alert", "Alerted");
		npc.AddComponent<SpineEventListener>().GameObjectToSend = target.gameObject;
		skeleton.state.SetAnimation(0, "idle", true);
		npc.AddComponent<AutoSelectSkin>().SkinStandalone = "pc";
		Host.Frames(3, 0.25f);
		// Three frames pass idle's 0.5 s event, and the listener sends alert to the target's FSM.
		Assert.Equal("Alerted", target.Fsm.ActiveStateName);
		// Selecting the pc skin puts pc-badge in the badge slot.
		Assert.Equal("pc-badge", skeleton.skeleton.FindSlot("badge").AttachmentName);
	}
}
