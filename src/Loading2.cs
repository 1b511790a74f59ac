/*
 * A loading screen like Loading1, but FadeIn waits 1 second before its callback and FadeOut 0.5;
 * Awake swaps the icon child's sprite, and the two sound methods play named effects.
 */
using DG.Tweening;
using UnityEngine;
using Candy;
using ABResource;
using ABResourceBase;


public class Loading2 : LoadingFade
{
    Animator mAnimator;

    /// <summary>
    /// The icon keeps its prefab sprite and rotation when the named sprite is not found; when
    /// found, its rotation is also cleared.
    /// </summary>
    void Awake ()
    {
        SpriteRenderer icon = CandyUtils.FindGameObject(this.gameObject , "icon").GetComponent<SpriteRenderer>();
        Sprite spriteOk = CandyUtils.GetSprite("p013_sign");
        if (spriteOk != null){
            icon.sprite = spriteOk;
            icon.transform.eulerAngles = Vector3.zero;
        }
    }



    public override void Init()
    {
        // Must run before FadeIn or FadeOut, which use this Animator.
        mAnimator = this.gameObject.GetComponent<Animator>();
    }

    public override void FadeIn(ED_Void callback)
    {
        mAnimator.Play("IntroIn");

        Sequence s = DOTween.Sequence();
        s.AppendInterval(1f);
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

    public void PlayCloseDoorSound()
    {
        Common.PlaySoundEffect("Common:loading");
    }

    public void PlayOpenDoorSound()
    {
        Common.PlaySoundEffect("Common:loading1");
    }
}
