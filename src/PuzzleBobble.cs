using System;
using System.Collections.Generic;

/// <summary>
/// Hex grid for the bubble shooter page: rows alternate wide and narrow, row 0 at the bottom, the
/// narrow rows shifted half a slot right. An inserted ball pops its same-tag group of 3 or more
/// (a bomb clears its neighbours), and balls no longer joined to an isTop slot fall.
/// </summary>
public class PuzzleBobble
{
    /// <summary>
    /// One grid slot: the ball's tag and object, and the slot's position in the grid.
    /// </summary>
    public class BallInfo
    {
        public string tag;
        public object userData;
        public bool isTop;
        public bool isWiderRow;
        public int indexInList;
        public int rowIndex;
        public int columnIndex;
    }

    const int MatchCount = 3;

    public List<BallInfo> ballInfosList = new List<BallInfo>();
    int mRowWidth;
    bool mFirstRowWider;

    public static PuzzleBobble Create(int rowWidth, bool firstRowWider)
    {
        return new PuzzleBobble { mRowWidth = rowWidth, mFirstRowWider = firstRowWider };
    }

    public void AddOneStaticBallInfo(BallInfo ballInfo)
    {
        int index = ballInfosList.Count;
        int pairWidth = mRowWidth * 2 - 1;
        int row = index / pairWidth * 2;
        int column = index % pairWidth;
        if (column >= RowWidth(row))
        {
            column -= RowWidth(row);
            row++;
        }
        ballInfo.indexInList = index;
        ballInfo.rowIndex = row;
        ballInfo.columnIndex = column;
        ballInfo.isWiderRow = IsWiderRow(row);
        ballInfosList.Add(ballInfo);
    }

    // Empties the slot in place; an isTop slot stays one.
    public void BlankBallInfo(int indexInList)
    {
        ballInfosList[indexInList].tag = string.Empty;
        ballInfosList[indexInList].userData = null;
    }

    // The slot holding the object, or -1.
    public int GetBallInfoIndex(object userData)
    {
        return ballInfosList.FindIndex(b => ReferenceEquals(b.userData, userData));
    }

    // Every slot within ring hex steps of the slot, the slot itself included, in list order.
    public void GetBallInfoIndexListInTheRing(int indexInList, int ring, ref List<int> result)
    {
        result.Clear();
        BallInfo centre = ballInfosList[indexInList];
        foreach (BallInfo ballInfo in ballInfosList)
        {
            int dy = Math.Abs(ballInfo.rowIndex - centre.rowIndex);
            int dx = Math.Abs(DoubledX(ballInfo) - DoubledX(centre));
            if (dy + Math.Max(0, (dx - dy) / 2) <= ring)
            {
                result.Add(ballInfo.indexInList);
            }
        }
    }

    public int GetLeftBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, -2, 0);
    }

    public int GetRightBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, 2, 0);
    }

    public int GetLeftUpBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, -1, 1);
    }

    public int GetRightUpBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, 1, 1);
    }

    public int GetLeftDownBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, -1, -1);
    }

    public int GetRightDownBallInfoIndex(int indexInList)
    {
        return Neighbour(indexInList, 1, -1);
    }

    // Puts the ball in the slot, then blanks the balls it pops and those left hanging, and hands
    // both lists to the callback at once.
    public void InsertDynamicBallInfo(string tag, object userData, int indexInList, Action<PuzzleBobble, string, object, List<object>, List<object>> callback)
    {
        ballInfosList[indexInList].tag = tag;
        ballInfosList[indexInList].userData = userData;

        List<int> matched;
        if (tag == "bomb")
        {
            matched = new List<int>();
            GetBallInfoIndexListInTheRing(indexInList, 1, ref matched);
            matched.RemoveAll(i => !HasBall(i));
        }
        else
        {
            matched = Connected(new List<int> { indexInList }, i => ballInfosList[i].tag == tag);
            if (matched.Count < MatchCount)
            {
                matched.Clear();
            }
        }
        List<object> matchedList = Blank(matched);

        List<int> tops = ballInfosList.FindAll(b => b.isTop).ConvertAll(b => b.indexInList);
        List<int> joined = Connected(tops, HasBall);
        List<object> willFallList = Blank(ballInfosList.FindAll(b => HasBall(b.indexInList) && !joined.Contains(b.indexInList)).ConvertAll(b => b.indexInList));

        if (callback != null)
        {
            callback(this, tag, userData, matchedList, willFallList);
        }
    }

    int RowWidth(int row)
    {
        return IsWiderRow(row) ? mRowWidth : mRowWidth - 1;
    }

    bool IsWiderRow(int row)
    {
        return (row % 2 == 0) == mFirstRowWider;
    }

    // x in half slots: narrow rows sit half a slot right of the wide ones.
    int DoubledX(BallInfo ballInfo)
    {
        return ballInfo.columnIndex * 2 + (ballInfo.isWiderRow ? 0 : 1);
    }

    int Neighbour(int indexInList, int doubledDx, int dy)
    {
        BallInfo ballInfo = ballInfosList[indexInList];
        int row = ballInfo.rowIndex + dy;
        int doubledX = DoubledX(ballInfo) + doubledDx - (IsWiderRow(row) ? 0 : 1);
        if (row < 0 || doubledX < 0 || doubledX / 2 >= RowWidth(row))
        {
            return -1;
        }
        int index = row / 2 * (mRowWidth * 2 - 1) + (row % 2 == 1 ? RowWidth(row - 1) : 0) + doubledX / 2;
        return index < ballInfosList.Count ? index : -1;
    }

    bool HasBall(int indexInList)
    {
        return !ballInfosList[indexInList].isTop && !string.IsNullOrEmpty(ballInfosList[indexInList].tag);
    }

    // The starts and every slot reached from them through neighbours that pass the test.
    List<int> Connected(List<int> starts, Predicate<int> through)
    {
        List<int> found = new List<int>(starts);
        for (int i = 0; i < found.Count; i++)
        {
            foreach (Func<int, int> neighbour in new Func<int, int>[] { GetLeftBallInfoIndex, GetRightBallInfoIndex, GetLeftUpBallInfoIndex, GetRightUpBallInfoIndex, GetLeftDownBallInfoIndex, GetRightDownBallInfoIndex })
            {
                int next = neighbour(found[i]);
                if (next != -1 && !found.Contains(next) && through(next))
                {
                    found.Add(next);
                }
            }
        }
        return found;
    }

    List<object> Blank(List<int> indices)
    {
        List<object> objects = new List<object>();
        foreach (int index in indices)
        {
            objects.Add(ballInfosList[index].userData);
            BlankBallInfo(index);
        }
        return objects;
    }
}
