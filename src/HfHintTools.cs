using UnityEngine;

/// <summary>
/// Shows and hides a mask hint that highlights a world position.
/// </summary>
public static class HfHintTools
{
    public static void ShowMaskHint(SpriteRenderer mask, Vector3 worldPosition, System.Action callback)
    {
        throw new System.NotImplementedException();
    }

    public static void HideMaskHint(SpriteRenderer mask, System.Action callback)
    {
        throw new System.NotImplementedException();
    }
}
