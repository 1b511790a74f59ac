/*
 * Tests the debug menu TestGameMenu over the otherwise empty TestMenu scene. The constructor opens
 * the menu and lets 0.5 s pass, so each test begins with the menu showing. Row finds a menu row by
 * its name under testMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TestGameMenuTests
{
    public TestGameMenuTests()
    {
        UnityHost.Reset();
        TestGameMenuScene.Register();
        UnityHost.LoadScene("TestMenu");
        TestGameMenu.ShowDialog();
        UnityHost.Run(0.5f);
    }

    static GameObject Row(string name)
    {
        return CandyUtils.FindGameObject("testMenu", name);
    }

    [Fact]
    public void TheMenuOpensOnceAndItsRowsChangeTheGame()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        // A second ShowDialog while the menu is open creates no second menu.
        TestGameMenu.ShowDialog();
        Assert.Single(Object.FindObjectsOfType<TestGameMenu>());

        UnityHost.Tap(Row("Add Heart 10"));
        Assert.Equal(10, gameManager.GetHeartNum());
        Assert.False(gameManager.IsGameFree(PageNumber.P012));
        UnityHost.Tap(Row("Unlock All"));
        Assert.True(gameManager.IsGameFree(PageNumber.P012));
        UnityHost.Tap(Row("Time Scale"));
        Assert.Equal(2, Time.timeScale);
        // Escape hides the menu once 0.5 s has passed.
        UnityHost.KeyUp(KeyCode.Escape);
        UnityHost.Run(0.5f);
        Assert.Null(GameObject.Find("testMenu"));

        TestGameMenu.ShowDialog();
        UnityHost.Run(0.5f);
        // The row's scene is registered before the tap so that its load can complete; the game
        // starts as Training on P002.
        UnityHost.RegisterScene("P002Fly2", delegate { });
        UnityHost.Tap(Row("P002Fly2"));
        Assert.Equal(GameManager.GameType.Training, gameManager.GetGameInfo().gameType);
        Assert.Equal(PageNumber.P002, gameManager.GetGameInfo().currentPageNumber);
        UnityHost.Run(2);
        Assert.Equal("P002Fly2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EscapeDoesNotHideTheMenuWhileASceneIsLoading()
    {
        // Starting a load from a row makes the menu ignore Escape for as long as the load runs.
        UnityHost.Tap(Row("P101Main"));
        Assert.True(LoadingScene.IsLoading);
        UnityHost.KeyUp(KeyCode.Escape);
        UnityHost.Run(0.5f);
        Assert.NotNull(GameObject.Find("testMenu"));
    }
}
