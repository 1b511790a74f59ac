/*
 * Drives the hub scene P101Main through the simulated host, covering the daily bonus, the intro
 * timeline, the phone calls that start battles, the training door, the level-up and the decoration
 * shop. The constructor gives each test a fresh host and the GameManager singleton. Scenes the hub
 * leads to are registered with empty builders. Time passes only through UnityHost.Run and input
 * only through UnityHost.Tap, so every assertion checks state at an exact point of simulated time.
 * Art finds objects under "Art", and UI (imported from TitleScene) finds them under "UI Root".
 */
using static TitleScene;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;

public class P101Tests
{
    GameManager mGameManager;

    public P101Tests()
    {
        // Reset runs first so that the singleton fetched next and the scenes registered after it
        // belong to a clean host; xUnit builds a new instance of this class for each test.
        UnityHost.Reset();
        mGameManager = Singleton<GameManager>.Instance;
        // Both targets have empty builders, so loading one only changes the active scene's name,
        // which is what the tests check.
        foreach (string scene in new[] { "P001Fly1", "P102MainTraining" })
        {
            UnityHost.RegisterScene(scene, delegate { });
        }
    }

    static GameObject Art(string name)
    {
        return CandyUtils.FindGameObject("Art", name);
    }

    /// <summary>
    /// Takes the hub to the moment the first call has rung: the tap starts the intro, and
    /// IntroSeconds plus 0.5 s is the same total the first test waits for the call to appear.
    /// </summary>
    static void EnterAndTakeTheBonus()
    {
        P101Scene.EnterFromTitle();
        UnityHost.Tap(UI("getBtn"));
        UnityHost.Run(P101Scene.IntroSeconds + 0.5f);
    }

    [Fact]
    public void AfterTheBonusAndTheIntroThePhoneRingsAndOkStartsTheBattle()
    {
        P101Scene.EnterFromTitle();
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
        Assert.Equal("trainDoor01", UnityHost.Skin(Art("trainDoor")));
        // Art's PlayableDirector is the intro, and it stays disabled until the bonus is taken.
        PlayableDirector intro = GameObject.Find("Art").GetComponent<PlayableDirector>();
        Assert.False(intro.enabled);

        // The intro waits for today's bonus.
        UnityHost.Tap(UI("getBtn"));
        UnityHost.Run(0.5f);
        Assert.Null(UI("DailyBonus(Clone)"));
        Assert.Equal(5, mGameManager.GetHeartNum());
        Assert.Equal("5", UI("heartNum").GetComponent<UILabel>().text);
        Assert.Equal(PlayState.Playing, intro.state);
        // While the intro plays, the UICamera is off and no game has been picked yet.
        Assert.False(UI("Camera").GetComponent<UICamera>().enabled);
        Assert.Equal(PageNumber.None, mGameManager.CurrentGameNumber);

        // At 0.5 s plus IntroSeconds the first customer is set: page P001, the baker portrait, an
        // unlocked big dialog, the red dot, the bubble and the ringing sound.
        UnityHost.Run(P101Scene.IntroSeconds);
        Assert.Equal(PageNumber.P001, mGameManager.CurrentGameNumber);
        Assert.Equal("portrait_baker", UI("portrait").GetComponent<UISprite>().spriteName);
        Assert.False(CandyUtils.FindGameObject(UI("dialogBig"), "lock").activeSelf);
        Assert.True(Art("redDot").activeSelf);
        Assert.True(UI("CandyBubble").activeSelf);
        Assert.Contains("sound p101_phoneCall", UnityHost.Events);

        // The sign waits for the first finished game.
        UnityHost.Tap(Art("display"));
        // Tapping the display before any game has been finished starts no load.
        Assert.False(LoadingScene.IsLoading);

        UnityHost.Tap(Art("phone"));
        Assert.Contains("animator phoneLayer phone@BigIn", UnityHost.Events);
        Assert.Contains("sound help", UnityHost.Events);
        UnityHost.Run(0.5f);
        UnityHost.Tap(UI("okBtn"));
        // Pressing ok records a Battle for the current page, P001. The loading overlay is looked
        // for after one stepped frame, and 2 s later P001Fly1 is the active scene.
        GameManager.GameInfo info = mGameManager.GetGameInfo();
        Assert.Equal(GameManager.GameType.Battle, info.gameType);
        Assert.Equal(PageNumber.P001, info.currentPageNumber);
        UnityHost.Frame();
        Assert.NotNull(GameObject.Find("Loading2(Clone)"));
        UnityHost.Run(2);
        Assert.Equal("P001Fly1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClosingTheCallRingsTheNextCustomerAndTheDoorLeadsToTraining()
    {
        EnterAndTakeTheBonus();
        UnityHost.Tap(Art("phone"));
        UnityHost.Run(0.5f);
        // Closing the call clears both the current game and the red dot.
        UnityHost.Tap(UI("closeBtn"));
        Assert.Equal(PageNumber.None, mGameManager.CurrentGameNumber);
        Assert.False(Art("redDot").activeSelf);

        // The checks at 2.9 s and 3.1 s after closing bracket the moment the next customer
        // arrives, which is P003 with the doctor portrait.
        UnityHost.Run(2.9f);
        Assert.Equal(PageNumber.None, mGameManager.CurrentGameNumber);
        UnityHost.Run(0.2f);
        Assert.Equal(PageNumber.P003, mGameManager.CurrentGameNumber);
        Assert.Equal("portrait_doctor", UI("portrait").GetComponent<UISprite>().spriteName);
        Assert.True(Art("redDot").activeSelf);

        // 0.9 s after the door is tapped nothing is loading yet; by 3.4 s the training scene is
        // active.
        UnityHost.Tap(Art("trainDoor"));
        UnityHost.Run(0.9f);
        Assert.False(LoadingScene.IsLoading);
        UnityHost.Run(2.5f);
        Assert.Equal("P102MainTraining", SceneManager.GetActiveScene().name);
    }

    // The house goes up a level once the finished battles reach the need of the current level.
    [Fact]
    public void LevelUpShowsWhenThePointsReachTheNeed()
    {
        // Today's bonus is marked as taken, so the scene is loaded directly and no bonus dialog
        // holds anything back.
        P101Scene.Register();
        mGameManager.SetGetBonusToday();
        // With points one below the need, no level-up layer appears and the call for P001 is set
        // at once.
        mGameManager.SetLevelUpNum(mGameManager.GetNeedLevelUpNum() - 1);
        UnityHost.LoadScene("P101Main");
        Assert.Null(UI("LevelupLayer(Clone)"));
        Assert.Equal(PageNumber.P001, mGameManager.CurrentGameNumber);

        // With points exactly at the need, 0.5 s later the house is at level 2, the points are
        // back to 0 and the game menu is hidden.
        mGameManager.SetLevelUpNum(mGameManager.GetNeedLevelUpNum());
        UnityHost.LoadScene("P101Main");
        UnityHost.Run(0.5f);
        Assert.Equal(2, mGameManager.GetHouseLevel());
        Assert.Equal(0, mGameManager.GetLevelUpNum());
        Assert.False(UI("GameMenu").activeSelf);
        // The call waits until the level-up layer is closed.
        UnityHost.Events.Clear();
        // The events are cleared so the CallIn check sees only what follows the tap; the call
        // arrives 0.5 s later, not on the tap itself.
        UnityHost.Tap(CandyUtils.FindGameObject(UI("LevelupLayer(Clone)"), "okBtn"));
        Assert.DoesNotContain("animator phoneLayer phone@CallIn", UnityHost.Events);
        UnityHost.Run(0.5f);
        Assert.Null(UI("LevelupLayer(Clone)"));
        Assert.True(UI("GameMenu").activeSelf);
        Assert.Contains("animator phoneLayer phone@CallIn", UnityHost.Events);
        Assert.Equal(2, P101DecoBoard.GetCurrentChooseDeco("house"));
        Assert.Equal("mainBg02", Art("bg").GetComponent<SpriteRenderer>().sprite.name);
    }

    // After the first finished game the guide mask leads to the build button's dialog.
    [Fact]
    public void DecorationsAreChosenOrBoughtWithHeartsAndClosingRunsTheGenderTip()
    {
        P101Scene.Register();
        mGameManager.SetGetBonusToday();
        // Six hearts are enough for exactly one purchase. The saved firstFinishGame flag makes the
        // build button's point show.
        mGameManager.SetHeartNum(6);
        PlayerPrefs.SetInt("firstFinishGame", 1);
        UnityHost.LoadScene("P101Main");
        GameObject point = CandyUtils.FindGameObject(UI("build_button"), "point");
        Assert.True(point.activeSelf);
        // The deco layer opens at once without a guide mask, and the UI layer hides 0.5 s later.
        UnityHost.Tap(UI("build_button"));
        Assert.Null(UI("GuideMask(Clone)"));
        Assert.True(UI("DecoUILayer").activeSelf);
        UnityHost.Run(0.5f);
        Assert.False(UI("UiLayer").activeSelf);

        // Buying phone03 takes five hearts (6 to 1), selects deco 3, swaps the phone sprite and
        // clears the point.
        UnityHost.Tap(UI("phone03"));
        Assert.Equal(1, mGameManager.GetHeartNum());
        Assert.Equal(3, P101DecoBoard.GetCurrentChooseDeco("phone"));
        Assert.Equal("phone03", Art("phone").GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(point.activeSelf);
        // With 1 heart left, phone07 changes neither the hearts nor the choice.
        UnityHost.Tap(UI("phone07"));
        Assert.Equal(1, mGameManager.GetHeartNum());
        Assert.Equal(3, P101DecoBoard.GetCurrentChooseDeco("phone"));
        // One already unlocked costs nothing.
        UnityHost.Tap(UI("phone01"));
        Assert.Equal(1, P101DecoBoard.GetCurrentChooseDeco("phone"));
        Assert.Equal(1, mGameManager.GetHeartNum());

        // Closing hides the deco layer and emits the ShowGender sdk event; the UI layer returns
        // after 0.5 s.
        UnityHost.Tap(UI("close"));
        Assert.False(UI("DecoUILayer").activeSelf);
        Assert.Contains("sdk ShowGender", UnityHost.Events);
        UnityHost.Run(0.5f);
        Assert.True(UI("UiLayer").activeSelf);
    }
}
