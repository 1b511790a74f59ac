/*
 * Plays the IntroIn or IntroOut animator state and calls the given callback, if any, after a fixed
 * 0.5 second DOTween delay that does not wait on the animation. Init must run first to fetch the
 * Animator.
 */
using DG.Tweening;
using UnityEngine;
using Candy;

public class Loading1 : LoadingFade
{

    Animator mAnimator;

    public override void Init()
    {
        mAnimator = this.gameObject.GetComponent<Animator>();
    }

    public override void FadeIn(ED_Void callback)
    {
        mAnimator.Play("IntroIn");

        Sequence s = DOTween.Sequence();
        s.AppendInterval(.5f);
        s.AppendCallback( () => {
            if (callback != null)
                callback();
        });
    }

    public override void FadeOut(ED_Void callback)
    {
        mAnimator.Play("IntroOut");

        Sequence s = DOTween.Sequence();
        s.AppendInterval(.5f);
        s.AppendCallback( () => {
            if (callback != null)
                callback();
        });
    }
}
