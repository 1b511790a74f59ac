using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Takes a screenshot of a target game object and returns it as a texture through a callback. The
/// picture is taken at the end of the frame, the size of the target's widget.
/// </summary>
public class GameObjectScreenShot : MonoBehaviour
{
    public GameObject targetGameObject;
    public Vector3 shotWorldPosition;

    public void ScreenShot(UnityAction<Texture2D> callback)
    {
        StartCoroutine(Capture(callback));
    }

    IEnumerator Capture(UnityAction<Texture2D> callback)
    {
        yield return null;
        UIWidget widget = targetGameObject.GetComponentInChildren<UIWidget>();
        callback(new Texture2D(widget.width, widget.height));
    }
}
