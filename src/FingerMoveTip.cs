using UnityEngine;

/// <summary>
/// Finger hint that moves from a start position to an end position, like FingerCircleTip does
/// along a circle.
/// </summary>
public class FingerMoveTip : MonoBehaviour
{
    public Vector3 startPos;
    public Vector3 endPos;

    public void PlayFingerTip()
    {
        throw new System.NotImplementedException();
    }

    public void StopFingerTip()
    {
        throw new System.NotImplementedException();
    }
}
