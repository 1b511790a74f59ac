using UnityEngine;

/// <summary>
/// Base of popup dialogs such as the test menu. It shows and hides the box with an animation mode
/// and gives subclasses a SuperAwake hook.
/// </summary>
public class PopupBoxBase : MonoBehaviour
{
    public enum PopupMode
    {
        ScaleOutbackWithAlpha
    }

    protected virtual void SuperAwake()
    {
        throw new System.NotImplementedException();
    }

    public void Show(System.Action callback, PopupMode mode)
    {
        throw new System.NotImplementedException();
    }

    public void Hide(System.Action callback, bool p2)
    {
        throw new System.NotImplementedException();
    }
}
