using UnityEngine;

/// <summary>
/// A photo on the paper-making page that can be dragged onto a paper slot or tapped to open the
/// photo layer.
/// </summary>
public class PhotoTouch : MonoBehaviour
{
    public Texture2D texture2d;
    public string g_SaveClickName;
}
