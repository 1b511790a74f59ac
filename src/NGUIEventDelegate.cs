using UnityEngine;

/// <summary>
/// Turns NGUI's press and click messages on this object's collider into OnTouchBegin and
/// OnSingleClick events. A disabled component sends none.
/// </summary>
public class NGUIEventDelegate : MonoBehaviour
{
    public delegate void EventParams(NGUIEventDelegate sender);

    public event EventParams OnSingleClick;
    public event EventParams OnTouchBegin;

    void OnPress(bool isPressed)
    {
        if (enabled && isPressed && OnTouchBegin != null)
        {
            OnTouchBegin(this);
        }
    }

    void OnClick()
    {
        if (enabled && OnSingleClick != null)
        {
            OnSingleClick(this);
        }
    }
}
