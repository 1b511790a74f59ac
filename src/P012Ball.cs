using UnityEngine;

/// <summary>
/// A bubble in the bubble shooter page, with its colour tag and its state from waiting to be shot
/// to falling. A shot bubble that touches something hands it to the page, which snaps the shot
/// into the grid when it touched a grid ball or a top object.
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

    public new string tag;
    public BallStatus status;

    void OnTriggerEnter2D(Collider2D other)
    {
        Touch(other.gameObject);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        Touch(collision.gameObject);
    }

    void Touch(GameObject other)
    {
        if (status == BallStatus.SHOOT)
        {
            GameObject.Find("PBase").GetComponent<P012>().InsertDynamicBall(gameObject, other);
        }
    }
}
