/*
 * These tests play P001 through GameManager and the simulated host, then check the page's step,
 * object positions and the event log. Each test resets the host and registers an empty "P002Fly2",
 * so a finished battle has somewhere to go. Find, Page and Candy look their objects up on each
 * use, so they still work after a reload. RunUntil steps frames until a condition holds, stopping
 * after 1000 frames so a condition that never holds can't hang the test; the assertions after it
 * then fail. Row writes the Level node's children as "name@x,y" pairs, so a whole laid-out course
 * can be compared as one string.
 */
using System;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P001Tests
{
    GameManager mGameManager;

    public P001Tests()
    {
        UnityHost.Reset();
        // The GameManager singleton is read after the reset; hit counts, the ufo number and the
        // learning flag all live on it.
        mGameManager = Singleton<GameManager>.Instance;
        UnityHost.RegisterScene("P002Fly2", delegate { });
    }

    static GameObject Find(string root, string name)
    {
        return CandyUtils.FindGameObject(root, name);
    }

    static P001Fly Page
    {
        get { return GameObject.Find("PBase").GetComponent<P001Fly>(); }
    }

    static Transform Candy
    {
        get { return Find("Art", "candyLayer").transform; }
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            UnityHost.Frame();
        }
    }

    void Play()
    {
        // This starts P001 as a battle; the 5 s covers the loading transition into the scene.
        mGameManager.SetGameInfo(PageNumber.P001, GameManager.GameType.Battle);
        mGameManager.PlayOrFinishGame();
        UnityHost.Run(5);
    }

    static string Row()
    {
        return string.Join(" ", Find("Art", "Level").transform.Cast<Transform>().Select(t => t.name + "@" + t.position.x + "," + t.position.y));
    }

    [Fact]
    public void TheBattleTeachesTwoLessonsOnceThenFliesTheCourseToTheUfoAndOnToP002()
    {
        // One learning obstacle (the house), then a level of sign, speed-up and house.
        P001Scene.Register(new[] { "house" }, "sign", "speedup", "house");
        Play();
        P001Fly page = Page;
        GameObject tips1 = Find("UI Root", "tips1Text");
        GameObject tips2 = Find("UI Root", "tips2Text");
        Assert.Equal(P001Fly.P001GameStep.Learning1, page.mGameStep);
        Assert.Equal("Touch the screen, and the candy flies to your finger!", tips1.GetComponent<UILabel>().text);

        // The first lesson ends with a touch, the second with a drag upward, before the house.
        UnityHost.Press(new Vector3(2, 0, 0));
        // A press and release at the same point is a touch, which ends the first lesson.
        UnityHost.Release(new Vector3(2, 0, 0));
        Assert.False(tips1.activeSelf);
        UnityHost.Run(3);
        Assert.True(tips2.activeSelf);
        float x = Candy.position.x;
        // This drags from the candy's own x up to the upper lane, which ends the second lesson
        // before the house reaches the candy.
        UnityHost.Press(new Vector3(x, 0, 0));
        UnityHost.Move(new Vector3(x, P001Scene.Lane, 0));
        UnityHost.Release(new Vector3(x, P001Scene.Lane, 0));
        Assert.False(tips2.activeSelf);

        // Over the house, into the sign, then faster after the speed-up.
        RunUntil(() => Find("Art", "speedup(Clone)") == null);
        Assert.Equal(P001Fly.P001GameStep.Fly, page.mGameStep);
        // Flying in the upper lane clears the house in the lower lane, so only the sign counts.
        Assert.Equal(1, mGameManager.P001HitTime);
        Assert.Contains("animator board SignShake", UnityHost.Events);
        x = Candy.position.x;
        UnityHost.Run(0.5f);
        // Covering more than normalSpeed × 0.5 in 0.5 s shows the candy is faster than normal.
        Assert.True(Candy.position.x - x > 0.5f * Candy.GetComponent<P001Candy>().normalSpeed);

        // Past the road the ufo shows, and the passed obstacles are gone.
        RunUntil(() => page.mGameStep == P001Fly.P001GameStep.UfoOut);
        Assert.Equal(1, Find("UI Root", "progressbar2").GetComponent<UISprite>().fillAmount);
        Assert.Equal(400, Find("UI Root", "candyicon").transform.localPosition.x);
        Assert.True(page.ufoGo.activeSelf);
        Assert.True(Find("UI Root", "FinishEffect").activeSelf);
        // Only the ufo is left under Level.
        Assert.Equal(1, Find("Art", "Level").transform.childCount);
        // The sprite name is read now and is checked only after P002 has loaded.
        string ufoIcon = Find("UI Root/Screen_Top", "ufo").GetComponent<UISprite>().spriteName;
        UnityHost.Run(1);
        Assert.Contains("sdk UmengEvent p001hitcount level0_001", UnityHost.Events);
        // The scene is still P001 2.9 s after UfoOut, and P002 by 4.5 s.
        UnityHost.Run(1.9f);
        Assert.Equal("P001Fly1", SceneManager.GetActiveScene().name);
        UnityHost.Run(1.6f);
        Assert.Equal("P002Fly2", SceneManager.GetActiveScene().name);
        Assert.Equal("ufoicon" + mGameManager.p001UfoNo, ufoIcon);

        // The second visit flies at once.
        Play();
        Assert.Equal(P001Fly.P001GameStep.Fly, Page.mGameStep);
        // With the lessons done, the first level obstacle takes the first spot at 11.
        Assert.StartsWith("sign(Clone)@11,", Row());
        Assert.False(Find("Art", "bgMask").activeSelf);
    }

    [Fact]
    public void LoadLevelLaysTheTemplatesInARowByTheirColliderWidthsWithTheLessonsOnlyOnce()
    {
        P001Scene.Register(new[] { "house" }, "sign", "speedup");
        UnityHost.LoadScene("P001Fly1");
        P001Fly page = Page;
        // Each template takes its collider's width less its offset: the speed-up takes 1.5.
        Assert.Equal("house(Clone)@11,-1.5 sign(Clone)@13,2.5 speedup(Clone)@14.75,2.5 ufo(Clone)@28.5,0", Row());
        // Here 12 is the end of the house, the last learning template.
        Assert.Equal(12, page.learningRoadLength);
        Assert.Equal(15.5f, page.roadLength);
        // The collider's point lies 10 past the road's end (15.5 + 10).
        Assert.Equal(new Vector2(25.5f, 0), Find("Art", "Game").GetComponent<PolygonCollider2D>().points[2]);
        Assert.False(page.ufoGo.activeSelf);
        Assert.Equal("ufoicon" + mGameManager.p001UfoNo, Find("UI Root/Screen_Top", "ufo").GetComponent<UISprite>().spriteName);

        UnityHost.LoadScene("P001Fly1");
        // After a reload the lesson is gone: the sign now starts the row at 11, the road ends at
        // 13.5 and the ufo is again 13 past it.
        Assert.Equal("sign(Clone)@11,2.5 speedup(Clone)@12.75,2.5 ufo(Clone)@26.5,0", Row());
        Assert.Equal(13.5f, Page.roadLength);
    }

    [Fact]
    public void AHitStopsTheCandyForASecondAndCountsOnceAndASpeedUpShieldsIt()
    {
        // With learning off, the course starts at once in training.
        mGameManager.p001NeedLearning = false;
        mGameManager.SetGameInfo(PageNumber.P001, GameManager.GameType.Training);
        P001Scene.Register(new string[0], "sign", "speedup", "sign");
        UnityHost.LoadScene("P001Fly1");
        // After 2.6 s the loading transition has finished.
        UnityHost.Run(2.6f);
        // Tapping at the upper lane sends the candy into the signs' lane.
        UnityHost.Press(new Vector3(0, P001Scene.Lane, 0));
        UnityHost.Release(new Vector3(0, P001Scene.Lane, 0));

        // Post and board are hit at once, and count once; the camera shakes for 0.5 s.
        RunUntil(() => mGameManager.P001HitTime > 0);
        CinemachineBasicMultiChannelPerlin noise = UnityEngine.Object.FindObjectOfType<CinemachineBasicMultiChannelPerlin>();
        Assert.True(noise.enabled);
        float x = Candy.position.x;
        // At 0.9 s after the hit the shake has stopped but the candy hasn't moved; by 1.4 s it
        // flies again.
        UnityHost.Run(0.9f);
        Assert.False(noise.enabled);
        Assert.Equal(x, Candy.position.x);
        UnityHost.Run(0.5f);
        Assert.True(Candy.position.x > x);
        Assert.Equal(1, mGameManager.P001HitTime);

        // Shielded by the speed-up, the candy shakes the next sign without being hit.
        RunUntil(() => UnityHost.Events.Count(e => e == "animator board SignShake") == 2);
        Assert.Equal(1, mGameManager.P001HitTime);
        Assert.DoesNotContain("animator shield ShieldOut", UnityHost.Events);
        UnityHost.Run(2);
        Assert.Contains("animator shield ShieldOut", UnityHost.Events);
    }

    [Fact]
    public void TheFingerTipsFollowTheirPathsAndAStoppedTipRestsHiddenAtItsStart()
    {
        // Both tips are built outside any scene, so the test reads their transform and alpha
        // directly.
        GameObject hand = new GameObject("handTip");
        UISprite handSprite = hand.AddComponent<UISprite>();
        FingerMoveTip move = hand.AddComponent<FingerMoveTip>();
        move.endPos = new Vector3(0, 0.3f, 0);
        move.PlayFingerTip();
        // At 0.21 s the hand is fully shown and still at its start.
        UnityHost.Run(0.21f);
        Assert.Equal(1, handSprite.alpha, 1);
        Assert.Equal(Vector3.zero, hand.transform.position);
        // By 0.71 s it has reached endPos.
        UnityHost.Run(0.5f);
        Assert.Equal(0.3f, hand.transform.position.y, 3);
        // It fades out, and the next round starts again from the start point.
        UnityHost.Run(0.45f);
        Assert.InRange(hand.transform.position.y, 0.01f, 0.1f);
        move.StopFingerTip();
        UnityHost.Run(1);
        Assert.Equal(Vector3.zero, hand.transform.position);
        Assert.Equal(0, handSprite.alpha);

        // A circle tip stopped mid-circle stays at its start point.
        GameObject circle = new GameObject("circleTip");
        circle.SetActive(false);
        circle.AddComponent<UISprite>();
        FingerCircleTip tip = circle.AddComponent<FingerCircleTip>();
        // The tip is made while inactive so radius and angleSpeed are set before it wakes; with
        // radius 1 its start point is (1, 0, 0).
        tip.radius = 1;
        tip.angleSpeed = 3;
        circle.SetActive(true);
        tip.PlayFingerTip();
        UnityHost.Run(0.5f);
        Assert.NotEqual(Vector3.right, circle.transform.position);
        tip.StopFingerTip();
        UnityHost.Run(0.5f);
        Assert.Equal(Vector3.right, circle.transform.position);
    }
}
