using System;
using UnityEngine;

/// <summary>
/// Boss appearance effect: switched on, it shows the chosen boss's picture ("boss" sprite
/// "boss&lt;id&gt;") for its length, then goes away and reports that it has finished.
/// </summary>
public class BossEffect : MonoBehaviour
{
    const float EffectTime = 2;
    Action mFinishCallBack;

    void OnEnable()
    {
        Invoke("OnEffectFinish", EffectTime);
    }

    void OnEffectFinish()
    {
        gameObject.SetActive(false);
        if (mFinishCallBack != null)
        {
            mFinishCallBack();
        }
    }

    public void SetFinishCallBack(Action callback)
    {
        mFinishCallBack = callback;
    }

    public void ChangeBoss(int bossId)
    {
        CandyUtils.FindGameObject(gameObject, "boss").GetComponent<UISprite>().spriteName = "boss" + bossId;
    }
}
