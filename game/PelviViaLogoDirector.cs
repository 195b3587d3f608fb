/*
 * Sets the game state to SplashMenu, restores normal time scale and fades in from black, then
 * activates LogoObj once the fade completes.
 */
using UnityEngine;

public class PelviViaLogoDirector : MonoBehaviour
{
	#region Public Variables
	public GameObject LogoObj;
	#endregion
	#region Private Variables
	GameManager gameManager;
	#endregion
	#region Unity Methods
	void Start()
	{
		gameManager = GameManager.Instance;

		gameManager.GameState = Structs.GameState.SplashMenu;
		Time.timeScale = 1f;

		CameraFade.instance.StartAlphaFade(Color.black, true, 1, 0, ()=>
	    {
			LogoObj.SetActive(true);
		});

	}
	#endregion
}
