using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Takes a screenshot of a target game object and returns it as a texture through a callback.
/// </summary>
public class GameObjectScreenShot : MonoBehaviour
{
    public GameObject targetGameObject;
    public Vector3 shotWorldPosition;

    public void ScreenShot(UnityAction<Texture2D> callback)
    {
        throw new System.NotImplementedException();
    }
}
