using System.Collections.Generic;

/// <summary>
/// A house decoration configuration row, looked up by "slot:number", holding its heart price.
/// </summary>
public class HouseDecoTemplate
{
    public int value;

    // The heart prices of decorations 1 to 7 of each slot; the first of each is the free one.
    static readonly Dictionary<string, int[]> mPrices = new Dictionary<string, int[]>
    {
        { "phone", new[] { 0, 3, 5, 8, 10, 12, 15 } },
        { "monitor", new[] { 0, 4, 6, 9, 11, 13, 16 } },
        { "desk", new[] { 0, 5, 7, 10, 12, 14, 18 } }
    };

    public static HouseDecoTemplate Tem(string key)
    {
        string[] parts = key.Split(':');
        return new HouseDecoTemplate { value = mPrices[parts[0]][int.Parse(parts[1]) - 1] };
    }
}
