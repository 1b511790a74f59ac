using DG.Tweening;
using UnityEngine;

/// <summary>
/// Finger hint that moves from a start position to an end position, like FingerCircleTip does
/// along a circle. Both positions are in world space and are read each time the tip plays.
/// </summary>
public class FingerMoveTip : TipActionBase
{
    public Vector3 startPos;
    public Vector3 endPos;
    UISprite sp;

    void Awake()
    {
        sp = gameObject.GetComponent<UISprite>();
        sp.alpha = 0;
        transform.position = startPos;
    }

    // Fades in at the start, moves to the end in `duration` seconds and fades out, `tipCount`
    // times; with repeatForver it plays again after restartDelay.
    protected override void MainAction()
    {
        tipSequence = DOTween.Sequence();
        tipSequence.AppendCallback(() => {
            transform.position = startPos;
            sp.alpha = 0;
        });
        tipSequence.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 1, .2f));
        tipSequence.Append(transform.DOMove(endPos, duration));
        tipSequence.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 0, .2f));
        tipSequence.SetLoops(tipCount);
        tipSequence.OnComplete(() => {
            if (repeatForver)
            {
                restartSequence = DOTween.Sequence();
                restartSequence.AppendInterval(restartDelay);
                restartSequence.OnComplete(MainAction);
            }
        });
    }

    public void PlayFingerTip()
    {
        PlayTip();
    }

    // Leaves the finger hidden at its start point.
    public void StopFingerTip()
    {
        StopTip();
        transform.DOKill(false);
        sp.alpha = 0;
        transform.position = startPos;
    }
}
