using UnityEngine;

/// <summary>
/// Shows and hides a mask hint that highlights a world position: the mask's hole sits at its
/// centre and is moved onto the point.
/// </summary>
public static class HfHintTools
{
    public static void ShowMaskHint(SpriteRenderer mask, Vector3 worldPosition, System.Action callback)
    {
        mask.transform.position = new Vector3(worldPosition.x, worldPosition.y, mask.transform.position.z);
        mask.gameObject.SetActive(true);
        if (callback != null)
        {
            callback();
        }
    }

    public static void HideMaskHint(SpriteRenderer mask, System.Action callback)
    {
        mask.gameObject.SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
