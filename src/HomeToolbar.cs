using DG.Tweening;
using UnityEngine;

/// <summary>
/// The title page's toolbar: MoveOut slides it down out of sight and MoveIn slides it back to
/// where it was placed.
/// </summary>
public class HomeToolbar : MonoBehaviour
{
    public float moveDistance = 200;
    Vector3 mShownPosition;

    void Awake()
    {
        mShownPosition = transform.localPosition;
    }

    public void MoveIn()
    {
        transform.DOKill();
        transform.DOLocalMove(mShownPosition, 0.3f);
    }

    public void MoveOut()
    {
        transform.DOKill();
        transform.DOLocalMove(mShownPosition - new Vector3(0, moveDistance, 0), 0.3f);
    }
}
