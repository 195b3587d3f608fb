using UnityEngine.SceneManagement;
using Xunit;

/// <summary>H2: the main menu.</summary>
public class MenuTests
{
	[Fact]
	public void NewGameWithNoTutorialDoneOpensTheTutorialThroughTheLoadingScene()
	{
		Host.Boot();
		SceneManager.LoadScene("MenuScene");
		Host.Frames(2);
		MenuDirector menu = Scenes.Menu;
		Assert.Equal("Main", menu.MenuFSM.Fsm.ActiveStateName);
		Assert.False(menu.ContinueBtn.isEnabled);

		UICamera.Notify(menu.NewGameBtn.gameObject, "OnClick", null);
		Host.Frames(15);
		Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
		Host.Frames(1);
		Assert.Equal("Tutorial-S01", SceneManager.GetActiveScene().name);
		Assert.True(GameManager.Instance.SaveGameManager.GetBool("GameStarted", false));
	}
}
