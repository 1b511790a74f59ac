using UnityEngine;

/// <summary>
/// Box around a target object for moving, rotating and scaling it; reports when a move ends.
/// Dragging the target moves it, and dragging a handle at one of its corners turns and scales it
/// about its centre. One box shows at a time.
/// </summary>
public class RotateScaleBox : MonoBehaviour
{
    const int HandleSize = 40;
    const int HandleDepth = 1000;

    static RotateScaleBox mCurrent;

    public event System.Action<RotateScaleBox> OnMoveEnd;

    public GameObject targetGo;

    public static RotateScaleBox CreateRotateScaleBox(GameObject target)
    {
        if (mCurrent != null)
        {
            Destroy(mCurrent.gameObject);
        }
        GameObject go = NGUITools.AddChild(target.transform.root.gameObject, target.layer);
        go.name = "RotateScaleBox";
        RotateScaleBox box = go.AddComponent<RotateScaleBox>();
        box.targetGo = target;
        for (int i = 0; i < 4; i++)
        {
            GameObject handle = NGUITools.AddChild(go, target.layer);
            handle.name = "handle";
            UISprite sprite = handle.AddComponent<UISprite>();
            sprite.width = HandleSize;
            sprite.height = HandleSize;
            sprite.depth = HandleDepth;
            NGUITools.AddWidgetCollider(handle);
            EventListener_NGUI.Get(handle).onTouchMoved += box.OnHandleMoved;
        }
        EventListener_NGUI listener = EventListener_NGUI.Get(target);
        listener.onTouchMoved += box.OnTargetMoved;
        listener.onTouchEnded += box.OnTargetEnded;
        box.LateUpdate();
        mCurrent = box;
        return box;
    }

    // The target and its box go.
    public void Remove()
    {
        Destroy(targetGo);
        Destroy(gameObject);
    }

    // The handles sit on the target's corners.
    void LateUpdate()
    {
        if (targetGo == null)
        {
            Destroy(gameObject);
            return;
        }
        UIWidget widget = targetGo.GetComponent<UIWidget>();
        int corner = 0;
        foreach (Transform handle in transform)
        {
            float x = corner % 2 == 0 ? -widget.width / 2f : widget.width / 2f;
            float y = corner < 2 ? -widget.height / 2f : widget.height / 2f;
            handle.position = targetGo.transform.TransformPoint(new Vector3(x, y, 0));
            corner++;
        }
    }

    void OnDestroy()
    {
        if (targetGo != null)
        {
            EventListener_NGUI listener = targetGo.GetComponent<EventListener_NGUI>();
            listener.onTouchMoved -= OnTargetMoved;
            listener.onTouchEnded -= OnTargetEnded;
        }
    }

    // The target turns by the angle the handle swept about its centre and grows as the handle
    // moves away from it.
    void OnHandleMoved(GameObject go, EventData_NGUI data)
    {
        Vector3 centre = targetGo.transform.position;
        Vector3 from = data.worldPosition - data.deltaInWorld - centre;
        Vector3 to = data.worldPosition - centre;
        targetGo.transform.Rotate(Vector3.forward, (Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x)) * Mathf.Rad2Deg);
        targetGo.transform.localScale = targetGo.transform.localScale * (to.magnitude / from.magnitude);
    }

    void OnTargetMoved(GameObject go, EventData_NGUI data)
    {
        targetGo.transform.position += data.deltaInWorld;
    }

    void OnTargetEnded(GameObject go, EventData_NGUI data)
    {
        if (OnMoveEnd != null)
        {
            OnMoveEnd(this);
        }
    }
}
