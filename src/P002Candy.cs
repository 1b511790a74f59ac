/*
 * Candy controller for the boss stage, built on FlyCandyBase. Touch is allowed only while P002Fly
 * is in Play, and per-frame timers count down the hit stun and the shield. Touching a bullet named
 * "ball…" bombs it, hides the other bullets, hurts the candy and makes the UFO play its happy
 * reaction. Touching an object named "Ufo…" only hurts it.
 */
using Cinemachine;
using UnityEngine;

public class P002Candy : FlyCandyBase
{
	private P002Fly pbase;

	private P002Ufo ufo;

	protected override void Awake()
	{
		base.Awake();
		pbase = GameObject.Find("PBase").GetComponent<P002Fly>();
	}

	protected override void Start()
	{
		base.Start();
		ufo = CandyUtils.FindGameObject("Art", "UfoBoss").GetComponent<P002Ufo>();
	}

	protected override void Hit()
	{
		// Ignored while stunned or shielded. Otherwise speed drops to zero, touch input on the
		// game layer is disabled, camera noise runs for 0.5 s and the candy is stunned for 1 s.
		// The shared hit counter also goes up.
		if (!mIsHit && !mIsSheild)
		{
			Common.PlaySoundEffect("Candy:candy_hurt");
			Singleton<GameManager>.Instance.P001HitTime++;
			currentSpeed = 0f;
			mGameLayer.GetComponent<NGUIEventDelegate>().enabled = false;
			mIsHit = true;
			toSpeed = 0f;
			virualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>().enabled = true;
			mCandyAnimator.SetTrigger("hit");
			Invoke("StopCameraShake", 0.5f);
			mStopLeftTime = 1f;
		}
	}

	protected override void Update()
	{
		if (pbase.currentStatus == P002Fly.FlyStatus.Play)
		{
			canTouch = true;
		}
		else
		{
			canTouch = false;
		}
		if (mIsHit)
		{
			// Clears the stun when its time runs out.
			mStopLeftTime -= Time.deltaTime;
			if (mStopLeftTime <= 0f)
			{
				mIsHit = false;
			}
		}
		if (mIsSheild)
		{
			// When the shield time runs out, the shield flag is dropped and the shield plays its
			// exit animation.
			mSheildLeftTime -= Time.deltaTime;
			if (mSheildLeftTime <= 0f)
			{
				mIsSheild = false;
				mShieldAnimator.Play("ShieldOut");
			}
		}
	}

	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		base.OnTriggerEnter2D(collision);
		Debug.Log("candy OnTriggerEnter2D:" + collision.gameObject.name);
		GameObject hitObject = collision.gameObject;
		string hitName = hitObject.name;
		if (hitName.StartsWith("ball"))
		{
			Common.PlaySoundEffect("P002:p002_hitcandy");
			pbase.BulletBomb(hitObject);
			Hit();
			ufo.Happy();
		}
		else if (hitName.StartsWith("Ufo"))
		{
			Common.PlaySoundEffect("P001:p001_hitbuilding");
			Hit();
		}
	}
}
