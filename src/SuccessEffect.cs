using UnityEngine;

/// <summary>
/// Success effect that reports when it has finished.
/// </summary>
public class SuccessEffect : MonoBehaviour
{
    public void SetFinishCallBack(System.Action callback)
    {
        throw new System.NotImplementedException();
    }
}
