/*
 * Tests the training menu P102MainTraining as P102Scene builds it. One test reaches the menu from
 * the hub's door, starts an icon's game as training, finishes it and returns to find a heart added
 * and the scroll position restored. Another checks which icons are locked before and after the
 * GetAll purchase. A third checks that the candy returns to idle between its animations.
 */
using static TitleScene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P102Tests
{
    GameManager mGameManager;

    public P102Tests()
    {
        UnityHost.Reset();
        mGameManager = Singleton<GameManager>.Instance;
        P102Scene.Register();
    }

    [Fact]
    public void AnIconStartsItsGameAsTrainingAndTheFinishedGameAwardsAHeart()
    {
        // The game behind gameIcon03 gets an empty scene so that loading it can finish.
        UnityHost.RegisterScene("P003Ghost1", delegate { });
        P101Scene.EnterFromTitle();
        UnityHost.Tap(UI("getBtn"));
        UnityHost.Run(P101Scene.IntroSeconds + 0.5f);
        UnityHost.Tap(CandyUtils.FindGameObject("Art", "trainDoor"));
        UnityHost.Run(3.5f);
        Assert.Equal("P102MainTraining", SceneManager.GetActiveScene().name);
        Assert.Contains("animator gameIcon gameIcon@intro", UnityHost.Events);

        // The strip is scrolling when the icon is tapped.
        UnityHost.Tap(UI("gameIcon03"));
        // The scroll x is saved to PlayerPrefs on the tap, and a value below -100 shows the strip
        // had already moved left.
        float saved = PlayerPrefs.GetFloat("P102ScrollViewPosx", 0);
        Assert.True(saved < -100);
        GameManager.GameInfo info = mGameManager.GetGameInfo();
        Assert.Equal(GameManager.GameType.Training, info.gameType);
        Assert.Equal(PageNumber.P003, info.currentPageNumber);
        Assert.NotNull(GameObject.Find("Loading2(Clone)"));
        UnityHost.Run(2);
        Assert.Equal("P003Ghost1", SceneManager.GetActiveScene().name);

        int hearts = mGameManager.GetHeartNum();
        // Finishing P003 and waiting 2.5 s brings back the menu. The same info object is now
        // marked Delete, one heart has been added and the label shows the new count.
        mGameManager.FinishGame(PageNumber.P003);
        UnityHost.Run(2.5f);
        Assert.Equal("P102MainTraining", SceneManager.GetActiveScene().name);
        Assert.Equal(GameManager.GameStatus.Delete, info.gameStatus);
        Assert.Equal(hearts + 1, mGameManager.GetHeartNum());
        Assert.Equal((hearts + 1).ToString(), UI("heartNum").GetComponent<UILabel>().text);
        // The saved x goes back onto the view, and its negation onto the panel's clip offset,
        // since the two are kept opposite.
        Assert.Equal(saved, UI("Scroll View").transform.localPosition.x);
        Assert.Equal(-saved, UI("Scroll View").GetComponent<UIPanel>().clipOffset.x);
        Assert.True(UI("Camera").GetComponent<UICamera>().enabled);

        // The menu's back button leads to the hub.
        UnityHost.Tap(UI("back"));
        UnityHost.Run(2.5f);
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
        // Going back sets the hub's previous page to P102.
        Assert.Equal(PageNumber.P102, mGameManager.PrevPageNumber);
    }

    // Games before P005 are free; the others once the "GetAll" purchase is recorded.
    [Fact]
    public void IconsAreLockedUntilTheirGameIsFree()
    {
        UnityHost.LoadScene("P102MainTraining");
        for (int i = 1; i <= 12; i++)
        {
            // The lock is on only from gameIcon05 onward: gameIcon04 is open and gameIcon05 is
            // locked.
            Assert.Equal(i >= 5, CandyUtils.FindGameObject(UI(string.Format("gameIcon{0:00}", i)), "lock").activeSelf);
        }

        // The purchase is recorded, its callback is fired and the scene is reloaded, after which
        // even gameIcon12 is unlocked.
        SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
        Store.NotifyPurchasedCallback();
        UnityHost.LoadScene("P102MainTraining");
        Assert.False(CandyUtils.FindGameObject(UI("gameIcon12"), "lock").activeSelf);
    }

    [Fact]
    public void TheCandyGoesBackToIdleAfterThinkAndSpecial()
    {
        UnityHost.LoadScene("P102MainTraining");
        UnityHost.Run(30);
        // The prefix "spine candy " is 12 characters long, so Substring(12) leaves just the
        // animation name.
        List<string> played = UnityHost.Events.FindAll(e => e.StartsWith("spine candy ")).ConvertAll(e => e.Substring(12));
        Assert.Contains("aniThink", played);
        Assert.Contains("aniSpecial", played);
        // Every animation other than idle must be followed directly by aniIdle; the last entry has
        // nothing after it and is not checked.
        for (int i = 0; i + 1 < played.Count; i++)
        {
            if (played[i] != "aniIdle")
            {
                Assert.Equal("aniIdle", played[i + 1]);
            }
        }
    }
}
