/*
 * Gives audio and animation feedback when the gem type changes, the same way as the bullet-type
 * widget. Every call except the first, and only while the object is active, plays the change sound
 * and restarts the aura. It also maps the gem name to an event for the object's "Main" FSM and
 * toggles the frame sprite.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class GemTypeComponentUI : MonoBehaviour 
{
	public UISprite FrameSprite;
	public SkeletonAnimation Aura;
	public string ChangeGemSound;
	
	private bool firstTime=true;

	private GameManager gameManager;
	
	private PlayMakerFSM GemTypeAnimations;

	void Awake()
	{
		gameManager = GameManager.Instance;
		GemTypeAnimations = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
	}

	public void ChangeGem(string gemName)
	{
		// The first call only clears firstTime, so the initial assignment plays no sound.
		if (!firstTime && gameObject.activeInHierarchy) {
			MasterAudio.StopAllOfSound(ChangeGemSound);
			MasterAudio.PlaySound(ChangeGemSound, MasterAudio.MasterVolumeLevel, 1f, 0f, null, false, false);
			if (Aura != null)
			{
				Aura.skeleton.SetToSetupPose();
				Aura.state.SetAnimation(0, "animation", false);
				
				// The aura runs six times faster while the radial menu is open.
				if (gameManager.GameState == Structs.GameState.RadialMenu)
				{
					Aura.timeScale = 6.0f;
				}
				else
				{
					Aura.timeScale = 1f;
				}
			}
		}
		else
		{
			firstTime=false;
		}

		if (GemTypeAnimations != null)
		{
			switch(gemName)
			{
				case "Empty":
				{
					// With no gem, the frame is hidden; both gem types show it.
					FrameSprite.enabled = false;
					GemTypeAnimations.SendEvent("NoGem");
				}
				break;

				// "RC" maps to the FSM event "Control"; unknown names leave the frame and
				// animation unchanged.
				case "RC":
				{
					FrameSprite.enabled = true;
					GemTypeAnimations.SendEvent("Control");
				}
				break;

				case "Explosive":
				{
					FrameSprite.enabled = true;
					GemTypeAnimations.SendEvent("Explosive");
				}
				break;
			}
		}
	}
}
