// A small working replacement of NGUI (the UI plug-in, global namespace) for the Unity stand-in,
// written from the game's calls: widgets keep their values, and UICamera turns the host's pointer
// input into NGUI's messages (OnPress, OnDrag, OnClick) on the collider under the pointer.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCall;

    public EventDelegate(Callback call)
    {
        mCall = call;
    }

    internal void Execute()
    {
        mCall();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.transform.localEulerAngles = Vector3.zero;
        go.layer = parent.layer;
        return go;
    }

    public static GameObject AddChild(GameObject parent, int layer)
    {
        GameObject go = new GameObject("GameObject");
        go.transform.SetParent(parent.transform, false);
        go.layer = layer;
        return go;
    }

    // The children leave the hierarchy at once and are destroyed at the end of the frame.
    public static void DestroyChildren(Transform t)
    {
        while (t.childCount > 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect rect in go.GetComponentsInChildren<UIRect>())
        {
            rect.ParentHasChanged();
        }
    }

    public static void AddWidgetCollider(GameObject go)
    {
        BoxCollider2D box = go.GetComponent<BoxCollider2D>() ?? go.AddComponent<BoxCollider2D>();
        UIWidget widget = go.GetComponent<UIWidget>();
        if (widget != null)
        {
            box.size = new Vector2(widget.width, widget.height);
        }
    }
}

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    public virtual void ParentHasChanged()
    {
    }
}

public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
    public int width { get; set; } = 100;
    public int height { get; set; } = 100;
    public int depth { get; set; }

    public override float alpha
    {
        get { return color.a; }
        set { color = new Color(color.r, color.g, color.b, value); }
    }

    // Sprites come from atlases that are not here, so the size stays as set.
    public virtual void MakePixelPerfect()
    {
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public float fillAmount { get; set; } = 1;
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
    // The atlas is not here: the host sets the sprite's own texture, which fills the widget.
    public Texture mainTexture { get; set; }
}

public class UITexture : UIBasicSprite
{
    public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    public Texture mainTexture { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";
}

public class UIPanel : UIRect
{
    float mAlpha = 1;
    public bool useSortingOrder;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public Vector2 clipOffset { get; set; }
    public string sortingLayerName { get; set; }
    public int sortingOrder { get; set; }
    internal Rect mRect;

    public void SetRect(float x, float y, float width, float height)
    {
        mRect = new Rect(x, y, width, height);
    }

    // The clipped area's corners: bottom left, top left, top right, bottom right.
    public Vector3[] worldCorners
    {
        get
        {
            float x = mRect.x + clipOffset.x;
            float y = mRect.y + clipOffset.y;
            float w = mRect.width / 2;
            float h = mRect.height / 2;
            return new[]
            {
                transform.TransformPoint(new Vector3(x - w, y - h)), transform.TransformPoint(new Vector3(x - w, y + h)),
                transform.TransformPoint(new Vector3(x + w, y + h)), transform.TransformPoint(new Vector3(x + w, y - h))
            };
        }
    }
}

// A horizontal scroll view: scrolling moves its transform and shifts its panel's clipOffset the
// other way, so the clipped area stays put while the content moves.
public class UIScrollView : MonoBehaviour
{
    // Moves the content by a local offset, the clipped area staying put.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel panel = GetComponent<UIPanel>();
        panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
    }

    // 0 shows the left end of the content, 1 the right end (NGUI's drag amount); y is not scrolled.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        float min = float.MaxValue;
        float max = float.MinValue;
        foreach (UIWidget widget in gameObject.GetComponentsInChildren<UIWidget>())
        {
            float center = transform.InverseTransformPoint(widget.transform.position).x;
            min = System.Math.Min(min, center - widget.width / 2f);
            max = System.Math.Max(max, center + widget.width / 2f);
        }
        if (min >= max)
        {
            return;
        }
        UIPanel panel = GetComponent<UIPanel>();
        // SetRect's x and y are the clipped area's centre, as in NGUI.
        float half = panel.mRect.width / 2;
        float offset = min + half + (max - min - 2 * half) * x - panel.mRect.x;
        MoveRelative(new Vector3(panel.clipOffset.x - offset, 0, 0));
    }
}

public class UIWidgetContainer : MonoBehaviour
{
}

// Lays the active children out top to bottom, each below the previous one's widget.
public class UITable : UIWidgetContainer
{
    public void Reposition()
    {
        float y = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(0, y, 0);
                UIWidget widget = child.GetComponent<UIWidget>();
                y -= widget != null ? widget.height : 0;
            }
        }
    }
}

public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (!enabled)
        {
            return;
        }
        current = this;
        foreach (EventDelegate e in onClick.ToArray())
        {
            e.Execute();
        }
        current = null;
    }
}

// The first enabled UICamera dispatches the pointer; with every UICamera disabled, touches are lost.
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> sCameras = new List<UICamera>();
    static GameObject sPressed;
    static Vector3 sLast;
    public static Vector3 lastWorldPosition;

    // Touches down on a collider: the pointer is one touch.
    public static int touchCount
    {
        get { return sPressed != null ? 1 : 0; }
    }

    void OnEnable()
    {
        sCameras.Add(this);
    }

    void OnDisable()
    {
        sCameras.Remove(this);
    }

    void Update()
    {
        sCameras.RemoveAll(c => c == null);
        if (sCameras[0] != this)
        {
            return;
        }
        foreach (KeyValuePair<string, Vector3> e in Input.sPointer.ToArray())
        {
            lastWorldPosition = e.Value;
            if (e.Key == "press")
            {
                sPressed = Hit(e.Value);
                if (sPressed != null)
                {
                    sPressed.SendMessage("OnPress", true);
                }
            }
            else if (sPressed != null && e.Key == "move")
            {
                sPressed.SendMessage("OnDrag", (Vector2)(e.Value - sLast));
            }
            else if (sPressed != null && e.Key == "release")
            {
                GameObject pressed = sPressed;
                sPressed = null;
                pressed.SendMessage("OnPress", false);
                if (Hit(e.Value) == pressed)
                {
                    pressed.SendMessage("OnClick");
                }
            }
            sLast = e.Value;
        }
    }

    // The collider under the point: the widget with the highest depth, else the one drawn last.
    static GameObject Hit(Vector3 point)
    {
        GameObject best = null;
        int bestDepth = int.MinValue;
        foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
        {
            if (!c.enabled || !c.OverlapPoint(point))
            {
                continue;
            }
            UIWidget widget = c.GetComponent<UIWidget>();
            int depth = widget != null ? widget.depth : int.MinValue;
            if (best == null || depth >= bestDepth)
            {
                best = c.gameObject;
                bestDepth = depth;
            }
        }
        return best;
    }
}
