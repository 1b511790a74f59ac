using UnityEngine;

/// <summary>
/// Touch listener for NGUI objects: reports touch began, moved, ended and click, and tells whether
/// a drag has left the scroll strip upward.
/// </summary>
public class EventListener_NGUI : MonoBehaviour
{
    public delegate void TouchDelegate(GameObject go, EventData_NGUI data);

    public TouchDelegate onTouchBegan;
    public TouchDelegate onTouchMoved;
    public TouchDelegate onTouchEnded;
    public TouchDelegate onClick;

    public static EventListener_NGUI Get(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public void BreakMovedAndEnded()
    {
        throw new System.NotImplementedException();
    }

    public bool IsDragOutUp()
    {
        throw new System.NotImplementedException();
    }
}
