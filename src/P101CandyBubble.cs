using UnityEngine;

/// <summary>
/// A hint bubble on the main page (candy, sign or paper) that can be shown and hidden.
/// </summary>
public class P101CandyBubble : MonoBehaviour
{
    public void Show()
    {
        throw new System.NotImplementedException();
    }

    public void Hide()
    {
        throw new System.NotImplementedException();
    }
}
