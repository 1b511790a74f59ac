using UnityEngine;

/// <summary>
/// The daily bonus dialog; ShowDialog returns it, or null when it is not shown, and
/// OnHideEventCallback is raised when it closes.
/// </summary>
public class DailyBonus : MonoBehaviour
{
    public event System.Action OnHideEventCallback;

    public static DailyBonus ShowDialog()
    {
        throw new System.NotImplementedException();
    }
}
