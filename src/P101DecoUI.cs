using UnityEngine;

/// <summary>
/// The house decoration UI on the main page; calls back when it is closed.
/// </summary>
public class P101DecoUI : MonoBehaviour
{
    public void SetCloseCallback(System.Action callback)
    {
        throw new System.NotImplementedException();
    }
}
