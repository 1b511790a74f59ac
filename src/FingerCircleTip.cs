/*
 * Fades a finger hint sprite in, moves it round a circle about centerPos, then fades it out. The
 * DOTween sequence built in MainAction resets angle and toggles isPlaying, and Update moves the
 * sprite only while isPlaying is set. StopFingerTip kills running tweens and returns to the hidden
 * start state.
 */
using DG.Tweening;
using UnityEngine;
using ABResource;

public class FingerCircleTip : TipActionBase
{

    public Vector3 centerPos;
    public float radius;
    public float angleSpeed;
    UISprite sp;
    Vector3 startPos;

    bool isPlaying;
    /// <summary>
    /// In radians, as Update passes it to Mathf.Cos and Mathf.Sin.
    /// </summary>
    float angle;

    Vector3 _pos_new;




    void Awake(){
        sp = this.gameObject.GetComponent<UISprite>();
        sp.alpha = 0;

        // The start point sits on the circle at angle 0, to the right of the centre, matching
        // angle starting at 0 in Update.
        startPos = centerPos + new Vector3(radius , 0 , 0);
        this.gameObject.transform.position = startPos;
    }



    protected override void MainAction()
    {
        tipSequence = DOTween.Sequence();
        tipSequence.AppendCallback(() => {
            this.gameObject.transform.position = startPos;
            sp.alpha = 0;
            angle = 0;
        });

        tipSequence.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 1, .2f));
        // Orbiting runs only between the two 0.2 second fades, for duration seconds.
        tipSequence.AppendCallback(() => isPlaying = true);

        tipSequence.AppendInterval(duration);
        tipSequence.AppendCallback(() => isPlaying = false);

        tipSequence.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 0, .2f));

        // With repeatForver set, after restartDelay the whole action is rebuilt through
        // MainAction, which makes a new tipSequence each time.
        tipSequence.OnComplete(() => {
            if (repeatForver)
            {
                restartSequence = DOTween.Sequence();
                restartSequence.AppendInterval(restartDelay);
                restartSequence.OnComplete(() => {
                    MainAction();
                    restartSequence = null;
                });
            }
            else
            {
                tipSequence.Kill(false);
                tipSequence = null;
            }
        });

        // The OnComplete above runs once, after all tipCount loops.
        tipSequence.SetLoops(tipCount);
    }

    public void PlayFingerTip(){
        PlayTip();
    }

    public void StopFingerTip(){
        StopTip();
        // DOKill(false) stops tweens without jumping them to their end values, so alpha and
        // position are reset by hand below.
        this.gameObject.transform.DOKill(false);
        sp.DOKill(false);
        isPlaying = false;


        sp.alpha = 0;
        this.gameObject.transform.position = startPos;
    }




    void Update(){
        if(isPlaying){
            angle += angleSpeed * Time.deltaTime;
            // Example: centre (0,0), radius 2, angle π/2 gives (0,2); z keeps the current value.
            _pos_new.x = centerPos.x + Mathf.Cos(angle) * radius;
            _pos_new.y = centerPos.y + Mathf.Sin(angle) * radius;
            _pos_new.z = this.transform.position.z;

            this.transform.position = _pos_new;
        }

    }

}
