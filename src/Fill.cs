using System.Collections.Generic;

/// <summary>
/// Grid path fill for the path-tracing rooms: a path grows from the ACTIVE cell through
/// neighbouring cells, can back up, and is finished when every non-BLANK cell is on it.
/// </summary>
public class Fill
{
    public enum GridStatus
    {
        BLANK,
        ACTIVE,
        NORMAL
    }

    /// <summary>
    /// One grid cell: its status, its user data and its row and column.
    /// </summary>
    public class GridInfo
    {
        public GridStatus GridStatus;
        public object userData;
        public int rowIndex;
        public int columnIndex;
    }

    public List<GridInfo> gridInfos = new List<GridInfo>();
    // The path from the ACTIVE cell to the head, as the cells' user data.
    public List<object> filledGridUserDataList = new List<object>();
    int mGridWidth;

    public static Fill Create(int gridWidth)
    {
        return new Fill { mGridWidth = gridWidth };
    }

    // Cells are added row by row, gridWidth to a row. The ACTIVE cell starts the path.
    public void AddOneGridInfo(GridInfo gridInfo)
    {
        gridInfo.rowIndex = gridInfos.Count / mGridWidth;
        gridInfo.columnIndex = gridInfos.Count % mGridWidth;
        gridInfos.Add(gridInfo);
        if (gridInfo.GridStatus == GridStatus.ACTIVE)
        {
            filledGridUserDataList.Add(gridInfo.userData);
        }
    }

    // A cell that is not BLANK, not yet on the path and beside the head becomes the new head.
    public void FillGrid(object userData, System.Action<Fill, object, object> callback)
    {
        GridInfo gridInfo = Find(userData);
        if (gridInfo.GridStatus == GridStatus.BLANK || filledGridUserDataList.Contains(userData))
        {
            return;
        }
        object lastActive = filledGridUserDataList[filledGridUserDataList.Count - 1];
        GridInfo head = Find(lastActive);
        if (System.Math.Abs(head.rowIndex - gridInfo.rowIndex) + System.Math.Abs(head.columnIndex - gridInfo.columnIndex) != 1)
        {
            return;
        }
        filledGridUserDataList.Add(userData);
        callback(this, userData, lastActive);
    }

    // A cell on the path behind the head becomes the head again; the cells after it are removed.
    public void BackFlowGrid(object userData, System.Action<Fill, object, List<object>> callback)
    {
        int index = filledGridUserDataList.IndexOf(userData);
        if (index < 0 || index == filledGridUserDataList.Count - 1)
        {
            return;
        }
        List<object> removed = filledGridUserDataList.GetRange(index + 1, filledGridUserDataList.Count - index - 1);
        filledGridUserDataList.RemoveRange(index + 1, removed.Count);
        callback(this, userData, removed);
    }

    public bool IsActive(object userData)
    {
        return filledGridUserDataList.Count > 0 && Equals(filledGridUserDataList[filledGridUserDataList.Count - 1], userData);
    }

    public bool IsFinished()
    {
        return gridInfos.TrueForAll(g => g.GridStatus == GridStatus.BLANK || filledGridUserDataList.Contains(g.userData));
    }

    GridInfo Find(object userData)
    {
        return gridInfos.Find(g => Equals(g.userData, userData));
    }
}
