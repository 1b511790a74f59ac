/*
 * These tests play P002 through GameManager and the simulated host, covering the tutorial, the
 * ufo's volleys, the success page, the choice of ufo and how balls behave. Each test resets the
 * host and registers P002's scenes. RunUntil steps frames with a cap of 1000, and Touch is a press
 * and release at one point. Volley waits for the next volley to be laid out, then for its ball's
 * "ballOut" event, raises the bomb clip's end event and returns where the ball was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P002Tests
{
    GameManager mGameManager;

    public P002Tests()
    {
        UnityHost.Reset();
        P002FlyScene.Register();
        mGameManager = Singleton<GameManager>.Instance;
    }

    static GameObject Find(string root, string name)
    {
        return CandyUtils.FindGameObject(root, name);
    }

    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            UnityHost.Frame();
        }
    }

    // The game starts P002 through its loading transition; the candy flies in.
    void Play(GameManager.GameType gameType)
    {
        mGameManager.SetGameInfo(PageNumber.P002, gameType);
        mGameManager.PlayOrFinishGame();
        // The 3 s covers the loading transition and the candy's flight in.
        UnityHost.Run(3);
    }

    static void Touch(float x, float y)
    {
        UnityHost.Press(new Vector3(x, y, 0));
        UnityHost.Release(new Vector3(x, y, 0));
    }

    // The ufo's next volley, until its ball bombs and the clip ends; returns where it bombed.
    static Vector3 Volley()
    {
        Transform level = Find("Art", "Level").transform;
        RunUntil(() => level.childCount > 0);
        // An arrow every 0.5 units of the 9-unit path, and the ball at its start.
        Assert.Equal(20, level.childCount);
        // The name "ball2" makes Volley fit only a battle against ufo type 2.
        GameObject ball = Find("Art", "ball2(Clone)");
        Assert.Equal(2, ball.transform.position.y);
        // The current log length is kept so that only a "ballOut" logged after it ends the wait,
        // not one from an earlier volley.
        int bombs = UnityHost.Events.Count;
        RunUntil(() => UnityHost.Events.Skip(bombs).Contains("animator ball2(Clone) ballOut"));
        // Raising the bomb clip's end event lets the page go on to the next volley.
        UnityHost.ClipEvent(ball, "OnBombAniFinish");
        return ball.transform.position;
    }

    [Fact]
    public void TheFirstVisitTeachesTheTouchThenTheUfoFiresUntilItsOwnBallsTakeItsLivesAndTheBattleGoesOnToP002_1()
    {
        mGameManager.SetGameInfo(PageNumber.P001, GameManager.GameType.Battle);
        mGameManager.p001UfoNo = 2;
        // Finishing P001 in a battle, with ufo 2 shown, leads on into P002.
        mGameManager.FinishGame(PageNumber.P001);
        UnityHost.Run(6);
        P002Fly page = GameObject.Find("PBase").GetComponent<P002Fly>();
        GameObject tutorial = Find("UI Root", "tutorial");
        Assert.True(tutorial.activeSelf);
        // The first visit shows the tutorial and stores the flag as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("IsTutorialFly2", 0));

        // The touch starts the game after the boss-in effect; the candy flies where it is touched.
        UnityHost.Tap(tutorial);
        // The boss sprite follows the ufo number, 2 here.
        Assert.Equal("boss2", Find("UI Root", "boss").GetComponent<UISprite>().spriteName);
        UnityHost.Run(2.1f);
        Assert.Equal(P002Fly.FlyStatus.Play, page.currentStatus);
        Assert.False(tutorial.activeSelf);
        // The touch puts the candy on the first volley's way down at x -2.
        Touch(-2, -1);

        // The first volley meets the candy on its way down; the ball bombs and costs no life.
        Vector3 bomb = Volley();
        Assert.Equal(-2, bomb.x);
        Assert.InRange(bomb.y, -1, 0);
        // The bomb counts once as a hit and costs the ufo no life.
        Assert.Equal(1, mGameManager.P001HitTime);
        UITexture bar = Find("UI Root", "bar").GetComponent<UITexture>();
        Assert.Equal(1, bar.fillAmount);
        Assert.NotEqual(0, bar.uvRect.x);
        UnityHost.Run(1);
        // Moving the candy back to its start keeps it off the next volleys, so their balls return
        // into the ufo.
        Touch(-5.5f, -4);

        // The next two come back up into the ufo.
        Volley();
        UnityHost.Run(0.5f);
        // Each returning ball costs half the bar: 1 drops to 0.5, then to 0.
        Assert.Equal(0.5f, bar.fillAmount);
        Volley();
        UnityHost.Run(0.5f);
        Assert.Equal(0, bar.fillAmount);
        Assert.Equal(1, mGameManager.P001HitTime);

        // The ufo dies, the icecream shows and the candy flies out through it.
        GameObject icecream = Find("Art", "icecream");
        RunUntil(() => icecream.activeSelf);
        Assert.Contains("animator candy trigger happy", UnityHost.Events);
        RunUntil(() => SceneManager.GetActiveScene().name != "P002Fly2");
        // By the time the scene changes, the icecream has shrunk to scale zero.
        Assert.Equal(Vector3.zero, icecream.transform.localScale);
        Assert.Equal("P002Finish", SceneManager.GetActiveScene().name);
        Assert.Equal(PageNumber.P002_1, mGameManager.GetGameInfo().currentPageNumber);
    }

    [Fact]
    public void TheSuccessPageEndsTheBattleOnceAtTheEndOfItsTimelineOrEarlierAtTheNextButton()
    {
        // The first round waits out the timeline; the second taps next. GameManager isn't reset
        // between rounds, so the level-up count goes from 1 to 2.
        foreach (bool next in new[] { false, true })
        {
            mGameManager.SetGameInfo(PageNumber.P002, GameManager.GameType.Battle);
            mGameManager.FinishGame(PageNumber.P002);
            UnityHost.Run(2);
            Assert.Equal("P002Finish", SceneManager.GetActiveScene().name);
            GameObject button = Find("UI Root", "next");
            Assert.True(button.activeSelf);
            if (next)
            {
                UnityHost.Tap(button);
            }
            UnityHost.Run(2);
            Assert.Equal(next ? "P101Main" : "P002Finish", SceneManager.GetActiveScene().name);
            UnityHost.Run(P002FlyScene.TimelineSeconds);
            Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
            Assert.Equal(next ? 2 : 1, mGameManager.GetLevelUpNum());
        }
    }

    [Fact]
    public void TheUfoIsTheOneP001ShowedInABattleAndARandomOneOtherwise()
    {
        mGameManager.p001UfoNo = 3;
        // In a battle, P002 uses the ufo number P001 left.
        Play(GameManager.GameType.Battle);
        Assert.Equal(3, Find("Art", "UfoBoss").GetComponent<P002Ufo>().UfoType);
        Assert.Equal("boss3", Find("UI Root", "boss").GetComponent<UISprite>().spriteName);

        HashSet<int> types = new HashSet<int>();
        for (int i = 0; i < 8; i++)
        {
            // Each training play loads a new scene, and all three types are expected across the
            // eight draws.
            Play(GameManager.GameType.Training);
            types.Add(Find("Art", "UfoBoss").GetComponent<P002Ufo>().UfoType);
        }
        Assert.Equal(new[] { 1, 2, 3 }, types.OrderBy(t => t));
    }

    [Fact]
    public void AHitCountsOnceASecondAndOneBallThatBombsStopsEveryBall()
    {
        Play(GameManager.GameType.Training);
        P002Fly page = GameObject.Find("PBase").GetComponent<P002Fly>();
        Transform candy = Find("Art", "candy").transform;
        Transform ufo = Find("Art", "UfoBoss").transform;
        candy.position = Vector3.zero;
        List<Transform> balls = new List<Transform>();
        // Two balls cross from x -4 to 4, at y 0 and y 2; the candy at the origin meets the lower
        // one.
        for (int y = 0; y <= 2; y += 2)
        {
            GameObject ball = Common.InstantiateDump("UI/P002Fly2/Prefabs/ball1", Find("Art", "Level"));
            P002Bullet bullet = ball.GetComponent<P002Bullet>();
            bullet.pathList = new List<Vector3> { new Vector3(-4, y, 0), new Vector3(4, y, 0) };
            ball.transform.position = bullet.pathList[0];
            bullet.StartMove();
            page.mBulletList.Add(ball);
            balls.Add(ball.transform);
        }

        // The ball that meets the candy bombs; the other stops at once and hides 0.2 s later.
        RunUntil(() => mGameManager.P001HitTime > 0);
        Vector3 other = balls[1].position;
        Assert.Contains("animator ball1(Clone) ballOut", UnityHost.Events);
        UnityHost.Run(0.1f);
        // The other ball stops where it was when the first one bombed.
        Assert.Equal(other, balls[1].position);
        // Its "ballHide" comes between 0.1 s and 0.25 s after the hit.
        Assert.DoesNotContain("animator ball1(Clone) ballHide", UnityHost.Events);
        UnityHost.Run(0.15f);
        Assert.Contains("animator ball1(Clone) ballHide", UnityHost.Events);
        foreach (Transform ball in balls)
        {
            // Ending both bomb clips lets the balls be removed.
            UnityHost.ClipEvent(ball.gameObject, "OnBombAniFinish");
        }

        // Within the second after the hit, running into the ufo counts none; after it, one more.
        foreach (int hits in new[] { 1, 2 })
        {
            candy.position = ufo.position;
            UnityHost.Frame();
            Assert.Equal(hits, mGameManager.P001HitTime);
            candy.position = Vector3.zero;
            UnityHost.Run(1);
        }
        // Unity's overloaded equality treats destroyed objects as null.
        Assert.True(balls.TrueForAll(b => b == null));
    }

    [Fact]
    public void ABallThatMissesFliesOnStraightFromItsPathsEndUntilItIsOffScreen()
    {
        Play(GameManager.GameType.Training);
        Find("Art", "candy").transform.position = new Vector3(0, -4, 0);
        GameObject ball = Common.InstantiateDump("UI/P002Fly2/Prefabs/ball1", Find("Art", "Level"));
        P002Bullet bullet = ball.GetComponent<P002Bullet>();
        // The path ends at the origin and the candy waits 4 below it, so the ball misses.
        bullet.pathList = new List<Vector3> { new Vector3(-4, 0, 0), new Vector3(0, 0, 0) };
        ball.transform.position = bullet.pathList[0];
        bullet.StartMove();
        UnityHost.Run(1.3f);
        Assert.Equal(0, ball.transform.position.y, 3);
        // At 1.3 s the ball is at x 2.5, straight on along y 0 past the path's end.
        Assert.Equal(2.5f, ball.transform.position.x, 3);
        RunUntil(() => ball == null);
        // Unity's bool conversion is false for a destroyed object.
        Assert.False(ball);
    }
}
