using Cinemachine;
using UnityEngine;

/// <summary>
/// Base of the flying candy: it flies toward touches, accelerating to a target speed, can be hit
/// and stopped, and can carry a shield for a limited time.
/// </summary>
public class FlyCandyBase : MonoBehaviour
{
    protected bool mIsHit;
    protected bool mIsSheild;
    protected float mStopLeftTime;
    protected float mSheildLeftTime;
    protected float currentSpeed;
    protected float toSpeed;
    protected bool canTouch;
    protected GameObject mGameLayer;
    protected CinemachineVirtualCamera virualCamera;
    protected Animator mCandyAnimator;
    protected Animator mShieldAnimator;

    protected virtual void Awake()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void Start()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void Update()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void Hit()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        throw new System.NotImplementedException();
    }

    public void FlyPoint()
    {
        throw new System.NotImplementedException();
    }

    public void BackToStart()
    {
        throw new System.NotImplementedException();
    }

    public void FlyHappy()
    {
        throw new System.NotImplementedException();
    }

    public void MoveOut()
    {
        throw new System.NotImplementedException();
    }

    protected void StopCameraShake()
    {
        throw new System.NotImplementedException();
    }
}
