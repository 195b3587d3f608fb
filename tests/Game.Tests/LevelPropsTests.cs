/*
 * Builds small GameObject setups, either around the level's player or in a booted empty scene, and
 * checks how props react frame by frame. The props are shadow casters, a searchlight, a
 * foreground, a lift, stair nexus colliders, a chest, an enabler, a kept object, clouds, a turret
 * and counter-rotating children. Make is the shared builder. Each test advances time with
 * Host.Frames and asserts positions, colours, scales and flags that follow from the geometry it
 * laid out.
 */
using System.Reflection;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The level's props.</summary>
public class LevelPropsTests
{
	static GameObject Make(string name, float x, float y, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		// Set after parenting, so x and y are world coordinates even under a moved parent.
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	[Fact]
	public void PropsAroundTheLevelPlayer()
	{
		var level = Host.Level("C01-S01");
		var player = level.Player;
		float x = player.transform.position.x;
		// The shadow hangs under the player's PlayerFocus child so it moves with the player.
		var shadow = Make("Shadow", x, 0, player.transform.Find("PlayerFocus"));
		var sprite = shadow.AddComponent<tk2dSprite>();
		var caster = shadow.AddComponent<ShadowCaster>();
		caster.IsPlayer = true;
		// The mask is bit 9, so the caster only hits colliders on layer 9.
		caster.Layers = 1 << 9;
		var foreground = Make("Foreground", 0, 0).AddComponent<FollowPlayerForeground>();
		player.AddComponent<BoxCollider2D>().offset = new Vector2(0, 1);
		Make("Crate", x + 3, 1).AddComponent<BoxCollider2D>();
		// The searchlight sits on the crate, 3 units right of the player, with a radius of 1 that
		// cannot reach the player.
		var light = Make("Searchlight", x + 3, 1).AddComponent<PlayerSearchLight>();
		light.light2d = light.gameObject.AddComponent<DynamicLight>();
		light.light2d.lightRadius = 1;
		// The light keeps what it noted in a private flag, its only trace.
		var found = typeof(PlayerSearchLight).GetField("PlayerFinded", BindingFlags.NonPublic | BindingFlags.Instance);
		Host.Frames(1);
		// On the ground below the ray shifted away from the facing side, alpha 1/d², scale clamped at 0.6.
		Assert.True(new Vector3(x - 0.05f, 0, 0) == shadow.transform.position);
		// 1.0025 is 1² + 0.05², the squared distance for a one-unit drop plus the 0.05 sideways
		// shift.
		Assert.Equal(1 / 1.0025f, sprite.color.a, 4);
		Assert.True(new Vector3(0.6f, 0.6f, 1) == sprite.scale);
		Assert.False((bool)found.GetValue(light));

		// Flipping the skeleton turns the player, so the shift goes to the other side. Moving 5
		// right puts the player 2 from the light, whose radius is now 5.
		level.PlayerManager.Skeleton.skeleton.FlipX = true;
		player.transform.position += new Vector3(5, 0, 0);
		light.light2d.lightRadius = 5;
		Host.Frames(1);
		// x + 5 from the move, plus 0.05 toward the new side.
		Assert.Equal(x + 5.05f, shadow.transform.position.x, 4);
		Assert.Equal(1, foreground.transform.position.x, 4);
		Assert.True((bool)found.GetValue(light));

		// The lift's 1-unit-high box is centred at -0.3, so its top is at -0.3 + 0.5 = 0.2.
		var platform = Make("Lift", x + 5, -0.3f).AddComponent<BasicPlatform2D>();
		platform.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
		Host.Frames(2);
		// After two frames the player is parented to the lift and stands on its top at y 0.2.
		Assert.Same(platform.transform, player.transform.parent);
		Assert.Equal(0.2f, player.transform.position.y, 4);
	}

	static Collider2D Nexus(float x, Structs.DirectionX dx, Structs.DirectionY dy, bool open)
	{
		// The nexus object holds the trigger, and its child at y 5 carries the collider whose
		// enabled flag the manager switches, starting from open.
		var nexus = Make("Nexus", x, 0);
		nexus.AddComponent<BoxCollider2D>().isTrigger = true;
		var platform = Make("Collider", x, 5, nexus.transform).AddComponent<BoxCollider2D>();
		platform.enabled = open;
		var stair = nexus.AddComponent<StairNexusManager>();
		stair.DirectionX = dx;
		stair.DirectionY = dy;
		return platform;
	}

	[Fact]
	public void StairNexusFollowsTheStickWhileSomethingIsInside()
	{
		Host.Boot();
		// The up nexus starts open at x 0, and the down nexus starts closed at x 10.
		var up = Nexus(0, Structs.DirectionX.Right, Structs.DirectionY.Up, true);
		var down = Nexus(10, Structs.DirectionX.Left, Structs.DirectionY.Down, false);
		// The walker starts 20 units up, outside both triggers, so the first stick reading must
		// change nothing.
		var walker = Make("Walker", 0, 20);
		walker.AddComponent<BoxCollider2D>();
		var stick = InputManager.ActiveDevice.LeftStick;
		bool[] seen = new bool[5];
		stick.Set(0.5f, -0.5f);
		Host.Frames(1);
		seen[0] = up.enabled;
		// Once inside, down-right closes the up collider, down-left keeps it closed, and up-right,
		// toward its DirectionX, reopens it.
		walker.transform.position = Vector3.zero;
		Host.Frames(1);
		seen[1] = up.enabled;
		stick.Set(-0.5f, -0.5f);
		Host.Frames(1);
		seen[2] = up.enabled;
		stick.Set(0.5f, 0.5f);
		Host.Frames(1);
		seen[3] = up.enabled;
		stick.Set(0.5f, -0.5f);
		Host.Frames(1);
		// After the walker moves to the down nexus, the up collider reads enabled.
		walker.transform.position = new Vector3(10, 0, 0);
		Host.Frames(1);
		seen[4] = up.enabled;
		Assert.Equal(new[] { true, false, false, true, true }, seen);
		// The down nexus stays closed with the stick pushed down and opens on up-left, toward its
		// DirectionX.
		Assert.False(down.enabled);
		stick.Set(-0.5f, 0.5f);
		Host.Frames(1);
		Assert.True(down.enabled);
	}

	[Fact]
	public void ChestEnablerAndKeptObject()
	{
		Host.Boot();
		var chest = new GameObject("Chest");
		var fsm = chest.AddComponent<PlayMakerFSM>();
		fsm.FsmName = "Collision Detector";
		var weapon = chest.AddComponent<WeaponChest>();
		// Closed calls CheckActionButton every frame, and the ActionButtonPressed event is the
		// only way to Open.
		fsm.AddState("Closed", new Call { Every = weapon.CheckActionButton });
		fsm.AddState("Open");
		fsm.AddTransition("Closed", "ActionButtonPressed", "Open");
		var button = InputManager.ActiveDevice.Action2;
		// In Pause the press is ignored and the chest stays Closed.
		GameManager.Instance.GameState = Structs.GameState.Pause;
		button.Press();
		Host.Frames(1);
		Assert.Equal("Closed", fsm.Fsm.ActiveStateName);
		// Releasing and letting a frame pass in Play makes the next press a fresh one, which opens
		// the chest.
		button.Release();
		GameManager.Instance.GameState = Structs.GameState.Play;
		Host.Frames(1);
		button.Press();
		Host.Frames(1);
		Assert.Equal("Open", fsm.Fsm.ActiveStateName);

		var enabler = new GameObject("Enabler").AddComponent<GameobjectEnabler>();
		enabler.Target = chest;
		// Activate reads the flag without regard to case: false, True and FALSE all work.
		enabler.Activate("false");
		Assert.False(chest.activeSelf);
		enabler.Activate("True");
		Assert.True(chest.activeSelf);
		// With no Target, Activate acts on the enabler's own object.
		enabler.Target = null;
		enabler.Activate("FALSE");
		Assert.False(enabler.gameObject.activeSelf);

		var music = new GameObject("Music");
		// One frame lets DontDestroyOnLoad act before the scene change. Unity's bool conversion
		// then shows the music object alive and the chest destroyed.
		music.AddComponent<DontDestroyOnLoad>();
		Host.Frames(1);
		SceneManager.LoadScene("LoadScene");
		Assert.True(music);
		Assert.False(chest);
	}

	[Fact]
	public void MovingPropsKeepTheirRules()
	{
		Host.Boot();
		var floor = Make("Floor", 0, -0.5f);
		// Layer 9 matches the caster's mask, and the 1-unit-high floor centred at -0.5 has its top
		// at y 0.
		floor.layer = 9;
		floor.AddComponent<BoxCollider2D>().size = new Vector2(10, 1);
		var lamp = Make("Lamp", 0, 2);
		var shadow = Make("Shadow", 0, 0, lamp.transform);
		var sprite = shadow.AddComponent<tk2dSprite>();
		shadow.AddComponent<M01_ShadowCaster>().Layers = 1 << 9;
		var crane = new GameObject("Crane").transform;
		var text = Make("Label", 0, 0, crane).AddComponent<DontRotateText>();
		text.initialRotation = 15;
		var icon = Make("Icon", 0, 0, crane);
		icon.transform.rotation = Quaternion.Euler(0, 0, 10);
		icon.AddComponent<PlatformerPro.DontRotateSprite>();
		var right = Make("Cloud", 19.95f, 3).AddComponent<AnimatedCloud>();
		right.MovementSpeed = 1;
		var left = Make("Cloud", -21.95f, 3).AddComponent<AnimatedCloud>();
		left.MovementSpeed = -1;
		var look = Make("Turret", 0, 0).AddComponent<LookAt2D>();
		look.RotationSpeed = 3;
		look.Target = Make("Aim", 0, 5).transform;
		Host.Frames(1, 0.1f);
		// 0.1 below the ground, alpha 1/d², scale 1.8 and 2.2 less the clamped d².
		Assert.Equal(-0.1f, shadow.transform.position.y, 4);
		// The lamp is 2 up and the shadow 0.1 below, so d = 2.1 and d² = 4.41. For the scale that
		// d² is clamped to 0.4, giving 1.8 - 0.4 and 2.2 - 0.4.
		Assert.Equal(1 / 4.41f, sprite.color.a, 3);
		Assert.True(new Vector3(1.4f, 1.8f, 1) == sprite.scale);
		// Each cloud moves MovementSpeed × 0.1 in one step: 19.95 + 0.1 and -21.95 - 0.1.
		Assert.Equal(20.05f, right.transform.position.x, 4);
		Assert.Equal(-22.05f, left.transform.position.x, 4);
		// The aim point is straight above, 90° away, and 27° matches 90 × RotationSpeed 3 × 0.1 s.
		Assert.Equal(27, look.transform.rotation.eulerAngles.z, 3);

		// Lowering the lamp to 0.4 gives d = 0.5 and d² = 0.25, under the clamp, so alpha is
		// 1/0.25 = 4 and the x scale is 1.8 - 0.25 = 1.55.
		lamp.transform.position = new Vector3(0, 0.4f, 0);
		// With the parent turned 45°, the label stays at its initialRotation of 15° and the icon
		// at the 10° it started with.
		crane.rotation = Quaternion.Euler(0, 0, 45);
		look.Target = null;
		Host.Frames(1, 0.1f);
		Assert.Equal(4, sprite.color.a, 3);
		Assert.Equal(1.55f, sprite.scale.x, 4);
		Assert.Equal(15, text.transform.rotation.eulerAngles.z, 3);
		Assert.Equal(10, icon.transform.rotation.eulerAngles.z, 3);
		// One more step carries both clouds past their bounds, and each reappears on the far side.
		Assert.Equal(-25, right.transform.position.x);
		Assert.Equal(21, left.transform.position.x);
		// With no target, the turret keeps its angle and logs no exception.
		Assert.Equal(27, look.transform.rotation.eulerAngles.z, 3);
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Exception"));
	}
}
