/*
 * Training level-select page with twelve game icons in a horizontal scroll view; each icon starts
 * its game as Training. On awake it sizes the view to the screen aspect, capped at 2:1 on a
 * 768-high layout. It then either restores the saved scroll offset or, after arriving from P101,
 * plays an intro and auto-scrolls. When the page returns from a finished training game, touch
 * stays off until a heart flies from that game's icon.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class P102MainTraining : PBase 
{
	LevelUI mLevelUI;
	Animator mAnimator;
	bool isLoadWithFinishGame;
	UIScrollView scrollView;
	UIWidget mTouchMask;
	protected override PageNumber GetPageNum(){
		return PageNumber.P102;
	}

	protected override void SuperAwake ()
	{
		base.SuperAwake ();

		mLevelUI = CandyUtils.FindGameObject ("UI Root", "LevelUILayer").GetComponent<LevelUI> ();
		mAnimator = CandyUtils.FindGameObject ("UI Root", "gameIcon").GetComponent<Animator>();
		isLoadWithFinishGame = CheckIsFinishGame ();
		InitUI ();
		scrollView = CandyUtils.FindGameObject ("UI Root", "Scroll View").GetComponent<UIScrollView> ();
		mTouchMask = CandyUtils.FindGameObject ("UI Root", "TouchMask").GetComponent<UIWidget> ();
		// Example: 1920×1080 gives about 1.78, so the width is 1365; 2436×1125 gives about 2.17,
		// which is capped at 2, so the width is 1536.
		float aspect = 1.0f * Screen.width / Screen.height;
		float maxAspect = 2.0f;
		int width = 0;
		if (aspect > maxAspect) {
			width = (int)(maxAspect * 768);
		} else {
			width = (int)(aspect * 768);
		}
		scrollView.GetComponent<UIPanel> ().SetRect (0f, 0f, width, 768);
		mTouchMask.width = width;
		if (isLoadWithFinishGame) {
			UIPanel panel = scrollView.GetComponent<UIPanel> ();
			Vector3 scrollPos = scrollView.transform.localPosition;
			// Position and clip offset are moved in opposite directions, so the clipped window
			// shows the same region as when the position was saved.
			scrollPos.x = PlayerPrefs.GetFloat ("P102ScrollViewPosx", 0);
			Vector2 clipOffset = panel.clipOffset;
			clipOffset.x = -scrollPos.x; 
			scrollView.transform.localPosition = scrollPos;
			panel.clipOffset = clipOffset;
			// Touch is re-enabled by FinishLastGame once the heart animation's delay has passed.
			SetSceneTouchEnable (false);
		} else if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P101) {
			mAnimator.Play ("gameIcon@intro");
			scrollView.ScrollViewAutoScroll (5f, 0.5f);
		} else {
			UIPanel panel = scrollView.GetComponent<UIPanel> ();
			Vector3 scrollPos = scrollView.transform.localPosition;
			scrollPos.x = PlayerPrefs.GetFloat ("P102ScrollViewPosx", 0);
			Vector2 clipOffset = panel.clipOffset;
			clipOffset.x = -scrollPos.x; 
			scrollView.transform.localPosition = scrollPos;
			panel.clipOffset = clipOffset;
		}
	}

	protected override void OnFinishLoading ()
	{
		base.OnFinishLoading ();
		if (isLoadWithFinishGame) {
			FinishLastGame ();
		}
	}

	void InitUI()
	{
		// Icons are named gameIcon01 to gameIcon12, and the loop index doubles as the PageNumber
		// value.
		for (int i = 1; i <= 12; i++) {
			GameObject gameIcon = CandyUtils.FindGameObject ("UI Root", string.Format("gameIcon{0:00}", i));
			GameObject lockGo = CandyUtils.FindGameObject(gameIcon, "lock");
			if (Singleton<GameManager>.Instance.IsGameFree ((PageNumber)i)) {
				lockGo.SetActive (false);
			}
			gameIcon.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnGameIconClick;
		}
	}

	void OnGameIconClick(NGUIEventDelegate sender)
	{
		string name = sender.name;
		// The game number comes from the name's last two characters; for example, "gameIcon07"
		// gives 7.
		int gameNumber = int.Parse(name.Substring (name.Length - 2, 2));
		Common.PlaySoundEffect ("Common:click_normal");
		SetSceneTouchEnable (false);
		// The saved x position is restored the next time this page loads.
		PlayerPrefs.SetFloat ("P102ScrollViewPosx", scrollView.transform.localPosition.x);
		Singleton<GameManager>.Instance.SetGameInfo ((PageNumber)gameNumber, GameManager.GameType.Training);
		Singleton<GameManager>.Instance.PlayOrFinishGame();
	}

	bool CheckIsFinishGame()
	{
		GameManager.GameInfo info = Singleton<GameManager>.Instance.GetGameInfo ();
  		if (info == null) {
			return false;
		}
		if (info.gameType == GameManager.GameType.Training && info.gameStatus == GameManager.GameStatus.Finish) {
			return true;
		}
		return false;
	}

	void FinishLastGame()
	{
		GameManager.GameInfo info = Singleton<GameManager>.Instance.GetGameInfo ();
		PageNumber number = info.currentPageNumber;
		// P011_1 is shown on the P011 icon.
		if (number == PageNumber.P011_1) {
			number = PageNumber.P011;
		}
		// Marking the game Delete makes CheckIsFinishGame return false on later loads, so the
		// reward is not replayed.
		info.gameStatus = GameManager.GameStatus.Delete;
		GameObject gameIcon = CandyUtils.FindGameObject ("UI Root", string.Format ("gameIcon{0:00}",(int)number));
		Vector3 iconPos = gameIcon.transform.position;
		// AddHeart returns how long its animation takes, and touch comes back only after that
		// delay.
		float delay = mLevelUI.AddHeart(iconPos, 1, 0);
		Sequence seq = DOTween.Sequence ();
		seq.AppendInterval (delay);
		seq.AppendCallback (()=>SetSceneTouchEnable(true));
	}
}
