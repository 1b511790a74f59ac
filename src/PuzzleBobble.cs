using System.Collections.Generic;

/// <summary>
/// Hex grid for the bubble shooter page: rows alternate wide and narrow, inserted balls resolve
/// same-tag groups, and balls cut loose from the top fall.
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

    public List<BallInfo> ballInfosList = new List<BallInfo>();

    public static PuzzleBobble Create(int rowWidth, bool p2)
    {
        throw new System.NotImplementedException();
    }

    public void AddOneStaticBallInfo(BallInfo ballInfo)
    {
        throw new System.NotImplementedException();
    }

    public void BlankBallInfo(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetBallInfoIndex(object userData)
    {
        throw new System.NotImplementedException();
    }

    public void GetBallInfoIndexListInTheRing(int indexInList, int ring, ref List<int> result)
    {
        throw new System.NotImplementedException();
    }

    public int GetLeftBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetRightBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetLeftUpBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetRightUpBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetLeftDownBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public int GetRightDownBallInfoIndex(int indexInList)
    {
        throw new System.NotImplementedException();
    }

    public void InsertDynamicBallInfo(string tag, object userData, int indexInList, System.Action<PuzzleBobble, string, object, List<object>, List<object>> callback)
    {
        throw new System.NotImplementedException();
    }
}
