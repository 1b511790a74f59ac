/*
 * Sets up and runs one round of a side-scrolling flight. On awake it finds scene objects and picks
 * a random level config. It lays that level's obstacles end to end, after an optional learning
 * section, and hides a UFO just past the end. Each frame, the candy layer's x divided by
 * roadLength drives the progress bar and candy icon, so LoadLevel must have run first. Public step
 * methods move mGameStep through tutorial, flight and exit, and PlayStartAni schedules either
 * StartLearning1 or StartFly. Tutorial tip objects are only looked up when learning is needed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class P001Fly : PBase
{
	/// <summary>
	/// Phases of a round; of these, only Learning1, Learning2, Fly and CandyOut are assigned in
	/// this class.
	/// </summary>
	public enum P001GameStep
	{
		Intro,
		Learning1,
		Learning2,
		StartAni,
		Fly,
		FlyEnd,
		UfoOut,
		CandyOut
	}

	[HideInInspector]
	public P001GameStep mGameStep;

	private GameObject mGameLayer;

	private GameObject mLevelLayer;

	private GameObject mCandyLayer;

	private Transform mCandyLayerTrans;

	private UISprite mProgressSp;

	private UISprite mCandyIconSp;

	private Transform mCandyIconTrans;

	/// <summary>
	/// Resting local position of the candy icon; UpdateProgress adds the progress offset to it each
	/// frame.
	/// </summary>
	private Vector3 mCandyIconSavePos;

	[SerializeField]
	public List<P001LevelConfig> levelList;

	public P001LevelConfig learningLevel;

	public int currentChooseLevel;

	private FingerMoveTip fingerTip;

	private FingerCircleTip circleTip;

	private GameObject mBgMaskGo;

	[HideInInspector]
	public bool isNeedLearning = true;

	/// <summary>
	/// X where the learning obstacles end and the chosen level's obstacles begin; set only when
	/// isNeedLearning is true.
	/// </summary>
	[HideInInspector]
	public float learningRoadLength;

	/// <summary>
	/// X of the right edge of the last obstacle. LoadLevel never sets it below the starting x of
	/// 10, so the progress division never divides by zero.
	/// </summary>
	[HideInInspector]
	public float roadLength;

	/// <summary>
	/// RoadLength plus 10; the far end of the game layer's PolygonCollider2D.
	/// </summary>
	[HideInInspector]
	public float realLength;

	private int ufoNo;

	public GameObject ufoGo;

	private float percent;

	/// <summary>
	/// Only x is ever written, so the candy icon moves horizontally away from its saved position.
	/// </summary>
	private Vector3 offsetPos = Vector3.zero;

	public bool debugLevel = true;

	protected override void SuperAwake()
	{
        base.SuperAwake();
		mGameLayer = CandyUtils.FindGameObject("Art", "Game");
		mLevelLayer = WJUtils.FindGameObjectByName(mGameLayer, "Level");
		mCandyLayer = CandyUtils.FindGameObject("Art", "candyLayer");
		mCandyLayerTrans = mCandyLayer.transform;
		mProgressSp = CandyUtils.FindGameObject("UI Root", "progressbar2").GetComponent<UISprite>();
		mProgressSp.fillAmount = 0f;
		mCandyIconSp = CandyUtils.FindGameObject("UI Root", "candyicon").GetComponent<UISprite>();
		DataManagerShortcuts.SaveCurrentLocalPosition(mCandyIconSp.gameObject);
		mCandyIconTrans = mCandyIconSp.transform;
		mCandyIconSavePos = DataManagerShortcuts.GetSavedLocalPositon(mCandyIconSp.gameObject);
		// The shared flag is cleared at once, so the tutorial runs only on the first visit, while
		// this instance keeps its own copy for the rest of the round.
		isNeedLearning = Singleton<GameManager>.Instance.p001NeedLearning;
		if (isNeedLearning)
		{
			Singleton<GameManager>.Instance.p001NeedLearning = false;
			fingerTip = CandyUtils.FindGameObject("UI Root", "handTip").GetComponent<FingerMoveTip>();
			circleTip = CandyUtils.FindGameObject("UI Root", "circleTip").GetComponent<FingerCircleTip>();
			mBgMaskGo = CandyUtils.FindGameObject("Art", "bgMask");
		}
		// Because debugLevel is forced false here, any inspector value of currentChooseLevel is
		// always replaced by a random index in [0, levelList.Count).
		debugLevel = false;
		if (!debugLevel)
		{
			currentChooseLevel = Random.Range(0, levelList.Count);
		}
		LoadLevel();
		// Resets the shared hit counter that the candy increments and FlyOut reports.
		Singleton<GameManager>.Instance.P001HitTime = 0;
	}

	[ContextMenu("Load Level")]
	public void LoadLevel()
	{
		// Clearing first means reloading from the context menu does not stack a second set of
		// obstacles.
		ClearLevel();
		mGameLayer = CandyUtils.FindGameObject("Art", "Game");
		mLevelLayer = WJUtils.FindGameObjectByName(mGameLayer, "Level");
		List<string> level = levelList[currentChooseLevel].level;
		float currentX = 10f;
		GameObject obstacleRoot = CandyUtils.FindGameObject("Art", "Obstacle");
		// Learning obstacles go first, so the chosen level starts where the tutorial section ends.
		if (isNeedLearning)
		{
			for (int i = 0; i < learningLevel.level.Count; i++)
			{
				string name = learningLevel.level[i];
				GameObject template = CandyUtils.FindGameObject(obstacleRoot, name);
				float width = template.GetComponent<BoxCollider2D>().size.x - template.GetComponent<BoxCollider2D>().offset.x;
				GameObject obstacle = NGUITools.AddChild(mLevelLayer, template);
				obstacle.transform.position = new Vector3(width / 2f + currentX, template.transform.position.y, 0f);
				currentX = obstacle.transform.position.x + width / 2f;
			}
			learningRoadLength = currentX;
		}
		for (int j = 0; j < level.Count; j++)
		{
			string name = level[j];
			GameObject template = CandyUtils.FindGameObject(obstacleRoot, name);
			float width = template.GetComponent<BoxCollider2D>().size.x - template.GetComponent<BoxCollider2D>().offset.x;
			GameObject obstacle = NGUITools.AddChild(mLevelLayer, template);
			obstacle.transform.position = new Vector3(width / 2f + currentX, template.transform.position.y, 0f);
			currentX = obstacle.transform.position.x + width / 2f;
		}
		roadLength = currentX;
		// Random.Range with int bounds excludes the maximum, so ufoNo is 1, 2 or 3; it picks both
		// the Spine skin and the top-bar icon sprite.
		ufoNo = Random.Range(1, 4);
		Singleton<GameManager>.Instance.p001UfoNo = ufoNo;
		ufoGo = Common.InstantiateDump("UI/P001Fly1/Prefabs/ufo", mLevelLayer, true);
		// The UFO sits 13 units past the last obstacle and stays inactive until ShowUfo.
		ufoGo.transform.position = new Vector3(roadLength + 13f, 0f, 0f);
		ufoGo.GetComponent<Spine.Unity.SkeletonAnimation>().skeleton.SetSkin("ufo" + ufoNo);
		ufoGo.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "aniFly", true);
		ufoGo.SetActive(false);
		GameObject ufoIcon = CandyUtils.FindGameObject("UI Root/Screen_Top", "ufo");
		ufoIcon.GetComponent<UISprite>().spriteName = "ufoicon" + ufoNo;
		ufoIcon.GetComponent<UISprite>().MakePixelPerfect();
		realLength = roadLength + 10f;
		// Two points at the origin plus one at realLength give a flat polygon along y = 0 spanning
		// the whole road.
		Vector2[] points = new Vector2[3]
		{
			new Vector2(0f, 0f),
			new Vector2(0f, 0f),
			new Vector2(realLength, 0f)
		};
		mGameLayer.GetComponent<PolygonCollider2D>().points = points;
	}

	[ContextMenu("Clear Level")]
	public void ClearLevel()
	{
		mGameLayer = CandyUtils.FindGameObject("Art", "Game");
		mLevelLayer = WJUtils.FindGameObjectByName(mGameLayer, "Level");
		NGUITools.DestroyChildren(mLevelLayer.transform);
	}

	/// <summary>
	/// Outside play mode this returns true. In play it reads the shared GameManager flag, which
	/// SuperAwake has already cleared, not isNeedLearning.
	/// </summary>
	public bool NeedLearning()
	{
		if (!global::UnityEngine.Application.isPlaying)
		{
			return true;
		}
		return Singleton<GameManager>.Instance.p001NeedLearning;
	}

	protected override void SuperStart()
	{
		base.SuperStart();
	}

	protected override void OnFinishLoading()
	{
		base.OnFinishLoading();
	}

	/// <summary>
	/// Waits 1 s, sets TempHeartNum to 3 and takes a photo, then after another second loads the
	/// P021 scene additively on top of this one.
	/// </summary>
	private IEnumerator TakePhoto()
	{
		yield return new WaitForSeconds(1f);
		Singleton<GameManager>.Instance.TempHeartNum = 3;
		TakePhotoInGame();
		yield return new WaitForSeconds(1f);
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P021), UnityEngine.SceneManagement.LoadSceneMode.Additive);
	}

	protected override void SuperDestroy()
	{
		base.SuperDestroy();
	}

	protected override PageNumber GetPageNum()
	{
		return PageNumber.P001;
	}

	protected override void OnNotifySnapshotBefore()
	{
		base.OnNotifySnapshotBefore();
		// The game menu is hidden only while a snapshot is taken and restored afterwards.
		mGameMenu.SetActive(false);
	}

	protected override void OnNotifySnapshotAfter()
	{
		base.OnNotifySnapshotAfter();
		mGameMenu.SetActive(true);
	}

	private void Update()
	{
		UpdateProgress();
	}

	private void UpdateProgress()
	{
		// Example: with roadLength 20 and the candy layer at x = 5, percent is 0.25. The bar fills
		// a quarter and the icon shifts by a quarter of the bar sprite's width. Clamping keeps
		// both within the bar before the start and past the end.
		percent = mCandyLayerTrans.position.x / roadLength;
		percent = Mathf.Clamp01(percent);
		mProgressSp.fillAmount = percent;
		offsetPos.x = percent * mProgressSp.width;
		mCandyIconTrans.localPosition = mCandyIconSavePos + offsetPos;
	}

	public void PlayStartAni()
	{
		CandyUtils.FindGameObject("UI Root", "StartEffect").SetActive(true);
		if (isNeedLearning)
		{
			// The start effect stays on for 1.5 s, then StartLearning1 or StartFly hides or
			// follows it.
			Invoke("StartLearning1", 1.5f);
		}
		else
		{
			Invoke("StartFly", 1.5f);
		}
	}

	public void StartFly()
	{
		CandyUtils.FindGameObject("UI Root", "StartEffect").SetActive(false);
		mGameStep = P001GameStep.Fly;
		Common.PlaySoundEffect("Candy:p001_vo01");
	}

	/// <summary>
	/// Relies on mBgMaskGo and circleTip, which SuperAwake looks up only when isNeedLearning is
	/// true.
	/// </summary>
	public void StartLearning1()
	{
		mGameStep = P001GameStep.Learning1;
		mBgMaskGo.SetActive(true);
		CandyUtils.AutoSetLabel(CandyUtils.FindGameObject("UI Root", "tips1Text"));
		CandyUtils.FindGameObject("UI Root", "tips1Text").SetActive(true);
		PlayCircleTip();
		Common.PlaySoundEffect("Candy:p001_vo02");
	}

	/// <summary>
	/// Moves the step to Learning2 but shows nothing new; StartLearning2 brings up the second tip.
	/// </summary>
	public void EndLearning1()
	{
		StopCircleTip();
		mGameStep = P001GameStep.Learning2;
		mBgMaskGo.GetComponent<Animator>().Play("bgMask@Hide");
		CandyUtils.FindGameObject("UI Root", "tips1Text").SetActive(false);
		Common.StopSoundEffect("Candy:p001_vo02");
	}

	public void StartLearning2()
	{
		mGameStep = P001GameStep.Learning2;
		mBgMaskGo.SetActive(true);
		CandyUtils.AutoSetLabel(CandyUtils.FindGameObject("UI Root", "tips2Text"));
		CandyUtils.FindGameObject("UI Root", "tips2Text").SetActive(true);
		PlayHandTip();
		Common.PlaySoundEffect("Candy:p001_vo03");
	}

	/// <summary>
	/// Leaves mGameStep unchanged; the mask is hidden by its animator rather than deactivated.
	/// </summary>
	public void EndLearning2()
	{
		StopHandTip();
		mBgMaskGo.GetComponent<Animator>().Play("bgMask@Hide");
		CandyUtils.FindGameObject("UI Root", "tips2Text").SetActive(false);
		Common.StopSoundEffect("Candy:p001_vo03");
	}

	public void PlayEndAni()
	{
		CandyUtils.FindGameObject("UI Root", "FinishEffect").SetActive(true);
		ParticleSystem particleSystem = CandyUtils.ShowParticles("Particles/Finish", GameObject.Find("Art/Camera"), -1f, false);
		Common.PlaySoundEffect("Effect:finish");
		Common.PlaySoundEffect("Common:win");
		// The extra voice line plays only in Battle mode.
		if (Singleton<GameManager>.Instance.GetGameInfo().gameType == GameManager.GameType.Battle)
		{
			Common.PlaySoundEffect("Candy:p001_vo04");
		}
		// Placed 10 units in front of the camera so the particles are visible.
		particleSystem.transform.localPosition = new Vector3(0f, 0f, 10f);
	}

	public void ShowUfo()
	{
		ufoGo.SetActive(true);
	}

	public void FlyOut()
	{
		// Ends the round: FinishGame is invoked after 2 s, and an analytics event records the
		// level index and the hit count padded to three digits. For example, level 2 with 7 hits
		// gives "level2_007".
		mGameStep = P001GameStep.CandyOut;
		Invoke("FinishGame", 2f);
		Common.PlaySoundEffect("P001:p001_flyout");
		WJUtils.UmengEvent("p001hitcount", new string[] { $"level{currentChooseLevel}_{Singleton<GameManager>.Instance.P001HitTime:000}" });
	}

	public void PlayHandTip()
	{
		// The hand tip animates from zero up to 0.3 on y.
		fingerTip.startPos = Vector3.zero;
		fingerTip.endPos = new Vector3(0f, 0.3f, 0f);
		fingerTip.PlayFingerTip();
	}

	public void StopHandTip()
	{
		fingerTip.StopFingerTip();
	}

	public void PlayCircleTip()
	{
		circleTip.PlayFingerTip();
	}

	public void StopCircleTip()
	{
		circleTip.StopFingerTip();
	}
}
