/// <summary>
/// A store configuration row, looked up by key, holding the in-app purchase id.
/// </summary>
public class StoreTemplate
{
    public string IapId;

    public static StoreTemplate Tem(string key)
    {
        throw new System.NotImplementedException();
    }
}
