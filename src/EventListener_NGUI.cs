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

    bool mBroken;
    bool mDragged;
    bool mDragOutUp;
    Vector3 mLastWorldPosition;

    public static EventListener_NGUI Get(GameObject go)
    {
        EventListener_NGUI listener = go.GetComponent<EventListener_NGUI>();
        if (listener == null)
        {
            listener = go.AddComponent<EventListener_NGUI>();
        }
        return listener;
    }

    // The current touch reports no more moves and no end; the next press starts afresh.
    public void BreakMovedAndEnded()
    {
        mBroken = true;
    }

    // Whether the drag has gone above the clipped area of the scroll view it lies in. Until it
    // has, the drag scrolls that view.
    public bool IsDragOutUp()
    {
        return mDragOutUp;
    }

    // UICamera sends the press, the drags and the release to the collider where the touch began,
    // then the click when the touch ends on it.
    void OnPress(bool pressed)
    {
        if (pressed)
        {
            mBroken = false;
            mDragged = false;
            mDragOutUp = false;
            mLastWorldPosition = UICamera.lastWorldPosition;
            Send(onTouchBegan);
        }
        else if (!mBroken)
        {
            Send(onTouchEnded);
        }
    }

    void OnDrag(Vector2 delta)
    {
        mDragged = true;
        UIScrollView scrollView = gameObject.GetComponentInParent<UIScrollView>();
        if (scrollView != null && !mDragOutUp)
        {
            mDragOutUp = UICamera.lastWorldPosition.y > scrollView.GetComponent<UIPanel>().worldCorners[1].y;
            if (!mDragOutUp && scrollView.enabled)
            {
                Transform parent = scrollView.transform.parent;
                float moveX = parent.InverseTransformPoint(UICamera.lastWorldPosition).x - parent.InverseTransformPoint(mLastWorldPosition).x;
                scrollView.MoveRelative(new Vector3(moveX, 0, 0));
            }
        }
        if (!mBroken)
        {
            Send(onTouchMoved);
        }
        mLastWorldPosition = UICamera.lastWorldPosition;
    }

    // A touch that was dragged is no click.
    void OnClick()
    {
        if (!mDragged)
        {
            Send(onClick);
        }
    }

    void Send(TouchDelegate handler)
    {
        if (handler != null)
        {
            Vector3 position = UICamera.lastWorldPosition;
            handler(gameObject, new EventData_NGUI { listener = this, worldPosition = position, deltaInWorld = position - mLastWorldPosition });
        }
    }
}
