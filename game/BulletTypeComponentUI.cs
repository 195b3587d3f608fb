/*
 * Gives audio and animation feedback when the bullet type changes. Every call except the first,
 * and only while the object is active, plays the change sound and restarts the aura from its setup
 * pose. Every call, including the first, forwards the bullet name as an event to the object's
 * "Main" PlayMaker FSM.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BulletTypeComponentUI : MonoBehaviour 
{
	public SkeletonAnimation Aura;
	public string ChangeBulletSound;

	private bool firstTime=true;

	private GameManager gameManager;

	private PlayMakerFSM BulletTypeAnimations;

	void Awake()
	{
		gameManager = GameManager.Instance;
		BulletTypeAnimations = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
	}

	public void ChangeBullet(string bulletName)
	{
		// The first call goes to the else branch and only clears the flag, so the initial setup is
		// silent; while inactive, calls are silent too.
		if (!firstTime && gameObject.activeInHierarchy) {
			MasterAudio.StopAllOfSound(ChangeBulletSound);
			MasterAudio.PlaySound(ChangeBulletSound, MasterAudio.MasterVolumeLevel, 1f, 0f, null, false, false);
			if (Aura != null)
			{
				Aura.skeleton.SetToSetupPose();
				Aura.state.SetAnimation(0, "animation", false);
				
				if (gameManager.GameState == Structs.GameState.RadialMenu)
				{
					// In the radial menu the aura plays six times faster.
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

		if (BulletTypeAnimations != null)
		{
			// Names other than these two send no event.
			switch(bulletName)
			{
				case "Normal":
				{
					BulletTypeAnimations.SendEvent("Normal");
				}
				break;

				case "Electric":
				{
					BulletTypeAnimations.SendEvent("Electric");
				}
				break;
			}
		}
	}
}
