using Cinemachine;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the flying candy: it flies toward touches, accelerating to a target speed, can be hit
/// and stopped, and can carry a shield for a limited time.
/// </summary>
public class FlyCandyBase : MonoBehaviour
{
    // Speed toward a touch, in units per second.
    public float normalSpeed = 4f;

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

    // The finger while it is down, else the last point it touched.
    protected bool mIsTouching;
    protected Vector3 mTouchPos;

    NGUIEventDelegate mTouch;

    protected virtual void Awake()
    {
        mGameLayer = CandyUtils.FindGameObject("Art", "Game");
        mTouch = mGameLayer.AddComponent<NGUIEventDelegate>();
        mTouch.OnTouchBegin += OnTouchBegin;
        virualCamera = FindObjectOfType<CinemachineVirtualCamera>();
        mCandyAnimator = GetComponent<Animator>();
        mShieldAnimator = CandyUtils.FindGameObject(gameObject, "shield").GetComponent<Animator>();
    }

    protected virtual void Start()
    {
        DataManagerShortcuts.SaveCurrentLocalPosition(gameObject);
        mTouchPos = transform.position;
        StopCameraShake();
    }

    protected virtual void Update()
    {
        if (mIsHit)
        {
            mStopLeftTime -= Time.deltaTime;
            if (mStopLeftTime <= 0f)
            {
                mIsHit = false;
            }
        }
        if (mIsSheild)
        {
            mSheildLeftTime -= Time.deltaTime;
            if (mSheildLeftTime <= 0f)
            {
                mIsSheild = false;
                mShieldAnimator.Play("ShieldOut");
            }
        }
    }

    // Touch is off while a hit stops the candy. The candy follows the finger while it is down, and
    // flies toward its target at currentSpeed, which eases toward toSpeed.
    void FixedUpdate()
    {
        mTouch.enabled = !mIsHit;
        if (mIsTouching)
        {
            mIsTouching = canTouch && UICamera.touchCount > 0;
            mTouchPos = UICamera.lastWorldPosition;
        }
        currentSpeed = Mathf.Lerp(currentSpeed, toSpeed, Time.deltaTime * 3f);
        transform.position = Vector3.MoveTowards(transform.position, GetTargetPos(), currentSpeed * Time.deltaTime);
    }

    protected virtual void OnTouchBegin(NGUIEventDelegate sender)
    {
        if (canTouch)
        {
            mIsTouching = true;
            mTouchPos = UICamera.lastWorldPosition;
            toSpeed = normalSpeed;
        }
    }

    // Where the candy flies: to the touch, at its own depth.
    protected virtual Vector3 GetTargetPos()
    {
        return new Vector3(mTouchPos.x, mTouchPos.y, transform.position.z);
    }

    protected virtual void Hit()
    {
        if (!mIsHit && !mIsSheild)
        {
            Common.PlaySoundEffect("Candy:candy_hurt");
            Singleton<GameManager>.Instance.P001HitTime++;
            currentSpeed = 0f;
            mTouch.enabled = false;
            mIsHit = true;
            toSpeed = 0f;
            virualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().enabled = true;
            mCandyAnimator.SetTrigger("hit");
            Invoke("StopCameraShake", 0.5f);
            mStopLeftTime = 1f;
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
    }

    // Comes in from the left to the point where it started.
    public void FlyPoint()
    {
        Vector3 startPos = DataManagerShortcuts.GetSavedLocalPositon(gameObject);
        transform.localPosition = startPos - new Vector3(10f, 0f, 0f);
        FlyTo(startPos, 1f);
    }

    public void BackToStart()
    {
        FlyTo(DataManagerShortcuts.GetSavedLocalPositon(gameObject), 1f);
    }

    public void FlyHappy()
    {
        StopFly();
        mCandyAnimator.SetTrigger("happy");
    }

    // Flies off to the right, out of the view.
    public void MoveOut()
    {
        FlyTo(transform.localPosition + new Vector3(20f, 0f, 0f), 2f);
    }

    // Free flight stops until the next touch, while the candy flies a set path.
    void FlyTo(Vector3 localPos, float time)
    {
        StopFly();
        transform.DOLocalMove(localPos, time);
    }

    void StopFly()
    {
        mIsTouching = false;
        currentSpeed = toSpeed = 0f;
        mTouchPos = transform.position;
    }

    protected void StopCameraShake()
    {
        virualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().enabled = false;
    }
}
