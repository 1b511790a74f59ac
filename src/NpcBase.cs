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

    // The name of the model's prefab and portrait, e.g. "baker".
    public static string GetModelNameStr(ModelName model)
    {
        return model.ToString().ToLower();
    }

    // The name of the model's sound group, e.g. "BAKER".
    public static string GetModelNameUpperStr(ModelName model)
    {
        return model.ToString().ToUpper();
    }
}
