using UnityEngine;

/// <summary>
/// Touch trigger on an object's Collider2D: reports touch began, moved and ended to the object
/// where the touch began.
/// </summary>
public class TouchEventTrigger : MonoBehaviour
{
    public delegate void TouchDelegate(GameObject go, TouchEventData data);

    public TouchDelegate onTouchBegan;
    public TouchDelegate onTouchMoved;
    public TouchDelegate onTouchEnded;

    public static TouchEventTrigger GetTrigger(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public void BreakMovedAndEnded()
    {
        throw new System.NotImplementedException();
    }
}
