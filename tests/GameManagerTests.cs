using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameManagerTests
{
    GameManager mGameManager;

    public GameManagerTests()
    {
        UnityHost.Reset();
        TitleScene.RegisterLoadingPrefabs();
        mGameManager = Singleton<GameManager>.Instance;
        foreach (string scene in mGameManager.mPageNumberSceneDic.Values)
        {
            // LoadSceneAsync throws for a name without a builder, so every scene in the page
            // dictionary gets one. An empty builder is enough because the tests only read the
            // active scene's name.
            UnityHost.RegisterScene(scene, delegate { });
        }
    }

    string Start(PageNumber pageNumber, GameManager.GameType gameType)
    {
        mGameManager.SetGameInfo(pageNumber, gameType);
        mGameManager.PlayOrFinishGame();
        UnityHost.Run(2);
        return SceneManager.GetActiveScene().name;
    }

    string Finish(PageNumber pageNumber)
    {
        mGameManager.FinishGame(pageNumber);
        UnityHost.Run(2);
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void BattlesRunThroughTheirPagesAndTrainingGoesBackToTheMenu()
    {
        // Before the first SetGameInfo the manager has no game info at all.
        Assert.Null(mGameManager.GetGameInfo());
        Assert.Equal("P001Fly1", Start(PageNumber.P001, GameManager.GameType.Battle));
        Assert.Equal("P002Fly2", Finish(PageNumber.P001));
        Assert.Equal("P002Finish", Finish(PageNumber.P002));
        // Finishing P002 moves on to the finish page but leaves the battle in Play. Only finishing
        // that page (P002_1) ends it, returns to P101Main and counts one level-up point.
        Assert.Equal(GameManager.GameStatus.Play, mGameManager.GetGameInfo().gameStatus);
        Assert.Equal("P101Main", Finish(PageNumber.P002_1));
        Assert.Equal(GameManager.GameStatus.Finish, mGameManager.GetGameInfo().gameStatus);
        Assert.Equal(PageNumber.P002_1, mGameManager.LastFinishGameNumber);
        Assert.Equal(1, mGameManager.GetLevelUpNum());

        Assert.Equal("P003Ghost1", Start(PageNumber.P003, GameManager.GameType.Battle));
        Assert.Equal("P004Ghost2", Finish(PageNumber.P003));
        Assert.Equal("P101Main", Finish(PageNumber.P004));
        // The start scene is not checked here, only the page that finishing P011 leads to.
        Start(PageNumber.P011, GameManager.GameType.Battle);
        Assert.Equal("P012Bubble2", Finish(PageNumber.P011));
        Assert.Equal("P101Main", Finish(PageNumber.P012));
        Start(PageNumber.P005, GameManager.GameType.Battle);
        Assert.Equal("P101Main", Finish(PageNumber.P005));
        // The count rises by one for each finished battle: P002_1, P004, P012 and P005 make 4.
        Assert.Equal(4, mGameManager.GetLevelUpNum());

        // A practice game ends on its own page, back on the training menu without a level-up point.
        Assert.Equal("P001Fly1", Start(PageNumber.P001, GameManager.GameType.Training));
        Assert.Equal("P102MainTraining", Finish(PageNumber.P001));
        Assert.Equal(GameManager.GameStatus.Finish, mGameManager.GetGameInfo().gameStatus);
        Assert.Equal(PageNumber.P001, mGameManager.GetGameInfo().currentPageNumber);
        Assert.Equal(4, mGameManager.GetLevelUpNum());

        // The sign page goes back to the hub, which reads what was finished.
        Assert.Equal("P101Main", Finish(PageNumber.P013));
        Assert.Equal(PageNumber.P013, mGameManager.LastFinishGameNumber);
    }

    [Fact]
    public void TheFirstAndSecondFinishedBattlesAreMarkedAndTheBubbleMovesOn()
    {
        // This makes P001 the current game, as the last test shows, so the check after the first
        // battle can see a finished battle clear it to None.
        mGameManager.GetNextGameNumber();
        Start(PageNumber.P005, GameManager.GameType.Training);
        Finish(PageNumber.P005);
        // A training game writes neither counter.
        Assert.Equal(0, PlayerPrefs.GetInt("firstFinishGame", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("nextBubble", 0));

        Start(PageNumber.P005, GameManager.GameType.Battle);
        Finish(PageNumber.P005);
        Assert.Equal(1, PlayerPrefs.GetInt("firstFinishGame", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("secondFinishGame", 0));
        // Each finished battle raises nextBubble by one. The three battles in this test therefore
        // take it to 1, 2 and then 3.
        Assert.Equal(1, PlayerPrefs.GetInt("nextBubble", 0));
        Assert.Equal(PageNumber.None, mGameManager.CurrentGameNumber);

        // Once firstFinishGame holds 2, a further battle leaves it alone and marks
        // secondFinishGame with 1 instead.
        PlayerPrefs.SetInt("firstFinishGame", 2);
        Start(PageNumber.P005, GameManager.GameType.Battle);
        Finish(PageNumber.P005);
        Assert.Equal(2, PlayerPrefs.GetInt("firstFinishGame", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("secondFinishGame", 0));

        // With secondFinishGame also at 2, neither marker changes, while nextBubble still counts
        // the battle.
        PlayerPrefs.SetInt("secondFinishGame", 2);
        Start(PageNumber.P005, GameManager.GameType.Battle);
        Finish(PageNumber.P005);
        Assert.Equal(2, PlayerPrefs.GetInt("secondFinishGame", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("nextBubble", 0));
    }

    [Fact]
    public void OnlyTheFirstGamesAreFreeUntilEverythingIsBought()
    {
        // P001 to P004 are free. Later pages, such as P005 and P012, become free only after the
        // "GetAll" in-app purchase is recorded.
        Assert.True(mGameManager.IsGameFree(PageNumber.P001));
        Assert.True(mGameManager.IsGameFree(PageNumber.P004));
        Assert.False(mGameManager.IsGameFree(PageNumber.P005));
        Assert.False(mGameManager.IsGameFree(PageNumber.P012));
        SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
        Assert.True(mGameManager.IsGameFree(PageNumber.P005));
        Assert.True(mGameManager.IsGameFree(PageNumber.P012));
    }

    [Fact]
    public void CustomersCallForTheBattleGamesInTurn()
    {
        // Each call hands out the next battle and makes it the current game. The turn runs P001,
        // P003, P005 and then wraps back to P001.
        Assert.Equal(PageNumber.P001, mGameManager.GetNextGameNumber());
        Assert.Equal(PageNumber.P001, mGameManager.CurrentGameNumber);
        Assert.Equal(PageNumber.P003, mGameManager.GetNextGameNumber());
        Assert.Equal(PageNumber.P005, mGameManager.GetNextGameNumber());
        Assert.Equal(PageNumber.P001, mGameManager.GetNextGameNumber());
        Assert.Equal(NpcBase.ModelName.Farmer, mGameManager.GetModelName(PageNumber.P005));
    }
}
