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
    public List<object> filledGridUserDataList = new List<object>();

    public static Fill Create(int gridWidth)
    {
        throw new System.NotImplementedException();
    }

    public void AddOneGridInfo(GridInfo gridInfo)
    {
        throw new System.NotImplementedException();
    }

    public void FillGrid(object userData, System.Action<Fill, object, object> callback)
    {
        throw new System.NotImplementedException();
    }

    public void BackFlowGrid(object userData, System.Action<Fill, object, List<object>> callback)
    {
        throw new System.NotImplementedException();
    }

    public bool IsActive(object userData)
    {
        throw new System.NotImplementedException();
    }

    public bool IsFinished()
    {
        throw new System.NotImplementedException();
    }
}
