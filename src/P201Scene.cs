/*
 * Title page. It adds the home toolbar off screen, picks the title timeline tracks for the
 * language, then plays the timeline and music. The start button is wired in SuperStart at zero
 * scale. After loading, CheckTimelineFinish polls until the timeline stops, then shows the button,
 * toolbar and more-games button. The title's "aniIn" completion also brings the toolbar in, grows
 * and spins the start button, then loops a squash wobble on it. Tapping start plays particles,
 * disables touch and loads P101.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using Spine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using AnimationState = Spine.AnimationState;

public class P201Scene : PBase 
{

	HomeToolbar homeToolbar;
	SkeletonAnimation titleSk;
	GameObject startBtn;
	PlayableDirector playable;
	protected override void SuperAwake ()
	{
		GameObject homeGo = Common.InstantiateDump ("UI/GeneralUI/Prefabs/HomeToolbar", GameObject.Find ("UI Root"));
		homeToolbar = homeGo.GetComponent<HomeToolbar> ();
		homeToolbar.MoveOut ();
		titleSk = GameObject.Find ("title").GetComponent<SkeletonAnimation>();
		titleSk.state.Complete += TitleSkComplete;
		base.SuperAwake ();
		playable = GameObject.Find ("Art").GetComponent<PlayableDirector> ();
		TimelineAsset timeline = playable.playableAsset as TimelineAsset;
		// Chinese unmutes the two _cn tracks and mutes their plain counterparts, and other
		// languages do the reverse; tracks with other names are left as they are.
		if (CandyUtils.IsChinese ()) {
			foreach (TrackAsset track in timeline.GetOutputTracks ()) {
				if (track.name == "titleState_cn") {
					track.muted = false;
				} else if (track.name == "title_active_cn") {
					track.muted = false;
				}
				if (track.name == "titleState") {
					track.muted = true;
				} else if (track.name == "title_active") {
					track.muted = true;
				}
			}
		} else {
			foreach (TrackAsset track in timeline.GetOutputTracks ()) {
				if (track.name == "titleState") {
					track.muted = false;
				} else if (track.name == "title_active") {
					track.muted = false;
				}
				if (track.name == "titleState_cn") {
					track.muted = true;
				} else if (track.name == "title_active_cn") {
					track.muted = true;
				}
			}
		}
		playable.Play ();
		Common.PlaySoundEffect ("Homepage:homepage01", 0.5f);
	}

	void OnStartClick(NGUIEventDelegate sender)
	{
		if (WJUtils.CanClick ("start", 2.0f)) {
			WJUtils.HideHuaweiSignInButton ();
			GameObject go = CandyUtils.FindGameObject ("frontLayer", "p201_start");
			ParticleSystem particle = go.GetComponent<ParticleSystem> ();
			particle.Play ();
			// Scene touch is disabled before the scene change starts, so no other page input is
			// handled during the transition.
			SetSceneTouchEnable (false);
			Common.PlaySoundEffect ("Homepage:homepage02");
			WJUtils.ShowChartboostOnPlayButton ();
			LoadingScene.GotoScene (Singleton<GameManager>.Instance.GetSceneName (PageNumber.P101), "Loading2", 1.0f);
		}
	}

	protected override void SuperStart ()
	{
		base.SuperStart ();
		startBtn = CandyUtils.FindGameObject ("frontLayer", "start");
		// The button starts at zero scale and stays invisible until TitleSkComplete grows it.
		startBtn.transform.localScale = Vector3.zero;
		startBtn.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnStartClick;
	}

	void CheckTimelineFinish()
	{
		// Stops its own repeating invoke once the timeline is no longer playing, so the reveal
		// happens once per poll cycle.
		if (playable.state != PlayState.Playing) {
			this.CancelInvoke ("CheckTimelineFinish");
			startBtn.SetActive (true);
			homeToolbar.MoveIn ();
			ShowMoreGameButton ();
		}
	}

	void TitleSkComplete(TrackEntry trackEntry)
	{
		if (trackEntry.animation.name == "aniIn") {
			homeToolbar.MoveIn ();
			ShowMoreGameButton ();

			Sequence seq = DOTween.Sequence ();
			seq.Append(startBtn.transform.DOScale (1f, 0.5f).SetEase(Ease.InSine));
			// Inserted at time 0, so the full turn runs alongside the 0.5 s scale-up.
			seq.Insert (0, startBtn.transform.DORotate (new Vector3 (0, 0, 360), 0.5f, RotateMode.LocalAxisAdd));
			seq.OnComplete (()=>{
				Sequence seq2 = DOTween.Sequence();
				// Four 0.2 s steps make a 0.8 s squash-and-stretch cycle that loops forever.
				seq2.Append(startBtn.transform.DOScale(new Vector3(1.03f, 0.97f, 1), 0.2f).SetEase(Ease.Linear));
				seq2.Append(startBtn.transform.DOScale(new Vector3(1, 1, 1), 0.2f)).SetEase(Ease.Linear);
				seq2.Append(startBtn.transform.DOScale(new Vector3(0.97f, 1.03f, 1), 0.2f).SetEase(Ease.Linear));
				seq2.Append(startBtn.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetEase(Ease.Linear));
				seq2.SetLoops(-1);
				seq2.SetEase (Ease.Linear);
			});
		}
	}
	 
	protected override void SuperDestroy ()
	{
		// This page shows the more-games button, so it hides it again when destroyed.
		WJUtils.HideMoreGameButton ();
		base.SuperDestroy ();
	}

	protected override void OnFinishLoading ()
	{
		base.OnFinishLoading ();
		WJUtils.ShowHuaweiSignInButton ();
		// Polling starts 1 s after loading and repeats every 0.02 s until CheckTimelineFinish
		// cancels it.
		InvokeRepeating ("CheckTimelineFinish", 1, 0.02f);
	}

	protected override PageNumber GetPageNum ()
	{
		return	PageNumber.P201;
	}

	void ShowMoreGameButton()
	{
		WJUtils.ShowMoreGameButton (-1, -1, 74, 74,  "20180507sc", "market://search?q=lorvaria&c=apps", '1', false);
	}
}
