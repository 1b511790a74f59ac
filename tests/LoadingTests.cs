/*
 * These tests drive the loading transition on UnityHost's simulated clock and then read back the
 * host's event log, which records animator triggers, sdk calls and scene loads. Each test starts
 * from a reset host with the title scene registered and an empty scene active, so the transition
 * always has a scene to leave. Index gives an event's position in the log, so a test can check the
 * order of two events.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoadingTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset and registration run before every
    /// test. "Empty" is loaded last so that the active scene name shows when the switch happens.
    /// </summary>
    public LoadingTests()
    {
        UnityHost.Reset();
        TitleScene.Register(3);
        UnityHost.RegisterScene("Empty", delegate { });
        UnityHost.LoadScene("Empty");
    }

    static int Index(string line)
    {
        // IndexOf gives the first match, or -1 when the line was never logged.
        return UnityHost.Events.IndexOf(line);
    }

    // Each prefab covers the screen for its FadeIn time, the scene loads, FadeOut takes 0.5 s, and
    // only then does the new page hear that loading has finished.
    [Theory]
    [InlineData("Loading1", 0.5f)]
    [InlineData("Loading2", 1f)]
    public void TransitionLoadsTheSceneBetweenFadeInAndFadeOut(string prefab, float fadeIn)
    {
        LoadingScene.GotoScene("P201Scene", prefab);
        // This stops 0.1 s before FadeIn ends (at 0.4 s for Loading1), so the prefab still covers
        // the screen and "Empty" is still active.
        UnityHost.Run(fadeIn - 0.1f);
        Assert.True(LoadingScene.IsLoading);
        Assert.Contains("animator " + prefab + "(Clone) IntroIn", UnityHost.Events);
        Assert.Equal("Empty", SceneManager.GetActiveScene().name);

        // Now 0.1 s past FadeIn (0.6 s for Loading1): the new scene is active and FadeOut has
        // begun.
        UnityHost.Run(0.2f);
        Assert.Equal("P201Scene", SceneManager.GetActiveScene().name);
        Assert.True(Index("scene P201Scene") < Index("animator " + prefab + "(Clone) IntroOut"));
        Assert.DoesNotContain("sdk ShowHuaweiSignInButton", UnityHost.Events);

        // This ends 0.1 s after the 0.5 s FadeOut, so the transition is over and its prefab is
        // destroyed.
        UnityHost.Run(0.5f);
        Assert.False(LoadingScene.IsLoading);
        Assert.Contains("sdk ShowHuaweiSignInButton", UnityHost.Events);
        Assert.Null(GameObject.Find(prefab + "(Clone)"));
    }

    [Fact]
    public void Loading2ShowsTheSavedSignOnlyWhenThereIsOneAndPlaysTheDoorSounds()
    {
        LoadingScene.GotoScene("P201Scene", "Loading2");
        UnityHost.Frame();
        Transform icon = GameObject.Find("Loading2(Clone)/icon").transform;
        Assert.Equal("loadingIcon", icon.GetComponent<SpriteRenderer>().sprite.name);
        // With no saved sign, the icon shows the default sprite tilted 30 degrees, compared to 3
        // decimals.
        Assert.Equal(30, icon.eulerAngles.z, 3);
        // The intro clips play the door sounds through their events.
        UnityHost.ClipEvent(icon.parent.gameObject, "PlayCloseDoorSound");
        UnityHost.ClipEvent(icon.parent.gameObject, "PlayOpenDoorSound");
        Assert.Equal(new[] { "sound loading", "sound loading1" }, UnityHost.Events.Where(e => e.StartsWith("sound")));
        // The first transition has to finish before the second one starts.
        UnityHost.Run(2);

        Texture2D sign = new Texture2D(4, 2);
        // The 4×2 texture saved under this name is what the next transition shows, drawn upright;
        // the width of 4 proves the sprite comes from it.
        CandyUtils.SaveTextureToPersistent(ref sign, "p013_sign");
        LoadingScene.GotoScene("Empty", "Loading2");
        UnityHost.Frame();
        icon = GameObject.Find("Loading2(Clone)/icon").transform;
        Sprite shown = icon.GetComponent<SpriteRenderer>().sprite;
        Assert.Equal("p013_sign", shown.name);
        Assert.Equal(4, shown.texture.width);
        Assert.Equal(0, icon.eulerAngles.z, 3);
    }
}
