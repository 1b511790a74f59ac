/*
 * Tests the title page P201Scene as TitleScene.Register(3) builds it: a 3 s intro timeline and a
 * title animation that lasts 2 s. One test follows the intro, sees the start button appear, and
 * taps it to load the hub. The other checks which pair of title tracks is muted for each language.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using Xunit;

public class TitlePageTests
{
    public TitlePageTests()
    {
        UnityHost.Reset();
        // The duration is set before the scene is registered, so the title's aniIn lasts 2 s.
        UnityHost.SetAnimationDuration(TitleScene.TitleAnimation, 2);
        TitleScene.Register(3);
        UnityHost.RegisterScene("P101Main", delegate { });
    }

    /// <summary>
    /// Finds the output track with the given name in Art's timeline; Single throws if there is no
    /// such track or more than one.
    /// </summary>
    static bool Muted(string track)
    {
        PlayableDirector director = GameObject.Find("Art").GetComponent<PlayableDirector>();
        return ((TimelineAsset)director.playableAsset).GetOutputTracks().Single(t => t.name == track).muted;
    }

    [Fact]
    public void IntroRevealsStartWhichGoesToTheHub()
    {
        UnityHost.LoadScene("P201Scene");
        GameObject toolbar = GameObject.Find("UI Root/HomeToolbar(Clone)");
        GameObject start = CandyUtils.FindGameObject("frontLayer", "start");
        // In the default language, the two _cn tracks are muted and the other pair plays.
        Assert.False(Muted("titleState"));
        Assert.False(Muted("title_active"));
        Assert.True(Muted("titleState_cn"));
        Assert.True(Muted("title_active_cn"));
        Assert.Contains("timeline Art play", UnityHost.Events);

        // At 1 s the toolbar is still at -200 and the start button is hidden at zero scale.
        UnityHost.Run(1);
        Assert.Equal(-200, toolbar.transform.localPosition.y, 3);
        Assert.Equal(Vector3.zero, start.transform.localScale);
        Assert.False(start.activeSelf);

        // The title's intro ends at 2 s and scales the button up; the timeline stops at 3 s.
        UnityHost.Run(2.2f);
        Assert.True(start.activeSelf);
        Assert.InRange(start.transform.localScale.x, 0.96f, 1.04f);
        Assert.Equal(0, toolbar.transform.localPosition.y, 3);

        // The tap plays the particle, turns off the UI camera and starts loading; a second tap
        // adds no second Loading2.
        UnityHost.Tap(start);
        Assert.True(CandyUtils.FindGameObject("frontLayer", "p201_start").GetComponent<ParticleSystem>().isPlaying);
        Assert.False(GameObject.Find("UI Root/Camera").GetComponent<UICamera>().enabled);
        Assert.True(LoadingScene.IsLoading);
        UnityHost.Tap(start);
        Assert.Single(Object.FindObjectsOfType<Loading2>());

        // After 3 more seconds the hub is active, loading has ended, Loading2 is gone and the
        // particle has played exactly once.
        UnityHost.Run(3);
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
        Assert.False(LoadingScene.IsLoading);
        Assert.Empty(Object.FindObjectsOfType<Loading2>());
        Assert.Single(UnityHost.Events, e => e == "particle p201_start play");
    }

    [Fact]
    public void ChinesePlayersSeeTheChineseTitle()
    {
        UnityHost.SetLanguage(SystemLanguage.ChineseSimplified);
        UnityHost.LoadScene("P201Scene");
        Assert.True(Muted("titleState"));
        Assert.True(Muted("title_active"));
        Assert.False(Muted("titleState_cn"));
        Assert.False(Muted("title_active_cn"));
    }
}
