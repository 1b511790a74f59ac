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
    float temp_angle;

    Vector3 _pos_new;




    void Awake(){
        sp = this.gameObject.GetComponent<UISprite>();
        sp.alpha = 0;

        // The start point sits on the circle at angle 0, to the right of the centre, matching
        // temp_angle starting at 0 in Update.
        startPos = centerPos + new Vector3(radius , 0 , 0);
        this.gameObject.transform.position = startPos;
    }



    protected override void MainAction()
    {
        s2 = DOTween.Sequence();
        s2.AppendCallback(() => {
            this.gameObject.transform.position = startPos;
            sp.alpha = 0;
            temp_angle = 0;
        });

        // The finger fades in over 0.2 s and only then starts circling; it circles for `duration`
        // seconds, then fades out over 0.2 s.
        s2.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 1, .2f));
        s2.AppendCallback(() => isPlaying = true);

        s2.AppendInterval(duration);
        s2.AppendCallback(() => isPlaying = false);

        s2.Append(DOTween.ToAlpha(() => sp.color, x => sp.color = x, 0, .2f));

        // With repeatForver set, after restartDelay the whole action is rebuilt through
        // MainAction, which makes a new s2 each time.
        s2.OnComplete(() => {
            if (repeatForver)
            {
                s3 = DOTween.Sequence();
                s3.AppendInterval(restartDelay);
                s3.OnComplete(() => {
                    MainAction();
                    s3 = null;
                });
            }
            else
            {
                s2.Kill(false);
                s2 = null;
            }
        });

        s2.SetLoops(tipCount);
    }

    public void PlayFingerTip(){
        PlayTip();
    }

    public void StopFingerTip(){
        StopTip();
        this.gameObject.transform.DOKill(false);
        sp.DOKill(false);
        isPlaying = false;


        // Leaves the finger hidden at its start point so the next play begins from the same place.
        sp.alpha = 0;
        this.gameObject.transform.position = startPos;
    }




    void Update(){
        if(isPlaying){
            // angleSpeed is in radians per second, since Mathf.Cos and Mathf.Sin take radians; for
            // example, 3.14 gives about one half turn per second. z is kept unchanged.
            temp_angle += angleSpeed * Time.deltaTime;
            _pos_new.x = centerPos.x + Mathf.Cos(temp_angle) * radius;
            _pos_new.y = centerPos.y + Mathf.Sin(temp_angle) * radius;
            _pos_new.z = this.transform.position.z;

            this.transform.position = _pos_new;
        }

    }

}
