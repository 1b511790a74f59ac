using DG.Tweening;
using UnityEngine;

/// <summary>
/// Candy of the flying course, on Art/candyLayer. It flies right along the road at the height of
/// the touch and gives the two lessons of the first visit. Obstacles it hits stop it; a speed-up
/// makes it faster and shields it for a while. Past the road it meets the ufo and flies out.
/// </summary>
public class P001Candy : FlyCandyBase
{
	public float speedupSpeed = 8f;

	public float speedupTime = 2f;

	// The road's obstacles start at x = 10 (P001Fly.LoadLevel); the second lesson starts 4 units
	// before them, and the candy glides to a stop.
	private const float Lesson2X = 6f;

	private P001Fly pbase;

	private bool mIsLesson2;

	private bool mIsLesson2Done;

	private float mPressY;

	protected override void Awake()
	{
		base.Awake();
		pbase = GameObject.Find("PBase").GetComponent<P001Fly>();
	}

	protected override void Update()
	{
		base.Update();
		float x = transform.position.x;
		P001Fly.P001GameStep step = pbase.mGameStep;
		canTouch = step == P001Fly.P001GameStep.Learning1 || step == P001Fly.P001GameStep.Learning2 || step == P001Fly.P001GameStep.Fly;
		switch (step)
		{
		case P001Fly.P001GameStep.Intro:
			// The course starts once the loading transition has ended.
			if (!LoadingScene.IsLoading)
			{
				pbase.mGameStep = P001Fly.P001GameStep.StartAni;
				FlyPoint();
				pbase.PlayStartAni();
			}
			break;
		case P001Fly.P001GameStep.Learning2:
			if (!mIsLesson2 && !mIsLesson2Done && x >= Lesson2X)
			{
				mIsLesson2 = true;
				pbase.StartLearning2();
			}
			// The second lesson asks for a drag upward.
			else if (mIsLesson2 && mIsTouching && mTouchPos.y - mPressY >= 1f)
			{
				mIsLesson2 = false;
				mIsLesson2Done = true;
				pbase.EndLearning2();
			}
			else if (x >= pbase.learningRoadLength)
			{
				pbase.StartFly();
			}
			break;
		case P001Fly.P001GameStep.Fly:
			if (x >= pbase.roadLength)
			{
				pbase.mGameStep = P001Fly.P001GameStep.FlyEnd;
				mTouchPos = pbase.ufoGo.transform.position;
				pbase.PlayEndAni();
			}
			break;
		case P001Fly.P001GameStep.FlyEnd:
			if (x >= pbase.realLength)
			{
				pbase.mGameStep = P001Fly.P001GameStep.UfoOut;
				pbase.ShowUfo();
				Sequence s = DOTween.Sequence();
				s.AppendInterval(1f);
				s.AppendCallback(delegate
				{
					pbase.FlyOut();
					MoveOut();
				});
			}
			break;
		}
		bool isFlying = (step == P001Fly.P001GameStep.Learning2 && !mIsLesson2) || step == P001Fly.P001GameStep.Fly || step == P001Fly.P001GameStep.FlyEnd;
		toSpeed = isFlying && !mIsHit ? (mIsSheild ? speedupSpeed : normalSpeed) : 0f;
	}

	protected override void OnTouchBegin(NGUIEventDelegate sender)
	{
		base.OnTouchBegin(sender);
		mPressY = mTouchPos.y;
		// The first lesson asks for a touch.
		if (pbase.mGameStep == P001Fly.P001GameStep.Learning1)
		{
			pbase.EndLearning1();
		}
	}

	// Along the road: ahead, at the height of the touch.
	protected override Vector3 GetTargetPos()
	{
		Vector3 position = transform.position;
		return new Vector3(position.x + 2f, mTouchPos.y, position.z);
	}

	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		base.OnTriggerEnter2D(collision);
		P001Obstacle obstacle = collision.gameObject.GetComponentInParent<P001Obstacle>();
		if (obstacle == null)
		{
			return;
		}
		obstacle.Hit();
		obstacle.Hit(collision.gameObject);
		if (obstacle is P001Speedup)
		{
			mIsSheild = true;
			mSheildLeftTime = speedupTime;
			mShieldAnimator.Play("ShieldIn");
		}
		else
		{
			Hit();
		}
	}
}
