/// <summary>
/// The NPC models and their names, as used for the Spine model prefabs.
/// </summary>
public static class NpcBase
{
    public enum ModelName
    {
        None = 0,
        Baker = 1,
        Doctor = 2,
        Farmer = 3,
        Painter = 4,
        Pilot = 5,
        Sailor = 6,
        Teacher = 7
    }

    public static string GetModelNameStr(ModelName model)
    {
        throw new System.NotImplementedException();
    }

    public static string GetModelNameUpperStr(ModelName model)
    {
        throw new System.NotImplementedException();
    }
}
