/// <summary>
/// Global data that persists across sessions, such as the first-play flags of the games.
/// </summary>
public class DataManager
{
    public static DataManager instance;

    public bool ContainsGlobleData(string key)
    {
        throw new System.NotImplementedException();
    }

    public void SaveGlobleData(string key, object value)
    {
        throw new System.NotImplementedException();
    }
}
