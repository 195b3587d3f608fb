/*
 * Animates one dialogue speaker: a frame with portrait and name, a Spine balloon, and either one
 * text label or two selectable option labels. Each Speak overload clears Ready and either fades in
 * a fresh frame or, for a line in the same window, plays balloon_change, whose completion hides
 * the old text and calls EndAnimationBalloon. Only EndAnimationBalloon shows the text and sets
 * Ready. On the new-window path nothing here calls EndAnimationPortrait or EndAnimationBalloon, so
 * Ready stays false until they are invoked. The option selectors may be null and are checked on
 * each use.
 */
using UnityEngine;

public class SpeakerManager : MonoBehaviour
{
	public UISprite Frame;
	public UISprite Portrait;
	public UILabel Name;

	public SkeletonAnimation Balloon;
	public UILabel Label;

	public SkeletonAnimation Option1Selector;
	public UILabel Option1Label;

	public SkeletonAnimation Option2Selector;
	public UILabel Option2Label;

	private TweenAlpha frameAnimation;
	private TweenScale balloonAnimation;
	private TweenAlpha labelAnimation;
	private TweenAlpha option1LabelAnimation;
	private TweenAlpha option2LabelAnimation;

	private UILocalize labelLocalization;
	private UILocalize nameLocalization;
	private UILocalize option1LabelLocalization;
	private UILocalize option2LabelLocalization;

	/// <summary>
	/// Skin name picked by a new-window Speak and applied in EndAnimationPortrait; a same-window
	/// line keeps the previous theme.
	/// </summary>
	private string theme;

	/// <summary>
	/// False from each Speak until EndAnimationBalloon has shown the text; DialogueManager ignores
	/// input meanwhile.
	/// </summary>
	private bool ready;

	private bool isOptionDialog;
	private UILabel currentOptionLabel;
	/// <summary>
	/// Written as 0–255 channel values divided by 255, since Color takes 0–1 floats.
	/// </summary>
	private static readonly Color selectedOptionColor = new Color(46.0f / 255.0f, 167.0f / 255.0f, 254.0f / 255.0f);
	private static readonly Color unselectedOptionColor = Color.black;

	private void Start()
	{
		SetComponents();

		// Option 1 starts selected, and each option Speak resets to it again.
		currentOptionLabel = Option1Label;
		currentOptionLabel.color = selectedOptionColor;
	}

	private void SetComponents()
	{
		frameAnimation = Frame.GetComponent<TweenAlpha>();

		balloonAnimation = Balloon.GetComponent<TweenScale>();
		labelAnimation = Label.GetComponent<TweenAlpha>();
		option1LabelAnimation = Option1Label.GetComponent<TweenAlpha>();
		option2LabelAnimation = Option2Label.GetComponent<TweenAlpha>();

		labelLocalization = Label.GetComponent<UILocalize>();
		nameLocalization = Name.GetComponent<UILocalize>();
		option1LabelLocalization = Option1Label.GetComponent<UILocalize>();
		option2LabelLocalization = Option2Label.GetComponent<UILocalize>();
	}

	private void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Acts only when the state's string form equals balloon_change, ignoring case.
		if(string.Compare(state.ToString(), "balloon_change", true) == 0)
		{
			// Unsubscribing here stops handlers from piling up, since each same-window Speak
			// subscribes again.
			Balloon.state.Complete -= AnimationCompleted;
			Label.gameObject.SetActive(false);
			if(Option1Selector != null)
			{
				Option1Selector.gameObject.SetActive(false);
			}
			Option1Label.gameObject.SetActive(false);
			if(Option2Selector != null)
			{
				Option2Selector.gameObject.SetActive(false);
			}
			Option2Label.gameObject.SetActive(false);

			EndAnimationBalloon();
		}
	}

	public void Speak(string key, string name, string portrait, bool newWindow,  bool retro, bool amy)
	{
		ready = false;

		isOptionDialog = false;

		Portrait.spriteName = portrait;

		labelLocalization.key = key;
		
		nameLocalization.key = name;
		nameLocalization.OnLocalize();

		if(Option1Selector != null)
		{
			Option1Selector.gameObject.SetActive(false);
		}
		Option1Label.gameObject.SetActive(false);
		if(Option2Selector != null)
		{
			Option2Selector.gameObject.SetActive(false);
		}
		Option2Label.gameObject.SetActive(false);

		// A new window replays the frame fade from its start and picks the skin: retro wins over
		// amy, otherwise normal.
		if(newWindow)
		{
			Frame.gameObject.SetActive(true);

			frameAnimation.ResetToBeginning();
			frameAnimation.PlayForward();

			if(retro)
			{
				theme = "balloon_retro";
			}
			else if(amy)
			{
				theme = "balloon_amy";
			}
			else
			{
				theme = "balloon_normal";
			}
		}
		else
		{
			Balloon.state.Complete += new Spine.AnimationState.CompleteDelegate(AnimationCompleted);
			Balloon.state.SetAnimation(0, "balloon_change", false);

			labelAnimation.PlayReverse();
		}
	}

	public void Speak(string option1Key, string option2Key, string name, string portrait, bool newWindow,  bool retro, bool amy)
	{
		ready = false;

		isOptionDialog = true;
		
		Portrait.spriteName = portrait;
		
		option1LabelLocalization.key = option1Key;
		option2LabelLocalization.key = option2Key;

		// Unlike the single-line overload, the name is set as raw text, not through a localization
		// key.
		Name.text = name;
		
		// The single text label is hidden because only the two options show in this mode.
		Label.gameObject.SetActive(false);

		currentOptionLabel = Option1Label;
		Option1Label.color = selectedOptionColor;
		Option2Label.color = unselectedOptionColor;

		if(newWindow)
		{
			Frame.gameObject.SetActive(true);
			
			frameAnimation.ResetToBeginning();
			frameAnimation.PlayForward();
			
			if(retro)
			{
				theme = "balloon_retro";
			}
			else if(amy)
			{
				theme = "balloon_amy";
			}
			else
			{
				theme = "balloon_normal";
			}
		}
		else
		{
			Balloon.state.Complete += new Spine.AnimationState.CompleteDelegate(AnimationCompleted);
			Balloon.state.SetAnimation(0, "balloon_change", false);
			
			option1LabelAnimation.PlayReverse();
			option2LabelAnimation.PlayReverse();
		}
	}

	public void EndSpeaker()
	{
		Activate(false);
	}
	
	/// <summary>
	/// Toggles between the two options: the colours swap and only the chosen option's selector
	/// stays visible.
	/// </summary>
	public void SwitchCurrentOption()
	{
		if(currentOptionLabel == Option1Label)
		{
			currentOptionLabel.color = unselectedOptionColor;
			currentOptionLabel = Option2Label;
			currentOptionLabel.color = selectedOptionColor;

			if(Option1Selector != null)
			{
				Option1Selector.gameObject.SetActive(false);
			}
			if(Option2Selector != null)
			{
				Option2Selector.gameObject.SetActive(true);
			}
		}
		else
		{
			currentOptionLabel.color = unselectedOptionColor;
			currentOptionLabel = Option1Label;
			currentOptionLabel.color = selectedOptionColor;

			if(Option1Selector != null)
			{
				Option1Selector.gameObject.SetActive(true);
			}
			if(Option2Selector != null)
			{
				Option2Selector.gameObject.SetActive(false);
			}
		}
	}

	public bool IsOption1Selected()
	{
		return currentOptionLabel == Option1Label;
	}

	public bool IsOption2Selected()
	{
		return currentOptionLabel == Option2Label;
	}

	public bool Ready
	{
		get
		{
			return ready;
		}
		
		set
		{
			ready = value;
		}
	}
	
	public void EndAnimationPortrait()
	{
		Balloon.gameObject.SetActive(true);
		Balloon.skeleton.SetSkin(theme);
		// Resetting first replays the scale-in from its first frame on every call.
		balloonAnimation.ResetToBeginning();
		balloonAnimation.PlayForward();
	}
	
	/// <summary>
	/// Shows either the label or both options with a fade-in. Only option 1's selector appears,
	/// matching the selection Speak reset, and then Ready is set.
	/// </summary>
	public void EndAnimationBalloon()
	{
		if(!isOptionDialog)
		{
			Label.gameObject.SetActive(true);
			labelAnimation.ResetToBeginning();
			labelAnimation.PlayForward();
		}
		else
		{
			Option1Label.gameObject.SetActive(true);
			option1LabelAnimation.ResetToBeginning();
			option1LabelAnimation.PlayForward();

			if(Option1Selector != null)
			{
				Option1Selector.gameObject.SetActive(true);
			}

			Option2Label.gameObject.SetActive(true);
			option2LabelAnimation.ResetToBeginning();
			option2LabelAnimation.PlayForward();
		}

		ready = true;
	}
	
	/// <summary>
	/// Shows or hides every part of the speaker together; EndSpeaker passes false.
	/// </summary>
	private void Activate(bool activate)
	{
		Frame.gameObject.SetActive(activate);
		
		Balloon.gameObject.SetActive(activate);
		
		Label.gameObject.SetActive(activate);

		if(Option1Selector != null)
		{
			Option1Selector.gameObject.SetActive(activate);
		}
		Option1Label.gameObject.SetActive(activate);

		if(Option2Selector != null)
		{
			Option2Selector.gameObject.SetActive(activate);
		}
		Option2Label.gameObject.SetActive(activate);
	}
}
