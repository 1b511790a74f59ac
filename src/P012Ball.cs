using UnityEngine;

/// <summary>
/// A bubble in the bubble shooter page, with its state from waiting to be shot to falling.
/// </summary>
public class P012Ball : MonoBehaviour
{
    public enum BallStatus
    {
        NOT_SHOOT,
        SHOOT,
        INSERT,
        DESTROY,
        FALL
    }

    public BallStatus status;
}
