/*
 * Runs a tap-to-fight boss round: ghosts gather at the boss node, a boss grows there, and the
 * player taps to shoot twin rays from m_Candy. The fight cycles through BossState values. While
 * the shield is up, taps only spark. Fire balls spawned on the summonFinish animation event must
 * all be tapped once their FadeFinish event opens them, and then the boss itself can be hit for a
 * few seconds before the shield and fire balls return. Most timing is chained DOTween sequences,
 * and ids such as Ray, BossBehavior, RandomLaugh, FingerHint and UIReduce cancel groups of them.
 * Each boss hit lowers the health bar; when it empties, the boss dies, ghosts run off, a time
 * bonus is added and the page finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using TORRADORUnity;
using TORRADORUnity.Sound;
using Spine;
using Spine.Unity;

using AnimationState = Spine.AnimationState;

public class P004 : PBase {

	/// <summary>
	/// When true, the page skips InData on wake and skips OutData and FinishGame at the end, so a
	/// round can be played without changing saved score or leaving the page.
	/// </summary>
	public bool isDebug = false;

	public GameObject m_GameNode;

	public GameObject m_Candy;

	public GameObject m_BossNode;

	public GameObject m_RayFollowerL;

	public GameObject m_RayFollowerR;

	public GameObject m_RayEndPoint1;

	public GameObject m_RayEndPoint2;

	/// <summary>
	/// Spawn anchors for the gathering and escaping ghosts. CombinationAnimation only calls back
	/// once nine ghosts have started moving, so the list needs at least nine entries for the boss
	/// to appear.
	/// </summary>
	public List<Transform> m_GhostPostionTransfomList;

	public GameObject m_UI_Bar;

	public GameObject m_UI_BossIn;

	public GameObject m_UI_Success;

	private Texture2D m_ScreenShotTex = null;

	public GameObject m_HintMask;

	public GameObject m_FingerHint;

	/// <summary>
	/// Fire-ball node the finger hint is tracking; UpdateFingerPosition picks a new one once this
	/// node has no children left.
	/// </summary>
	private GameObject m_FingerFollowedGo;

	/// <summary>
	/// Fraction of the health bar removed per boss hit; with 0.05, a full bar of 1 lasts about
	/// twenty hits.
	/// </summary>
	public float m_ReduceOneTime = 0.05f;

	/// <summary>
	/// Wave counter read and then incremented by CreateFireBalls: 1 picks the easy set, even values
	/// the normal set, and odd values from 3 the hard set.
	/// </summary>
	private int m_Wave = 1;

	/// <summary>
	/// Gate checked by the touch handlers: CAN_NOT_TOUCH ignores all taps, CAN_ATTACK_SHIELD gives
	/// only a shield-hit effect, CAN_ATTACK_FIRE_BALLS also lets fire balls be destroyed, and
	/// CAN_ATTACK_BOSS makes boss taps cost health.
	/// </summary>
	public enum BossState {
		CAN_NOT_TOUCH = 0,
		CAN_ATTACK_SHIELD = 1,
		CAN_ATTACK_FIRE_BALLS = 2,
		CAN_ATTACK_BOSS = 3,
	}

	private BossState m_BossState = BossState.CAN_NOT_TOUCH;

	protected override PageNumber GetPageNum()
	{
		return PageNumber.P004;
	}

	protected override void SuperAwake()
	{
		base.SuperAwake();

		InitSceneData();

		if (!this.isDebug) {
			InData();
		}
	}

	protected override void SuperStart () {

		base.SuperStart();

		InitGameObjects();
	}

	protected override void SuperDestroy()
	{
		base.SuperDestroy();
	}

	/// <summary>
	/// Starts the scripted intro and records the start time used by OutData. StartTime is saved
	/// before the one-second delay and the intro run, so intro time counts toward the elapsed time.
	/// </summary>
	protected override void OnFinishLoading()
	{
		base.OnFinishLoading();

		// Start Gameplay

		DOTween.Sequence().AppendInterval(1f).AppendCallback(()=>{

			// Runs once the ninth gathered ghost has started flying and the boss lights have been
			// on for a second.
			CombinationAnimation(()=>{

				// Runs after the boss has grown to full size over four seconds: two seconds later
				// the shield comes up and taps become shield hits, and two more seconds later the
				// fire balls are triggered and the finger hint is armed.
				CreateGhostBoss(()=>{

					DOTween.Sequence().AppendInterval(2f).AppendCallback(()=>{

						GameObject boss = HfUtils.GetChildrenByNameStartsWith(m_BossNode.transform, "ghostBoss")[0].gameObject;
						boss.GetComponent<Animator>().SetTrigger("CreateShield");
						m_BossState = BossState.CAN_ATTACK_SHIELD;
						Common.PlaySoundEffect("P004:p004_shieldRestart");

						DOTween.Sequence().AppendInterval(2f).AppendCallback(()=>{

							Animator anim = boss.GetComponent<Animator>();
							anim.SetTrigger("CreateFireBalls");

							ShowFingerHint();
						});
					});

					Common.PlaySoundEffect("Candy:p004_vo01");
				});

				CandyAmazedAnimation();

				// These lines run right after CreateGhostBoss returns, so the new ghostBoss child
				// already exists under m_BossNode and its number can select the matching boss
				// banner and bar icon.
				GameObject ghostBoss = HfUtils.GetChildrenByNameStartsWith(m_BossNode.transform, "ghostBoss")[0].gameObject;
				int bossId = HfUtils.GetNumberIntFromString(ghostBoss.name);
				m_UI_BossIn.GetComponent<BossEffect>().ChangeBoss(bossId);
				Transform ufoicon = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "ufoicon");
				HfNGUITools.ChangeUISprite(ufoicon.GetComponent<UISprite>(), ("bossicon" + bossId), true);

				// The bar and the boss banner appear four seconds in, at the same moment the
				// boss's four-second grow tween ends.
				DOTween.Sequence().AppendInterval(4f).AppendCallback(()=>{

					UIBarIn();
					UIBossIn();

					Common.PlaySoundEffect("Ghost:bossname");
				});
			});
		});

		// start time for this game
		DataManagerShortcuts.SaveUserData(this.gameObject, "StartTime", Time.fixedTime);
	}

	private void InitSceneData()
	{
	}

	private void InData()
	{
	}

	/// <summary>
	/// Awards a time bonus of half the seconds left out of a 150-second budget, floored at zero and
	/// truncated to int. For example, StartTime 10 and a finish at 100 gives (150 - 90) / 2 = 30
	/// points, while any round longer than 150 seconds gives 0.
	/// </summary>
	private void OutData()
	{
		float startTime = (float)DataManagerShortcuts.GetUserData(this.gameObject, "StartTime");
		float timeSubtract = (2.5f * 60 - (Time.fixedTime - startTime))/2;
		if(timeSubtract < 0){
			timeSubtract = 0;
		}
		Singleton<GameManager>.Instance.P003Score += (int)timeSubtract;
	}

	private void InitGameObjects()
	{
	}

	/// <summary>
	/// Waits two seconds after the win so the success effects can show before scoring and
	/// finishing; in debug mode nothing happens after the wait.
	/// </summary>
	private void GameFinishFunc()
	{

		DOTween.Sequence().AppendInterval(2f).AppendCallback(()=>{

			if (!this.isDebug) {
				OutData();

				FinishGame();
			}
		});
	}

	/// <summary>
	/// Stretches the rayL sprite under targetParent into a segment between two world points,
	/// creating it from the prefab on first use. The work is done in the parent's local space. The
	/// sprite sits at the midpoint, its x scale works out to 1 and its y scale to distance * 100 /
	/// texture height, and the rotation turns its local y axis onto the segment. A straight-up
	/// segment gives angle 0; one pointing right gives -90, since Angle is 0 and Mathf.Sign(0) is
	/// 1.
	/// </summary>
	private void DisplayRayL(GameObject targetParent, Vector3 worldPosition1, Vector3 worldPosition2)
	{
		Transform rayLTransform = targetParent.transform.Find("rayL");
		if(rayLTransform == null){
			GameObject rayL = GameObject.Instantiate(Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/rayL"), targetParent.transform, false);
			rayL.name = "rayL";
			rayLTransform = rayL.transform;
		}
		SpriteRenderer spr = rayLTransform.GetComponent<SpriteRenderer>();
		Vector3 unit = new Vector3(1f / spr.sprite.texture.width, 1f / spr.sprite.texture.height, 1);
		Vector3 localPosition1 = targetParent.transform.InverseTransformPoint(worldPosition1);
		Vector3 localPosition2 = targetParent.transform.InverseTransformPoint(worldPosition2);
		rayLTransform.localPosition = (localPosition1 + localPosition2) / 2f;
		Vector3 direction = localPosition2 - localPosition1;
		float dis = direction.magnitude;
		rayLTransform.localScale = new Vector3(unit.x * spr.sprite.texture.width, unit.y * dis * 100, 1);
		// Vector3.Angle is unsigned, so multiplying by the sign of y mirrors the angle for
		// downward segments; for example, direction (1,-1) gives (45 - 90) * -1 = 45, which lies
		// on the same line as the segment.
		float angle = (Vector3.Angle(Vector3.right, direction) - 90) * Mathf.Sign(direction.y);
		rayLTransform.eulerAngles = new Vector3(0, 0, angle);
	}

	/// <summary>
	/// Same construction as DisplayRayL, applied to the rayR sprite; RayShootAnimation handles both
	/// rays the same way, so the two methods must stay in step.
	/// </summary>
	private void DisplayRayR(GameObject targetParent, Vector3 worldPosition1, Vector3 worldPosition2)
	{
		Transform rayRTransform = targetParent.transform.Find("rayR");
		if(rayRTransform == null){

			GameObject rayR = GameObject.Instantiate(Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/rayR"), targetParent.transform, false);
			rayR.name = "rayR";
			rayRTransform = rayR.transform;
		}
		SpriteRenderer spr = rayRTransform.GetComponent<SpriteRenderer>();
		Vector3 unit = new Vector3(1f / spr.sprite.texture.width, 1f / spr.sprite.texture.height, 1);
		Vector3 localPosition1 = targetParent.transform.InverseTransformPoint(worldPosition1);
		Vector3 localPosition2 = targetParent.transform.InverseTransformPoint(worldPosition2);
		rayRTransform.localPosition = (localPosition1 + localPosition2) / 2f;
		Vector3 direction = localPosition2 - localPosition1;
		float dis = direction.magnitude;
		rayRTransform.localScale = new Vector3(unit.x * spr.sprite.texture.width, unit.y * dis * 100, 1);
		float angle = (Vector3.Angle(Vector3.right, direction) - 90) * Mathf.Sign(direction.y);
		rayRTransform.eulerAngles = new Vector3(0, 0, angle);
	}

	/// <summary>
	/// Outside a shot, the end points are pinned to the followers, so both rays have zero length;
	/// during a shot, the Ray tweens move the end points instead. Redrawing each frame also creates
	/// rayL and rayR, which RayShootAnimation finds by name, so a shot needs at least one Update
	/// beforehand.
	/// </summary>
	void Update () {

		if (!DOTween.IsTweening("Ray")) {
			m_RayEndPoint1.transform.position = m_RayFollowerL.transform.position;
			m_RayEndPoint2.transform.position = m_RayFollowerR.transform.position;
		}
		DisplayRayL(m_Candy.transform.parent.gameObject, m_RayFollowerL.transform.position, m_RayEndPoint1.transform.position);
		DisplayRayR(m_Candy.transform.parent.gameObject, m_RayFollowerR.transform.position, m_RayEndPoint2.transform.position);
	}

	/// <summary>
	/// Spawns one random ghost (ghost1 to ghost6) at every anchor with a pop-in particle and scales
	/// it in over 0.4 s. After 0.5 to 1.5 s it flies to the boss node over 3 s, shrinks and is
	/// destroyed. moveCount is shared by all the closures, so the boss lights and the
	/// one-second-delayed callback fire exactly once, when the ninth ghost starts to fly.
	/// </summary>
	private void CombinationAnimation(TweenCallback callback = null)
	{
		int moveCount = 0;

		foreach (Transform position in m_GhostPostionTransfomList) {

			DOTween.Sequence().AppendInterval(Random.Range(0f, 0f)).AppendCallback(()=>{
				GameObject ghost = GameObject.Instantiate(Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/ghost" + Random.Range(1, 7).ToString()), position, false);

				int positionNumber = HfUtils.GetNumberIntFromString(ghost.transform.parent.name);
				// Ghosts on anchors whose name yields a multiple of 3 through
				// HfUtils.GetNumberIntFromString are mirrored; Initialize(true) rebuilds the
				// already spawned skeleton so initialFlipX takes effect.
				if(positionNumber % 3 == 0){
					SkeletonAnimation sa = ghost.GetComponent<SkeletonAnimation>();
					sa.initialFlipX = true;
					sa.Initialize(true);
				}

				GameObject ghostIn = GameObject.Instantiate(Resources.Load<GameObject>("Particles/p003_ghostIn" + HfUtils.GetNumberIntFromString(ghost.name)), m_GameNode.transform, false);
				ghostIn.transform.position = ghost.transform.position;
				ghostIn.GetComponent<ParticleSystem>().Play();
				GameObject.Destroy(ghostIn, 2);

				float scaleTime = 0.4f;
				ghost.transform.localScale = Vector3.zero;
				ghost.transform.DOScale(Vector3.one, scaleTime);

				DOTween.Sequence().AppendInterval(Random.Range(0.5f, 1.5f)).AppendCallback(()=>{

					moveCount++;
					if(moveCount == 9){
						m_BossNode.transform.Find("lights").gameObject.SetActive(true);

						DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{

							if(callback != null){
								callback();
							}
						});

						Common.PlaySoundEffect("P004:p004_bossAppear");
					}

					ghost.transform.DOMove(m_BossNode.transform.position , 3, false).onComplete = ()=>{
						ghost.transform.DOScale(Vector3.zero, scaleTime).onComplete = ()=>{

							GameObject.Destroy(ghost);
						};
					};
				});
				Common.StopSoundEffect("P003:p003_ghostNormalAppear");
				Common.PlaySoundEffect("P003:p003_ghostNormalAppear");
			});
		}
	}

	/// <summary>
	/// Instantiates one of ghostBoss1 to ghostBoss3 under m_BossNode, grows it from zero to its
	/// prefab scale over four seconds and then calls back. It also wires boss taps to
	/// OnGhostBossTouchBegan. The summonFinish handler stays attached, so every summonFinish event,
	/// not just the first, spawns a fire-ball wave and starts another random laugh loop.
	/// </summary>
	private void CreateGhostBoss(TweenCallback callback = null)
	{
		GameObject boss = GameObject.Instantiate(Resources.Load<GameObject>("UI/P004Ghost2/Prefabs/ghostBoss" + Random.Range(1, 4)), m_BossNode.transform, false);
		Vector3 scale = boss.transform.localScale;
		boss.transform.localScale = Vector3.zero;
		boss.transform.DOScale(scale, 4).onComplete = ()=>{

			if(callback != null){
				callback();
			}
		};

		// touch event
		TouchEventTrigger trigger = TouchEventTrigger.GetTrigger(boss);
		trigger.onTouchBegan += OnGhostBossTouchBegan;

		AnimatorEvent ae = boss.GetComponent<AnimatorEvent>();
		ae.animationEvent = ae.animationEvent + (
			(Animator animator, string eventName) => {
				if(eventName == "summonFinish"){
					CreateFireBalls(boss);
					RandomLaugh(boss);
				}
			}
		);
	}

	/// <summary>
	/// Handles taps on the boss body. While the shield is up (shield or fire-ball states), a tap
	/// only fires the rays and a shield-hit effect, and the voice line starts only if it is not
	/// already playing. In CAN_ATTACK_BOSS it plays the Attacked trigger and lowers the health bar.
	/// In CAN_NOT_TOUCH it does nothing.
	/// </summary>
	private void OnGhostBossTouchBegan(GameObject go, TouchEventData data)
	{
		if(m_BossState == BossState.CAN_ATTACK_FIRE_BALLS || m_BossState == BossState.CAN_ATTACK_SHIELD){
			RayShootAnimation(data.worldPosition);
			CandyRaiseHeadAnimation(data.worldPosition);

			GameObject fx = GameObject.Instantiate(Resources.Load<GameObject>("Particles/p004_shieldHit"), m_GameNode.transform, false);
			fx.transform.position = data.worldPosition;
			fx.GetComponent<ParticleSystem>().Play();
			GameObject.Destroy(fx, 2);

			Common.StopSoundEffect("P004:p004_shieldHit");
			Common.PlaySoundEffect("P004:p004_shieldHit");
			if(!Common.IsPlaySoundEffect("Candy:p004_vo04")){
				Common.PlaySoundEffect("Candy:p004_vo04");
			}

		} else if (m_BossState == BossState.CAN_ATTACK_BOSS) {

			RayShootAnimation(data.worldPosition);
			CandyRaiseHeadAnimation(data.worldPosition);
			go.GetComponent<Animator>().SetTrigger("Attacked");
			Common.PlaySoundEffect("Ghost:hit");
			UIBarReduceAndCheckIsFinished();

			GameObject fx = GameObject.Instantiate(Resources.Load<GameObject>("Particles/p003_attack"), m_GameNode.transform, false);
			fx.transform.position = data.worldPosition;
			fx.GetComponent<ParticleSystem>().Play();
			GameObject.Destroy(fx, 2);
		}
	}

	/// <summary>
	/// Spawns one fire-ball wave for the current m_Wave, using the first entry of
	/// HfUtils.GetRandomListFromList on that wave's set and placing it at the boss's
	/// shieldFollower. Every boss descendant named fire... gets the skin for the boss number (boss
	/// 2 gives skin02) and touch handlers, and their count is stored on the boss as FireBallCount
	/// for OnFireBallTouchBegan to count down. Balls become hittable only when the prefab's
	/// FadeFinish event changes the state.
	/// </summary>
	private void CreateFireBalls(GameObject boss)
	{
		Transform shieldFollower = boss.transform.Find("shieldFollower");

		int bossId = HfUtils.GetNumberIntFromString(boss.name);

		List<string> fireBallParticleNameList = null;
		if(m_Wave == 1){
			fireBallParticleNameList = new List<string>{"easy1"};
		} else if(m_Wave % 2 == 0){
			fireBallParticleNameList = new List<string>{"normal1", "normal2", "normal3"};
		} else {
			fireBallParticleNameList = new List<string>{"hard1", "hard2", "hard3", "hard4", "hard5"};
		}
		m_Wave += 1;
		List<string> fireBallParticleNameListRandom = HfUtils.GetRandomListFromList<string>(fireBallParticleNameList, 1);
		GameObject fireBall = GameObject.Instantiate(Resources.Load<GameObject>("UI/P004Ghost2/Prefabs/" + fireBallParticleNameListRandom[0]), shieldFollower, true);
		fireBall.transform.position = shieldFollower.position;
		fireBall.SetActive(true);
		fireBall.GetComponent<AnimatorEvent>().animationEvent = fireBall.GetComponent<AnimatorEvent>().animationEvent + (
			(Animator animator, string eventName) => {
				if(eventName == "FadeFinish"){
					m_BossState = BossState.CAN_ATTACK_FIRE_BALLS;
				}
			}
		);

		// The search runs after the new prefab is parented under shieldFollower, so the new wave's
		// fire nodes are included in the count.
		List<Transform> fireList = HfUtils.GetChildrenByNameStartsWithRecursively(boss.transform, "fire");
		foreach(Transform fire in fireList){
			SkeletonAnimation sa = fire.Find("ghostFireSk").GetComponent<SkeletonAnimation>();
			sa.initialSkinName = ("skin" + string.Format("{0:D2}", bossId));
			sa.Initialize(true);

			TouchEventTrigger trigger = TouchEventTrigger.GetTrigger(fire.gameObject);
			trigger.onTouchBegan += OnFireBallTouchBegan;
			trigger.onTouchEnded += OnFireBallTouchEnded;
		}
		DataManagerShortcuts.SaveUserData(boss, "FireBallCount", fireList.Count);

		Common.PlaySoundEffect("P004:p004_ballAppear");
	}

	/// <summary>
	/// Fires both rays at a world point. Any running Ray tweens are killed without completing, and
	/// the end points restart at the followers and travel to the target in 0.03 s. Each ray then
	/// fades from white to transparent over 0.5 s. While any Ray tween runs, Update stops pinning
	/// the end points, so the rays stay stretched to the target until the fade ends.
	/// </summary>
	private void RayShootAnimation(Vector3 position)
	{
		DOTween.Kill("Ray", false);
		m_RayEndPoint1.transform.position = m_RayFollowerL.transform.position;
		m_RayEndPoint2.transform.position = m_RayFollowerR.transform.position;
		Vector3 firePosition = position;
		Tweener tweener1 = m_RayEndPoint1.transform.DOMove(firePosition, 0.03f).SetId("Ray");
		Tweener tweener2 = m_RayEndPoint2.transform.DOMove(firePosition, 0.03f).SetId("Ray");
		Transform rayLTransform = m_Candy.transform.parent.Find("rayL");
		Transform rayRTransform = m_Candy.transform.parent.Find("rayR");
		SpriteRenderer sr1 = rayLTransform.GetComponent<SpriteRenderer>();
		SpriteRenderer sr2 = rayRTransform.GetComponent<SpriteRenderer>();
		sr1.color = Color.white;
		sr2.color = Color.white;
		Tweener fadeTweener1 = DOTween.To(()=> sr1.color, x=> sr1.color = x, new Color(1, 1, 1, 0), 0.5f).SetId("Ray");
		Tweener fadeTweener2 = DOTween.To(()=> sr2.color, x=> sr2.color = x, new Color(1, 1, 1, 0), 0.5f).SetId("Ray");
		DOTween.Sequence()
			.Append(tweener1)
			.Append(fadeTweener1).SetId("Ray");
		DOTween.Sequence()
			.Append(tweener2)
			.Append(fadeTweener2).SetId("Ray");

		Common.StopSoundEffect("P003:p003_laser");
		Common.PlaySoundEffect("P003:p003_laser");
	}

	/// <summary>
	/// Chooses a shooting pose from the signed angle between the right axis and the direction from
	/// Candy to the tap. Targets below Candy give negative angles and take shoot1, as do angles up
	/// to 15; up to 45 takes shoot2; anything steeper takes shoot3. A direction of (1,1) gives 45
	/// and shoot2, and straight up gives 90 and shoot3.
	/// </summary>
	private void CandyRaiseHeadAnimation(Vector3 position)
	{
		Vector3 direction = (position - m_Candy.transform.position);
		float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);

		if(angle <= 15){
			m_Candy.GetComponent<Animator>().SetTrigger("shoot1");
		} else if (angle <= 45) {
			m_Candy.GetComponent<Animator>().SetTrigger("shoot2");
		} else {
			m_Candy.GetComponent<Animator>().SetTrigger("shoot3");
		}
	}

	private void CandyAmazedAnimation()
	{
		m_Candy.GetComponent<Animator>().SetTrigger("amaze");
	}

	/// <summary>
	/// Destroys one fire ball. Taps are ignored outside CAN_ATTACK_FIRE_BALLS and on fully
	/// transparent balls, and the collider is disabled so each ball counts only once. When the
	/// count reaches zero, the shield breaks and the boss's vulnerable window begins.
	/// </summary>
	private void OnFireBallTouchBegan(GameObject go, TouchEventData data)
	{
		if(m_BossState != BossState.CAN_ATTACK_FIRE_BALLS){
			return;
		}

		if(go.GetComponent<SpriteRenderer>().color.a == 0){
			return;
		}

		HideFingerHint();

		RayShootAnimation(data.worldPosition);
		CandyRaiseHeadAnimation(data.worldPosition);

		go.GetComponent<Collider2D>().enabled = false;

		Transform ghostFire = go.transform.Find("ghostFireSk");
		// The skeleton moves out to the hierarchy root, so its death animation survives when the
		// wave objects under shieldFollower are destroyed below. This also leaves the fire node
		// childless, which UpdateFingerPosition uses to skip balls that were already hit.
		ghostFire.parent = ghostFire.transform.root;
		SkeletonAnimation sa = ghostFire.GetComponent<SkeletonAnimation>();
		TrackEntry te = sa.state.SetAnimation(0, "aniFiredeath", false);
		te.Complete += delegate(TrackEntry entry) {
			GameObject.Destroy(ghostFire.gameObject);
		};

		Transform boss = HfUtils.GetChildrenByNameStartsWith(m_BossNode.transform, "ghostBoss")[0];
		// FireBallCount is stored on the boss through DataManagerShortcuts and was set by
		// CreateFireBalls to the number of fire nodes in the wave.
		int fireBallCount = (int)DataManagerShortcuts.GetUserData(boss.gameObject, "FireBallCount");
		fireBallCount--;
		DataManagerShortcuts.SaveUserData(boss.gameObject, "FireBallCount", fireBallCount);


		// On the last ball of a wave, taps are locked and the leftover wave objects are removed,
		// keeping the ghostshield node. A BossBehavior sequence then runs: 0.5 s later the shield
		// breaks and the laugh loop stops, 0.5 s after that the boss is scared and can be hit, and
		// 3 s later the shield returns, followed 2 s later by the next wave. Killing BossBehavior
		// when the bar empties stops this cycle.
		if(fireBallCount == 0){

			Debug.Log("AllFireBallsDestory");
			m_BossState = BossState.CAN_NOT_TOUCH;

			Transform shieldFollower = boss.transform.Find("shieldFollower");
			for(int i = 0; i < shieldFollower.transform.childCount; i++){
				Transform child = shieldFollower.transform.GetChild(i);
				if(child.name != "ghostshield"){
					GameObject.Destroy(child.gameObject);
				}
			}

			DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>{

				boss.GetComponent<Animator>().SetTrigger("DamageShield");
				Common.PlaySoundEffect("P004:p004_shieldBreak");
				Common.PlaySoundEffect("Candy:p004_vo03");

				StopRandomLaugh(boss.gameObject);
			}).AppendInterval(0.5f).AppendCallback(()=>{

				boss.GetComponent<Animator>().SetTrigger("Scare");
				m_BossState = BossState.CAN_ATTACK_BOSS;
				Common.PlaySoundEffect("Ghost:amaze");

				// The mask hint appears only in the first vulnerable window of this page visit,
				// and only if no global IsFirstPlay_P004 entry exists yet; that entry is saved
				// before the hint is shown.
				if(!DataManagerShortcuts.ContainsUserData(this, "IsFirstAttack")){
					DataManagerShortcuts.SaveUserData(this, "IsFirstAttack", true);
					if(!DataManager.instance.ContainsGlobleData("IsFirstPlay_P004")){
						DataManager.instance.SaveGlobleData("IsFirstPlay_P004", true);
						ShowMaskHint(boss.gameObject);
					}
				}
			}).AppendInterval(1).AppendCallback(()=>{

			}).AppendInterval(2).AppendCallback(()=>{

				m_BossState = BossState.CAN_ATTACK_SHIELD;
				boss.GetComponent<Animator>().SetTrigger("CreateShield");
				Common.PlaySoundEffect("P004:p004_shieldRestart");

				DOTween.Sequence().AppendInterval(2f).AppendCallback(()=>{

					Animator anim = boss.GetComponent<Animator>();
					anim.SetTrigger("CreateFireBalls");

					ShowFingerHint();
				}).SetId("BossBehavior");
			}).SetId("BossBehavior");
		}

		Debug.Log(fireBallCount);

		GameObject fx = GameObject.Instantiate(Resources.Load<GameObject>("Particles/p004_fireDie"), m_GameNode.transform, false);
		fx.transform.position = data.worldPosition;
		fx.GetComponent<ParticleSystem>().Play();
		GameObject.Destroy(fx, 2);

		Common.PlaySoundEffect("P004:p004_ballHit");

		if(CheckCanTakePhoto() && HfUtils.RandomProbability()){
			DOTween.Sequence().AppendInterval(0.1f).AppendCallback(()=>{
				TakePhotoInGame();
			});
		}
	}

	/// <summary>
	/// Re-arms the five-second finger hint whenever a touch on a fire ball ends, so the hint
	/// returns if the player stops tapping.
	/// </summary>
	private void OnFireBallTouchEnded(GameObject go, TouchEventData data)
	{
		ShowFingerHint();
	}

	/// <summary>
	/// Loops until cancelled: after 1 to 2 s the boss laughs, and 1 s later the method calls itself
	/// again. Both steps carry the RandomLaugh id, so StopRandomLaugh cancels whichever step is
	/// pending.
	/// </summary>
	private void RandomLaugh(GameObject boss)
	{
		DOTween.Sequence().AppendInterval(Random.Range(1f, 2f)).AppendCallback(()=>{
			Animator animator = boss.GetComponent<Animator>();
			animator.SetTrigger("Laugh");
			Common.PlaySoundEffect("Ghost:laugh");
			DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{

				RandomLaugh(boss);
			}).SetId("RandomLaugh");
		}).SetId("RandomLaugh");
	}

	private void StopRandomLaugh(GameObject boss)
	{
		DOTween.Kill("RandomLaugh");
	}

	/// <summary>
	/// Shows the health bar full and places the healthdown particle at half the bar texture width
	/// times the fill, the point that UIBarReduceAndCheckIsFinished slides left by the same
	/// fraction on each hit.
	/// </summary>
	private void UIBarIn()
	{
		m_UI_Bar.SetActive(true);
		Transform bar = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "bar");
		UITexture tex = bar.GetComponent<UITexture>();
		tex.fillAmount = 1;
		Transform particle = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "healthdown");
		particle.transform.localPosition = new Vector3((tex.width * tex.fillAmount) / 2, 0, 0);
		particle.GetComponent<ParticleSystem>().Stop();
	}

	private void UIBarOut()
	{
		m_UI_Bar.GetComponent<Animator>().Play("ProgressOut", 0);
	}

	private void UIBossIn()
	{
		m_UI_BossIn.SetActive(true);
	}

	private void UISuccess()
	{
		m_UI_Success.SetActive(true);
	}

	/// <summary>
	/// Removes m_ReduceOneTime from the bar per boss hit and slides the healthdown particle left by
	/// the matching share of the bar width. When the fill reaches zero or below, the boss cycle is
	/// stopped, the boss dies and the bar leaves. A second later, ghosts escape, and then the win
	/// is shown and the game finishes; a photo may also be taken right away.
	/// </summary>
	private void UIBarReduceAndCheckIsFinished()
	{
		// Restarts the bar tween per hit. The fill is also lowered right away below, so the end
		// check never waits on the tween.
		DOTween.Kill("UIReduce", false);
		Transform bar = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "bar");
		UITexture tex = bar.GetComponent<UITexture>();
		DOTween.To(()=> tex.fillAmount, x=> tex.fillAmount = x, tex.fillAmount - m_ReduceOneTime, 0.1f).SetId("UIReduce");
		Transform particle = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "healthdown");
		particle.GetComponent<ParticleSystem>().Play();
		Tweener tweener = particle.transform.DOBlendableLocalMoveBy(new Vector3(-tex.width * m_ReduceOneTime, 0, 0), 0.1f);
		tweener.onComplete += ()=>{
			particle.GetComponent<ParticleSystem>().Stop();
		};
		tweener.SetId("UIReduce");
		tex.fillAmount -= m_ReduceOneTime;
		// With the default step, the fill goes 1.0, 0.95, 0.90 and so on, reaching zero after
		// about twenty hits; the <= test also catches a fill that drops below zero.
		if(tex.fillAmount <= 0f){

			Debug.Log("Finished");

			DOTween.Kill("BossBehavior", false);

			BossDie(()=>{

				UIBarOut();

				DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{

					GhostsEscape(()=>{

						GameFinishFunc();
						UISuccess();
						CandyUtils.ShowParticles("Particles/finish", GameObject.Find("Art"));

						Common.PlaySoundEffect("Common:win");
					});
				});
			});

			HideFingerHint();

			if(CheckCanTakePhoto()){
				DOTween.Sequence().AppendInterval(0.1f).AppendCallback(()=>{
					TakePhotoInGame();
				});
			}
		}
	}

	/// <summary>
	/// Plays the Die trigger and locks taps. The boss is destroyed and the callback runs only when
	/// its animator raises DieFinish, so the ending chain waits for the death animation.
	/// </summary>
	private void BossDie(TweenCallback callback = null)
	{
		GameObject boss = HfUtils.GetChildrenByNameStartsWith(m_BossNode.transform, "ghostBoss")[0].gameObject;
		boss.GetComponent<Animator>().SetTrigger("Die");
		m_BossState = BossState.CAN_NOT_TOUCH;

		AnimatorEvent ae = boss.GetComponent<AnimatorEvent>();
		ae.animationEvent = ae.animationEvent + (
			(Animator animator, string eventName) => {
				if(eventName == "DieFinish"){
					GameObject.Destroy(boss);
					if(callback != null){
						callback();
					}
				}
			}
		);
		Common.PlaySoundEffect("Ghost:die");
		Common.PlaySoundEffect("Effect:p004_bossDie");
	}

	/// <summary>
	/// Spawns one mirrored, running ghost at the given anchor and pops it in, then moves it in a
	/// zigzag until it passes world x = 10, where it is destroyed. Each leg covers 4 to 6 units at
	/// a speed of 5 to 10 units per second, fixed per ghost; for example, 5 units at speed 10 takes
	/// 0.5 s.
	/// </summary>
	private void GhostEscape(Transform parent)
	{
		GameObject ghost = GameObject.Instantiate(Resources.Load<GameObject>("UI/P003Ghost1/Prefabs/ghost" + Random.Range(1, 7).ToString()), parent, false);
		SkeletonAnimation skeMain = ghost.GetComponent<SkeletonAnimation>();
		skeMain.initialFlipX = true;
		skeMain.Initialize(true);
		skeMain.state.SetAnimation(0, "aniRun", true);

		GameObject ghostIn = GameObject.Instantiate(Resources.Load<GameObject>("Particles/p003_ghostIn" + HfUtils.GetNumberIntFromString(ghost.name)), m_GameNode.transform, false);
		ghostIn.transform.position = ghost.transform.position;
		ghostIn.GetComponent<ParticleSystem>().Play();
		GameObject.Destroy(ghostIn, 2);

		Common.StopSoundEffect("P003:p003_ghostNormalAppear");
		Common.PlaySoundEffect("P003:p003_ghostNormalAppear");

		float scaleTime = 0.4f;
		ghost.transform.localScale = Vector3.zero;
		ghost.transform.DOScale(Vector3.one, scaleTime);
		DOTween.Sequence().AppendInterval(scaleTime).AppendCallback(()=>{

			int count = 0;
			Vector3 nextOffset = Vector3.zero;
			float nextAngle = 0;
			float ranDis = 0;
			float speed = Random.Range(5f, 10f);
			Sequence seq = DOTween.Sequence();
			seq.AppendCallback(()=>{
				// random direction
				ranDis = Random.Range(4f, 6f);
				// The first heading is -45 to 44 degrees; each later one is 0 to 44 degrees with
				// the opposite sign of the last. Mathf.Sign(0) is 1, so after a level leg the next
				// one turns down or stays level. Cosine stays positive, so every leg gains at
				// least about 2.8 units of x and the loop ends.
				if(count == 0){
					nextAngle = Random.Range(-45, 45);
				} else {
					nextAngle = Random.Range(0, 45) * Mathf.Sign(nextAngle) * -1;
				}
				nextOffset = new Vector3(ranDis * Mathf.Cos(nextAngle * Mathf.Deg2Rad), ranDis * Mathf.Sin(nextAngle * Mathf.Deg2Rad), 0);

				count++;
				DOTween.Sequence()
					.Append(ghost.transform.DOBlendableMoveBy(nextOffset, ranDis / speed).SetEase(Ease.Linear))
					.Join(ghost.transform.DORotate(new Vector3(0, 0, nextAngle), 0.2f).SetEase(Ease.Linear))
					.AppendCallback(()=>{
						if(ghost.transform.position.x > 10){
							seq.Kill(true);
							GameObject.Destroy(ghost);
						} else {
							seq.Restart(true);
						}
					});

			});
			// Auto-kill is off so the finished sequence can be restarted for the next leg; it is
			// killed explicitly once the ghost leaves.
			seq.SetAutoKill(false);

		});
	}

	/// <summary>
	/// Spawns 10 to 19 escaping ghosts (the int range excludes 20) at random anchors, one per pass
	/// of a restartable sequence with a gap of 0 to 0.3 s, and runs the callback after the last
	/// gap. Auto-kill is turned off so Restart can replay the finished sequence.
	/// </summary>
	private void GhostsEscape(TweenCallback callback = null)
	{
		int count = 0;
		int ghostCount = Random.Range(10, 20);
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(()=>{

			List<Transform> randomTransList = HfUtils.GetRandomListFromList<Transform>(m_GhostPostionTransfomList, 1);
			GhostEscape(randomTransList[0]);

			count++;
			float interval = Random.Range(0f, 0.3f);
			DOTween.Sequence().AppendInterval(interval).AppendCallback(()=>{
				if(count >= ghostCount){
					seq.Kill(true);
					if(callback != null){
						callback();
					}
				} else {
					seq.Restart(true);
				}
			});
		});
		seq.SetAutoKill(false);
	}

	/// <summary>
	/// Passes the callback to the GameObjectScreenShot component on the scene object named
	/// screenShot, which must exist.
	/// </summary>
	private void ScreenShot(UnityAction<Texture2D> callback = null)
	{
		GameObject screenShotHelperGo = GameObject.Find("screenShot");
		GameObjectScreenShot screenShotHelper = screenShotHelperGo.GetComponent<GameObjectScreenShot>();
		screenShotHelper.ScreenShot(callback);
	}

	/// <summary>
	/// Once the mask hint is shown, time scale drops to zero, so the scaled-time DOTween sequences
	/// here pause, and the mask trigger's tap handlers are replaced. Only a tap on the boss's
	/// enabled collider counts. That tap is passed to OnGhostBossTouchBegan as a boss hit, the
	/// saved time scale is restored and the mask is hidden. Other taps do nothing.
	/// </summary>
	private void ShowMaskHint(GameObject boss)
	{
		SpriteRenderer sp = m_HintMask.GetComponent<SpriteRenderer>();
		HfHintTools.ShowMaskHint(sp, boss.transform.position, ()=>{

			float savedTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;

			TouchEventTrigger trigger = TouchEventTrigger.GetTrigger(sp.transform.Find("trigger").gameObject);
			// Clearing the handlers first keeps handlers from an earlier hint from stacking on the
			// shared trigger.
			trigger.onTouchBegan = null;
			trigger.onTouchBegan += (GameObject go, TouchEventData data)=>{

				if(null != boss){

					Collider2D col = boss.GetComponent<Collider2D>();
					if(col.enabled && col.OverlapPoint(data.worldPosition)){
						OnGhostBossTouchBegan(boss, data);
						Time.timeScale = savedTimeScale;
						HideMaskHint();
					}
				}
			};
		});
	}

	private void HideMaskHint()
	{
		SpriteRenderer sp = m_HintMask.GetComponent<SpriteRenderer>();
		HfHintTools.HideMaskHint(sp, null);
	}

	/// <summary>
	/// Restarts a five-second countdown after which the finger hint shows and the voice line plays;
	/// calling it again resets the countdown, and HideFingerHint cancels it.
	/// </summary>
	private void ShowFingerHint()
	{
		DOTween.Kill("FingerHint", false);
		DOTween.Sequence().AppendInterval(5).AppendCallback(()=>{

			m_FingerHint.SetActive(true);

			Common.PlaySoundEffect("Candy:p004_vo02");
		}).SetId("FingerHint");
	}

	private void HideFingerHint()
	{
		m_FingerHint.SetActive(false);
		DOTween.Kill("FingerHint", false);
	}

	/// <summary>
	/// Keeps the visible finger on a fire ball that has not been hit yet. A hit ball loses its
	/// ghostFireSk child, so when the tracked node has no children or is destroyed, the first fire
	/// node that still has a child is chosen. If none is found, the finger stays where it is.
	/// </summary>
	private void UpdateFingerPosition()
	{
		if(m_FingerHint.activeSelf){
			if(null == m_FingerFollowedGo || m_FingerFollowedGo.transform.childCount == 0){
				List<Transform> fires = HfUtils.GetChildrenByNameStartsWithRecursively(m_BossNode.transform, "fire");
				foreach(Transform fire in fires){
					if(fire.childCount > 0){
						m_FingerFollowedGo = fire.gameObject;
						break;
					}
				}
			}

			if(null != m_FingerFollowedGo){
				m_FingerHint.transform.position = m_FingerFollowedGo.transform.position;
			}
		}
	}

	/// <summary>
	/// Restores normal time when leaving, since a mask hint may have set the time scale to zero.
	/// </summary>
	protected override void OnClickGoback ()
	{
		base.OnClickGoback ();

		Time.timeScale = 1f;
	}

	/// <summary>
	/// Runs after the frame's Update and animation steps, so the finger follows the fire ball's
	/// final position for the frame.
	/// </summary>
	void LateUpdate () {

		UpdateFingerPosition();
	}
}
