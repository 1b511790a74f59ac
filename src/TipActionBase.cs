using DG.Tweening;
using UnityEngine;

public class TipActionBase : MonoBehaviour
{

    public float startDelay = 0f;
    public float duration=0.5f;
    public int tipCount = 3;
    public float restartDelay = 3f;
    public bool repeatForver = true;

    /// <summary>
    /// Only s is created here; s2 and s3 are left for subclasses, which StopTip also kills when
    /// set.
    /// </summary>
    protected Sequence s;
    protected Sequence s2;
    protected Sequence s3;

    void Start()
    {

    }

    protected virtual void StartAction()
    {
        s = DOTween.Sequence();
        s.AppendInterval(startDelay);
        // MainAction runs only if the delay finishes; a Kill during startDelay skips it.
        s.OnComplete(() =>
        {
            MainAction();
        });
    }

    protected virtual void MainAction()
    {
    }

    public virtual void PlayTip()
    {
        StartAction();
    }

    public virtual void StopTip()
    {
        // Killed sequences keep their references, so a second StopTip calls Kill again.
        if (s != null)
        {
            s.Kill();
        }
        if (s2 != null)
        {
            s2.Kill();
        }
        if (s3 != null)
        {
            s3.Kill();
        }
    }
}
