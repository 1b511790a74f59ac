/*
 * Plays P005 by dragging over each room's hint path, then tests the Fill path rules on a small
 * grid. JunkNode finds room n's house by the name "mainHouse" + n. Room and Drag read the Fill and
 * the config number stored as user data on that junk node. Drag maps the config's path indices to
 * tile positions through each grid cell's userData, then presses on the first, moves through the
 * rest and releases on the last. Grid builds a 3-wide, two-row Fill whose cells carry the letters
 * a to f and fills the given cells in order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P005Tests
{
    public P005Tests()
    {
        UnityHost.Reset();
    }

    static Transform JunkNode(int room)
    {
        return GameObject.Find("mainHouse" + room).transform.Find("junkNode");
    }

    static Fill Room(int room)
    {
        return (Fill)DataManagerShortcuts.GetUserData(JunkNode(room), "FillObject");
    }

    // Drags from the start tile over the room's hint path.
    static void Drag(P005 page, int room)
    {
        int config = (int)DataManagerShortcuts.GetUserData(JunkNode(room), "ConfigNumber");
        // Each grid cell's userData is its tile GameObject, so its position is where the drag
        // passes.
        List<Vector3> points = page.m_PathConfig[config].path.Select(i => ((GameObject)Room(room).gridInfos[i].userData).transform.position).ToList();
        UnityHost.Press(points[0]);
        foreach (Vector3 point in points.Skip(1))
        {
            UnityHost.Move(point);
        }
        UnityHost.Release(points.Last());
    }

    [Fact]
    public void OnTheFirstPlayTheTutorialRoomIsFreeTheNextWaitsForThePurchaseAndTheLastEndsTheBattle()
    {
        P005Scene.Register();
        Singleton<GameManager>.Instance.SetGameInfo(PageNumber.P005, GameManager.GameType.Battle);
        Singleton<GameManager>.Instance.PlayOrFinishGame();
        UnityHost.Run(12);
        P005 page = Object.FindObjectOfType<P005>();
        Assert.Equal(0, (int)DataManagerShortcuts.GetUserData(JunkNode(0), "ConfigNumber"));
        // At the start there is no house 6; the loop below completes rooms 0 to 5.
        Assert.Null(GameObject.Find("mainHouse6"));

        Drag(page, 0);
        Assert.True(Room(0).IsFinished());
        // The tutorial's row path 0, 1, 2 has two steps, and each step leaves one line.
        Assert.Equal(2, HfUtils.GetChildrenByName(JunkNode(0), "line").Count);
        UnityHost.Run(8);
        // Eight seconds after the room is done, the camera has moved to x 13.63, checked to three
        // decimals.
        Assert.Equal(13.63f, Camera.main.transform.position.x, 3);

        Drag(page, 1);
        // Before the purchase, a drag over room 1 leaves only the start tile filled.
        Assert.Single(Room(1).filledGridUserDataList);
        SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
        Store.NotifyPurchasedCallback();
        // Room 1 is dragged again after the purchase, and finishing room 5 ends the battle.
        for (int room = 1; room < 6; room++)
        {
            Drag(page, room);
            Assert.True(Room(room).IsFinished());
            UnityHost.Run(8);
        }
        Assert.True(Singleton<GameManager>.Instance.P005Time > 0);
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
    }

    // a (start) b c
    // d (hole)  e f
    static Fill Grid(params string[] path)
    {
        // With width 3, six cells make two rows, so cell 5 (f) is row 1, column 2.
        Fill fill = Fill.Create(3);
        Fill.GridStatus[] status = { Fill.GridStatus.ACTIVE, Fill.GridStatus.NORMAL, Fill.GridStatus.NORMAL, Fill.GridStatus.BLANK, Fill.GridStatus.NORMAL, Fill.GridStatus.NORMAL };
        for (int i = 0; i < 6; i++)
        {
            fill.AddOneGridInfo(new Fill.GridInfo { GridStatus = status[i], userData = "abcdef".Substring(i, 1) });
        }
        foreach (string cell in path)
        {
            // Cells are filled one by one, each as its own step, and the callback is ignored.
            fill.FillGrid(cell, delegate { });
        }
        return fill;
    }

    [Fact]
    public void ThePathGrowsFromTheStartTileOnlyToANewNeighbourOfTheHead()
    {
        Fill.Create(0);
        Fill fill = Grid();
        // The ACTIVE cell is on the path before any fill.
        Assert.Equal(new object[] { "a" }, fill.filledGridUserDataList);
        Assert.True(fill.IsActive("a"));
        Assert.Equal(new[] { 1, 2 }, new[] { fill.gridInfos[5].rowIndex, fill.gridInfos[5].columnIndex });

        List<string> filled = new List<string>();
        foreach (char cell in "dfbabecfc")
        {
            // The callback gets the new head and the previous one, logged as "previous>new".
            fill.FillGrid(cell.ToString(), (f, active, lastActive) => filled.Add(lastActive + ">" + active));
        }
        // d is a hole, f and (from e) c are off the head, a and b are on the path already.
        Assert.Equal(new[] { "a>b", "b>e", "e>f", "f>c" }, filled);
        Assert.Equal(new object[] { "a", "b", "e", "f", "c" }, fill.filledGridUserDataList);
        Assert.True(fill.IsActive("c"));
        Assert.False(fill.IsActive("f"));
        Assert.True(fill.IsFinished());
        // Without c, the path covers only four of the five non-blank cells.
        Assert.False(Grid("b", "e", "f").IsFinished());
    }

    [Fact]
    public void BackFlowCutsThePathBackToTheCellAndReportsTheRemovedOnes()
    {
        // The path is a b e f c. Backing to c (the head) or d (a hole) reports nothing. Backing to
        // b makes b the head and reports e, f, c as removed, in path order.
        Fill fill = Grid("b", "e", "f", "c");
        List<string> cut = new List<string>();
        foreach (char cell in "cdb")
        {
            fill.BackFlowGrid(cell.ToString(), (f, active, removed) => cut.Add(active + ":" + string.Concat(removed)));
        }
        Assert.Equal(new[] { "b:efc" }, cut);
        Assert.Equal(new object[] { "a", "b" }, fill.filledGridUserDataList);
        Assert.True(fill.IsActive("b"));
        Assert.False(fill.IsFinished());
    }
}
