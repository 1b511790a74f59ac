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

    // Whether the sprite's texture is less opaque than the threshold under the point; a point off
    // the sprite is over nothing, so transparent. The widget is centred on its object.
    public static bool IsTransparentPixelUISpriteAtPoint(UISprite sprite, Vector3 worldPoint, float threshold)
    {
        Vector3 local = sprite.transform.InverseTransformPoint(worldPoint);
        float u = local.x / sprite.width + 0.5f;
        float v = local.y / sprite.height + 0.5f;
        if (u < 0 || u >= 1 || v < 0 || v >= 1)
        {
            return true;
        }
        Texture2D texture = (Texture2D)sprite.mainTexture;
        return texture.GetPixel((int)(u * texture.width), (int)(v * texture.height)).a < threshold;
    }
}
