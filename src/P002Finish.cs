/*
 * Ending page for P002. It plays the Art timeline and calls FinishGame once: either when the
 * timeline stops playing, polled every 0.016 s, or when the next button is pressed, which also
 * jumps the timeline to its end. mIsShowFinish keeps FinishGame from running twice.
 */
using UnityEngine;
using UnityEngine.Playables;

public class P002Finish : PBase
{
	private bool mIsShowFinish;

	private PlayableDirector playable;

	protected override PageNumber GetPageNum()
	{
		return PageNumber.P002_1;
	}

	protected override void SuperAwake()
	{
		base.SuperAwake();
		playable = GameObject.Find("Art").GetComponent<PlayableDirector>();
	}

	protected override void OnFinishLoading()
	{
		base.OnFinishLoading();
		ShowNextBtn();
		InvokeRepeating("CheckIsIntroTimelineFinish", 0.1f, 0.016f);
	}

	protected override void OnClickNextButton()
	{
		base.OnClickNextButton();
		if (!mIsShowFinish)
		{
			FinishGame();
			mIsShowFinish = true;
			playable.time = playable.duration;
		}
		CancelInvoke("CheckIsIntroTimelineFinish");
	}

	private void CheckIsIntroTimelineFinish()
	{
		if (playable.state != PlayState.Playing)
		{
			CancelInvoke("CheckIsIntroTimelineFinish");
			if (!mIsShowFinish)
			{
				FinishGame();
				mIsShowFinish = true;
				HideNextBtn();
			}
		}
	}
}
