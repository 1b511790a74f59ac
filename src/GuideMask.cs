using UnityEngine;

/// <summary>
/// Guide mask that highlights a target object and reports a click on it.
/// </summary>
public class GuideMask : MonoBehaviour
{
    public static GuideMask LoadGuideMask(GameObject target)
    {
        throw new System.NotImplementedException();
    }

    public void SetMaskClickCallback(System.Action callback)
    {
        throw new System.NotImplementedException();
    }
}
