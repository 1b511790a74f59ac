/// <summary>
/// The chosen and unlocked house decorations per slot ("monitor", "desk", "phone", "house"); the
/// choice is saved.
/// </summary>
public static class P101DecoBoard
{
    public static int GetCurrentChooseDeco(string decoName)
    {
        throw new System.NotImplementedException();
    }

    public static void SetCurrentChooseDeco(string decoName, int decoNo)
    {
        throw new System.NotImplementedException();
    }

    public static bool IsUnlockDeco(string decoName, int decoNo)
    {
        throw new System.NotImplementedException();
    }
}
