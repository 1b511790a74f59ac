/*
 * Drives the P003 ghost page from start to the next scene through the test host, then checks
 * HfUtils and TouchEventTrigger on their own. Start registers the scene with the given waves, sets
 * the game info and plays, then advances the host until the first wave is up. Ghosts collects the
 * ghosts from the children of the page's spawn points. Shot taps one ghost and checks the candy
 * trigger for that ghost's spawn point. Scores are read from the page's label during play and from
 * GameManager afterwards, and the active scene's name shows where the page went.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P003Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so the host is reset before every test.
    /// </summary>
    public P003Tests()
    {
        UnityHost.Reset();
    }

    // The intro, the first wave's start and its ghosts' appearing.
    static P003 Start(GameManager.GameType gameType, params P003.ConfigInfo[] waves)
    {
        // Registration comes before the game is started, so the scene that starting the game
        // reaches already has these waves.
        P003Scene.Register(waves);
        Singleton<GameManager>.Instance.SetGameInfo(PageNumber.P003, gameType);
        Singleton<GameManager>.Instance.PlayOrFinishGame();
        UnityHost.Run(12);
        return Object.FindObjectOfType<P003>();
    }

    // The ghosts still on their spawn points.
    static List<GameObject> Ghosts(P003 page)
    {
        List<GameObject> ghosts = new List<GameObject>();
        // Only ghosts still parented to a spawn point count, so an empty list means every ghost
        // was shot or has left.
        foreach (Transform point in page.m_GhostPostionTransfomList)
        {
            foreach (Transform ghost in point)
            {
                ghosts.Add(ghost.gameObject);
            }
        }
        return ghosts;
    }

    // Whether the ghost wore a mask when it was tapped.
    static bool Shot(GameObject ghost)
    {
        // The mask is read before the tap, because the tap can break it.
        bool masked = ghost.transform.Find("maskNode").childCount > 0;
        // The spawn point's name gives the number, so "pos4" gives 4 and the expected trigger is
        // "shoot2". Points 1 and 2 expect "shoot3", and points 6 and up expect "shoot1".
        int number = HfUtils.GetNumberIntFromString(ghost.transform.parent.name);
        UnityHost.Tap(ghost);
        string trigger = number <= 2 ? "shoot3" : number <= 5 ? "shoot2" : "shoot1";
        // FindLast takes the newest candy trigger, so a trigger from an earlier shot can't satisfy
        // this check.
        Assert.Equal("animator candy trigger " + trigger, UnityHost.Events.FindLast(e => e.StartsWith("animator candy trigger")));
        return masked;
    }

    [Fact]
    public void OnTheFirstPlayTheHintStopsTimeThenEveryGhostShotScoresAndP004Follows()
    {
        // The asserts below show the first wave as one masked ghost and the second as five ghosts,
        // two of them masked.
        P003 page = Start(GameManager.GameType.Battle, P003Scene.Wave(1, 1, 10), P003Scene.Wave(5, 2, 10));
        UILabel score = page.m_UI_Number.GetComponent<UILabel>();
        GameObject hinted = Ghosts(page)[0];
        // The hint falls on the ghost at pos4.
        Assert.Equal("pos4", hinted.transform.parent.name);
        Assert.True(page.m_HintMask.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // A tap away from the ghost changes nothing while the hint shows, even after 20 s: time
        // stays stopped and the ghost stays.
        UnityHost.Run(20);
        UnityHost.Tap(page.m_GhostPostionTransfomList[0].gameObject);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { hinted }, Ghosts(page));

        // The hinted ghost wears a mask: the tap through the hint breaks it, the next one kills.
        Assert.True(Shot(hinted));
        Assert.Equal(1, Time.timeScale);
        Assert.False(page.m_HintMask.activeSelf);
        // Breaking a mask scores nothing. Only the kill adds a point.
        Assert.Equal("0", score.text);
        Shot(hinted);
        Assert.Empty(Ghosts(page));
        Assert.Equal("1", score.text);

        // The second wave is up two seconds after the first is cleared.
        UnityHost.Run(2);
        Assert.Equal(5, Ghosts(page).Count);
        int masked = 0;
        // Ghosts returns a new list, so ghosts leaving their points as they die don't disturb this
        // loop.
        foreach (GameObject ghost in Ghosts(page))
        {
            if (Shot(ghost))
            {
                masked++;
                Shot(ghost);
            }
        }
        Assert.Equal(2, masked);
        // One from the first wave plus five from the second makes 6.
        Assert.Equal("6", score.text);
        Assert.False(page.m_HintMask.activeSelf);
        UnityHost.Run(5);
        Assert.Equal(6, Singleton<GameManager>.Instance.P003Score);
        // A battle goes on to the P004 scene.
        Assert.Equal("P004Ghost2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AWaveWhoseGhostsAllLeaveAlsoFinishesThePageAndTrainingGoesBackToTheMenu()
    {
        // With this global flag saved as true, the page starts without the hint: time runs and the
        // mask stays hidden.
        DataManager.instance.SaveGlobleData("IsFirstPlay_P003", true);
        P003 page = Start(GameManager.GameType.Training, P003Scene.Wave(1, 0, 5));
        Assert.Equal(1, Time.timeScale);
        Assert.False(page.m_HintMask.activeSelf);
        Assert.Single(Ghosts(page));
        // Four seconds later the untouched ghost has left its point, and that alone ends the page.
        UnityHost.Run(4);
        Assert.Empty(Ghosts(page));
        Assert.True(page.m_UI_Finish.activeSelf);
        Assert.Contains("sound win", UnityHost.Events);
        Assert.DoesNotContain("sound p003_vo03", UnityHost.Events);
        UnityHost.Run(5);
        // No ghost was shot, so the score stays 0, and a training game returns to the training
        // menu.
        Assert.Equal(0, Singleton<GameManager>.Instance.P003Score);
        Assert.Equal("P102MainTraining", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HfUtilsPicksParsesSpacesAndFindsChildren()
    {
        List<int> list = new List<int> { 1, 2, 3 };
        // Asking for five from three returns each of the three once, so the count is capped at the
        // list's length.
        Assert.Equal(new[] { 1, 2, 3 }, HfUtils.GetRandomListFromList(list, 5).ToArray().OrderBy(i => i));
        Assert.Empty(HfUtils.GetRandomListFromList(list, 0));
        List<int> two = HfUtils.GetRandomListFromList(list, 2);
        // Two picks are distinct and come from the list.
        Assert.Equal(2, two.Distinct().Count());
        Assert.Subset(new HashSet<int>(list), new HashSet<int>(two));

        // The digits in a name are parsed: "ghostBoss2(Clone)" gives 2 and "pos10" gives 10. A
        // name with no digits gives -1.
        Assert.Equal(2, HfUtils.GetNumberIntFromString("ghostBoss2(Clone)"));
        Assert.Equal(10, HfUtils.GetNumberIntFromString("pos10"));
        Assert.Equal(-1, HfUtils.GetNumberIntFromString("ghost"));

        List<Vector3> corner = new List<Vector3> { Vector3.zero, new Vector3(1, 0, 0), new Vector3(1, 1, 0) };
        // A corner path of two unit legs at step 0.5 gives five points. Along x they are 0, 0.5,
        // 1, and then up y they are 0.5, 1, so both ends and the corner are included.
        Assert.Equal(new[] { 0f, 0.5f, 1f, 1f, 1f }, HfUtils.LerpPath(corner, 0.5f).Select(p => p.x));
        Assert.Equal(new[] { 0f, 0f, 0f, 0.5f, 1f }, HfUtils.LerpPath(corner, 0.5f).Select(p => p.y));
        Assert.Equal(3, HfUtils.LerpPath(new List<Vector3> { Vector3.zero, new Vector3(1.2f, 0, 0) }, 0.5f).Count);

        // The tree is root → board1 → (point1, text → point2, which is inactive), and root →
        // point3, text.
        GameObject root = new GameObject("root");
        GameObject board = TitleScene.Child(root, "board1");
        TitleScene.Child(board, "point1");
        GameObject text = TitleScene.Child(board, "text");
        TitleScene.Child(text, "point2").SetActive(false);
        TitleScene.Child(root, "point3");
        TitleScene.Child(root, "text");
        // Only direct children are returned, in child order.
        Assert.Equal(new[] { "board1", "point3", "text" }, HfUtils.GetChildren(root.transform).Select(t => t.name));
        Assert.Single(HfUtils.GetChildrenByName(root.transform, "text"));
        // Only point3 is a direct child whose name starts with "point".
        Assert.Single(HfUtils.GetChildrenByNameStartsWith(root.transform, "point"));
        // The recursive search includes the inactive point2 and goes depth first, so board1's
        // subtree comes before point3.
        Assert.Equal(new[] { "point1", "point2", "point3" }, HfUtils.GetChildrenByNameStartsWithRecursively(root.transform, "point").Select(t => t.name));
        // "ext" matches both objects named "text", the nested one and the direct one.
        Assert.Equal(2, HfUtils.GetChildrenByNameContainsRecursively(root.transform, "ext").Count);
        // The nested text under board1 is found before root's own "text", so the first match in
        // depth-first order wins.
        Assert.Same(text.transform, HfUtils.GetChildByNameRecursively(root.transform, "text"));
        Assert.Null(HfUtils.GetChildByNameRecursively(root.transform, "none"));
    }

    [Fact]
    public void MovesAndTheEndGoToWhereTheTouchBeganUnlessItIsBroken()
    {
        TitleScene.UIRoot();
        List<string> log = new List<string>();
        GameObject art = new GameObject("Art");
        GameObject a = P101Scene.Button(art, "a", 0, 0);
        GameObject b = P101Scene.Button(art, "b", 3, 0);
        foreach (GameObject go in new[] { a, b })
        {
            // GetTrigger returns the same component on every call, so handlers added later in the
            // test land on the same trigger.
            TouchEventTrigger trigger = TouchEventTrigger.GetTrigger(go);
            Assert.Same(trigger, TouchEventTrigger.GetTrigger(go));
            trigger.onTouchBegan += (g, data) => log.Add(g.name + " began " + data.worldPosition.x);
            trigger.onTouchMoved += (g, data) => log.Add(g.name + " moved " + data.worldPosition.x);
            trigger.onTouchEnded += (g, data) => log.Add(g.name + " ended " + data.worldPosition.x);
        }
        // The touch begins on a at x 0 and ends over b at x 3. Moved and ended still go to a, and
        // b logs nothing.
        UnityHost.Press(Vector3.zero);
        UnityHost.Move(new Vector3(3, 0, 0));
        UnityHost.Release(new Vector3(3, 0, 0));
        Assert.Equal(new[] { "a began 0", "a moved 3", "a ended 3" }, log);

        log.Clear();
        // This handler is added after the logging one, so b's began is logged and then its moved
        // and ended events are cut off. The second press logs began again, so the cut-off ends
        // with that touch.
        TouchEventTrigger.GetTrigger(b).onTouchBegan += (g, data) => data.trigger.BreakMovedAndEnded();
        UnityHost.Press(new Vector3(3, 0, 0));
        UnityHost.Move(Vector3.zero);
        UnityHost.Release(Vector3.zero);
        UnityHost.Press(new Vector3(3, 0, 0));
        Assert.Equal(new[] { "b began 3", "b began 3" }, log);
    }
}
