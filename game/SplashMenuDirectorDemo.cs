/*
 * Runs the demo splash screen. Start clears the GameManager's last bullet, last gem and laser
 * state, restores normal time scale and fades in. GoTutorial and GoMenu each store a target in
 * SceneToLoad and load the scene named LoadScene once the fade to black ends, so even the menu is
 * reached through that scene. GoControllerMap stays in this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashMenuDirectorDemo : MonoBehaviour
{
    #region Public Variables
    public GameObject ControllerMapStandAlone;
    public GameObject ControllerMapXboxOne;
    public GameObject ControllerMapPS4;
    #endregion
    #region Private Variables
    GameManager gameManager;
    #endregion
    #region Unity Methods
    void Start()
    {
        gameManager = GameManager.Instance;

        gameManager.LastBullet = 0;
        gameManager.LastGem = 0;
        gameManager.LaserOn = false;
        Time.timeScale = 1f;

        CameraFade.instance.StartAlphaFade(Color.black, true, 0.3f, 0, () => { });
        FirstInitialization();
    }
    #endregion

    void FirstInitialization()
    {

    }

    #region Button Methods

    public void GoTutorial()
    {
        gameManager.SceneToLoad = "Tutorial-S01";
        Time.timeScale = 1f;  

        CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
        {
          SceneManager.LoadScene("LoadScene");
        });
    }

    public void GoMenu()
    {
        gameManager.SceneToLoad = "MenuScene";
        Time.timeScale = 1f;  

        CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
        {
          SceneManager.LoadScene("LoadScene");
        });
    }

	public void GoControllerMap()
	{		
		// Only the standalone controller map is used. It is activated when the fade to black
		// completes, and the screen then fades back in.
		Time.timeScale = 1f;  

		CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
		{          
			ControllerMapStandAlone.SetActive(true);
			CameraFade.instance.StartAlphaFade(Color.black, true, 0.5f, 0, () => { });
		});
	}
    #endregion
}
