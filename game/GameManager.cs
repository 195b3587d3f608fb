using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The one manager kept across scene loads: game state, save, achievements, input and the
/// directors each scene registers. When the loading scene "LoadScene" opens it loads SceneToLoad.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region Variables
	/// <summary>
	/// The level keys in the order the main menu writes them; Continue picks the last one reached.
	/// </summary>
	static readonly string[] Levels = {
		"C01-S01", "C01-S02", "C01-S03", "C01-S04",
		"C02-S01", "C02-S02", "C02-S03", "C02-S04", "C02-S05",
		"C03-S01", "C03-S02", "C03-S03", "C03-S04", "C03-S05" };

	static GameManager instance;
	#endregion

	#region Properties
	public static GameManager Instance
	{
		get
		{
			if (instance == null)
				new GameObject("GameManager").AddComponent<GameManager>();
			return instance;
		}
	}

	public Structs.GameState GameState { get; set; }
	public Structs.GameState PreviousGameState { get; set; }

	public SaveGameManager SaveGameManager { get; private set; }
	public AchievementsManager AchievementsManager { get; private set; }
	public InputIncontrol InputIncontrol { get; private set; }

	public MainGameDirector MainGameDirector { get; set; }
	public MainGameUIDirector MainGameUIDirector { get; set; }
	public MainMenuDirector MainMenuDirector { get; set; }
	public MenuBaseDirector MenuDirector { get; set; }

	public bool IsBinding { get; set; }
	public bool BindingFirstTimeFix { get; set; }
	public bool DebugGame { get; set; }
	public int LastBullet { get; set; }
	public int LastGem { get; set; }
	public bool LaserOn { get; set; }
	public string SceneToLoad { get; set; }
	public bool OnlyTutorial { get; set; }
	public bool PlayerIsDead { get; set; }
	#endregion

	#region Unity Methods
	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		SaveGameManager = new SaveGameManager();
		AchievementsManager = new AchievementsManager(SaveGameManager);
		InputIncontrol = new InputIncontrol();
		gameObject.AddComponent<CameraFade>();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (this != null && scene.name == "LoadScene")
			SceneManager.LoadScene(SceneToLoad);
	}
	#endregion

	#region Game Methods
	public void SetCursor(CursorLockMode lockMode, bool visible)
	{
		Cursor.lockState = lockMode;
		Cursor.visible = visible;
	}

	/// <summary>
	/// A new game: saved as started, with the hardcore choice; the levels reached stay unlocked.
	/// </summary>
	public void NewGame(bool hardcore)
	{
		SaveGameManager.SetBool("GameStarted", true);
		SaveGameManager.SetBool("HardcoreMode", hardcore);
	}

	public string ContinueGame()
	{
		string nextLevel = Levels[0];
		foreach (string level in Levels)
		{
			if (SaveGameManager.GetBool(level, false))
				nextLevel = level;
		}
		return nextLevel;
	}

	public void ResetAll()
	{
		SaveGameManager.DeleteAll();
	}
	#endregion
}
