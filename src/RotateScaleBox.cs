using UnityEngine;

/// <summary>
/// Box around a target object for moving, rotating and scaling it; reports when a move ends.
/// </summary>
public class RotateScaleBox : MonoBehaviour
{
    public event System.Action<RotateScaleBox> OnMoveEnd;

    public GameObject targetGo;

    public static RotateScaleBox CreateRotateScaleBox(GameObject target)
    {
        throw new System.NotImplementedException();
    }

    public void Remove()
    {
        throw new System.NotImplementedException();
    }
}
