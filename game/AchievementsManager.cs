/// <summary>
/// Records unlocked achievements in the save, one true key per achievement.
/// </summary>
public class AchievementsManager
{
	public bool fullyLoaded;

	SaveGameManager saveGameManager;

	public AchievementsManager(SaveGameManager saveGameManager)
	{
		this.saveGameManager = saveGameManager;
		Create();
	}

	public void Create()
	{
		fullyLoaded = saveGameManager.fullyLoaded;
	}

	public void UnlockAchievement(string achievement)
	{
		saveGameManager.SetBool(achievement, true);
	}
}
