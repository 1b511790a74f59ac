/*
 * Runs a bubble-shooter boss stage. A hexagonal board of ball slots is built around a central ring
 * of top markers. The boss drops in, summons rings of coloured balls around that centre and keeps
 * them spinning, while the player aims and throws balls at it. Touch handlers and LateUpdate draw
 * a dotted guide from the shoot point by ray-casting with wall reflections, and releasing a touch
 * launches the ball held under m_BallFollower. InsertDynamicBall snaps a landed ball into the
 * PuzzleBobble grid, and Callback pops matches and drops detached balls before a new ball is
 * handed out. A ball landing beside a top marker hits the boss, which shortens the health bar;
 * m_BossState, m_TouchEnabled and the child counts of the shoot point and follower decide when a
 * new ball may appear.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class P012 : PBase
{
    /// <summary>
    /// Gate for CreateDynamicBall: a new throwable ball is handed out only while the state is IDLE.
    /// BossSummon sets SUMMON, BossBeAttacked sets ATTACKED, and BossDie sets DIE.
    /// </summary>
    private enum BossState
    {
        SUMMON,
        IDLE,
        ATTACKED,
        DIE
    }
    /// <summary>
    /// When true, SuperAwake skips InData, and GameFinishFunc skips OutData, CandyOut and
    /// FinishGame.
    /// </summary>
    public bool isDebug;
    public GameObject m_ShootPoint;
    public PuzzleBobble m_PB;
    public GameObject m_BobbleNode;
    public GameObject m_DotsNode;
    public GameObject m_BossNode;
    public GameObject m_FallNode;
    public GameObject m_Candy;
    public GameObject m_BallFollower;
    public GameObject m_WarningLinesNode;
    public GameObject m_TouchEventArea;
    /// <summary>
    /// m_TouchEnabled is true only between a ball being handed out and the next throw.
    /// m_TouchPressed spans a whole touch. m_TouchBegan and m_TouchMoved mark only the frame of
    /// their event, because LateUpdate clears them.
    /// </summary>
    private bool m_TouchEnabled = false;
    private bool m_TouchBegan = false;
    private bool m_TouchPressed = false;
    private bool m_TouchMoved = false;
    public float m_Spacing = 1f;
    public float m_BallSpeed = 20f;
    /// <summary>
    /// The board has 17 rows alternating between 15 and 14 slots. InitPuzzleBobble and the centre
    /// index used by the summon logic both depend on these counts.
    /// </summary>
    private int m_RowWidth = 15;
    private int m_RowHeight = 17;
    /// <summary>
    /// Starts as IDLE, but no ball can be created before the first BossSummon finishes, because the
    /// child-count and touch gates are still closed until then.
    /// </summary>
    private BossState m_BossState = BossState.IDLE;
    /// <summary>
    /// Fraction of the health bar removed per boss hit, set once in InitSceneData from m_HitCount.
    /// Changing m_HitCount after Awake does not change this step.
    /// </summary>
    private float m_ReduceOneTime = 0;
    public GameObject m_UI_Bar;
    public GameObject m_UI_BossIn;
    public GameObject m_UI_Success;
    /// <summary>
    /// Remaining boss hits. UIBarReduceAndCheckGameIsFinished decrements it and reports the end of
    /// the game at zero or below.
    /// </summary>
    public int m_HitCount = 4;
    /// <summary>
    /// Counts summons, but only up to 2. The value 0 means the first summon, which only clears
    /// balls. 1 makes a second-ring summon, and 2 or more makes a third-ring summon from then on.
    /// </summary>
    private int m_SummonCount = 0;
    /// <summary>
    /// Pool id 0 supplies the dot objects of the aiming guide; every dot placed under m_DotsNode is
    /// returned to it.
    /// </summary>
    private GameObjectPool m_Pool;
    /// <summary>
    /// Blocks OnTouchBegan until GameRealStart clears it.
    /// </summary>
    private bool m_GameIsLock = true;

    protected override PageNumber GetPageNum()
    {
        return PageNumber.P012;
    }
    /// <summary>
    /// Be called when scene initialize.
    /// </summary>
    protected override void SuperAwake()
    {
        base.SuperAwake();
        InitSceneData();
        if (!isDebug)
        {
            InData();
        }
    }

    protected override void SuperStart()
    {
        base.SuperStart();
        // Touch callbacks and the board are wired in Start, so the ball slots exist before
        // OnFinishLoading starts the boss sequence.
        InitGameObjects();
    }

    protected override void SuperDestroy()
    {
        base.SuperDestroy();
    }

    #region Common
    protected override void OnFinishLoading()
    {
        base.OnFinishLoading();
        // BossIn runs its callback once the 2 s descent ends. The callback shows the UI, and 2 s
        // later the first BossSummon starts via BossBehaviour.
        BossIn(() =>
        {
            UIBossIn();
            UIBarIn();
            DOTween.Sequence().
                AppendInterval(2f).
                AppendCallback(delegate 
                { 
                    BossBehaviour();
                    CheckGameLock();
                });
            CandyAmazedAnimation();
            Common.PlaySoundEffect("Candy:p012_vo01");
            Common.PlaySoundEffect("Pop:bossname");
        });
        // Start time for OutData, which adds the elapsed fixed time to the GameManager total when
        // the stage finishes.
        DataManagerShortcuts.SaveUserData(this.gameObject, "StartTime", Time.fixedTime);
    }

    private void InitSceneData()
    {
        // With the default m_HitCount of 4, each hit removes 1 / 4 = 0.25 of the bar.
        m_ReduceOneTime = 1f / m_HitCount;
        // Found once and shared by every guide-drawing method; it must exist in the scene before
        // any touch arrives.
        m_Pool = FindObjectOfType<GameObjectPool>();
    }

    private void InData()
    {
    }

    private void OutData()
    {
        float startTime = (float)DataManagerShortcuts.GetUserData(this.gameObject, "StartTime");
        // Time.fixedTime is used for both ends, so the difference is in the same clock as the
        // value saved in OnFinishLoading.
        float passedTime = Time.fixedTime - startTime;
        Singleton<GameManager>.Instance.P011Time += passedTime;
    }

    private void InitGameObjects()
    {
        InitTouchEvent();
        InitPuzzleBobble();
    }
    private void GameFinishFunc()
    {
        // Runs 2 s after the win. In debug mode nothing further happens, so the page never
        // finishes.
        DOTween.Sequence().
            AppendInterval(2f).
            AppendCallback(delegate
            {
                if (!isDebug)
                {
                    OutData();
                    CandyOut(delegate
                    {
                        FinishGame();
                    });
                }
            });
    }
    #endregion

    #region PuzzleBobble
    private void InitPuzzleBobble()
    {
        // Create puzzle bobble.
        m_PB = PuzzleBobble.Create(m_RowWidth, true);

        // Create and save ball infos.
        for (int i = 0; i < m_RowWidth * m_RowHeight - m_RowHeight / 2; i++)
        {
            GameObject bubbleObj = null;
            // The only candidate tag is the empty string, so the initial board is built as empty
            // slots.
            List<string> defaultTags = new List<string>
            {
                string.Empty
            };
            List<string> insertBubbleTags = HfUtils.GetRandomListFromList(defaultTags, 1);
            // A prefab is loaded only for a non-empty tag. Empty slots still get a BallInfo whose
            // userData is null, and InsertDynamicBall checks for that null.
            if (insertBubbleTags[0] != string.Empty)
            {
                bubbleObj = Instantiate(Resources.Load<GameObject>("UI/P012Bubble2/Prefabs/" + insertBubbleTags[0]), m_BobbleNode.transform, false);
            }

            PuzzleBobble.BallInfo ballInfo = new PuzzleBobble.BallInfo();
            ballInfo.tag = insertBubbleTags[0];
            ballInfo.userData = bubbleObj;
            // Infos are appended in order, so the new slot's index is always Count - 1, which the
            // position lookup below relies on.
            m_PB.AddOneStaticBallInfo(ballInfo);
            if (bubbleObj != null)
            {
                bubbleObj.transform.localPosition = CalculateBallLocalPositionByIndex(m_PB.ballInfosList.Count - 1);
            }
        }

        // Generate top ring.
        PuzzleBobble.BallInfo bossBall = m_PB.ballInfosList[m_PB.ballInfosList.Count / 2];
        // The centre slot is index 247 / 2 = 123. The slots in ring 1 around it get top markers;
        // InsertDynamicBall treats a landing next to one of these markers as a boss hit.
        List<int> boundaryIndexInList = new List<int>();
        m_PB.GetBallInfoIndexListInTheRing(bossBall.indexInList, 1, ref boundaryIndexInList);
        foreach (int indexInList in boundaryIndexInList)
        {
            PuzzleBobble.BallInfo ballInfo = m_PB.ballInfosList[indexInList];
            GameObject bounObj = Instantiate(Resources.Load<GameObject>("UI/P012Bubble2/Prefabs/" + "top"), m_BobbleNode.transform, false);
            bounObj.transform.localPosition = CalculateBallLocalPositionByIndex(indexInList);
            ballInfo.userData = bounObj;
            // isTop slots keep an empty tag. The tag and isTop filters in BossSummon,
            // BossBeAttacked and BallsCollisionAnimation rely on this, and it also lets LateUpdate
            // skip the markers.
            ballInfo.isTop = true;
        }

        // The board is stored on m_BobbleNode as well as in m_PB, so it can be read from that
        // node.
        DataManagerShortcuts.SaveUserData(m_BobbleNode, "PB", m_PB);
        // With m_Spacing 1, x = 1 * 14 / 2 = 7 and y = 0.866 * 16 / 2 ≈ 6.93, so the board's
        // centre slot lands on the node's original position.
        Vector3 offset = new Vector3
        (
            m_Spacing * (m_RowWidth - 1) / 2,
            m_Spacing * 0.5f / Mathf.Tan(30 * Mathf.PI / 180) * (m_RowHeight - 1) / 2,
            0
        );
        m_BobbleNode.transform.position -= offset;
    }

    /// <summary>
    /// Hexagonal layout: the row step is m_Spacing * 0.5 / tan 30° ≈ 0.866 * m_Spacing, and narrow
    /// rows shift right by half a spacing. For example, a narrow-row slot at column 2, row 3 with
    /// spacing 1 lies at (2.5, 2.6).
    /// </summary>
    private Vector3 CalculateBallLocalPositionByIndex(int indexInBallInfos)
    {
        PuzzleBobble.BallInfo ballInfo = m_PB.ballInfosList[indexInBallInfos];
        int columnIndex = ballInfo.columnIndex;
        int rowIndex = ballInfo.rowIndex;
        if (ballInfo.isWiderRow)
        {
            return new Vector3(m_Spacing * columnIndex,
                               m_Spacing * 0.5f / Mathf.Tan(30 * Mathf.PI / 180) * rowIndex,
                               0);
        }
        else
        {
            return new Vector3(m_Spacing * columnIndex + m_Spacing * 0.5f,
                               m_Spacing * 0.5f / Mathf.Tan(30 * Mathf.PI / 180) * rowIndex,
                               0);
        }
    }

    /// <summary>
    /// Board result handler passed to InsertDynamicBallInfo. matchedList holds the ball objects to
    /// pop, including the inserted one, and willFallList holds those left hanging. Every branch
    /// ends with a CreateDynamicBall call, which hands out the next throw.
    /// </summary>
    private void Callback(PuzzleBobble pb, string insertedTag, object insertObj, List<object> matchedList, List<object> willFallList)
    {
        // A bomb plays its own explosion on the inserted object and destroys the other matched
        // balls without particles.
        if (insertedTag == "bomb")
        {
            List<GameObject> onlyNeedDestroyObj = new List<GameObject>();
            foreach (object go in matchedList)
            {
                GameObject ballObj = (GameObject)go;
                // Colliders are disabled at once, so popping balls no longer block the aiming ray
                // or a new shot.
                ballObj.GetComponent<Collider2D>().enabled = false;
                if (go == insertObj)
                {
                    Spine.Unity.SkeletonAnimation sa = ballObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                    sa.state.SetAnimation(0, "aniBoomboom", false);
                }
                else
                {
                    onlyNeedDestroyObj.Add(ballObj);
                }
                ballObj.GetComponent<P012Ball>().status = P012Ball.BallStatus.DESTROY;
            }

            // The other matched balls vanish after 10/60 s. The next ball and the removal of the
            // bomb follow 40/60 s later, leaving time for the explosion animation.
            DOTween.Sequence().
                AppendInterval(10f / 60).
                AppendCallback(delegate {

                    foreach (GameObject obj in onlyNeedDestroyObj)
                    {
                        Destroy(obj);
                    }
                }).
                AppendInterval(40f / 60).
                AppendCallback(delegate {

                    CreateDynamicBall();
                    Destroy((GameObject)insertObj);
                });
        }
        else
        {
            // Captured counter for the looping sequence: each loop pops one matched ball 3/60 s
            // after the previous one. For example, with 3 matches the pops happen at 0.05, 0.1 and
            // 0.15 s, and at 0.2 s the loop kills itself and asks for a new ball.
            int index = 0;
            DOTween.Sequence().
                AppendInterval(3f / 60).
                AppendCallback(delegate
                {
                    if (index < matchedList.Count)
                    {
                        GameObject ballObj = (GameObject)matchedList[index];
                        Spine.Unity.SkeletonAnimation sa = ballObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                        // Only the renderer and collider are switched off. The object is destroyed
                        // 2 s later so the particle parented to it can play.
                        ballObj.GetComponent<MeshRenderer>().enabled = false;
                        ballObj.GetComponent<Collider2D>().enabled = false;
                        Destroy(ballObj, 2f);
                        index++;

                        string ballTag = ballObj.GetComponent<P012Ball>().tag;
                        // The first letter is capitalised to build the particle name, so the tag
                        // "red" selects the resource with the suffix "Red".
                        string camelCasetTag = ballTag.Substring(0, 1).ToUpper() + ballTag.Substring(1);
                        var particle = Instantiate(Resources.Load<GameObject>("Particles/p011_popDie" + camelCasetTag), ballObj.transform, false);
                        particle.GetComponent<ParticleSystem>().Play();
                        Destroy(particle, 2);
                        Common.PlaySoundEffect("P011:p011_popOut");
                    }
                    else
                    {
                        // The loop repeats forever until killed by its id. Starting a second loop
                        // before this one ends would share the same id, and this Kill would stop
                        // both.
                        DOTween.Kill("Callback");
                        CreateDynamicBall();
                    }
                }).
                SetLoops(-1).
                SetId("Callback");

            // Status is set synchronously, before the delayed pops, so BallsCollisionAnimation and
            // the boss handlers stop treating these balls as INSERT.
            foreach (object go in matchedList)
            {
                GameObject ballObj = (GameObject)go;
                ballObj.GetComponent<P012Ball>().status = P012Ball.BallStatus.DESTROY;
            }
        }

        // Hanging balls are marked FALL at once but start falling after 12/60 s. Each then gets
        // gravity 3, a random push of -25..25 in x and -50..50 in y (Random.Range with ints
        // excludes the upper bound, hence the + 1), and m_FallNode as its new parent.
        foreach (object go in willFallList)
        {
            GameObject ballObj = (GameObject)go;
            ballObj.GetComponent<P012Ball>().status = P012Ball.BallStatus.FALL;
            // Delay 200ms.
            DOTween.Sequence().AppendInterval(12f / 60).
                AppendCallback(delegate
                {
                    Rigidbody2D body = ballObj.GetComponent<Rigidbody2D>();
                    body.gravityScale = 3f;
                    body.AddForce(new Vector2(UnityEngine.Random.Range(-25, 25 + 1), UnityEngine.Random.Range(-50, 50 + 1)));
                    ballObj.transform.parent = m_FallNode.transform;
                });
        }

        // Matched neighbours of the inserted ball recoil away from it and back over 0.2 s, and
        // play the hit animation before returning to idle.
        foreach (object go in matchedList)
        {
            if (go != insertObj)
            {
                GameObject ballObj = (GameObject)go;
                var pos = ((GameObject)insertObj).transform.position;
                Vector3 direction = ballObj.transform.position - pos;
                Vector3 normalizedDirection = direction.normalized;
                // The recoil shrinks with distance: 0.1 / distance, so a ball 1 unit away moves
                // 0.1 and one 2 units away moves 0.05.
                float reviseRate = (1f / direction.magnitude) * 0.1f;
                var sequence = DOTween.Sequence().
                    Append(ballObj.transform.
                            DOBlendableMoveBy(new Vector3(normalizedDirection.x, normalizedDirection.y) * reviseRate, 0.1f)).
                    Append(ballObj.transform.
                           DOBlendableMoveBy(new Vector3(-normalizedDirection.x, -normalizedDirection.y) * reviseRate, 0.1f));

                Spine.Unity.SkeletonAnimation sa = ballObj.GetComponent<Spine.Unity.SkeletonAnimation>();
                sa.state.SetAnimation(0, "aniPopHit", false);
                sa.state.AddAnimation(0, "aniPopIdle", true, 0f);
            }
        }
    }

    #endregion

    #region TouchEvent
    /// <summary>
    /// All three events come from the same trigger on m_TouchEventArea; each handler can cancel the
    /// rest of the touch with BreakMovedAndEnded.
    /// </summary>
    private void InitTouchEvent()
    {
        TouchEventTrigger trigger = TouchEventTrigger.GetTrigger(m_TouchEventArea);
        trigger.onTouchBegan += OnTouchBegan;
        trigger.onTouchMoved += OnTouchMoved;
        trigger.onTouchEnded += OnTouchEnded;
    }
    private void OnTouchBegan(GameObject go, TouchEventData data)
    {
        // Saved before any gating, so LateUpdate can re-aim a held touch with the latest position.
        DataManagerShortcuts.SaveUserData(go, "TouchEventData", data);
        if (!m_TouchEnabled)
        {
            data.trigger.BreakMovedAndEnded();
            return;
        }
        // Locked or disabled touches are cut off here, so neither the moved nor the ended handler
        // runs for that touch.
        if (GameIsLock())
        {
            data.trigger.BreakMovedAndEnded();
            return;
        };
        Vector3 direction = data.worldPosition - m_ShootPoint.transform.position;
        // Vector3.Angle gives 0..180, and the sign of y makes it signed. A touch straight above
        // gives 90, a touch up-left at 45° gives 135, and anything below the shoot point is
        // negative.
        float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);
        // Only angles from 10 to 170 degrees aim; outside that range the touch is not marked as
        // pressed and no guide is drawn.
        if (angle < 10 || angle > 170)
        {
            return;
        }

        // The direction is rebuilt from the angle, so it has unit length and is in the XY plane no
        // matter how far away the touch is.
        Vector3 newDirection = new Vector3(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180), 0);
        List<Vector3> pathList = new List<Vector3>();
        CalculateRayPath((Vector2)m_ShootPoint.transform.position, (Vector2)newDirection, ref pathList);
        // Old dots are recycled before new ones are placed, so the guide never holds dots from a
        // previous aim.
        List<Transform> allChild = HfUtils.GetChildren(m_DotsNode.transform);
        foreach (Transform child in allChild)
        {
            m_Pool.RecycleGameObject(0, child.gameObject);
        }
        // The ray path is resampled every 0.5 units, and each sample gets a pooled dot.
        List<Vector3> lerpPath = HfUtils.LerpPath(pathList, 0.5f);
        foreach (Vector3 point in lerpPath)
        {
            var po = m_Pool.GetGameObject(0);
            po.transform.parent = m_DotsNode.transform;
            po.transform.position = point;
        }
        Transform candyTransform = m_Candy.transform;
        // The candy is mirrored to face the aim: angles below 90 (pointing right) make its x scale
        // negative, and others make it positive.
        if (angle < 90)
        {
            candyTransform.localScale = new Vector3(Mathf.Abs(candyTransform.localScale.x) * -1, candyTransform.localScale.y, candyTransform.localScale.z);
        }
        else if (angle >= 90)
        {
            candyTransform.localScale = new Vector3(Mathf.Abs(candyTransform.localScale.x), candyTransform.localScale.y, candyTransform.localScale.z);
        }
        // m_TouchBegan stops LateUpdate from redrawing the guide in this same frame.
        m_TouchBegan = true;
        m_TouchPressed = true;
    }

    /// <summary>
    /// Same aiming as OnTouchBegan, but an out-of-range angle clears the guide instead of leaving
    /// it. The game lock is not checked here, because a locked touch has already been cut off when
    /// it began.
    /// </summary>
    private void OnTouchMoved(GameObject go, TouchEventData data)
    {
        DataManagerShortcuts.SaveUserData(go, "TouchEventData", data);

        if (!m_TouchEnabled)
        {
            data.trigger.BreakMovedAndEnded();
            return;
        }
        Vector3 direction = data.worldPosition - m_ShootPoint.transform.position;
        float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);
        if (angle < 10 || angle > 170)
        {
            List<Transform> dots = HfUtils.GetChildren(m_DotsNode.transform);
            foreach (Transform dot in dots)
            {
                m_Pool.RecycleGameObject(0, dot.gameObject);
            }
            return;
        }
        Vector3 newDirection = new Vector3(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180), 0);
        List<Vector3> pathList = new List<Vector3>();
        CalculateRayPath((Vector2)m_ShootPoint.transform.position, (Vector2)newDirection, ref pathList);
        List<Transform> allChild = HfUtils.GetChildren(m_DotsNode.transform);
        foreach (Transform child in allChild)
        {
            m_Pool.RecycleGameObject(0, child.gameObject);
        }
        List<Vector3> lerpPath = HfUtils.LerpPath(pathList, 0.5f);
        foreach (Vector3 point in lerpPath)
        {
            var po = m_Pool.GetGameObject(0);
            po.transform.parent = m_DotsNode.transform;
            po.transform.position = point;
        }
        Transform candyTransform = m_Candy.transform;
        if (angle < 90)
        {
            candyTransform.localScale = new Vector3(Mathf.Abs(candyTransform.localScale.x) * -1, candyTransform.localScale.y, candyTransform.localScale.z);
        }
        else if (angle >= 90)
        {
            candyTransform.localScale = new Vector3(Mathf.Abs(candyTransform.localScale.x), candyTransform.localScale.y, candyTransform.localScale.z);
        }

        // Stops LateUpdate from redrawing the guide in the frame where this handler has already
        // drawn it.
        m_TouchMoved = true;
    }

    /// <summary>
    /// Releasing the touch throws the ball. An out-of-range angle only hides the guide, and the
    /// touch stays enabled, so the player can aim again.
    /// </summary>
    private void OnTouchEnded(GameObject go, TouchEventData data)
    {
        if (!m_TouchEnabled)
        {
            data.trigger.BreakMovedAndEnded();
            return;
        }

        List<Transform> dots = HfUtils.GetChildren(m_DotsNode.transform);
        foreach (Transform dot in dots)
        {
            m_Pool.RecycleGameObject(0, dot.gameObject);
        }

        Vector3 direction = data.worldPosition - m_ShootPoint.transform.position;
        float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);
        if (angle < 10 || angle > 170)
        {
            return;
        }

        // No ball under the follower means nothing to throw; m_TouchPressed is still cleared
        // below.
        P012Ball ballCom = m_BallFollower.transform.GetComponentInChildren<P012Ball>();
        if (ballCom == null)
        {
            return;
        }
        else
        {
            Spine.Unity.SkeletonAnimation sa = m_Candy.GetComponent<Spine.Unity.SkeletonAnimation>();
            var trackEntry = sa.state.SetAnimation(0, "aniThrowPop", false);
            sa.state.AddAnimation(0, "aniIdlePop", true, 0f);

            // The ball leaves the follower 10/60 s after the throw animation starts. The id lets
            // RemoveDynamicBall cancel a throw still pending when the boss is hit.
            DOTween.Sequence().
                AppendInterval(10f / 60).
                AppendCallback(delegate
                {
                    Debug.Log(ballCom.transform.position);
                    ballCom.gameObject.transform.parent = m_ShootPoint.transform;
                    ballCom.gameObject.transform.position = m_ShootPoint.transform.position;
                    ShootDynamicBall(ballCom.gameObject, angle, m_BallSpeed);
                    // A photo attempt is made only when CheckCanTakePhoto allows it and
                    // RandomProbability(5, 100) passes, 0.1 s after launch.
                    if (CheckCanTakePhoto())
                    {
                        if (HfUtils.RandomProbability(5, 100))
                        {
                            DOTween.Sequence().
                                AppendInterval(0.1f).
                                AppendCallback(delegate
                                {
                                    TakePhotoInGame();
                                });
                        }
                    }
                }).
                SetId("ShootBall");
            // Touch is disabled at once, so a second release cannot throw again before
            // CreateDynamicBall re-enables it.
            m_TouchEnabled = false;
            Common.PlaySoundEffect("P011:p011_throwPop");
        }
        // Ends the held-touch redraw in LateUpdate.
        m_TouchPressed = false;
    }
    #endregion

    #region DynamicBall
    /// <summary>
    /// Hands the candy a new ball under m_BallFollower. The first two checks allow only one ball in
    /// the player's hands or in flight. The state check blocks new balls while the boss is
    /// summoning, recovering from a hit or dying.
    /// </summary>
    private void CreateDynamicBall()
    {
        if (m_ShootPoint.transform.childCount > 0)
        {
            return;
        }
        if (m_BallFollower.transform.childCount > 0)
        {
            return;
        }
        if (m_BossState == BossState.SUMMON || m_BossState == BossState.DIE || m_BossState == BossState.ATTACKED)
        {
            return;
        }
        // Unlike the initial board, this list has four colour tags, so a coloured prefab is always
        // loaded.
        List<string> defaultTags = new List<string>
            {
                "red",
                "green",
                "purple",
                "yellow"
            };
        List<string> bubbleTags = defaultTags;
        if (bubbleTags.Count > 0)
        {
            GameObject bubbleObj = null;
            List<string> insertBubbleTags = HfUtils.GetRandomListFromList(bubbleTags, 1);
            if (insertBubbleTags[0] != string.Empty)
            {
                bubbleObj = Instantiate(Resources.Load<GameObject>("UI/P012Bubble2/Prefabs/" + insertBubbleTags[0]), m_BallFollower.transform, false);
                P012Ball ballCom = bubbleObj.GetComponent<P012Ball>();
                ballCom.status = P012Ball.BallStatus.NOT_SHOOT;
            }
            Spine.Unity.SkeletonAnimation sa = m_Candy.GetComponent<Spine.Unity.SkeletonAnimation>();
            var trackEntry = sa.state.SetAnimation(0, "aniGetPop", false);
            sa.state.AddAnimation(0, "aniIdlePop", true, 0f);
            // Touch is re-enabled 0.5 s later, after the pick-up animation; RemoveDynamicBall can
            // cancel this through the "CreateBall" id.
            DOTween.Sequence().
                AppendInterval(0.5f).
                AppendCallback(delegate
                {
                    m_TouchEnabled = true;
                }).
                SetId("CreateBall");
        }
    }

    /// <summary>
    /// Turns the held trigger ball into a solid body moving at the aim angle. For example, 90° at
    /// speed 20 gives a velocity of (0, 20), and 135° gives about (-14.1, 14.1).
    /// </summary>
    private void ShootDynamicBall(GameObject ball, float angle, float speed)
    {
        ball.GetComponent<Collider2D>().isTrigger = false;
        Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
        float radian = angle * Mathf.PI / 180;
        body.velocity = new Vector2(Mathf.Cos(radian) * speed, Mathf.Sin(radian) * speed);
        P012Ball ballCom = ball.GetComponent<P012Ball>();
        ballCom.status = P012Ball.BallStatus.SHOOT;
    }

    /// <summary>
    /// Clears every ball in the player's hands or in flight and cancels pending throw and re-enable
    /// callbacks, so nothing is launched or unlocked while the boss is hit.
    /// </summary>
    private void RemoveDynamicBall()
    {
        if (m_ShootPoint.transform.childCount > 0)
        {
            NGUITools.DestroyChildren(m_ShootPoint.transform);
        }
        if (m_BallFollower.transform.childCount > 0)
        {
            NGUITools.DestroyChildren(m_BallFollower.transform);
        }
        DOTween.Kill("ShootBall");
        DOTween.Kill("CreateBall");
        List<Transform> dots = HfUtils.GetChildren(m_DotsNode.transform);
        foreach (Transform dot in dots)
        {
            m_Pool.RecycleGameObject(0, dot.gameObject);
        }
    }
    #endregion

    #region Method
    /// <summary>
    /// Appends the aiming polyline to pathList. The origin is added only when the list is empty, so
    /// recursive calls add only their bounce and end points. The ray reflects off colliders named
    /// left or right and stops at the top or at any P012Ball; if nothing is hit, the path is just
    /// the origin.
    /// </summary>
    private void CalculateRayPath(Vector2 origin, Vector2 direction, ref List<Vector3> pathList)
    {
        if (pathList.Count == 0)
        {
            pathList.Add(origin);
        }
        Vector2 pOrigin = origin;
        Vector2 pDirection = direction;
        RaycastHit2D[] hits = Physics2D.RaycastAll(pOrigin, pDirection);
        foreach (RaycastHit2D hit in hits)
        {
            // After a bounce, the new ray starts on the wall itself. A hit at exactly the origin
            // is skipped so the ray does not reflect there again.
            if (!hit.point.Equals(pOrigin))
            {
                if (hit.collider.transform.name == "left" || hit.collider.transform.name == "right")
                {
                    pathList.Add(hit.point);
                    // Only x is mirrored, which reflects the direction off a vertical wall. For
                    // example, (0.5, 0.87) continues as (-0.5, 0.87).
                    CalculateRayPath(hit.point, new Vector2(pDirection.x *= -1, pDirection.y), ref pathList);
                    break;
                }
                else if (hit.collider.transform.name == "top")
                {
                    pathList.Add(hit.point);
                    break;
                }
                else
                {
                    if (hit.collider.GetComponent<P012Ball>() != null)
                    {
                        pathList.Add(hit.point);
                        break;
                    }

                }

            }
        }
    }
    /// <summary>
    /// Maps the bearing from the struck ball to the arriving ball into one of six 60° sectors. For
    /// example, an arriving ball directly left of the struck one gives 180, which returns 6, and
    /// one below-right at -60 returns 2. Positions are compared in the bobble node's parent space,
    /// so rotation of the bobble node is included.
    /// </summary>
    public int GetCollisionDirection(GameObject initiativeObj, GameObject passiveObj)
    {
        Vector3 initiativePos = m_BobbleNode.transform.parent.InverseTransformPoint(initiativeObj.transform.position);
        Vector3 passivePos = m_BobbleNode.transform.parent.InverseTransformPoint(passiveObj.transform.position);

        Vector3 direction = initiativePos - passivePos;
        float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);
        if (angle >= -150 && angle < -90)
        {
            return 1;           // PuzzleBobble.CollisionDirection.LEFT_DOWN;
        }
        else if (angle >= -90 && angle < -30)
        {
            return 2;             // PuzzleBobble.CollisionDirection.RIGHT_DOWN;
        }
        else if (angle >= -30 && angle < 30)
        {
            return 3;             // PuzzleBobble.CollisionDirection.RIGHT;
        }
        else if (angle >= 30 && angle < 90)
        {
            return 4;             // PuzzleBobble.CollisionDirection.RIGHT_UP;
        }
        else if (angle >= 90 && angle < 150)
        {
            return 5;             // PuzzleBobble.CollisionDirection.LEFT_UP;
        }
        else if (angle >= 150 && angle <= 180 || angle >= -180 && angle < -150)
        {
            return 6;            // PuzzleBobble.CollisionDirection.LEFT;
        }
        // No sector is missed for a signed angle in -180..180; a return of -1 leaves insertIndex
        // at -1 in InsertDynamicBall.
        return -1;
    }

    /// <summary>
    /// Snaps a landed ball next to a ball the board already holds. The slot comes from the
    /// collision sector, and the target position is the struck ball's local position plus one hex
    /// step. A return of -1 from GetBallInfoIndex for passiveObj ends the call early, with no
    /// sound.
    /// </summary>
    public void InsertDynamicBall(GameObject initiativeObj, GameObject passiveObj)
    {
        int passiveIndex = m_PB.GetBallInfoIndex(passiveObj);
        if (passiveIndex == -1)
        {
            return;             // Module error.
        }

        int collisionDirection = GetCollisionDirection(initiativeObj, passiveObj);
        Vector3 insertLocalPos = Vector3.zero;
        int insertIndex = -1;
        if (collisionDirection == 1)  // PuzzleBobble.CollisionDirection.LEFT_DOWN
        {
            insertIndex = m_PB.GetLeftDownBallInfoIndex(passiveIndex);
            // Diagonal neighbours sit half a spacing sideways and 0.5 * tan 60° ≈ 0.866 spacings
            // up or down, which matches the row step in CalculateBallLocalPositionByIndex.
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(-m_Spacing * 0.5f, -m_Spacing * 0.5f * Mathf.Tan(60 * Mathf.PI / 180));
        }
        else if (collisionDirection == 2)   // PuzzleBobble.CollisionDirection.RIGHT_DOWN
        {
            insertIndex = m_PB.GetRightDownBallInfoIndex(passiveIndex);
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(m_Spacing * 0.5f, -m_Spacing * 0.5f * Mathf.Tan(60 * Mathf.PI / 180));
        }
        else if (collisionDirection == 3)   // PuzzleBobble.CollisionDirection.RIGHT
        {
            insertIndex = m_PB.GetRightBallInfoIndex(passiveIndex);
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(m_Spacing, 0);
        }
        else if (collisionDirection == 4)   // PuzzleBobble.CollisionDirection.RIGHT_UP
        {
            insertIndex = m_PB.GetRightUpBallInfoIndex(passiveIndex);
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(m_Spacing * 0.5f, m_Spacing * 0.5f * Mathf.Tan(60 * Mathf.PI / 180));
        }
        else if (collisionDirection == 5)   // PuzzleBobble.CollisionDirection.LEFT_UP
        {
            insertIndex = m_PB.GetLeftUpBallInfoIndex(passiveIndex);
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(-m_Spacing * 0.5f, m_Spacing * 0.5f * Mathf.Tan(60 * Mathf.PI / 180));
        }
        else if (collisionDirection == 6)   // PuzzleBobble.CollisionDirection.LEFT
        {
            insertIndex = m_PB.GetLeftBallInfoIndex(passiveIndex);
            insertLocalPos = passiveObj.transform.localPosition +
                            new Vector3(-m_Spacing, 0);
        }

        // No neighbour slot in that direction, for example off the board's edge: the shot is
        // thrown away and a new ball is offered.
        if (insertIndex == -1)
        {
            Debug.LogWarning("The ballInfosList of PB does not contain this index!");
            Destroy(initiativeObj);
            // Destroy waits for the end of the frame: the shot leaves the shoot point now.
            initiativeObj.transform.parent = null;
            // Detaching the ball first lets the childCount check in CreateDynamicBall pass in this
            // same frame.
            CreateDynamicBall();
            P012Ball initiativeObjCom = initiativeObj.GetComponent<P012Ball>();
            initiativeObjCom.status = P012Ball.BallStatus.DESTROY;
        }
        else
        {
            // An occupied slot is left alone, and the ball keeps its physics state.
            if (m_PB.ballInfosList[insertIndex].userData == null)
            {
                P012Ball initiativeObjBall = initiativeObj.GetComponent<P012Ball>();
                initiativeObjBall.status = P012Ball.BallStatus.INSERT;
                // The board may call Callback from here, which pops matches and requests the next
                // ball.
                m_PB.InsertDynamicBallInfo(initiativeObjBall.tag, initiativeObj, insertIndex, Callback);
                initiativeObj.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                // The target is in the bobble node's local space because it comes from
                // passiveObj's localPosition; the ball joins that node in this same call. Zero
                // velocity and trigger mode stop physics from fighting the tween.
                initiativeObj.transform.DOLocalMove(insertLocalPos, 0.1f);
                initiativeObj.GetComponent<Collider2D>().isTrigger = true;
                initiativeObj.transform.parent = m_BobbleNode.transform;
                BallsCollisionAnimation(insertIndex, initiativeObj.transform.position);
                // A top marker in ring 1 around the new slot means the ball reached the boss. Only
                // the first such marker counts, because of the break.
                List<int> boundaryIndexInList = new List<int>();
                m_PB.GetBallInfoIndexListInTheRing(insertIndex, 1, ref boundaryIndexInList);
                foreach (int indexInList in boundaryIndexInList)
                {
                    PuzzleBobble.BallInfo ballInfo = m_PB.ballInfosList[indexInList];
                    if (ballInfo.isTop)
                    {
                        BossBeAttacked();
                        StopRotate();
                        RemoveDynamicBall();
                        // The boss hit has already cleared the inserted balls and blocked new ones
                        // through the ATTACKED state. On the final hit the death sequence runs,
                        // with the win effects 1 s after BossDie's callback; otherwise the next
                        // summon starts after 2.6 s.
                        if (UIBarReduceAndCheckGameIsFinished())
                        {
                            BossDie(() =>
                            {
                                DOTween.Sequence().
                                AppendInterval(1f).
                                AppendCallback(delegate
                                {
                                    GameFinishFunc();
                                    UISuccess();
                                    CandyUtils.ShowParticles("Particles/finish", GameObject.Find("Art"), 0f, true);
                                    Common.PlaySoundEffect("Common:win");
                                });
                                UIBarOut();
                            });
                            if (CheckCanTakePhoto())
                            {
                                DOTween.Sequence().
                                    AppendInterval(0.1f).
                                    AppendCallback(delegate
                                    {
                                        TakePhotoInGame();
                                    });
                            }

                        }
                        else
                        {
                            DOTween.Sequence().
                                AppendInterval(1.3f * 2).
                                AppendCallback(delegate
                                {
                                    BossBehaviour();
                                });
                        }
                        break;
                    }

                }

                // From the second-ring summon onward, the first empty non-top slot found in ring 2
                // around the centre plays a voice line. BossSummon removes the flag, so this
                // happens at most once per summon.
                if (m_SummonCount > 1)
                {
                    if (!DataManagerShortcuts.ContainsUserData(this.gameObject, "IsFirstGap"))
                    {
                        int coreIndex = m_PB.ballInfosList.Count / 2;
                        List<int> nextLayerIndices = new List<int>();
                        m_PB.GetBallInfoIndexListInTheRing(coreIndex, 2, ref nextLayerIndices);
                        foreach (int indexInList in nextLayerIndices)
                        {
                            PuzzleBobble.BallInfo ballInfo = m_PB.ballInfosList[indexInList];
                            Debug.Log(ballInfo.tag);
                            if (string.IsNullOrEmpty(ballInfo.tag) && !ballInfo.isTop)
                            {
                                DataManagerShortcuts.SaveUserData(this.gameObject, "IsFirstGap", true);
                                Common.PlaySoundEffect("Candy:p012_vo03");
                                break;
                            }

                        }
                    }
                }

            }

        }
        // Plays for every landing except one the board cannot locate.
        Common.PlaySoundEffect("P011:p011_popReady");
    }
    /// <summary>
    /// Nudges inserted balls within ring 2 of the new slot away from the impact point and back,
    /// using the same 0.1 / distance recoil as Callback. Top markers, empty slots, the new ball
    /// itself and balls already marked DESTROY or FALL are left still.
    /// </summary>
    private void BallsCollisionAnimation(int insertedIndex, Vector3 insertedPos)
    {
        List<int> secondRingIndex = new List<int>();
        List<GameObject> recordShake = new List<GameObject>();
        m_PB.GetBallInfoIndexListInTheRing(insertedIndex, 2, ref secondRingIndex);
        foreach (int indexInList in secondRingIndex)
        {
            PuzzleBobble.BallInfo ballInfo = m_PB.ballInfosList[indexInList];
            if (!string.IsNullOrEmpty(ballInfo.tag) && !ballInfo.isTop && indexInList != insertedIndex)
            {
                GameObject ballObj = (GameObject)ballInfo.userData;
                if (ballObj.GetComponent<P012Ball>().status == P012Ball.BallStatus.INSERT)
                {
                    recordShake.Add(ballObj);
                }
            }

        }

        foreach (GameObject ballObj in recordShake)
        {
            Vector3 direction = ballObj.transform.position - insertedPos;
            Vector3 normalizedDirection = direction.normalized;
            float reviseRate = (1f / direction.magnitude) * 0.1f;
            var sequence = DOTween.Sequence().
                Append(ballObj.transform.
                        DOBlendableMoveBy(new Vector3(normalizedDirection.x, normalizedDirection.y) * reviseRate, 0.1f)).
                Append(ballObj.transform.
                       DOBlendableMoveBy(new Vector3(-normalizedDirection.x, -normalizedDirection.y) * reviseRate, 0.1f));

            Spine.Unity.SkeletonAnimation sa = ballObj.GetComponent<Spine.Unity.SkeletonAnimation>();
            sa.state.SetAnimation(0, "aniPopHit", false);
            sa.state.AddAnimation(0, "aniPopIdle", true, 0f);
        }
    }

    #endregion
    /// <summary>
    /// One full turn every 20 s (18° per second) on a linear, endlessly looping sequence. Killing
    /// "CCW" first keeps the two directions from running together.
    /// </summary>
    public void BossClockwiseRotate()
    {
        DOTween.Kill("CCW");
        var tween = m_BossNode.transform.
                    DOBlendableLocalRotateBy(new Vector3(0, 0, -360), 20f, RotateMode.WorldAxisAdd).
                    SetEase(Ease.Linear);
        var sequence = DOTween.Sequence().
            Append(tween).
            SetLoops(-1).
            SetId("CW");
    }

    public void BossAnticlockwiseRotate()
    {
        DOTween.Kill("CW");
        var tween = m_BossNode.transform.
                    DOBlendableLocalRotateBy(new Vector3(0, 0, 360), 20f, RotateMode.WorldAxisAdd).
                    SetEase(Ease.Linear);
        var sequence = DOTween.Sequence().
            Append(tween).
            SetLoops(-1).
            SetId("CCW");
    }

    /// <summary>
    /// Also disables touch, so no throw can start while the board is not spinning.
    /// </summary>
    public void StopRotate()
    {
        DOTween.Kill("CCW");
        DOTween.Kill("CW");
        m_TouchEnabled = false;
    }

    /// <summary>
    /// Raises the boss 5 units and tweens it back down over 2 s. Board colliders stay disabled
    /// during the drop, so balls and the aiming ray ignore the moving board until it lands; the
    /// callback runs only after they are re-enabled.
    /// </summary>
    private void BossIn(TweenCallback callback = null)
    {
        Collider2D[] colliders = m_BobbleNode.GetComponentsInChildren<Collider2D>();
        foreach (Collider2D col in colliders)
        {
            col.enabled = false;
        }
        m_BossNode.transform.localPosition += new Vector3(0, 5, 0);
        var tween = m_BossNode.transform.DOBlendableMoveBy(new Vector3(0, -5, 0), 2f);
        tween.onComplete += delegate
        {
            foreach (Collider2D col in colliders)
            {
                col.enabled = true;
            }
            if (callback != null)
            {
                callback();
            }
        };
        m_BossNode.SetActive(true);
        Common.PlaySoundEffect("P012:p012_bossIn");
    }

    /// <summary>
    /// Plays the summon animation, and after 49/30 + 35/30 ≈ 2.8 s destroys every inserted ball and
    /// refills rings around the centre. The callback runs once the first new ball has finished
    /// scaling in. The state is SUMMON throughout, which blocks CreateDynamicBall.
    /// </summary>
    private void BossSummon(TweenCallback callback = null)
    {
        Transform boss = m_BossNode.transform.Find("popBoss");
        Spine.Unity.SkeletonAnimation sa = boss.GetComponent<Spine.Unity.SkeletonAnimation>();
        sa.state.ClearTracks();
        sa.state.SetAnimation(0, "aniPoplaugh", false);
        sa.state.AddAnimation(0, "aniPopsummon", false, 0f);
        sa.state.AddAnimation(0, "aniPopidle", true, 0f);
        // The summon sound is skipped only on the first summon, which creates no balls.
        if (m_SummonCount != 0)
        {
            Common.PlaySoundEffect("P012:p012_bossSummon");
        }
        Common.PlaySoundEffect("Pop:laugh");

        DOTween.Sequence().
            AppendInterval(49f / 30).
            AppendCallback(delegate { }).
            AppendInterval(35f / 30).
            AppendCallback(delegate {
                // Every inserted ball is removed from the scene and blanked on the board before
                // new balls are placed, so a summon always starts from the bare top ring.
                foreach (PuzzleBobble.BallInfo ballInfo in m_PB.ballInfosList)
                {
                    if (!ballInfo.isTop && !string.IsNullOrEmpty(ballInfo.tag))
                    {
                        GameObject ballObj = (GameObject)ballInfo.userData;
                        if (ballObj.GetComponent<P012Ball>().status == P012Ball.BallStatus.INSERT)
                        {
                            Destroy(ballObj);
                            m_PB.BlankBallInfo(ballInfo.indexInList);
                        }

                    }
                }
                // First summon: nothing is created, and the state and callback are released at
                // once.
                if (m_SummonCount == 0)
                {
                    m_SummonCount++;
                    m_BossState = BossState.IDLE;
                    if (callback != null)
                    {
                        callback();
                    }
                    return;
                }

                int coreIndex = m_PB.ballInfosList.Count / 2;
                List<int> coreRingIndices = new List<int>();
                m_PB.GetBallInfoIndexListInTheRing(coreIndex, 1, ref coreRingIndices);

                List<int> indices = new List<int>();
                // With m_SummonCount 1 this fills layer 2 and raises the count to 2. From then on
                // every summon fills layer 3, and the count stays at 2.
                int layer = m_SummonCount + 1;
                if (m_SummonCount < 2)
                {
                    m_SummonCount++;
                }
                m_PB.GetBallInfoIndexListInTheRing(coreIndex, layer, ref indices);

                // Slots in the core ring, which hold the top markers, are excluded so they are
                // never overwritten.
                List<int> insertIndices = indices.Except(coreRingIndices).ToList();
                for (int i = 0; i < insertIndices.Count; i++)
                {
                    int index = insertIndices[i];
                    List<string> defaultTags = new List<string>
                    {
                        "red",
                        "green",
                        "purple",
                        "yellow"
                    };
                    List<string> insertBubbleTags = HfUtils.GetRandomListFromList(defaultTags, 1);
                    if (insertBubbleTags[0] != string.Empty)
                    {
                        GameObject bubbleObj = Instantiate(Resources.Load<GameObject>("UI/P012Bubble2/Prefabs/" + insertBubbleTags[0]), m_BobbleNode.transform, false);
                        bubbleObj.transform.localPosition = CalculateBallLocalPositionByIndex(index);

                        P012Ball ballCom = bubbleObj.GetComponent<P012Ball>();
                        ballCom.status = P012Ball.BallStatus.INSERT;
                        m_PB.ballInfosList[index].userData = bubbleObj;
                        m_PB.ballInfosList[index].tag = ballCom.tag;

                        // Each new ball grows from zero scale back to its prefab scale by a
                        // blended scale-by over 0.2 s.
                        DataManagerShortcuts.SaveCurrentLocalScale(bubbleObj);
                        bubbleObj.transform.localScale = Vector3.zero;
                        var tween = bubbleObj.transform.
                                    DOBlendableScaleBy(DataManagerShortcuts.GetSavedLocalScale(bubbleObj), 0.2f).
                                    SetEase(Ease.InOutBack);
                        DataManagerShortcuts.DeleteSavedLocalScale(bubbleObj);

                        // Only the first ball's tween releases the state and runs the callback, so
                        // the next ball and the rotation start once that ball has grown in.
                        if (i == 0)
                        {
                            tween.onComplete += delegate
                            {
                                m_BossState = BossState.IDLE;
                                if (callback != null)
                                {
                                    callback();
                                }
                            };
                        }
                    }
                }


                Common.PlaySoundEffect("P012:p012_newPop");
                if (!DataManagerShortcuts.ContainsUserData(this.gameObject, "IsFirstSummon"))
                {
                    DataManagerShortcuts.SaveUserData(this.gameObject, "IsFirstSummon", true);
                    Common.PlaySoundEffect("Candy:p012_vo02");
                }
            }).
            SetId("Summon");

        // Update.
        m_BossState = BossState.SUMMON;

        // Clearing this flag lets the gap voice line in InsertDynamicBall play again after this
        // summon.
        DataManagerShortcuts.RemoveUserData(this.gameObject, "IsFirstGap");

    }

    /// <summary>
    /// Runs one boss round: after the summon finishes, the board spins in a random direction and
    /// the next throwable ball is handed out.
    /// </summary>
    private void BossBehaviour()
    {
        BossSummon(delegate
        {
            // Random.Range with ints excludes the upper bound, so this yields 0 or 1 with equal
            // odds.
            int randomRotate = UnityEngine.Random.Range(0, 2);
            if (randomRotate == 0)
            {
                BossClockwiseRotate();
            }
            else
            {
                BossAnticlockwiseRotate();
            }
            CreateDynamicBall();
        });
    }

    /// <summary>
    /// Every inserted ball is blanked on the board and dropped after 12/60 s, like hanging balls in
    /// Callback. The ATTACKED state blocks new balls until the next BossSummon sets IDLE.
    /// </summary>
    private void BossBeAttacked()
    {
        Transform boss = m_BossNode.transform.Find("popBoss");
        Spine.Unity.SkeletonAnimation sa = boss.GetComponent<Spine.Unity.SkeletonAnimation>();
        sa.state.ClearTracks();
        sa.state.SetAnimation(0, "aniPopHit", false);
        sa.state.AddAnimation(0, "aniPopidle", true, 0f);

        m_BossState = BossState.ATTACKED;
        Common.PlaySoundEffect("Pop:hit");

        foreach (PuzzleBobble.BallInfo ballInfo in m_PB.ballInfosList)
        {
            if (!ballInfo.isTop && !string.IsNullOrEmpty(ballInfo.tag))
            {
                GameObject ballObj = (GameObject)ballInfo.userData;
                if (ballObj.GetComponent<P012Ball>().status == P012Ball.BallStatus.INSERT)
                {
                    m_PB.BlankBallInfo(ballInfo.indexInList);
                    ballObj.GetComponent<P012Ball>().status = P012Ball.BallStatus.FALL;
                    // Delay 200ms.
                    DOTween.Sequence().AppendInterval(12f / 60).
                        AppendCallback(delegate
                        {
                            Rigidbody2D body = ballObj.GetComponent<Rigidbody2D>();
                            body.gravityScale = 3f;
                            body.AddForce(new Vector2(UnityEngine.Random.Range(-25, 25 + 1), UnityEngine.Random.Range(-50, 50 + 1)));
                            ballObj.transform.parent = m_FallNode.transform;
                        });
                }

            }
        }
        Common.PlaySoundEffect("P012:p012_bossHit");
    }

    // 回傳true的時候就是game over
    private bool UIBarReduceAndCheckGameIsFinished()
    {

        // Killing earlier "UIReduce" tweens first means rapid hits start from the current fill
        // rather than stacking.
        DOTween.Kill("UIReduce");
        Transform barTr = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "bar");
        UITexture tex = barTr.GetComponent<UITexture>();
        // The fill drops by one step over 0.3 s; with 4 hits it goes 1 → 0.75 → 0.5 → 0.25 → 0.
        DOTween.To(() => tex.fillAmount, x => tex.fillAmount = x, tex.fillAmount - m_ReduceOneTime, 0.3f).
            SetId("UIReduce");
        Transform particle = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "healthdown");
        particle.GetComponent<ParticleSystem>().Play();
        // The particle slides left by the same fraction of the texture width, keeping it at the
        // bar's shrinking edge.
        var tweener = particle.transform.DOBlendableLocalMoveBy(new Vector3(-tex.width * m_ReduceOneTime, 0, 0), 0.3f);
        tweener.onComplete += delegate
        {
            particle.GetComponent<ParticleSystem>().Stop();
        };
        tweener.SetId("UIReduce");
        // Returns true on the hit that takes the count to zero or below.
        m_HitCount--;
        if (m_HitCount <= 0)
        {
            Debug.Log("GameFinish");
            return true;
        }
        return false;
    }

    private void UIBarIn()
    {
        m_UI_Bar.SetActive(true);
        Transform barTr = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "bar");
        UITexture tex = barTr.GetComponent<UITexture>();
        tex.fillAmount = 1f;
        Transform particle = HfUtils.GetChildByNameRecursively(m_UI_Bar.transform, "healthdown");
        // The particle starts at half the texture width from the bar's local origin, where the
        // full bar ends; UIBarReduceAndCheckGameIsFinished then moves it left as the bar shrinks.
        particle.transform.localPosition = new Vector3(tex.width * tex.fillAmount / 2, 0, 0);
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
    /// Death plays out in stages: after 1 s the boss node's Animator is enabled, after another 1 s
    /// the death object appears with its sounds, and 1.5 s later the callback runs, 3.5 s in all.
    /// </summary>
    private void BossDie(TweenCallback callback = null)
    {
        m_BossState = BossState.DIE;
        Transform boss = m_BossNode.transform.Find("popBoss");
        DOTween.Sequence().
                    AppendInterval(1f).
                    AppendCallback(delegate 
                    {
                        Animator animator = m_BossNode.GetComponent<Animator>();
                        animator.enabled = true;
                        DOTween.Sequence().
                            AppendInterval(1f).
                            AppendCallback(delegate
                            {
                                var die = boss.Find("p012_bossDie");
                                die.gameObject.SetActive(true);
                                Common.PlaySoundEffect("P012:p012_bossDefeat");
                                Common.PlaySoundEffect("Pop:die");
                            }).
                            AppendInterval(1.5f).
                            AppendCallback(delegate
                            {
                                if (callback != null)
                                {
                                    callback();
                                }
                            });
                    });
    }
    /// <summary>
    /// Runs after the rotation tweens each frame. It resets the world rotation of the boss sprite
    /// and every tagged board ball, so they stay upright while their parents spin.
    /// </summary>
    private void LateUpdate()
    {
        Transform boss = m_BossNode.transform.Find("popBoss");
        if (boss != null)
        {
            boss.transform.eulerAngles = Vector3.zero;
        }
        foreach (PuzzleBobble.BallInfo bi in m_PB.ballInfosList)
        {
            if (!string.IsNullOrEmpty(bi.tag))
            {
                GameObject ball = (GameObject)bi.userData;
                ball.transform.eulerAngles = Vector3.zero;
            }
        }

        // While a touch is held without a began or moved event this frame, the guide is redrawn
        // from the last saved touch position, so it follows the spinning board.
        if (m_TouchPressed && !m_TouchBegan && !m_TouchMoved)
        {
            TouchEventData data = (TouchEventData)DataManagerShortcuts.GetUserData(m_TouchEventArea, "TouchEventData");
            Vector3 direction = data.worldPosition - m_ShootPoint.transform.position;
            float angle = Vector3.Angle(direction, Vector3.right) * Mathf.Sign(direction.y);
            if (angle < 10 || angle > 170)
            {
                List<Transform> dots = HfUtils.GetChildren(m_DotsNode.transform);
                foreach (Transform dot in dots)
                {
                    m_Pool.RecycleGameObject(0, dot.gameObject);
                }
            }
            else
            {
                Vector3 newDirection = new Vector3(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180), 0);
                List<Vector3> pathList = new List<Vector3>();
                CalculateRayPath((Vector2)m_ShootPoint.transform.position, (Vector2)newDirection, ref pathList);
                List<Transform> allChild = HfUtils.GetChildren(m_DotsNode.transform);
                foreach (Transform child in allChild)
                {
                    m_Pool.RecycleGameObject(0, child.gameObject);
                }
                List<Vector3> lerpPath = HfUtils.LerpPath(pathList, 0.5f);
                foreach (Vector3 point in lerpPath)
                {
                    var po = m_Pool.GetGameObject(0);
                    po.transform.parent = m_DotsNode.transform;
                    po.transform.position = point;
                }

            }
        }
        // Cleared every frame, so these flags only suppress the redraw in the frame their handler
        // ran.
        m_TouchBegan = false;
        m_TouchMoved = false;
    }
    private void CandyAmazedAnimation()
    {
        GameObject candyObj = m_Candy;
        Spine.Unity.SkeletonAnimation sa = candyObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        sa.state.SetAnimation(0, "aniAmaze", false);
        sa.state.AddAnimation(0, "aniIdle", true, 0f);
    }

    /// <summary>
    /// The only place the lock is released; until then OnTouchBegan rejects every touch.
    /// </summary>
    protected override void GameRealStart()
    {
        m_GameIsLock = false;
    }

    private bool GameIsLock()
    {
        return m_GameIsLock;
    }

    private void CandyOut(TweenCallback callback = null)
    {
        GameObject candyObj = m_Candy;
        Spine.Unity.SkeletonAnimation sa = candyObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        // A drop of 5 units at speed 5 takes 5 / 5 = 1 s before the callback runs.
        Vector3 dest = candyObj.transform.position + new Vector3(0, -5f, 0);
        float outSpeed = 5f;
        Vector3 dis = dest - candyObj.transform.position;
        float distance = dis.magnitude;
        var tween = candyObj.transform.
                    DOMove(dest, distance / outSpeed);
        tween.onComplete = delegate
        {
            if (callback != null)
            {
                callback();
            }
        };
    }
}
