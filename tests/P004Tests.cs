/*
 * Plays P004 as the second page of a ghost battle by finishing P003 through GameManager, then runs
 * the boss fight with taps and clip events raised by the test host. Start returns the page once
 * the boss has raised its shield. Boss finds the boss under the boss node by its name prefix, and
 * Bar reads the health bar's fill. Summon raises the boss's summonFinish event, takes the newest
 * child of its shieldFollower as the layout, and raises that layout's FadeFinish so its fireballs
 * are returned ready to tap.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P004Tests
{
    /// <summary>
    /// A new instance runs for each test, so every test starts from a reset host.
    /// </summary>
    public P004Tests()
    {
        UnityHost.Reset();
    }

    // P004 as the second page of the ghost battle, until the boss has raised its shield.
    static P004 Start()
    {
        P004Scene.Register();
        // P004 is reached by finishing P003 in a battle, not by starting P004 itself.
        Singleton<GameManager>.Instance.SetGameInfo(PageNumber.P003, GameManager.GameType.Battle);
        Singleton<GameManager>.Instance.FinishGame(PageNumber.P003);
        UnityHost.Run(14);
        return Object.FindObjectOfType<P004>();
    }

    static GameObject Boss(P004 page)
    {
        // The boss is a clone such as "ghostBoss2(Clone)", found as the first child of the boss
        // node with that prefix.
        return HfUtils.GetChildrenByNameStartsWith(page.m_BossNode.transform, "ghostBoss")[0].gameObject;
    }

    static float Bar(P004 page)
    {
        return page.m_UI_Bar.transform.Find("bar").GetComponent<UITexture>().fillAmount;
    }

    // The boss summons a layout, which fades in; returns its fireballs.
    static List<Transform> Summon(GameObject boss)
    {
        UnityHost.ClipEvent(boss, "OnAnimationEvent", "summonFinish");
        Transform follower = boss.transform.Find("shieldFollower");
        // The layout is the last child because it is added after the follower's existing
        // ghostshield. Each later Summon therefore returns the newest layout.
        Transform layout = follower.GetChild(follower.childCount - 1);
        UnityHost.ClipEvent(layout.gameObject, "OnAnimationEvent", "FadeFinish");
        return HfUtils.GetChildren(layout);
    }

    [Fact]
    public void NineGhostsMakeTheBossWhoseShieldBreaksWhenItsFireballsAreShotThenItDiesAndTheBattleEnds()
    {
        P004 page = Start();
        GameObject boss = Boss(page);
        // The number in the boss's name picks its assets: boss 2 expects the icon "bossicon2" and,
        // in the second test, the fireball skin "skin02".
        int id = HfUtils.GetNumberIntFromString(boss.name);
        Assert.True(page.m_BossNode.transform.Find("lights").gameObject.activeSelf);
        Assert.True(boss.transform.Find("shieldFollower/ghostshield").gameObject.activeSelf);
        Assert.Equal("bossicon" + id, page.m_UI_Bar.transform.Find("ufoicon").GetComponent<UISprite>().spriteName);
        Assert.Contains("animator " + boss.name + " trigger CreateFireBalls", UnityHost.Events);

        List<Transform> fires = Summon(boss);
        UnityHost.Run(5);
        Assert.True(page.m_FingerHint.activeSelf);
        // The finger hint sits on the first fireball.
        Assert.Equal(fires[0].position, page.m_FingerHint.transform.position);
        foreach (Transform fire in fires)
        {
            UnityHost.Tap(fire.gameObject);
        }
        Assert.False(page.m_FingerHint.activeSelf);
        // About a second after the last fireball is shot, time stops and the hint mask covers the
        // boss.
        UnityHost.Run(1.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(page.m_HintMask.activeSelf);

        // The first hit goes through the hint; twenty empty the bar.
        for (int hit = 0; hit < 20; hit++)
        {
            UnityHost.Tap(boss);
        }
        Assert.Equal(1, Time.timeScale);
        // The bar may end below zero, so the check is <= 0.
        Assert.True(Bar(page) <= 0);
        Assert.Contains("animator " + boss.name + " trigger Die", UnityHost.Events);
        UnityHost.ClipEvent(boss, "OnAnimationEvent", "DieFinish");
        UnityHost.Frame();
        // Unity's bool conversion of a destroyed object is false, so this passes once the boss is
        // destroyed in the frame after DieFinish.
        Assert.False(boss);

        // The ghosts that escape run in a loop.
        UnityHost.Run(1.1f);
        // The first spawn point holding a ghost is used. Counting its skeleton's Complete events
        // over a second shows the animation is repeating.
        SkeletonAnimation ghost = page.m_GhostPostionTransfomList.Find(p => p.childCount > 0).GetChild(0).GetComponent<SkeletonAnimation>();
        int loops = 0;
        ghost.state.Complete += e => loops++;
        UnityHost.Run(1);
        Assert.NotEqual(0, loops);
        // The score is set as if P003 had scored 6, so the final score is those 6 plus the
        // battle's bonus.
        Singleton<GameManager>.Instance.P003Score = 6;
        UnityHost.Run(15);
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
        // The battle took about 25 s of game time: (150 - 25) / 2.
        Assert.Equal(6 + 62, Singleton<GameManager>.Instance.P003Score);
    }

    [Fact]
    public void TheShieldComesBackWithItsShowAndTakesHitsAndEachWaveHasItsLayout()
    {
        // With this flag saved as true, no hint mask appears after the fireballs.
        DataManager.instance.SaveGlobleData("IsFirstPlay_P004", true);
        // The idle animation lasts 100 s, so the single Complete counted below is the shield's
        // show, not an idle loop.
        UnityHost.SetAnimationDuration("aniShieldidle", 100);
        P004 page = Start();
        GameObject boss = Boss(page);
        int shown = 0;
        boss.transform.Find("shieldFollower/ghostshield").GetComponent<Spine.Unity.SkeletonAnimation>().state.Complete += e => shown++;
        List<Transform> fires = Summon(boss);
        // The first summon is the easy layout, with two fireballs.
        Assert.Equal("easy1(Clone)", fires[0].parent.name);
        Assert.Equal("skin0" + HfUtils.GetNumberIntFromString(boss.name), fires[0].Find("ghostFireSk").GetComponent<Spine.Unity.SkeletonAnimation>().initialSkinName);
        foreach (Transform fire in fires)
        {
            UnityHost.Tap(fire.gameObject);
        }
        UnityHost.Run(1.1f);
        Assert.False(page.m_HintMask.activeSelf);
        UnityHost.Run(3);
        Assert.Equal(0, shown);
        UnityHost.Run(1);
        Assert.Equal(1, shown);

        UnityHost.Tap(boss);
        // While the shield is up, a hit leaves the bar full. It plays the shield-hit particle
        // instead of the boss's Attacked trigger.
        Assert.Equal(1, Bar(page));
        Assert.Contains("particle p004_shieldHit(Clone) play", UnityHost.Events);
        Assert.DoesNotContain("animator " + boss.name + " trigger Attacked", UnityHost.Events);

        // Each later summon steps up a level: the second is normal and the third is hard.
        Assert.StartsWith("normal", Summon(boss)[0].parent.name);
        Assert.StartsWith("hard", Summon(boss)[0].parent.name);
    }
}
