using UnityEngine;

/// <summary>
/// Level and heart display. AddHeart animates hearts from a world position and returns the
/// animation length; Dirty refreshes the display.
/// </summary>
public class LevelUI : MonoBehaviour
{
    public float AddHeart(Vector3 worldPosition, int p2, int p3)
    {
        throw new System.NotImplementedException();
    }

    public void Dirty()
    {
        throw new System.NotImplementedException();
    }
}
