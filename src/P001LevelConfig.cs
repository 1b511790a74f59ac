using System.Collections.Generic;

/// <summary>
/// One level of the candy flight page: the names of its obstacles in order.
/// </summary>
[System.Serializable]
public class P001LevelConfig
{
    public List<string> level = new List<string>();
}
