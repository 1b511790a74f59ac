using System;
using UnityEngine;

/// <summary>
/// Success effect: it plays when it is switched on and reports when it has finished.
/// </summary>
public class SuccessEffect : MonoBehaviour
{
    const float EffectTime = 2;
    Action mFinishCallBack;

    void OnEnable()
    {
        Invoke("OnEffectFinish", EffectTime);
    }

    void OnEffectFinish()
    {
        if (mFinishCallBack != null)
        {
            mFinishCallBack();
        }
    }

    public void SetFinishCallBack(Action callback)
    {
        mFinishCallBack = callback;
    }
}
