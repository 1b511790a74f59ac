using UnityEngine;

/// <summary>
/// NGUI helpers: swapping a UISprite's sprite and testing whether a UISprite is transparent at a
/// world point.
/// </summary>
public static class HfNGUITools
{
    public static void ChangeUISprite(UISprite sprite, string spriteName, bool makePixelPerfect)
    {
        sprite.spriteName = spriteName;
        if (makePixelPerfect)
        {
            sprite.MakePixelPerfect();
        }
    }

    public static bool IsTransparentPixelUISpriteAtPoint(UISprite sprite, Vector3 worldPoint, float threshold)
    {
        throw new System.NotImplementedException();
    }
}
