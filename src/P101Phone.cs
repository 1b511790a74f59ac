/*
 * Runs an incoming-call phone dialog. A small ringing dialog opens, when tapped, into a big dialog
 * for the current game, where the player either starts that game as a battle or declines it. Awake
 * finds the dialog parts and wires the click handlers; SetSmallVisible re-finds two of them if it
 * runs first. The small state enables this object's collider and starts a looping ring tween with
 * the id "playRing". Opening the big dialog stops the ring and plays the model's help voice, and
 * closing it stops that voice. mIsVisible gates ringing and the red dot, isShow marks a pending
 * call, and store purchases re-check the current game's lock.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using AnimationState = Spine.AnimationState;

public class P101Phone : MonoBehaviour 
{
	Animator mAnimator;
	UISprite portraitSp;
	GameObject dialogSmall;

	GameObject phoneGo;
	Animator phoneAnimator;

	GameObject okBtn;
	GameObject quitBtn;
	GameObject dialogGo;
	GameObject dialogBigGo;
	GameObject dialogOutGo;
	GameObject redDotGo;

	/// <summary>
	/// Set when a call is shown and cleared on decline; SetSmallVisible combines it with mIsVisible
	/// to decide the red dot and whether to resume ringing.
	/// </summary>
	bool isShow;
	/// <summary>
	/// Starts true so ringing and the red dot work even if SetSmallVisible is never called.
	/// </summary>
	bool mIsVisible = true;
	GameObject gameSceneGo;
	/// <summary>
	/// Guards ring start and stop, because SetSmallVisible can run before Awake, when phoneAnimator
	/// is still unset.
	/// </summary>
	bool isAwake;


	void Awake () 
	{
		dialogGo = CandyUtils.FindGameObject ("UI Root", "phoneLayer");
		mAnimator = dialogGo.GetComponent<Animator> ();
		portraitSp = CandyUtils.FindGameObject (dialogGo, "portrait").GetComponent<UISprite> ();
		dialogSmall = CandyUtils.FindGameObject (dialogGo, "dialogSmall");
		dialogSmall.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnPhoneClick;
		gameObject.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnPhoneClick;
		// The collider stays off until ShowDialogSmall, so tapping the phone does nothing before a
		// call arrives.
		gameObject.GetComponent<BoxCollider2D> ().enabled = false;

		okBtn = CandyUtils.FindGameObject (dialogGo, "okBtn");
		quitBtn = CandyUtils.FindGameObject (dialogGo, "closeBtn");
		okBtn.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnOkClick;
		quitBtn.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnQuitClick;

		dialogOutGo = CandyUtils.FindGameObject (dialogGo, "dialogOutMask");
		dialogOutGo.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnDialogOutClick;

		redDotGo = CandyUtils.FindGameObject ("Art", "redDot");
		redDotGo.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnPhoneClick;

		dialogBigGo = CandyUtils.FindGameObject (dialogGo, "dialogBig");
		dialogBigGo.AddComponent<NGUIEventDelegate> ().OnSingleClick += OnOkClick;
		// Static event; OnDestroy removes the handler so it is not called on a destroyed
		// component.
		Store.OnStorePurchasedCallback += Store_OnStorePurchasedCallback;

		phoneGo = CandyUtils.FindGameObject ("Art", "phone");
		phoneAnimator = phoneGo.GetComponent<Animator> ();
		isAwake = true;
	}

	void OnDestroy()
	{
		Store.OnStorePurchasedCallback -= Store_OnStorePurchasedCallback;
	}

	void OnPhoneClick(NGUIEventDelegate sender)
	{
		if (!WJUtils.CanClick ("phone"))
			return;
		ShowDialogBig ();
	}
		
	void SetPortrait()
	{
		PageNumber gameNumber = Singleton<GameManager>.Instance.CurrentGameNumber;
		NpcBase.ModelName model = Singleton<GameManager>.Instance.GetModelName (gameNumber);
		string modelName = NpcBase.GetModelNameStr (model);
		portraitSp.spriteName = "portrait_" + modelName;

		// The red dot moves to a per-game anchor with a two-digit suffix; for example, game 3 uses
		// "redDotPos03".
		GameObject redDotPosGo = CandyUtils.FindGameObject ("Art",string.Format("redDotPos{0:00}", (int)gameNumber));
		redDotGo.transform.position = redDotPosGo.transform.position;
		redDotGo.SetActive (mIsVisible);

		// The previous preview is destroyed and the new one renamed "gameScene", so later calls
		// and the purchase callback can find it by that name.
		gameSceneGo = CandyUtils.FindGameObject (dialogBigGo, "gameScene");
		if (gameSceneGo != null) {
			Destroy (gameSceneGo);
		}
		gameSceneGo = Common.InstantiateDump(string.Format("UI/P101Main/PhoneDialog/Prefabs/gameScene{0:00}", (int)gameNumber), dialogBigGo);
		gameSceneGo.name = "gameScene";
		// The preview's lock stays visible unless the game is free.
		if(Singleton<GameManager>.Instance.IsGameFree(gameNumber)){
			CandyUtils.FindGameObject (gameSceneGo, "lock").SetActive (false);
		}
	}

	/// <summary>
	/// Hides the lock if a purchase has made the current game free; gameSceneGo is null until
	/// SetPortrait has run once.
	/// </summary>
	void Store_OnStorePurchasedCallback ()
	{
		PageNumber gameNumber = Singleton<GameManager>.Instance.CurrentGameNumber;
		if (Singleton<GameManager>.Instance.IsGameFree (gameNumber) && gameSceneGo != null) {
			CandyUtils.FindGameObject (gameSceneGo, "lock").SetActive (false);
		}
	}
	/// <summary>
	/// withAni chooses between the call-in animation and jumping straight to the idle pose; the
	/// portrait and preview are refreshed first.
	/// </summary>
	public void ShowDialogSmall(bool withAni)
	{
		SetPortrait ();

		gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		if (withAni)
			mAnimator.Play ("phone@CallIn");
		else
			mAnimator.Play ("phone@CallIdle");
		isShow = true;
		if(mIsVisible)
			Common.PlaySoundEffect ("P101:p101_gameSmall");
		PlayRingSound ();
	}

	/// <summary>
	/// Turns the collider off so taps on the small phone do not reopen the dialog while it is big.
	/// </summary>
	void ShowDialogBig()
	{
		gameObject.GetComponent<BoxCollider2D> ().enabled = false;
		mAnimator.Play ("phone@BigIn");

		StopRingSound ();
		Common.PlaySoundEffect ("P101:p101_phoneAnswer");
		PlayHelpSound ();
	}

	void HideDialogBig()
	{
		mAnimator.Play ("phone@BigOut");
		Common.PlaySoundEffect ("Common:close");
		StopHelpSound ();
	}

	/// <summary>
	/// Declining clears the current game and clothing, then has P101Main on "PBase" run
	/// CreateNewGame after 3 seconds, so another call follows.
	/// </summary>
	void OnQuitClick(NGUIEventDelegate sender)
	{
		if (!WJUtils.CanClick ("phone"))
			return;
		Common.PlaySoundEffect ("Common:click_normal");
		isShow = false;
		redDotGo.SetActive (false);
		// Must run before CurrentGameNumber is set to None, because StopHelpSound derives the
		// voice key from that number.
		HideDialogBig ();
		Singleton<GameManager>.Instance.CurrentGameNumber = PageNumber.None;
		Singleton<GameManager>.Instance.CurrentModelCloth = 0;
		GameObject.Find ("PBase").GetComponent<P101Main> ().Invoke ("CreateNewGame", 3.0f);
	}

	/// <summary>
	/// Accepting records the current game as a Battle and passes control to GameManager.
	/// </summary>
	void OnOkClick(NGUIEventDelegate sender)
	{
		if (!WJUtils.CanClick ("phone"))
			return;
		Common.PlaySoundEffect ("Common:click_normal");
		StopHelpSound ();
		Singleton<GameManager>.Instance.SetGameInfo (Singleton<GameManager>.Instance.CurrentGameNumber, GameManager.GameType.Battle);
		Singleton<GameManager>.Instance.PlayOrFinishGame();
	}

	/// <summary>
	/// Tapping outside the big dialog returns to the ringing state and re-enables the collider, so
	/// the phone can be tapped again.
	/// </summary>
	void OnDialogOutClick(NGUIEventDelegate sender)
	{
		mAnimator.Play ("hideBigPhone");
		Common.PlaySoundEffect ("Common:close");
		gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		PlayRingSound ();
		StopHelpSound ();
	}

	/// <summary>
	/// Fades the panel alpha to 1 or 0.01 over 0.2 s rather than deactivating it. When hidden it
	/// silences the ring and a voice clip; when shown with a pending call it resumes ringing.
	/// </summary>
	public void SetSmallVisible(bool isVisible)
	{
		if (dialogGo == null) {
			dialogGo = CandyUtils.FindGameObject ("UI Root", "phoneLayer");
			redDotGo = CandyUtils.FindGameObject ("Art", "redDot");
		}
		mIsVisible = isVisible;
		if (dialogGo != null) {
			UIPanel dialogPanel = dialogGo.GetComponent<UIPanel> ();
			DOTween.To (()=>dialogPanel.alpha, x=>dialogPanel.alpha=x, isVisible? 1f : 0.01f, 0.2f).SetEase(Ease.Linear);
			redDotGo.SetActive (isShow && isVisible);
			if (!isVisible) {
				StopRingSound ();
				Common.StopSoundEffect ("Candy:p101_vo02");
			} else if (isVisible && isShow) {
				PlayRingSound ();
			}
		}
	}

	void PlayRingSound()
	{
		if (!isAwake || !mIsVisible)
			return;
	
		// Each loop stops and restarts the ring clip, then waits 30 s; it repeats until
		// StopRingSound kills the "playRing" id.
		Sequence seq = DOTween.Sequence ();
		seq.AppendCallback (()=>{
			Common.StopSoundEffect("P101:p101_phoneCall");
			Common.PlaySoundEffect("P101:p101_phoneCall", 0f, false, 0.7f);
		});
		seq.AppendInterval (30f);
		seq.SetLoops (-1);
		seq.SetId ("playRing");

		phoneAnimator.Play ("phone@idle");
	}

	void StopRingSound()
	{
		if (!isAwake)
			return;
		DOTween.Kill ("playRing");
		Common.StopSoundEffect("P101:p101_phoneCall");
		phoneAnimator.Play ("phone@start");
	}

	void PlayHelpSound()
	{
		PageNumber gameNumber = Singleton<GameManager>.Instance.CurrentGameNumber;
		NpcBase.ModelName model = Singleton<GameManager>.Instance.GetModelName (gameNumber);
		string modelName = NpcBase.GetModelNameUpperStr (model);
		// The voice key is the upper-case model name plus ":help"; StopHelpSound rebuilds the same
		// key from the same game number.
		Common.PlaySoundEffect (modelName + ":help");
	}

	void StopHelpSound()
	{
		PageNumber gameNumber = Singleton<GameManager>.Instance.CurrentGameNumber;
		NpcBase.ModelName model = Singleton<GameManager>.Instance.GetModelName (gameNumber);
		string modelName = NpcBase.GetModelNameUpperStr (model);
		Common.StopSoundEffect (modelName + ":help");
	}
}
