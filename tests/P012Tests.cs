/*
 * Plays the P012 bubble page through the test host, then checks the PuzzleBobble grid on its own.
 * Start opens the page from the training menu. Buy marks the GetAll purchase and tells the store.
 * Aim drags on the touch area from the shoot point toward a target. Play picks the best free slot
 * by predicting where the spinning board will be when the ball arrives, and Popped scores a slot
 * on a copy of the board. Grid, Put, Insert and Ring build the page's 247-slot grid and report
 * results as strings of slot indices.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P012Tests
{
    public P012Tests()
    {
        UnityHost.Reset();
    }

    // The training menu's icon 12: the boss drops in, the first round starts and a ball is in hand.
    static P012 Start()
    {
        P012Scene.Register();
        Singleton<GameManager>.Instance.SetGameInfo(PageNumber.P012, GameManager.GameType.Training);
        Singleton<GameManager>.Instance.PlayOrFinishGame();
        UnityHost.Run(11);
        return Object.FindObjectOfType<P012>();
    }

    static void Buy()
    {
        SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
        Store.NotifyPurchasedCallback();
    }

    // A drag on the touch area from the shoot point toward the target, released there.
    static void Aim(P012 page, Vector3 target, bool release = true)
    {
        Vector3 from = page.m_ShootPoint.transform.position;
        Vector3 direction = (target - from).normalized;
        // The press is one unit and the move two units from the shoot point toward the target, so
        // only the direction matters, not the distance.
        UnityHost.Press(from + direction);
        UnityHost.Move(from + direction * 2);
        if (release)
        {
            UnityHost.Release(from + direction * 2);
        }
    }

    // Shoots the held ball at the free slot where it does most: next to the core, else where it
    // pops most, else beside most of its colour. Only slots with a clear way from the shoot point
    // count, and the aim leads the board's spin over the throw and the flight.
    static void Play(P012 page)
    {
        PuzzleBobble pb = page.m_PB;
        Transform node = page.m_BobbleNode.transform;
        Vector3 core = page.m_BossNode.transform.position;
        Vector3 from = page.m_ShootPoint.transform.position;
        float z = node.eulerAngles.z;
        UnityHost.Frame();
        // The change in angle over one frame is wrapped into −180..180 and turned into radians per
        // second. For example, going from 359 to 1 degree gives (1 − 359 + 540) % 360 − 180 = 2
        // degrees.
        float spin = ((node.eulerAngles.z - z + 540) % 360 - 180) / UnityHost.FrameTime * Mathf.PI / 180;
        // The held ball's tag is its colour, compared with the board's tags when scoring.
        string tag = page.m_BallFollower.transform.GetChild(0).GetComponent<P012Ball>().tag;
        System.Func<PuzzleBobble.BallInfo, float, Vector3> at = (slot, lead) =>
        {
            // A slot's local position is its column, shifted 0.5 on narrow rows, by its row times
            // 0.5 / tan 30° (about 0.866), the spacing of packed unit balls. It is then taken to
            // world space relative to the core.
            Vector3 p = node.TransformPoint(new Vector3(slot.columnIndex + (slot.isWiderRow ? 0 : 0.5f), slot.rowIndex * 0.5f / Mathf.Tan(Mathf.PI / 6))) - core;
            // The offset is turned about the core by the spin over the flight time plus three
            // frames and 10/60 s more.
            float a = spin * (lead + 3 * UnityHost.FrameTime + 10f / 60);
            return core + new Vector3(p.x * Mathf.Cos(a) - p.y * Mathf.Sin(a), p.x * Mathf.Sin(a) + p.y * Mathf.Cos(a));
        };
        Vector3 aim = Vector3.zero;
        int bestScore = -1;
        foreach (PuzzleBobble.BallInfo slot in pb.ballInfosList)
        {
            List<int> ring = new List<int>();
            pb.GetBallInfoIndexListInTheRing(slot.indexInList, 1, ref ring);
            // The ring of 1 includes the slot itself. Filled slots, and empty slots with no filled
            // neighbour, can't take the ball.
            if (slot.userData != null || !ring.Exists(i => pb.ballInfosList[i].userData != null))
            {
                continue;
            }
            // The flight time is the straight distance to the slot's current place divided by the
            // ball speed. The target is then predicted once with that time.
            float lead = Vector3.Distance(from, at(slot, 0)) / page.m_BallSpeed;
            Vector3 target = at(slot, lead);
            Vector3 way = target - from;
            // The shot touches its slot's neighbours only at its end, and nothing else on its way.
            System.Func<Vector3, float> miss = q => Vector3.Distance(from + way * Mathf.Clamp01(Dot(q - from, way) / Dot(way, way)), q);
            // A filled neighbour may come within 0.97 of the path, since it touches only at the
            // end. Any other filled ball must stay more than 1.05 away.
            if (pb.ballInfosList.Exists(b => b.userData != null && miss(at(b, lead)) <= (ring.Contains(b.indexInList) ? 0.97f : 1.05f)))
            {
                continue;
            }
            // A slot beside the core's ring scores 1000. Otherwise a slot scores 10 per popped
            // ball plus one per same-tag neighbour, so popping 3 with one same neighbour scores
            // 31.
            int score = ring.Exists(i => pb.ballInfosList[i].isTop) ? 1000 : 10 * Popped(pb, tag, slot.indexInList) + ring.Count(i => pb.ballInfosList[i].tag == tag);
            if (score > bestScore)
            {
                aim = target;
                bestScore = score;
            }
        }
        // If no slot is reachable, nothing is thrown, and the test's loop calls again later.
        if (bestScore >= 0)
        {
            Aim(page, aim);
        }
    }

    static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y;
    }

    static int Popped(PuzzleBobble pb, string tag, int index)
    {
        // The copy uses the same grid shape and keeps each slot's tag, userData and isTop, so the
        // trial insert goes into the copy instead of the page's board.
        PuzzleBobble copy = PuzzleBobble.Create(15, true);
        foreach (PuzzleBobble.BallInfo b in pb.ballInfosList)
        {
            copy.AddOneStaticBallInfo(new PuzzleBobble.BallInfo { tag = b.tag, userData = b.userData, isTop = b.isTop });
        }
        int popped = 0;
        // If the callback never runs, the result stays 0.
        copy.InsertDynamicBallInfo(tag, tag, index, (p, t, o, matched, fall) => popped = matched.Count);
        return popped;
    }

    [Fact]
    public void AfterThePurchaseAnAimedShotNextToTheCoreHitsTheBossAndTheLastHitEndsTheGame()
    {
        P012 page = Start();
        Vector3 core = page.m_BossNode.transform.position;
        UITexture bar = page.m_UI_Bar.transform.Find("bar").GetComponent<UITexture>();
        // The core is the boss node's position set by the scene.
        Assert.Equal(new Vector3(0, 1, 0), core);
        Assert.Equal(1, bar.fillAmount);
        Assert.Single(HfUtils.GetChildren(page.m_BallFollower.transform));
        // Before the purchase, an aimed release throws nothing.
        Aim(page, core);
        UnityHost.Run(1);
        Assert.DoesNotContain("sound p011_throwPop", UnityHost.Events);

        Buy();
        // Aimed at the right wall, the dots bounce back toward the left.
        Aim(page, page.m_ShootPoint.transform.position + new Vector3(2, 1, 0), false);
        List<float> dots = HfUtils.GetChildren(page.m_DotsNode.transform).ConvertAll(t => t.position.x);
        Assert.InRange(dots.Max(), 7, 7.5f);
        Assert.InRange(dots.Min(), -7.5f, -7);
        // A bank shot off the right wall: released toward the core's mirror image, it bounces and
        // sticks next to the core.
        GameObject shot = page.m_BallFollower.transform.GetChild(0).gameObject;
        // The core is at x 0, so the mirror point is (14, 1).
        Vector3 bank = new Vector3(14 - core.x, core.y, 0);
        UnityHost.Move(bank);
        UnityHost.Release(bank);
        Assert.Empty(HfUtils.GetChildren(page.m_DotsNode.transform));
        float right = 0;
        // The shot has landed once it is parented to the bobble node, and it must do so within 75
        // frames.
        for (int i = 0; shot.transform.parent != page.m_BobbleNode.transform; i++)
        {
            Assert.True(i < 75);
            UnityHost.Frame();
            right = Mathf.Max(right, shot.transform.position.x);
        }
        // Its farthest right point, between 6.5 and 7.5, shows it reached the right wall.
        Assert.InRange(right, 6.5f, 7.5f);
        UnityHost.Run(0.5f);
        Assert.Contains("sound p011_throwPop", UnityHost.Events);
        // One hit on the boss takes a quarter of the bar.
        Assert.Equal(0.75f, bar.fillAmount, 3);

        // The next round rings the core with 12 bubbles and hands out the next ball; a way to the
        // core has to be popped.
        UnityHost.Run(7);
        Assert.Equal(12, page.m_PB.ballInfosList.Count(b => !string.IsNullOrEmpty(b.tag)));
        Assert.Single(HfUtils.GetChildren(page.m_BallFollower.transform));
        // The loop plays until the hit count reaches zero, with at most 200 steps.
        for (int i = 0; page.m_HitCount > 0; i++)
        {
            Assert.True(i < 200);
            UnityHost.Run(0.1f);
            // A new ball can be thrown 0.5 s after it is handed out.
            if (page.m_BallFollower.transform.childCount > 0)
            {
                UnityHost.Run(0.5f);
            }
            if (page.m_BallFollower.transform.childCount > 0)
            {
                Play(page);
            }
        }
        UnityHost.Run(1);
        Assert.Equal(0, bar.fillAmount, 3);
        UnityHost.Run(9);
        Assert.Contains("sound win", UnityHost.Events);
        Assert.True(Singleton<GameManager>.Instance.P011Time > 0);
        Assert.Equal("P102MainTraining", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AShotWhoseNeighbourIsOffTheGridIsDroppedAndANewBallComes()
    {
        // Here the purchase comes before the page starts.
        Buy();
        P012 page = Start();
        // A bubble in the bottom row, as a summon places one.
        GameObject edge = Object.Instantiate(Resources.Load<GameObject>(P012Scene.Prefabs + "red"), page.m_BobbleNode.transform, false);
        // With unit columns and no shift on the wide bottom row, local (7, 0) is slot 7: row 0,
        // column 7.
        edge.transform.localPosition = new Vector3(7, 0, 0);
        // The bubble is marked as inserted and put into slot 7, so the grid treats it as placed.
        edge.GetComponent<P012Ball>().status = P012Ball.BallStatus.INSERT;
        page.m_PB.ballInfosList[7].tag = "red";
        page.m_PB.ballInfosList[7].userData = edge;
        GameObject shot = page.m_BallFollower.transform.GetChild(0).gameObject;
        // The board spins: the shot goes up when the bubble passes below the core.
        while (Mathf.Abs(edge.transform.position.x) > 0.2f || edge.transform.position.y > 0)
        {
            UnityHost.Frame();
        }
        Aim(page, edge.transform.position);
        UnityHost.Run(1);
        // Unity's == makes a destroyed object equal null, so the dropped shot is gone.
        Assert.True(shot == null);
        // The bubble stays in slot 7 after the dropped shot.
        Assert.Same(edge, page.m_PB.ballInfosList[7].userData);
        Assert.Single(HfUtils.GetChildren(page.m_BallFollower.transform));
        Aim(page, edge.transform.position + new Vector3(0, 3, 0));
        // Two throw sounds: the dropped shot and the new ball thrown now.
        Assert.Equal(2, UnityHost.Events.Count(e => e == "sound p011_throwPop"));
    }

    // The page's grid: 247 blank slots, the core's ring marked isTop.
    static PuzzleBobble Grid()
    {
        // Seventeen rows alternating 15 and 14 wide give 9×15 + 8×14 = 247. Slot 123 is row 8
        // (after 116 slots), column 7: the middle.
        PuzzleBobble pb = PuzzleBobble.Create(15, true);
        for (int i = 0; i < 247; i++)
        {
            pb.AddOneStaticBallInfo(new PuzzleBobble.BallInfo { tag = "" });
        }
        List<int> core = new List<int>();
        pb.GetBallInfoIndexListInTheRing(123, 1, ref core);
        // The core's ring is the seven slots around and including 123.
        core.ForEach(i => pb.ballInfosList[i].isTop = true);
        return pb;
    }

    static void Put(PuzzleBobble pb, int index, string tag)
    {
        pb.ballInfosList[index].tag = tag;
        // Storing the index as userData lets Insert report the slots that matched or fell.
        pb.ballInfosList[index].userData = index.ToString();
    }

    // The matched and falling slots' former objects, from inserting the tag at the slot.
    static string Insert(PuzzleBobble pb, int index, string tag)
    {
        string result = null;
        pb.InsertDynamicBallInfo(tag, index.ToString(), index, (p, t, o, matched, fall) =>
            result = string.Join(" ", matched.Cast<string>().OrderBy(int.Parse)) + " / " + string.Join(" ", fall.Cast<string>()));
        return result;
    }

    static string Ring(PuzzleBobble pb, int index, int n)
    {
        List<int> ring = new List<int>();
        pb.GetBallInfoIndexListInTheRing(index, n, ref ring);
        return string.Join(" ", ring);
    }

    [Fact]
    public void RowsAlternate15And14WideFromTheBottomAndNeighboursAreMinusOneOffTheGrid()
    {
        PuzzleBobble pb = Grid();
        Assert.Equal(247, pb.ballInfosList.Count);
        // For example, 15 is the first slot of row 1, a narrow row, and 29 starts row 2, a wide
        // row again.
        Assert.Equal(new[] { "0 0 True", "0 14 True", "1 0 False", "1 13 False", "2 0 True", "8 7 True", "16 14 True" },
            new[] { 0, 14, 15, 28, 29, 123, 246 }.Select(i => pb.ballInfosList[i]).Select(b => b.rowIndex + " " + b.columnIndex + " " + b.isWiderRow));

        System.Func<int, string> around = i => string.Join(" ", pb.GetLeftBallInfoIndex(i), pb.GetRightBallInfoIndex(i), pb.GetLeftUpBallInfoIndex(i),
            pb.GetRightUpBallInfoIndex(i), pb.GetLeftDownBallInfoIndex(i), pb.GetRightDownBallInfoIndex(i));
        // The order is left, right, left-up, right-up, left-down, right-down. From a wide row, up
        // and down reach columns c − 1 and c of the narrow rows. From 123 that is 137, 138 above
        // and 108, 109 below.
        Assert.Equal("122 124 137 138 108 109", around(123));
        Assert.Equal("-1 1 -1 15 -1 -1", around(0));
        Assert.Equal("13 -1 28 -1 -1 -1", around(14));
        // From a narrow row, the rows above and below use columns c and c + 1, so slot 15 reaches
        // 29, 30 and 0, 1.
        Assert.Equal("-1 16 29 30 0 1", around(15));
        Assert.Equal("27 -1 42 43 13 14", around(28));
        Assert.Equal("245 -1 -1 -1 231 -1", around(246));

        Assert.Equal("108 109 122 123 124 137 138", Ring(pb, 123, 1));
        // Full rings hold 1 + 3n(n + 1) slots: 7, 19 and 37.
        Assert.Equal(new[] { 19, 37 }, new[] { 2, 3 }.Select(n => Ring(pb, 123, n).Split(' ').Length));
        // Slot 7 is in the bottom row, so the 15 places below the grid drop out of its ring of 3.
        Assert.Equal(37 - 15, Ring(pb, 7, 3).Split(' ').Length);
    }

    [Fact]
    public void ThreeOfATagPopTwoDoNotBallsCutOffFallAndABombClearsAroundIt()
    {
        PuzzleBobble pb = Grid();
        Put(pb, 93, "red");
        Put(pb, 79, "green");
        // Two reds don't pop, and nothing falls.
        Assert.Equal(" / ", Insert(pb, 94, "red"));
        Assert.Equal("red", pb.ballInfosList[94].tag);
        Assert.Equal(94, pb.GetBallInfoIndex(pb.ballInfosList[94].userData));
        // Three reds pop. Green 79, in row 5, hung only from 93 and 94 and isn't beside the core,
        // so it falls.
        Assert.Equal("93 94 95 / 79", Insert(pb, 95, "red"));
        Assert.All(new[] { 79, 93, 94, 95 }, i => Assert.True(pb.ballInfosList[i].tag == "" && pb.ballInfosList[i].userData == null));
        Assert.Equal(-1, pb.GetBallInfoIndex("94"));

        Put(pb, 92, "yellow");
        Put(pb, 93, "red");
        Put(pb, 95, "green");
        Put(pb, 80, "purple");
        // The bomb clears its ring: 79, 80, 93, 94, 95, 108, 109. Only the filled ones match.
        // Yellow 92, left of 93, is cut off and falls.
        Assert.Equal("80 93 94 95 / 92", Insert(pb, 94, "bomb"));
        Assert.True(pb.ballInfosList[109].isTop);
        Assert.Equal(0, pb.ballInfosList.Count(b => b.tag != ""));
    }
}
