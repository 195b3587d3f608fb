/*
 * Base for menu screens that registers itself with the GameManager and moves audio and stick
 * dead-zone settings between UI sliders, saved data, the audio mixer and InControl's active
 * device. LoadSettings reads saved values and pushes them through the change handlers,
 * SaveSettings writes slider values back, and subclasses override the virtual hooks.
 */
using UnityEngine;
using UnityEngine.Audio;
using InControl;

public class MenuBaseDirector : MonoBehaviour
{
	public PlayMakerFSM MenuFSM;
	public AudioMixer Mixer;

	public UIButton ControlsButton;
	public UISlider MusicSlider;
	public UISlider SoundSlider;
	public UISlider DeathZoneRSSlider;
	public UISlider DeathZoneLSSlider;
	public UILabel ResolutionLabel;
	public UIPopupList ResolutionPopupList;
	public UILabel FullscreenLabel;
	public UIToggle FullscreenToggle;

	[Header("Xbox One")]
	public UITexture xboxUserTexture;
	public UILabel xboxUserLabel;
	public bool xboxUserInfoLoaded = true;

	float deathZoneMax = 0.35f;

	protected GameManager gameManager;

	protected virtual void Awake()
	{
		gameManager = GameManager.Instance;
        gameManager.MenuDirector = this;
	}

	public virtual void PlayAsGuest()
	{
	}

	public virtual void ReturnBtnEvent()
	{
		MenuFSM.SendEvent("Return");
	}

	public virtual void ChangeUser()
	{
	}

	/// <summary>
	/// Nothing is saved unless all four sliders are assigned, so a menu lacking any one keeps the
	/// stored values unchanged.
	/// </summary>
	public virtual void SaveSettings()
	{
		if (MusicSlider != null &&
			SoundSlider != null &&
			DeathZoneRSSlider != null &&
			DeathZoneLSSlider != null)
        {
			gameManager.SaveGameManager.SetFloat("MusicVolume", MusicSlider.value);
            gameManager.SaveGameManager.SetFloat("SoundVolume", SoundSlider.value);
			gameManager.SaveGameManager.SetFloat("DeathZoneRight", DeathZoneRSSlider.value);
            gameManager.SaveGameManager.SetFloat("DeathZoneLeft", DeathZoneLSSlider.value);
		}
	}

	public virtual void LoadSettings()
	{
		// Defaults apply when a key is missing: full volume for both channels and 0.25 for each
		// dead-zone slider.
		float musicVolumeValue = gameManager.SaveGameManager.GetFloat("MusicVolume", 1.0f);
		float soundVolumeValue = gameManager.SaveGameManager.GetFloat("SoundVolume", 1.0f);
        float deadzoneRSValue = gameManager.SaveGameManager.GetFloat("DeathZoneRight", 0.25f);
        float deadzoneLSValue = gameManager.SaveGameManager.GetFloat("DeathZoneLeft", 0.25f);

        if (MusicSlider != null &&
            SoundSlider != null &&
            DeathZoneRSSlider != null &&
            DeathZoneLSSlider != null)
        {
            MusicSlider.value = musicVolumeValue;
            SoundSlider.value = soundVolumeValue;
			DeathZoneRSSlider.value = deadzoneRSValue;
			DeathZoneLSSlider.value = deadzoneLSValue;
        }

		// The handlers run even when sliders are absent, so saved settings still reach the mixer
		// and the input device.
		MusicValueChange(musicVolumeValue);
        FXValueChange(soundVolumeValue);
        DeadZoneRSChange(deadzoneRSValue);
        DeadZoneLSChange(deadzoneLSValue);
    }

    public virtual void MusicValueChange(float value)
    {
        float volumeValue;
        if (value != 0)
        {
            // Maps the 0 to 1 slider to decibels: 1 gives 0, 0.5 gives (40 - 80) / 2 = -20, and
            // values near zero approach -40.
            volumeValue = (value * 80 - 80) / 2;
        }
        else
        {
            // Zero is special-cased to -80 rather than the -40 the formula would give, so a slider
            // at zero drops much further.
            volumeValue = -80;
        }
        Mixer.SetFloat("music", volumeValue);
    }

    public virtual void FXValueChange(float value)
    {
        float volumeValue;
        if (value != 0)
        {
            volumeValue = (value * 80 - 80) / 2;
        }
        else
        {
            volumeValue = -80;
        }
        Mixer.SetFloat("sfx", volumeValue);
    }

    public virtual void DeadZoneRSChange(float value)
    {
        // Scales the slider by deathZoneMax, so the default 0.25 becomes 0.0875 and a full slider
        // caps at 0.35.
        InputManager.ActiveDevice.RightStick.LowerDeadZone = value * deathZoneMax;
    }

    public virtual void DeadZoneLSChange(float value)
    {
        InputManager.ActiveDevice.LeftStick.LowerDeadZone = value * deathZoneMax;
    }

	public virtual void ResetAllBtnEvent()
	{
		gameManager.ResetAll();
	}

    class ResolutionWrapper {
        public Resolution Value;
        public ResolutionWrapper(Resolution value) {
            Value = value;
        }
    }
}
