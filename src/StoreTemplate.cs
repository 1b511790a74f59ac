using System.Collections.Generic;

/// <summary>
/// A store configuration row, looked up by key, holding the in-app purchase id.
/// </summary>
public class StoreTemplate
{
    public string IapId;

    static readonly Dictionary<string, StoreTemplate> mTemplates = new Dictionary<string, StoreTemplate>
    {
        { "GetAll", new StoreTemplate { IapId = "candy.getall" } }
    };

    public static StoreTemplate Tem(string key)
    {
        return mTemplates[key];
    }
}
