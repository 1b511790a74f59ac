/// <summary>
/// A house decoration configuration row, looked up by "slot:number", holding its heart price.
/// </summary>
public class HouseDecoTemplate
{
    public int value;

    public static HouseDecoTemplate Tem(string key)
    {
        throw new System.NotImplementedException();
    }
}
