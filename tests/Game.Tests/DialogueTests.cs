/*
 * Builds the dialogue UI by hand: speaker windows with Spine balloons, labels and tweens, a
 * dimming background, vignette panels and letterbox bars. A PlayMaker FSM whose states call the
 * dialogue manager on entry drives it. The tests check that a dialogue freezes the player and
 * closes the radial menu, and that input advances only once the active speaker is ready. They also
 * check that option dialogs move with up and down and choose with jump, that vignette pages swap
 * behind background fades, and which vignette collections load for each scene and language. Most
 * timings rest on 0.2 s tweens, six frames at 30 frames a second.
 */
using System;
using System.Globalization;
using System.IO;
using Structs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Dialogue balloons, option dialogs and vignettes.</summary>
public class DialogueTests
{
	// A scene part: a child object with its components, its tween stopped as the scene leaves it.
	static T Part<T>(Component parent, string name, params Type[] more) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		foreach (var type in more)
			go.AddComponent(type);
		var part = go.AddComponent<T>();
		// GetComponent finds the first tweener, such as a TweenAlpha or TweenScale added through
		// more.
		var tween = go.GetComponent<UITweener>();
		if (tween != null)
		{
			// Kept disabled until the code under test plays it.
			tween.enabled = false;
			tween.duration = 0.2f;
		}
		return part;
	}

	static SpeakerManager Speaker(Component parent, string name)
	{
		// Each of the three skins puts its own attachment into the one balloon slot; the asserts
		// read the active skin's name.
		var balloon = new Spine.SkeletonData();
		balloon.AddBone("root", null, 0, 0, 0);
		balloon.AddSlot("balloon", "root", null);
		foreach (string skin in new[] { "balloon_normal", "balloon_amy", "balloon_retro" })
			balloon.AddAttachment(skin, "balloon", skin);
		// The animation played when a window changes its balloon, 0.3 s long.
		balloon.AddAnimation("balloon_change", 0.3f);
		var s = Part<SpeakerManager>(parent, name);
		s.Frame = Part<UISprite>(s, "Frame", typeof(TweenAlpha));
		s.Portrait = Part<UISprite>(s, "Portrait");
		s.Name = Part<UILabel>(s, "Name", typeof(UILocalize));
		s.Balloon = Part<SkeletonAnimation>(s, "Balloon", typeof(TweenScale));
		s.Balloon.Initialize(balloon);
		s.Label = Part<UILabel>(s, "Label", typeof(TweenAlpha), typeof(UILocalize));
		s.Option1Label = Part<UILabel>(s, "Option1", typeof(TweenAlpha), typeof(UILocalize));
		s.Option2Label = Part<UILabel>(s, "Option2", typeof(TweenAlpha), typeof(UILocalize));
		s.Option1Selector = Part<SkeletonAnimation>(s, "Selector1");
		s.Option2Selector = Part<SkeletonAnimation>(s, "Selector2");
		// The scene calls the speaker back when its frame and balloon tweens end.
		s.Frame.GetComponent<TweenAlpha>().onFinished.Add(new EventDelegate(s.EndAnimationPortrait));
		s.Balloon.GetComponent<TweenScale>().onFinished.Add(new EventDelegate(s.EndAnimationBalloon));
		// Each speaker begins ended, before any line is set.
		s.EndSpeaker();
		return s;
	}

	static DialogueManager Dialogue()
	{
		var dialogue = Part<DialogueManager>(null, "Dialogue");
		// The Dim panel's alpha tween serves as the dialogue's background.
		dialogue.Background = Part<UIPanel>(dialogue, "Dim", typeof(TweenAlpha)).GetComponent<TweenAlpha>();
		dialogue.ButtonContinue = Part<UISprite>(dialogue, "Continue").gameObject;
		dialogue.ButtonContinue.SetActive(false);
		dialogue.Speakers = new[] { Speaker(dialogue, "Left"), Speaker(dialogue, "Right") };
		return dialogue;
	}

	// The scene's dialogue FSM, idle until "Talk".
	static PlayMakerFSM Fsm()
	{
		var fsm = new GameObject("Talk").AddComponent<PlayMakerFSM>();
		fsm.AddState("Wait");
		return fsm;
	}

	static void Step(PlayMakerFSM fsm, string from, string eventName, string to, Action enter)
	{
		// The target state calls enter on entry; several steps can leave the same state on
		// different events.
		fsm.AddState(to, new Call { Enter = enter });
		fsm.AddTransition(from, eventName, to);
	}

	static void Tap(KeyCode key)
	{
		Input.Press(key);
		Host.Frames(1);
		Input.Release(key);
	}

	static string Assets()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		// Walks up from the test binary's folder until a parent holds game/Resources.
		while (!Directory.Exists(Path.Combine(dir.FullName, "game", "Resources")))
			dir = dir.Parent;
		return Path.Combine(dir.FullName, "game", "Resources");
	}

	// A vignette loader woken in the given scene and language.
	static tk2dSpriteCollectionData Load(string scene, string culture, string vignette, tk2dSprite sprite = null)
	{
		if (scene != null)
			SceneManager.LoadScene(scene);
		var old = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		var go = new GameObject("Loader");
		// Inactive while its fields are set, so the loader wakes with VignetteName and Vignette
		// already in place.
		go.SetActive(false);
		var loader = go.AddComponent<VignetteLoader>();
		loader.VignetteName = vignette;
		loader.Vignette = sprite ?? go.AddComponent<tk2dSprite>();
		go.SetActive(true);
		// The culture is restored only after activation, so the loader reads the requested
		// language while it wakes.
		CultureInfo.CurrentUICulture = old;
		return loader.Vignette.Collection;
	}

	[Fact]
	public void ADialogueStopsThePlayerAndGoesOnOnlyOnceTheSpeakerIsReady()
	{
		Level level = Host.Level("C01-S01");
		Localization.Set("AMY_HELLO", "Hello");
		var dialogue = Dialogue();
		SpeakerManager left = dialogue.Speakers[0], right = dialogue.Speakers[1];
		var fsm = Fsm();
		// The Amy line's flags give the balloon_amy skin; the Boss line, with its sixth flag true,
		// gives balloon_retro.
		Step(fsm, "Wait", "Talk", "Amy", () => { dialogue.Start(fsm, false); dialogue.SetDialog("AMY_HELLO", DirectionX.Left, "AMY", "amy", true, false, true); });
		Step(fsm, "Amy", "Continue", "Boss", () => dialogue.SetDialog("BOSS_HELLO", DirectionX.Right, "BOSS", "boss", true, true, true));
		Step(fsm, "Boss", "Continue", "Bye", () => dialogue.End(true));
		Input.Press(KeyCode.RightArrow);
		Host.Frames(10);
		Input.Release(KeyCode.RightArrow);
		// The player is moving before the dialogue begins.
		Assert.NotEqual("Idle", level.PlayerManager.MainFSM.Fsm.ActiveStateName);

		// The level has no radial menu to close.
		fsm.SendEvent("Talk");
		Assert.Equal(GameState.Dialogue, GameManager.Instance.GameState);
		Assert.Equal("Idle", level.PlayerManager.MainFSM.Fsm.ActiveStateName);
		Assert.False(level.PlayerManager.Controller.controllerActive);
		Assert.True(dialogue.ButtonContinue.activeSelf);
		// The speaker is still animating in, so this tap does not continue.
		Tap(KeyCode.Space);
		Assert.Equal("Amy", fsm.Fsm.ActiveStateName);
		Host.Frames(15);
		Assert.True(left.Ready);
		Assert.Equal("Hello", left.Label.text);
		Assert.Equal("balloon_amy", left.Balloon.skeleton.skin.name);
		// The background dims to 0.7 while talking.
		Assert.Equal(0.7f, dialogue.Background.value, 3);

		Tap(KeyCode.Space);
		Assert.Equal("Boss", fsm.Fsm.ActiveStateName);
		// Each window shows only while its speaker talks.
		Assert.False(left.Frame.gameObject.activeSelf);
		Assert.True(right.Frame.gameObject.activeSelf);
		Host.Frames(15);
		Assert.Equal("balloon_retro", right.Balloon.skeleton.skin.name);
		// A mouse click continues the dialogue, just as jump does.
		Input.Click(0);
		Host.Frames(1);
		Assert.Equal("Bye", fsm.Fsm.ActiveStateName);
		Assert.Equal(GameState.Play, GameManager.Instance.GameState);
		Assert.True(level.PlayerManager.Controller.controllerActive);
		Assert.False(dialogue.ButtonContinue.activeSelf);
		Assert.False(right.Frame.gameObject.activeSelf);
		// After End the background fades back to 0.
		Host.Frames(10);
		Assert.Equal(0f, dialogue.Background.value, 3);
	}

	[Fact]
	public void AnOptionDialogIsMovedWithUpAndDownAndChosenWithJump()
	{
		Level level = Host.Level("C01-S01");
		// An open radial menu that the dialogue has to close.
		var radial = level.UI.RadialMenuComponentUI = Part<RadialMenuComponentUI>(null, "Radial");
		radial.RadialActive = true;
		var dialogue = Dialogue();
		SpeakerManager right = dialogue.Speakers[1];
		var fsm = Fsm();
		// A null source lets Talk start the dialog from any state, so it can run again after
		// ending in No.
		Step(fsm, null, "Talk", "Ask", () => { dialogue.Start(fsm, false); dialogue.SetDialog("ASK", DirectionX.Right, "AMY", "amy", true, false, false); });
		Step(fsm, "Ask", "Continue", "Choice", () => dialogue.SetOptionDialog("YES", "NO", DirectionX.Right, "Amy", "amy", false, false));
		Step(fsm, "Choice", "Option1Selected", "Yes", () => dialogue.End(true));
		Step(fsm, "Choice", "Option2Selected", "No", () => dialogue.End(false));
		Host.Frames(1);
		fsm.SendEvent("Talk");
		Assert.False(radial.RadialActive);
		Assert.False(radial.gameObject.activeSelf);
		Host.Frames(15);
		// The flags match the first test's Amy line except the last, and the skin stays
		// balloon_normal.
		Assert.Equal("balloon_normal", right.Balloon.skeleton.skin.name);

		// The same window changes its balloon, then shows the options.
		Tap(KeyCode.Space);
		Assert.Equal("balloon_change", right.Balloon.AnimationName);
		Assert.False(right.Ready);
		Host.Frames(15);
		Assert.True(right.Ready);
		Assert.False(right.Label.gameObject.activeSelf);
		Assert.True(right.Option2Label.gameObject.activeSelf);
		Assert.True(right.IsOption1Selected());
		// The click does not choose an option; the state stays Choice until jump.
		Input.Click(0);
		Host.Frames(1);
		Tap(KeyCode.DownArrow);
		Assert.True(right.IsOption2Selected());
		Assert.True(right.Option2Selector.gameObject.activeSelf);
		Assert.False(right.Option1Selector.gameObject.activeSelf);
		Tap(KeyCode.UpArrow);
		Assert.True(right.IsOption1Selected());
		Tap(KeyCode.DownArrow);
		Assert.Equal("Choice", fsm.Fsm.ActiveStateName);
		Tap(KeyCode.Space);
		// End(false) leaves the player controller off, while End(true) turns it back on, as the
		// Yes branch shows.
		Assert.Equal("No", fsm.Fsm.ActiveStateName);
		Assert.False(level.PlayerManager.Controller.controllerActive);
		Assert.Equal(GameState.Play, GameManager.Instance.GameState);

		// Asked again, option 1 is selected afresh; a slot without selectors still switches.
		right.Option1Selector = right.Option2Selector = null;
		fsm.SendEvent("Talk");
		Host.Frames(15);
		Tap(KeyCode.Space);
		Host.Frames(15);
		Assert.True(right.IsOption1Selected());
		Tap(KeyCode.DownArrow);
		Tap(KeyCode.UpArrow);
		// No logged line may start with Exception while moving without selectors.
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Exception"));
		Tap(KeyCode.Space);
		Assert.Equal("Yes", fsm.Fsm.ActiveStateName);
		Assert.True(level.PlayerManager.Controller.controllerActive);
	}

	[Fact]
	public void VignettePanelsShowBetweenBackgroundFadesInsideLetterboxBars()
	{
		Host.Level("C01-V01");
		Engine.AssetsPath = Assets();
		var dialogue = Dialogue();
		var vignette = dialogue.Vignette = Part<VignetteManager>(dialogue, "Vignette");
		vignette.Background = Part<TweenAlpha>(vignette, "Black");
		vignette.Background.onFinished.Add(new EventDelegate(vignette.BackgroundAnimationEnded));
		var panel = vignette.Vignette = Part<tk2dSprite>(vignette, "Panel");
		panel.gameObject.SetActive(false);
		// No Spanish panels: the English placeholder, whose pages the test names.
		Load(null, "es-ES", "C01-V01", panel).spriteDefinitions = new[] { new tk2dSpriteDefinition { name = "page1" }, new tk2dSpriteDefinition { name = "page2" } };
		var cinematic = new GameObject("Cinematic");
		cinematic.SetActive(false);
		var bars = cinematic.AddComponent<CinematicManager>();
		bars.TopBar = Part<TweenPosition>(bars, "Top");
		// The top bar slides from 600 down to 480 when the bars show and back up when they hide.
		bars.TopBar.from = new Vector3(0, 600, 0);
		bars.TopBar.to = new Vector3(0, 480, 0);
		bars.BottomBar = Part<TweenPosition>(bars, "Bottom");
		var fsm = Fsm();
		Step(fsm, "Wait", "Talk", "Page1", () => { cinematic.SetActive(true); dialogue.Start(fsm, true); dialogue.SetDialog("page1", DirectionX.Left, null, null, false, false, false); });
		Step(fsm, "Page1", "Continue", "Page2", () => dialogue.SetDialog("page2", DirectionX.Left, null, null, false, false, false));
		Step(fsm, "Page2", "Continue", "End", () => { bars.Hide(); dialogue.End(true); });
		Host.Frames(1);
		fsm.SendEvent("Talk");
		// A vignette dialogue, started with true, leaves the dim panel's tween off.
		Assert.False(dialogue.Background.enabled);
		Host.Frames(7);
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("page1", panel.CurrentSprite.name);
		Assert.Equal(480f, bars.TopBar.transform.localPosition.y, 3);
		// Too soon after the page appeared: this tap does not advance.
		Tap(KeyCode.Space);
		Assert.Equal("Page1", fsm.Fsm.ActiveStateName);
		Host.Frames(7);
		Tap(KeyCode.Space);
		Assert.Equal("Page2", fsm.Fsm.ActiveStateName);
		// page2 shows only after the background has faded out and back.
		Host.Frames(14);
		Assert.Equal("page2", panel.CurrentSprite.name);
		Input.Click(0);
		Host.Frames(8);
		// The panel stays up while the last fade runs and is hidden only after it.
		Assert.Equal("End", fsm.Fsm.ActiveStateName);
		Assert.True(panel.gameObject.activeSelf);
		Host.Frames(10);
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal(600f, bars.TopBar.transform.localPosition.y, 3);
	}

	[Fact]
	public void VignettesLoadByLanguageAndOutsideVignetteScenesFromStandAlone()
	{
		Host.Boot();
		Engine.AssetsPath = Assets();
		// In a non-vignette scene the stand-alone collection loads.
		Assert.NotNull(Load("C01-S02", "en-US", "Intro"));
		// The vignette scene yields no stand-alone collection.
		Assert.Null(Load("C01-V01", "en-US", "Intro"));
		// An unknown name loads nothing.
		Assert.Null(Load(null, "es-ES", "Nothing"));

		// A translation is taken over the English panels.
		string assets = Engine.AssetsPath = Path.Combine(Path.GetTempPath(), "vignettes-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(assets, "Resources/Vignettes/Spanish"));
		File.WriteAllText(Path.Combine(assets, "Resources/Vignettes/Spanish/Intro.prefab"), "");
		Assert.NotNull(Load(null, "es-ES", "Intro"));
		// English finds nothing there, since the folder holds only the Spanish file.
		Assert.Null(Load(null, "en-US", "Intro"));
		Directory.Delete(assets, true);
	}
}
