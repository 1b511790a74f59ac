/*
 * Runs the P002 boss fight. SuperAwake loads the UFO, finds the candy and wires the boss intro
 * effect so that, when it finishes, the status becomes Play and the UFO starts moving. After
 * loading, two seconds pass. Then either a one-time tutorial waits for a touch, or the intro
 * effect is shown directly. currentStatus gates the candy's touch input, and ShowSuccessEffect
 * sets Finish and calls FinishGame when the success effect reports done.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class P002Fly : PBase
{
	public enum FlyStatus
	{
		IntroIn,
		Play,
		Finish
	}

	private P002Ufo ufo;

	private P002Candy candy;

	public FlyStatus currentStatus;

	/// <summary>
	/// Bullets that BulletBomb walks through; entries may already be destroyed, which the null
	/// check there skips.
	/// </summary>
	public List<GameObject> mBulletList = new List<GameObject>();

	protected override PageNumber GetPageNum()
	{
		return PageNumber.P002;
	}

	protected override void SuperAwake()
	{
		base.SuperAwake();
		ufo = P002Ufo.LoadUfo();
		candy = CandyUtils.FindGameObject("Art", "candy").GetComponent<P002Candy>();
		BossEffect bossEffect = CandyUtils.FindGameObject("UI Root", "BossInEffect").GetComponent<BossEffect>();
		bossEffect.SetFinishCallBack(delegate
		{
			currentStatus = FlyStatus.Play;
			ufo.StartMove();
		});
		bossEffect.ChangeBoss(ufo.UfoType);
		currentStatus = FlyStatus.IntroIn;
	}

	protected override void OnFinishLoading()
	{
		base.OnFinishLoading();
		candy.FlyPoint();
		ufo.Happy();
		Common.PlaySoundEffect("Candy:p002_vo01");
		Sequence s = DOTween.Sequence();
		s.AppendInterval(2f);
		s.AppendCallback(delegate
		{
			Tutorial();
		});
	}

	public void ShowSuccessEffect()
	{
		currentStatus = FlyStatus.Finish;
		SuccessEffect successEffect = CandyUtils.FindGameObject("UI Root", "SuccessEffect").GetComponent<SuccessEffect>();
		successEffect.SetFinishCallBack(delegate
		{
			FinishGame();
			successEffect.gameObject.SetActive(false);
		});
		successEffect.gameObject.SetActive(true);
	}

	public void BulletBomb(GameObject go)
	{
		foreach (GameObject bullet in mBulletList)
		{
			if (!(bullet == null))
			{
				if (bullet == go)
				{
					bullet.GetComponent<P002Bullet>().Bomb();
				}
				else
				{
					// The other bullets are hidden after 0.2 s instead of at once.
					bullet.GetComponent<P002Bullet>().Invoke("Hide", 0.2f);
				}
			}
		}
	}

	public void Tutorial()
	{
		if (PlayerPrefs.GetInt("IsTutorialFly2", 0) == 0)
		{
			// The flag is stored before the tutorial is shown, so it appears only once even if no
			// touch follows.
			PlayerPrefs.SetInt("IsTutorialFly2", 1);
			GameObject tutorialGo = CandyUtils.FindGameObject("UI Root", "tutorial");
			CandyUtils.AutoSetLabel(tutorialGo);
			tutorialGo.SetActive(true);
			tutorialGo.AddComponent<NGUIEventDelegate>().OnTouchBegin += OnTurorialTouchBegin;
		}
		else
		{
			StartGame();
		}
	}

	private void OnTurorialTouchBegin(NGUIEventDelegate sender)
	{
		GameObject tutorialGo = CandyUtils.FindGameObject("UI Root", "tutorial");
		tutorialGo.GetComponent<Animator>().Play("tutorial@out");
		Sequence s = DOTween.Sequence();
		s.AppendInterval(0.5f);
		s.AppendCallback(delegate
		{
			tutorialGo.SetActive(false);
		});
		// The boss intro starts right away, while the tutorial panel is deactivated 0.5 s later
		// after its exit animation.
		StartGame();
	}

	private void StartGame()
	{
		BossEffect bossEffect = CandyUtils.FindGameObject("UI Root", "BossInEffect").GetComponent<BossEffect>();
		bossEffect.gameObject.SetActive(true);
	}
}
