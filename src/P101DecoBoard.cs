using UnityEngine;

/// <summary>
/// The chosen and unlocked house decorations per slot ("monitor", "desk", "phone", "house"); the
/// choice is saved. Decoration 1 of each slot is there from the start, and a decoration once
/// chosen stays unlocked.
/// </summary>
public static class P101DecoBoard
{
    public static int GetCurrentChooseDeco(string decoName)
    {
        return PlayerPrefs.GetInt("deco_" + decoName, 1);
    }

    public static void SetCurrentChooseDeco(string decoName, int decoNo)
    {
        PlayerPrefs.SetInt("deco_" + decoName, decoNo);
        PlayerPrefs.SetInt(string.Format("deco_{0}_{1}", decoName, decoNo), 1);
    }

    public static bool IsUnlockDeco(string decoName, int decoNo)
    {
        return decoNo == 1 || PlayerPrefs.GetInt(string.Format("deco_{0}_{1}", decoName, decoNo), 0) == 1;
    }
}
