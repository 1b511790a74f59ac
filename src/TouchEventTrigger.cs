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

    bool mBroken;

    public static TouchEventTrigger GetTrigger(GameObject go)
    {
        TouchEventTrigger trigger = go.GetComponent<TouchEventTrigger>();
        if (trigger == null)
        {
            trigger = go.AddComponent<TouchEventTrigger>();
        }
        return trigger;
    }

    // The current touch reports nothing more; the next press starts afresh.
    public void BreakMovedAndEnded()
    {
        mBroken = true;
    }

    // UICamera sends the press, the drags and the release to the collider where the touch began.
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            mBroken = false;
            Send(onTouchBegan);
        }
        else
        {
            Send(onTouchEnded);
        }
    }

    void OnDrag(Vector2 delta)
    {
        Send(onTouchMoved);
    }

    void Send(TouchDelegate handler)
    {
        if (!mBroken && handler != null)
        {
            handler(gameObject, new TouchEventData { worldPosition = UICamera.lastWorldPosition, trigger = this });
        }
    }
}
