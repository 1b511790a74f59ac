/*
 * Plays a delayed tip with DOTween: PlayTip builds a sequence that waits startDelay seconds, then
 * calls the overridable MainAction, and StopTip kills whichever of the three sequences is set.
 */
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
    /// Only startSequence is created here; tipSequence and restartSequence are left for
    /// subclasses, which StopTip also kills when set.
    /// </summary>
    protected Sequence startSequence;
    protected Sequence tipSequence;
    protected Sequence restartSequence;

    void Start()
    {

    }

    protected virtual void StartAction()
    {
        // Each call replaces this field, so an earlier sequence still running can no longer be
        // killed through StopTip.
        startSequence = DOTween.Sequence();
        startSequence.AppendInterval(startDelay);
        startSequence.OnComplete(() =>
        {
            MainAction();
        });
    }

    /// <summary>
    /// Runs only after the startDelay interval completes; calling StopTip before then kills the
    /// wait, so this never runs.
    /// </summary>
    protected virtual void MainAction()
    {
    }

    public virtual void PlayTip()
    {
        StartAction();
    }

    public virtual void StopTip()
    {
        if (startSequence != null)
        {
            startSequence.Kill();
        }
        if (tipSequence != null)
        {
            tipSequence.Kill();
        }
        if (restartSequence != null)
        {
            restartSequence.Kill();
        }
    }
}
