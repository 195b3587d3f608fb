/*
 * Runs the main menu. Awake puts the shared GameManager in the main-menu state and fades in, and
 * Initialize uses the saved GameStarted flag to decide whether Continue is available. Each start
 * or load handler sets GameManager.SceneToLoad, fades to black and then loads the scene named
 * LoadScene. All these handlers share the isEnabled flag, so only the first one pressed takes
 * effect. TryGetData drives data setup and can be called repeatedly; once the save and achievement
 * managers are ready, FirstInitialization writes default save values once per save and sends Enter
 * to the menu state machine.
 */
using HutongGames.PlayMaker;
using static HutongGames.PlayMaker.FsmVariables;
using UnityEngine;
using UnityEngine.SceneManagement;
using RiseAndShine;

public class MenuDirector : MenuBaseDirector
{
    #region Animations & Gui Variables

    public UIPanel MenuPanel;
    public UIPanel LoadScenePanel;
    public UIPanel ConfigurationPanel;
    public HiddenStarManager HiddenStarComponent;

    public UILabel SceneNameLbl;
    public UISprite SceneSprite;

    public UIButton ContinueBtn;
    public UIButton NewGameBtn;

    #endregion

    #region Main Menu Variables

    /// <summary>
    /// Set when FirstInitialization runs; after that InitializeStandalone does nothing.
    /// </summary>
    bool initializedSplash;    
    /// <summary>
    /// Cleared by the first handler that starts a scene change and never set back in this class, so
    /// clicks during the fade, or on another button, are ignored.
    /// </summary>
    bool isEnabled = true;

    UIKeyNavigation continueNavigation;
    UIKeyNavigation newGameNavigation;
    #endregion

    #region Awake, Start & Update

    protected override void Awake()
    {
        base.Awake();
        // OnlyTutorial is forced off on every menu load, so the flag set by TutorialBtnEvent lasts
        // only until the game returns here.
        gameManager.OnlyTutorial = false;
        gameManager.GameState = Structs.GameState.MainMenu;

        // Time scale persists across scene loads, so it is reset here in case the menu is reached
        // from a paused or slowed scene.
        Time.timeScale = 1;

        SetComponents();

		CameraFade.instance.StartAlphaFade(Color.black, true, 1f, 0, ()=>{});

    }

    /// <summary>
    /// Both buttons need a UIKeyNavigation component, and Initialize writes through these cached
    /// references, so it must run after Awake.
    /// </summary>
    void SetComponents()
    {       
        continueNavigation = ContinueBtn.GetComponent<UIKeyNavigation>();
        newGameNavigation = NewGameBtn.GetComponent<UIKeyNavigation>();
    }

    #endregion

    #region Main Menu methods

    /// <summary>
    /// Exactly one of the two buttons starts selected. A save with GameStarted true enables
    /// Continue and selects it. A fresh save, where FirstInitialization wrote GameStarted false,
    /// disables Continue and selects New Game.
    /// </summary>
    public void Initialize()
    {
        LoadSettings();

        bool gameStarted = gameManager.SaveGameManager.GetBool("GameStarted", false);

        if (gameStarted)
        {
            ContinueBtn.isEnabled = true;
            continueNavigation.startsSelected = true;
            newGameNavigation.startsSelected = false;
        }
        else
        {
            ContinueBtn.isEnabled = false;
            continueNavigation.startsSelected = false;
            newGameNavigation.startsSelected = true;
        }
    }   

    public void GoMenu()
    {        
        // Fades to black over half a second, switches the menu state machine to Menu and sets the
        // cursor while the screen is hidden, then fades back in.
        CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
        {
            MenuFSM.SendEvent("Menu");
			gameManager.SetCursor(CursorLockMode.Confined, true);           
            CameraFade.instance.StartAlphaFade(Color.black, true, 0.5f, 0, () => { });
		});
    }

    public void ContinueBtnEvent()
    {
        if (isEnabled)
        {
            // Cleared before the fade starts, so repeated clicks during the half-second fade
            // cannot start a second load.
            isEnabled = false;

            // ContinueGame returns the name of the next level. It must not be null, since Equals
            // is called on it. Three names are redirected, so C02-S01 becomes C02-V01, and every
            // other name is loaded as given.
            string nextLevel = gameManager.ContinueGame();
			
			if(nextLevel.Equals("C01-S01"))
				gameManager.SceneToLoad = "C01-S00";
			else if(nextLevel.Equals("C01-S02"))
				gameManager.SceneToLoad = "C01-V01";
			else if(nextLevel.Equals("C02-S01"))
				gameManager.SceneToLoad = "C02-V01";
			else 
				gameManager.SceneToLoad = nextLevel;
            
            CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
            {
                SceneManager.LoadScene("LoadScene");         
            });
        }
    }

    public void NewGameBtnEvent()
    {
        if (isEnabled)
        {
            isEnabled = false;

            gameManager.NewGame(false);
			
			// NewGame(false) has just started a normal run. The tutorial is chosen only while the
			// save has no TutorialDone flag; otherwise the run begins at C01-S00.
			if (!gameManager.SaveGameManager.GetBool("TutorialDone", false))
				gameManager.SceneToLoad = "Tutorial-S01";
			else 
				gameManager.SceneToLoad = "C01-S00";
						
            CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
            {
                SceneManager.LoadScene("LoadScene");
            });

        }
    }

    /// <summary>
    /// Works like NewGameBtnEvent but calls NewGame(true) and always starts at C01-S00, with no
    /// tutorial check.
    /// </summary>
    public void NewGameHardcoreBtnEvent()
    {
        if (isEnabled)
        {
            isEnabled = false;

            gameManager.NewGame(true);

            gameManager.SceneToLoad = "C01-S00";

            CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
            {
                SceneManager.LoadScene("LoadScene");
            });

        }
    }

    public void LoadEvent(string buttonName)
    {
        if(isEnabled)
        {
            isEnabled = false;
			
			// buttonName is a level name. It goes through the same three redirects as
			// ContinueBtnEvent plus three more, so C03-S05 loads C03-V02, and a name without a
			// redirect loads as is.
			if(buttonName.Equals("C01-S01"))
				gameManager.SceneToLoad = "C01-S00";
			else if(buttonName.Equals("C01-S02"))
				gameManager.SceneToLoad = "C01-V01";
			else if(buttonName.Equals("C02-S01"))
				gameManager.SceneToLoad = "C02-V01";		
			else if(buttonName.Equals("C02-S03"))
				gameManager.SceneToLoad = "C02-V02";
			else if(buttonName.Equals("C03-S01"))
				gameManager.SceneToLoad = "C03-V01";
			else if(buttonName.Equals("C03-S05"))
				gameManager.SceneToLoad = "C03-V02";	
			else 
				gameManager.SceneToLoad = buttonName;
         
            // Resets the PlayMaker global LastCheckpointActivated to 0 before loading; the
            // Continue path leaves it unchanged.
            GlobalVariables.FindFsmInt("LastCheckpointActivated").Value = 0;
            CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
            {
                SceneManager.LoadScene("LoadScene");
            });
        }
    }

    /// <summary>
    /// One value sets the label text, the sprite name and the hidden-star refresh, so each level's
    /// sprite must be named exactly like the level.
    /// </summary>
    public void ChangeSceneName(string value)
    {
        SceneNameLbl.text = value;
        SceneSprite.spriteName = value;
        HiddenStarComponent.Refresh(value);
    }

	/// <summary>
	/// OnlyTutorial set here is cleared again by Awake when the menu next loads. Unlike the
	/// new-game handlers, this one does not call NewGame.
	/// </summary>
	public void TutorialBtnEvent()
    {
        if (isEnabled)
        {
            isEnabled = false;

            gameManager.OnlyTutorial = true;

            gameManager.SceneToLoad = "Tutorial-S01";

            CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0, () => 
            {
                SceneManager.LoadScene("LoadScene");
            });
        }
    }
    #endregion

    public override void PlayAsGuest()
    {
    }

    public void RequestSignIn()
    {
    }

    /// <summary>
    /// Can be called repeatedly; once FirstInitialization has run, initializedSplash makes later
    /// calls do nothing.
    /// </summary>
    public void TryGetData()
    {
        InitializeStandalone();
    }

    /// <summary>
    /// With Steam initialized, a call made before both managers report fullyLoaded calls Create on
    /// them and returns, so a later call is needed to reach FirstInitialization. Without Steam,
    /// FirstInitialization runs at once.
    /// </summary>
    void InitializeStandalone()
    {
        if (!initializedSplash)
        {
            if (SteamManager.Initialized)
            {               
                if (gameManager.SaveGameManager.fullyLoaded && gameManager.AchievementsManager.fullyLoaded)
                    FirstInitialization();
                else
                {
                    gameManager.SaveGameManager.Create();
                    gameManager.AchievementsManager.Create();
                }
            }
            else
            {
                FirstInitialization();
            }
        }
    }

    void FirstInitialization()
    {
        Debug.Log("Initialized data");

        // Set first, so InitializeStandalone never runs this again on this director.
        initializedSplash = true;   

        // The FirstInitialization save key limits the defaults below to one write per save; an
        // existing save keeps its values.
        if (!gameManager.SaveGameManager.GetBool("FirstInitialization", false))
        { 
            gameManager.SaveGameManager.SetBool("FirstInitialization", true);

            //Options
            gameManager.SaveGameManager.SetFloat("MusicVolume", 1);
            gameManager.SaveGameManager.SetFloat("SoundVolume", 1);
            gameManager.SaveGameManager.SetFloat("DeathZoneRight", 0.1f);
            gameManager.SaveGameManager.SetFloat("DeathZoneLeft", 0.1f);

            gameManager.SaveGameManager.SetBool("C01-S01", false);
            gameManager.SaveGameManager.SetBool("C01-S02", false);
            gameManager.SaveGameManager.SetBool("C01-S03", false);
            gameManager.SaveGameManager.SetBool("C01-S04", false);

            gameManager.SaveGameManager.SetBool("C02-S01", false);
            gameManager.SaveGameManager.SetBool("C02-S02", false);
            gameManager.SaveGameManager.SetBool("C02-S03", false);
            gameManager.SaveGameManager.SetBool("C02-S04", false);
            gameManager.SaveGameManager.SetBool("C02-S05", false);

            gameManager.SaveGameManager.SetBool("C03-S01", false);
            gameManager.SaveGameManager.SetBool("C03-S02", false);
            gameManager.SaveGameManager.SetBool("C03-S03", false);
            gameManager.SaveGameManager.SetBool("C03-S04", false);
            gameManager.SaveGameManager.SetBool("C03-S05", false);
            gameManager.SaveGameManager.SetInt("NumChestsOpened", 0);


            //Extra Bullets/Gems
            gameManager.SaveGameManager.SetBool("C01-S01_ExtraBullet_01", false);
            gameManager.SaveGameManager.SetBool("C01-S01_ExtraBullet_02", false);
            gameManager.SaveGameManager.SetBool("C01-S02_ExtraBullet_01", false);
            gameManager.SaveGameManager.SetBool("C02-S03_ExtraBullet_01", false);
            gameManager.SaveGameManager.SetBool("C02-S03_ExtraBullet_02", false);
            gameManager.SaveGameManager.SetBool("C03-S03_ExtraBullet_01", false);
            gameManager.SaveGameManager.SetBool("C03-S03_ExtraBullet_02", false);
            gameManager.SaveGameManager.SetBool("C03-S02_ExtraGrenade_01", false);

            //star data
            gameManager.SaveGameManager.SetInt("NumStarsCollected", 0);
            gameManager.SaveGameManager.SetBool("C01-S01_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C01-S01_HS-02", false);		
            gameManager.SaveGameManager.SetBool("C01-S02_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C01-S02_HS-02", false);		
            gameManager.SaveGameManager.SetBool("C01-S03_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C01-S04_HS-01", false);	
            
            gameManager.SaveGameManager.SetBool("C02-S01_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C02-S01_HS-02", false);		
            gameManager.SaveGameManager.SetBool("C02-S02_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C02-S03_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C02-S03_HS-02", false);		
            gameManager.SaveGameManager.SetBool("C02-S03_HS-03", false);		
            gameManager.SaveGameManager.SetBool("C02-S04_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C02-S05_HS-01", false);

            gameManager.SaveGameManager.SetBool("C03-S01_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C03-S02_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C03-S03_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C03-S04_HS-01", false);		
            gameManager.SaveGameManager.SetBool("C03-S05_HS-01", false);			

            gameManager.SaveGameManager.SetInt("NumRespawns", 0);
            // GameStarted false is what makes Initialize disable Continue and preselect New Game
            // on a fresh save.
            gameManager.SaveGameManager.SetBool("GameStarted", false);
            gameManager.SaveGameManager.SetBool("HardcoreMode", false);
            gameManager.SaveGameManager.SetBool("ExtraBulletDialog", false);
            gameManager.SaveGameManager.SetBool("C03-S03_ShipParts", false);
        }

		// Enter is sent through the GameManager's MenuDirector reference; when that reference is
		// null, only a log line is written.
		if (gameManager.MenuDirector != null) 
		{
			gameManager.MenuDirector.MenuFSM.SendEvent ("Enter");
		} 
		else 
		{
			Debug.Log ("FirstInitialization fuera de menu principal.");
		}
    }
}
