/*
 * Runs a drag-to-connect cleanup mini-game page across a horizontal row of houses. Each house
 * holds a grid of junk tiles built from a ConfigInfo, and the player drags a path through the
 * tiles. A Fill object tracks the path and reports when it is complete. Each house's junkNode
 * stores three values: its Fill under "FillObject", a "TouchEnabled" flag and its "ConfigNumber".
 * The touch handlers read these values, and so do the candy and trash animations. When a path is
 * complete, the candy flies along it, the junk flies into the house's trash, and the camera moves
 * to the next house; after the last house the finish UI runs and the play time is recorded.
 * SuperAwake must run before SuperStart builds the houses, and OnFinishLoading starts the first
 * flight into house 0.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Page controller driven by the PBase lifecycle hooks it overrides (SuperAwake, SuperStart,
/// OnFinishLoading, GameRealStart).
/// </summary>
public class P005 : PBase
{
    /// <summary>
    /// When true, InData and OutData are skipped, so the time of the run is not added to
    /// GameManager.P005Time.
    /// </summary>
    public bool isDebug = false;
    /// <summary>
    /// Playable houses only, in play order; entry i sits 13.63 units right of the prefab's spawn x
    /// times i. The two decorative houses at either end are not in this list.
    /// </summary>
    private List<GameObject> m_HousesList;
    [SerializeField]
    public List<ConfigInfo> m_ConfigList;
    [SerializeField]
    public List<PathInfo> m_PathConfig;
    public GameObject m_Art;
    /// <summary>
    /// The transform that all candy flights move; its child "candy" carries the SkeletonAnimation
    /// that gets switched between fly, speed-up, idle and happy states.
    /// </summary>
    public GameObject m_CandyPosition;
    /// <summary>
    /// Position seen on the previous frame; Update compares against it to decide which way the
    /// candy faces.
    /// </summary>
    private Vector3 m_CandyLastPosition;
    public GameObject m_UI_Start;
    public GameObject m_UI_Finish;
    /// <summary>
    /// Changed only in the onComplete of the camera tweens, so during a 0.5 s camera move it still
    /// points at the house being left.
    /// </summary>
    private int m_CurrentHouseIndex;
    private Texture2D m_ScreenShotTex;
    /// <summary>
    /// Grid pitch in junkNode local units: a tile at column c, row r is placed at (c * m_Spacing,
    /// -r * m_Spacing).
    /// </summary>
    public float m_Spacing = 1f;
    public SpriteRenderer m_FingerSprite;
    /// <summary>
    /// Starts true so touches are refused until GameRealStart or a config-0 house clears it. Houses
    /// with another config set it back to true on arrival and hand over to CheckGameLock.
    /// </summary>
    private bool m_GameIsLock = true;

    protected override PageNumber GetPageNum()
    {
        return PageNumber.P005;
    }

    /// <summary>
    /// m_HousesList is created here in Awake so that InitHouses, run from SuperStart, has a list to
    /// add to. The candy's start position is also captured before anything moves it.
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

        InitGameObjects();
    }

    protected override void SuperDestroy()
    {
        base.SuperDestroy();
    }

    /// <summary>
    /// The candy flies into house 0 first. That flight's completion sets TouchEnabled to true, and
    /// the callback below immediately sets it back to false for the intro. Touch comes back 4.5 s
    /// later: 3 s wait, start UI, then 1.5 s.
    /// </summary>
    protected override void OnFinishLoading()
    {
        base.OnFinishLoading();

        CandyFlyToCurrentHouseFromLastHouse(delegate
        {
            SetJunkTouchEnabled(false);
            DOTween.Sequence().AppendInterval(3).AppendCallback(delegate { UIStart(); }).AppendInterval(1.5f)
                .AppendCallback(delegate
                {
                    SetJunkTouchEnabled(true);
                    Transform junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
                    // ConfigNumber 0 is the layout added only on a first play; it gets an extra
                    // voice line and a hint with no start delay, while every other layout waits 5
                    // s before hinting.
                    var configNumber = (int) DataManagerShortcuts.GetUserData(junkNode, "ConfigNumber");
                    if (configNumber == 0)
                    {
                        Common.PlaySoundEffect("Candy:p005_vo02");
                        ShowFingerHint(0);
                    }
                    else
                    {
                        ShowFingerHint(5);
                    }
                });
        });

        // Read back by OutData; elapsed play time is measured in Time.fixedTime seconds from the
        // moment loading finished.
        DataManagerShortcuts.SaveUserData(gameObject, "StartTime", Time.fixedTime);
        Common.PlaySoundEffect("Candy:p005_vo01");
    }

    private void InitSceneData()
    {
        m_HousesList = new List<GameObject>();
        m_CandyLastPosition = m_CandyPosition.transform.position;
    }

    private void InData()
    {
    }

    private void OutData()
    {
        // Example: StartTime 12.0 and fixedTime 95.5 add 83.5 s to the running total. The float
        // cast relies on OnFinishLoading having saved StartTime, which it does regardless of
        // isDebug.
        var startTime = (float) DataManagerShortcuts.GetUserData(gameObject, "StartTime");
        var finishedTime = Time.fixedTime - startTime;

        Singleton<GameManager>.Instance.P005Time += finishedTime;
    }

    private void InitGameObjects()
    {
        InitCandy();
        InitHouses();
    }

    /// <summary>
    /// After a 2 s pause, records time (unless debugging), then chains exit flight, fly-off and the
    /// base FinishGame in that order via completion callbacks.
    /// </summary>
    private void GameFinishFunc()
    {
        DOTween.Sequence().AppendInterval(2).AppendCallback(delegate
        {
            if (!isDebug)
            {
                OutData();
            }

            CandyFlyToExit(delegate { CandyFlyOut(delegate { FinishGame(); }); });
        });
    }

    private void InitCandy()
    {
    }

    /// <summary>
    /// House count is 5, or 6 on a first play. Config 0 is inserted first so it becomes house 0,
    /// then HfUtils.GetRandomListFromList is applied to the three pools with counts 2, 2 and 1.
    /// </summary>
    private void InitHouses()
    {
        var configInfoList = new List<ConfigInfo>();
        // The global flag is written before the list is built, so only the first ever run includes
        // config 0.
        if (!DataManager.instance.ContainsGlobleData("IsFirstPlay_P005"))
        {
            DataManager.instance.SaveGlobleData("IsFirstPlay_P005", true);
            configInfoList.Add(m_ConfigList[0]);
        }
        var list1 = m_ConfigList.GetRange(1, 5);
        var list2 = m_ConfigList.GetRange(6, 5);
        var list3 = m_ConfigList.GetRange(11, 5);
        configInfoList.AddRange(HfUtils.GetRandomListFromList(list1, 2));
        configInfoList.AddRange(HfUtils.GetRandomListFromList(list2, 2));
        configInfoList.AddRange(HfUtils.GetRandomListFromList(list3, 1));
        // Houses are parented under the scene object named "Art"; Find returns null if it is
        // missing, and the Instantiate calls below then need a parent that exists.
        var art = GameObject.Find("Art");

        for (var i = 0; i < configInfoList.Count; i++)
        {
            var house = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/house"), art.transform, false);
            house.name = "mainHouse" + i;
            m_HousesList.Add(house);
            // Count - 1 equals i because the house was just added. Example: i = 2 moves the house
            // 27.26 units right of the prefab's position.
            house.transform.position += new Vector3((m_HousesList.Count - 1) * 13.63f, 0, 0);
            var infos = new List<Fill.GridStatus>();
            // gridWidth is handed to Fill.Create; the row and column indices Fill assigns in
            // AddOneGridInfo are read back below to place each tile.
            var fill = Fill.Create(0);
            if (i == 0)
            {
                infos = configInfoList[0].infos;
                fill = Fill.Create(configInfoList[0].gridWidth);
            }
            else
            {
                infos = configInfoList[i].infos;
                fill = Fill.Create(configInfoList[i].gridWidth);
            }

            var junkNode = house.transform.Find("junkNode");
            for (var j = 0; j < infos.Count; j++)
            {
                GameObject junkGameObject;
                // BLANK cells get the blank prefab. Every other status gets one of junks1 to
                // junks5, since the int overload of Random.Range excludes its upper bound. ACTIVE
                // cells keep that prefab's root but hide all of its children.
                if (infos[j] == Fill.GridStatus.BLANK)
                {
                    junkGameObject = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/junksBlank"),
                        junkNode, false);
                }
                else
                {
                    junkGameObject = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/junks" + Random.Range(1, 6)),
                        junkNode, false);
                    if (infos[j] == Fill.GridStatus.ACTIVE)
                    {
                        var children = HfUtils.GetChildren(junkGameObject.transform);
                        foreach (var child in children)
                        {
                            child.gameObject.SetActive(false);
                        }
                    }
                }
                
                var gridInfo = new Fill.GridInfo();
                gridInfo.GridStatus = infos[j];
                // The tile GameObject is stored as userData. Fill callbacks and
                // filledGridUserDataList hand these objects back, and the handlers cast them to
                // GameObject.
                gridInfo.userData = junkGameObject;
                fill.AddOneGridInfo(gridInfo);
                // Position comes from the last added GridInfo because Fill fills in its row and
                // column. Example: spacing 1, column 2, row 1 gives local (2, -1, 0).
                var addedGridInfo = fill.gridInfos[fill.gridInfos.Count - 1];
                junkGameObject.transform.localPosition = new Vector3(addedGridInfo.columnIndex * m_Spacing,
                    -addedGridInfo.rowIndex * m_Spacing, 0);

                // Each tile is a direct child of junkNode, and the handlers rely on that: they
                // read the house's user data through go.transform.parent.
                var trigger = TouchEventTrigger.GetTrigger(junkGameObject);
                trigger.onTouchBegan += OnTouchBegan;
                trigger.onTouchMoved += OnTouchMoved;
                trigger.onTouchEnded += OnTouchEnded;
            }

            DataManagerShortcuts.SaveUserData(junkNode, "FillObject", fill);
            DataManagerShortcuts.SaveUserData(junkNode, "TouchEnabled", false);
            // ConfigInfo is a struct, so IndexOf uses the default value equality, which compares
            // gridWidth and the infos list reference. The copy in configInfoList shares that list,
            // so the original index is found.
            var configNumber = m_ConfigList.IndexOf(configInfoList[i]);
            Debug.Log(configNumber);
            DataManagerShortcuts.SaveUserData(junkNode, "ConfigNumber", configNumber);
            // Centers the grid by shifting junkNode by the mean of its tiles' local positions.
            // Example: tiles at x 0, 1, 2 have mean 1, so the node moves 1 unit left. An empty
            // grid is skipped to avoid dividing by zero.
            var positionSum = Vector3.zero;
            foreach (var gridInfo in fill.gridInfos)
            {
                var go = (GameObject) gridInfo.userData;
                positionSum += go.transform.localPosition;
            }

            if (fill.gridInfos.Count > 0)
            {
                junkNode.position -= positionSum / fill.gridInfos.Count;
            }
        }
        
        // Filler houses to the left of the first and right of the last playable house. They have
        // no junk data, are not in m_HousesList and never become current.
        var houseBefore = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/house"), art.transform, false);
        houseBefore.transform.position += new Vector3(-13.63f, 0, 0);
        var houseAfter = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/house"), art.transform, false);
        houseAfter.transform.position += new Vector3(m_HousesList.Count * 13.63f, 0, 0);
        m_CurrentHouseIndex = 0;
    }

    private void OnTouchBegan(GameObject go, TouchEventData data)
    {
        // Gate order: per-house TouchEnabled, then the page-wide lock. BreakMovedAndEnded stops
        // the moved and ended callbacks for this touch, so OnTouchMoved needs no checks of its
        // own.
        var touchEnabled = (bool) DataManagerShortcuts.GetUserData(go.transform.parent, "TouchEnabled");
        if (!touchEnabled)
        {
            data.trigger.BreakMovedAndEnded();
            return;
        }

        if (GameIsLock())
        {
            data.trigger.BreakMovedAndEnded();
            return;
        }

        var fill = (Fill) DataManagerShortcuts.GetUserData(go.transform.parent, "FillObject");
        // FillGrid and then BackFlowGrid are fed the touched tile. If it is still not active
        // afterwards, the drag is cancelled, so a drag has to start on the path's active end.
        fill.FillGrid(go, OnGridFilled);
        fill.BackFlowGrid(go, OnGridBackFlowed);
        if (!fill.IsActive(go)) data.trigger.BreakMovedAndEnded();
        
        var lines = HfUtils.GetChildrenByName(go.transform.parent, "line");

        // n filled cells need n - 1 segments, and lines are rebuilt from scratch only when the
        // count is off. Example: 4 filled with 3 lines is left alone; a backflow to 2 filled
        // destroys the 3 and draws 1.
        if ((fill.filledGridUserDataList.Count) != lines.Count + 1)
        {
            foreach (var line in lines)
            {
                Destroy(line.gameObject);
            }

            for (var i = 0; i < fill.filledGridUserDataList.Count - 1; i++)
            {
                AddLine(go.transform.parent.gameObject,
                    ((GameObject) fill.filledGridUserDataList[i]).transform.position,
                    ((GameObject) fill.filledGridUserDataList[i + 1]).transform.position);
            }
        }

        // Completion disables further touch on this house before DrawFinishFunc starts its delayed
        // animation chain, so the finished path cannot be edited.
        if (fill.IsFinished())
        {
            Debug.Log("Finished");
            HideFingerHint();

            data.trigger.BreakMovedAndEnded();
            DataManagerShortcuts.SaveUserData(go.transform.parent, "TouchEnabled", false);
            DrawFinishFunc();
        }
    }

    private void OnTouchMoved(GameObject go, TouchEventData data)
    {
        // Hit-tests every tile's BoxCollider2D against the touch's world point and feeds each hit
        // to Fill, so each tile prefab needs a BoxCollider2D. The same line-rebuild rule as
        // OnTouchBegan applies.
        var fill = (Fill) DataManagerShortcuts.GetUserData(go.transform.parent, "FillObject");
        foreach (var gridInfo in fill.gridInfos)
        {
            if (gridInfo.userData != null)
            {
                var junkGameObject = (GameObject) gridInfo.userData;
                var boxCollider2D = junkGameObject.GetComponent<BoxCollider2D>();
                if (boxCollider2D.OverlapPoint(data.worldPosition))
                {
                    fill.FillGrid(junkGameObject, OnGridFilled);
                    fill.BackFlowGrid(junkGameObject, OnGridBackFlowed);
                    
                    var lines = HfUtils.GetChildrenByName(go.transform.parent, "line");

                    if ((fill.filledGridUserDataList.Count) != lines.Count + 1)
                    {
                        foreach (var line in lines)
                        {
                            Destroy(line.gameObject);
                        }

                        for (var i = 0; i < fill.filledGridUserDataList.Count - 1; i++)
                        {
                            AddLine(go.transform.parent.gameObject,
                                ((GameObject) fill.filledGridUserDataList[i]).transform.position,
                                ((GameObject) fill.filledGridUserDataList[i + 1]).transform.position);
                        }
                    }

                    if (fill.IsFinished())
                    {
                        Debug.Log("Finished");
                        HideFingerHint();

                        data.trigger.BreakMovedAndEnded();
                        DataManagerShortcuts.SaveUserData(go.transform.parent, "TouchEnabled", false);
                        DrawFinishFunc();
                        // Stops scanning the remaining tiles once the house is complete so
                        // DrawFinishFunc runs only once per drag.
                        break;
                    }
                }
            }
        }
    }

    private void OnTouchEnded(GameObject go, TouchEventData data)
    {
    }

    /// <summary>
    /// Called by Fill when a tile joins the path: it switches to the box2 sprite, starts bobbing
    /// and plays the link sound.
    /// </summary>
    private void OnGridFilled(Fill fill, object active, object lastActive)
    {
        var activeJunkGO = (GameObject) active;
        activeJunkGO.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/P005Clean1/Sprite/box2");
        JunkFloatUpOrDown(activeJunkGO);
        Common.PlaySoundEffect("P005:p005_link");
    }

    /// <summary>
    /// Called by Fill when the path is cut back to active. The tiles in list revert to the box
    /// sprite and stop bobbing; StopJunkFloatUpOrDown expects each of them to have been started by
    /// JunkFloatUpOrDown earlier.
    /// </summary>
    private void OnGridBackFlowed(Fill fill, object active, List<object> list)
    {
        var activeJunkGO = (GameObject) active;
        activeJunkGO.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/P005Clean1/Sprite/box2");

        foreach (var item in list)
        {
            var junkGO = (GameObject) item;
            junkGO.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/P005Clean1/Sprite/box");
            StopJunkFloatUpOrDown(junkGO);
        }
    }

    /// <summary>
    /// Chain after 1 s: clear lines, fly along the path, fade tiles, play the happy animation, then
    /// either move to the next house or finish. AppendInterval(0) only defers the next step to a
    /// later tween update. Particles and the photo check start right away.
    /// </summary>
    private void DrawFinishFunc()
    {
        DOTween.Sequence().AppendInterval(1).AppendCallback(delegate
        {
            ClearCurrentHouseAllLines();
            CandyFlyAlongPath(delegate
            {
                ClearAllGrids();
                DOTween.Sequence().AppendInterval(0).AppendCallback(delegate
                {
                    CandyFlyToCenterAndHappy(delegate
                    {
                        // Any house but the last leads on to the next one, and the next hint waits
                        // 5 s. The last house shows the finish UI instead of moving on.
                        if (m_CurrentHouseIndex < m_HousesList.Count - 1)
                        {
                            CandyFlyToExit(delegate
                            {
                                GotoNextHouse(delegate
                                {
                                    CandyFlyToCurrentHouseFromLastHouse(delegate { ShowFingerHint(5); });
                                });
                            });
                        }
                        else
                        {
                            UIFinish();
                            GameFinishFunc();
                            CandyUtils.ShowParticles("Particles/finish", m_HousesList[m_CurrentHouseIndex], 0, true);
                            Common.PlaySoundEffect("Common:win");

                            if (Singleton<GameManager>.Instance.GetGameInfo().gameType == GameManager.GameType.Battle)
                            {
                                Common.PlaySoundEffect("Candy:p005_vo04");
                            }
                        }
                    });
                });
            });
        });

        CandyUtils.ShowParticles("Particles/p005_correctsmall", m_HousesList[m_CurrentHouseIndex], 0, true);
        if (CheckCanTakePhoto())
        {
            // Outside the last house, HfUtils.RandomProbability(20, 100) decides. On the last
            // house a photo is always taken whenever CheckCanTakePhoto allows it.
            var isTakePhoto = HfUtils.RandomProbability(20, 100);
            if (m_CurrentHouseIndex == m_HousesList.Count - 1)
            {
                isTakePhoto = true;
            }

            if (isTakePhoto)
            {
                DOTween.Sequence().AppendInterval(0.5f).AppendCallback(delegate { TakePhotoInGame(); });
            }
        }
    }

    /// <summary>
    /// Pans the camera over 0.5 s. The "GotoHouse" id makes a second call during a pan return with
    /// nothing done, and the index is decremented only when the pan completes.
    /// </summary>
    public void GotoLastHouse()
    {
        if (m_CurrentHouseIndex <= 0) return;
        if (DOTween.IsTweening("GotoHouse")) return;
        var tweener = Camera.main.transform.DOMoveX(m_HousesList[m_CurrentHouseIndex - 1].transform.position.x, 0.5f);
        tweener.onComplete = delegate { m_CurrentHouseIndex--; };
        tweener.SetId("GotoHouse");
    }

    /// <summary>
    /// Returns early without invoking callback at the last house or while a pan is running. The
    /// index advances before callback runs, so the callback already sees the new current house.
    /// </summary>
    public void GotoNextHouse(TweenCallback callback = null)
    {
        if (m_CurrentHouseIndex >= (m_HousesList.Count - 1)) return;
        if (DOTween.IsTweening("GotoHouse")) return;
        var tweener = Camera.main.transform.DOMoveX(m_HousesList[m_CurrentHouseIndex + 1].transform.position.x, 0.5f);
        tweener.onComplete = delegate
        {
            m_CurrentHouseIndex++;
            callback?.Invoke();
        };
        tweener.SetId("GotoHouse");
    }

    void AddLine(GameObject targetParent, Vector3 worldPosition1, Vector3 worldPosition2)
    {
        var line = Instantiate(Resources.Load<GameObject>("UI/P005Clean1/Prefabs/line"), targetParent.transform, false);
        // The name "line" is what OnTouchBegan, OnTouchMoved and ClearCurrentHouseAllLines search
        // for to find and destroy segments.
        line.name = "line";
        var lineTransform = line.transform;

        var lineSpriteRender = lineTransform.GetComponent<SpriteRenderer>();

        // X scale ends up as 1, and y scale as length * 100 / texture height. Example: a 50 px
        // tall texture and a length of 2 give a y scale of 4.
        var lineDefaultScale = new Vector3(1f / lineSpriteRender.sprite.texture.width,
            1f / lineSpriteRender.sprite.texture.height, 1);
        //使用本地坐标，因为网格都是基于它们的parent作为屏幕的锚定
        var localPos1 = targetParent.transform.InverseTransformPoint(worldPosition1);
        var localPos2 = targetParent.transform.InverseTransformPoint(worldPosition2);
        //设置线条的位置为连线的中点
        lineTransform.localPosition = (localPos1 + localPos2) / 2;
        //朝向和长度
        var direction = localPos2 - localPos1;
        //设置长度
        var length = direction.magnitude;
        // The y stretch assumes the sprite's native height equals texture height / 100 units, so
        // the segment spans exactly from one tile center to the other.
        lineTransform.localScale = new Vector3(
            lineDefaultScale.x * lineSpriteRender.sprite.texture.width,
            lineDefaultScale.y * length * 100,
            1
        );
        //设置线条的朝向，一开始是朝向上的，也就是说默认就是(0, 1)，因此角度差为 0
        var eulerAngle = (Vector3.Angle(Vector3.right, direction) - 90) * Mathf.Sign(direction.y);
        // Examples: (1, 0) gives 0 - 90 = -90, turning the upward sprite to point right; (1, 1)
        // gives 45 - 90 = -45. Mathf.Sign(0) is 1, so (-1, 0) gives +90. A downward direction
        // yields the same line as the upward one.
        lineTransform.eulerAngles = new Vector3(0, 0, eulerAngle);
    }

    void ClearCurrentHouseAllLines()
    {
        var junkNodeTrans = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        var lines = HfUtils.GetChildrenByName(junkNodeTrans, "line");

        foreach (var line in lines)
        {
            Destroy(line.gameObject);
        }
    }

    private void JunkFloatUpOrDown(GameObject target)
    {
        var node = target.transform.Find("node");
        var shadow = target.transform.Find("shadow");
        // The rest position and shadow scale are saved only once per tile, so restarting the bob
        // on an already-animated tile cannot capture a mid-animation offset as the new rest value.
        if (!DataManagerShortcuts.ContainsSavedLocalPositon(node.gameObject))
        {
            DataManagerShortcuts.SaveCurrentLocalPosition(node.gameObject);
        }
        
        if (!DataManagerShortcuts.ContainsSavedLocalScale(shadow.gameObject))
        {
            DataManagerShortcuts.SaveCurrentLocalScale(shadow.gameObject);
        }

        //垂直位移
        var seq1 = DOTween.Sequence();
        // Moves +0.1, -0.2 and +0.1 over 2 s, netting zero, so the endless restart loop does not
        // drift. The moves are blendable and relative, so they stack on top of other moves.
        seq1.Append(node.transform.DOBlendableMoveBy(new Vector3(0, 0.1f, 0), 0.5f).SetEase(Ease.Linear));
        seq1.Append(node.transform.DOBlendableMoveBy(new Vector3(0, -0.2f, 0), 1).SetEase(Ease.Linear));
        seq1.Append(node.transform.DOBlendableMoveBy(new Vector3(0, 0.1f, 0), 0.5f).SetEase(Ease.Linear));
        seq1.SetLoops(-1, LoopType.Restart);
        //缩放
        var initialShdowScale = DataManagerShortcuts.GetSavedLocalScale(shadow.gameObject);
        var seq2 = DOTween.Sequence();
        // The shadow cycles from 0.9 to 1.1 and back to 1.0 of its saved scale over the same 2 s
        // period as the bob.
        seq2.Append(shadow.transform.DOScale(initialShdowScale * 0.9f, 0.5f).SetEase(Ease.Linear));
        seq2.Append(shadow.transform.DOScale(initialShdowScale * 1.1f, 1).SetEase(Ease.Linear));
        seq2.Append(shadow.transform.DOScale(initialShdowScale * 1f, 0.5f).SetEase(Ease.Linear));
        seq2.SetLoops(-1, LoopType.Restart);

        // The sequences are kept on the node so StopJunkFloatUpOrDown can find and kill them
        // later.
        DataManagerShortcuts.SaveUserData(node, "Seq1", seq1);
        DataManagerShortcuts.SaveUserData(node, "Seq2", seq2);

        target.transform.Find("p005_line").GetComponent<ParticleSystem>().Play();
    }

    private void StopJunkFloatUpOrDown(GameObject target)
    {
        var node = target.transform.Find("node");
        var shadow = target.transform.Find("shadow");

        var seq1 = (Sequence) DataManagerShortcuts.GetUserData(node, "Seq1");
        // Kill(true) completes the sequence before killing it, and the saved rest position and
        // scale are then restored explicitly.
        seq1.Kill(true);
        var seq2 = (Sequence) DataManagerShortcuts.GetUserData(node, "Seq2");
        seq2.Kill(true);

        node.transform.localPosition = DataManagerShortcuts.GetSavedLocalPositon(node.gameObject);
        shadow.transform.localScale = DataManagerShortcuts.GetSavedLocalScale(shadow.gameObject);
        
        target.transform.Find("p005_line").GetComponent<ParticleSystem>().Stop();
    }

    private void JunkFly(GameObject target)
    {
        StopJunkFloatUpOrDown(target);
        // target's parent is junkNode and its parent is the house, so this finds the current
        // house's trash target at trash2a/centerPoint.
        var trash = target.transform.parent.parent.Find("trash2a").Find("centerPoint");
        var node = target.transform.Find("node");
        var shadow = target.transform.Find("shadow");
        shadow.gameObject.SetActive(false);
        var originTime = 1f;
        var offsetRange = 1.5f;
        var seq = DOTween.Sequence();
        seq.Append(node.transform.DOMove(trash.transform.position, originTime));
        var chilren = HfUtils.GetChildren(node);
        foreach (var child in chilren)
        {
            // Each piece scatters to a random local offset within ±1.5 units, returns to the node
            // center, spins up to ±1080° and shrinks to zero, while the node itself flies to the
            // trash in 1 s.
            var offset = new Vector3(Random.Range(-offsetRange, offsetRange), Random.Range(-offsetRange, offsetRange),
                0);
            var offsetDegree = new Vector3(0, 0, Random.Range(-360f * 3, 360f * 3));
            child.DORotate(offsetDegree, originTime, RotateMode.WorldAxisAdd);
            var t1 = child.DOLocalMove(offset, originTime * 0.4f).SetEase(Ease.OutCirc);
            var t2 = child.DOLocalMove(Vector3.zero, originTime * 0.6f).SetEase(Ease.InCirc);
            seq.Join(DOTween.Sequence().Append(t1).Append(t2)
                .AppendCallback(delegate
                {
                    // Each piece spawns its own trash particle burst, destroyed after 2 s. Only
                    // the first child may start the p005_3 sound, and only when it is not already
                    // playing.
                    var particlesObject = Instantiate(Resources.Load<GameObject>("Particles/p005_trash"),
                        m_Art.transform, false);
                    particlesObject.transform.position = trash.transform.position;
                    particlesObject.GetComponent<ParticleSystem>().Play();
                    Destroy(particlesObject, 2);

                    if (chilren.IndexOf(child) == 0)
                    {
                        if (!Common.IsPlaySoundEffect("P005:p005_3"))
                        {
                            Common.PlaySoundEffect("P005:p005_3");
                        }
                    }
                }).Join(child.DOScale(0, originTime * 0.6f).SetEase(Ease.InQuad)));
        }
    }

    private void CandyFlyToCurrentHouseFromLastHouse(TweenCallback callback = null)
    {
        var candyPoint1 = m_HousesList[m_CurrentHouseIndex].transform.Find("candyPoint1");
        var junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        var fill = (Fill) DataManagerShortcuts.GetUserData(junkNode, "FillObject");
        // Expects the house's Fill to list a filled cell at index 0 before any touch; the candy
        // lands on that tile.
        var activeGO = ((GameObject) fill.filledGridUserDataList[0]);

        var speed = 5f;
        var distance = (candyPoint1.position - m_CandyPosition.transform.position).magnitude;
        // The leg durations scale with distance at 5 units per second, so 10 units take 2 s. The
        // target positions are read when the tweens are created, not when they play.
        var tween1 = m_CandyPosition.transform.DOMove(candyPoint1.transform.position, distance / speed).SetEase(Ease.Linear);
        var distance2 = (activeGO.transform.position - candyPoint1.position).magnitude;
        var tween2 = m_CandyPosition.transform.DOMove(activeGO.transform.position, distance2 / speed)
            .SetEase(Ease.Linear);

        // The entry sound starts halfway through the first leg, on a separate sequence timed by
        // that leg's duration.
        DOTween.Sequence().AppendInterval(distance / speed / 2).AppendCallback(delegate
        {
            Common.PlaySoundEffect("P005:p005_candyin");
        }); 
        
        DOTween.Sequence().Append(tween1).Append(tween2).AppendCallback(delegate
        {
            DataManagerShortcuts.SaveUserData(junkNode, "TouchEnabled", true);
            JunkFloatUpOrDown(activeGO);
            callback?.Invoke();

            var candy = m_CandyPosition.transform.Find("candy");
            var candySkeletonAnimation = candy.GetComponent<SkeletonAnimation>();
            candySkeletonAnimation.state.SetAnimation(0, "aniIdle", true);
            activeGO.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/P005Clean1/Sprite/box2");
            
            var configNumber = (int) DataManagerShortcuts.GetUserData(junkNode, "ConfigNumber");
            // Config 0 unlocks input at once. Other configs re-lock the page and defer to
            // CheckGameLock from the base class.
            if (configNumber != 0)
            {
                m_GameIsLock = true;
                CheckGameLock();
            }
            else
            {
                m_GameIsLock = false;
            }
        });

        var candy1 = m_CandyPosition.transform.Find("candy");
        var candySkeletonAnimation1 = candy1.GetComponent<SkeletonAnimation>();
        candySkeletonAnimation1.state.SetAnimation(0, "aniFlyFront", true);
    }

    private void CandyFlyAlongPath(TweenCallback callback = null)
    {
        var junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        var fill = (Fill) DataManagerShortcuts.GetUserData(junkNode, "FillObject");
        // Twice the speed of the other flights. Example: one grid step at spacing 1 takes 0.1 s.
        var speed = 10f;
        
        var seq = DOTween.Sequence();
        var path = fill.filledGridUserDataList;
        // The candy already sits on the first tile, so that tile's junk flies immediately. Each
        // later tile's junk flies when its leg ends; go is declared inside the loop body, so each
        // callback keeps its own tile.
        JunkFly((GameObject) path[0]);
        for (var i = 1; i < path.Count; i++)
        {
            var go = (GameObject) path[i];
            var distance = (go.transform.position - ((GameObject) path[i - 1]).transform.position).magnitude;
            var tween = m_CandyPosition.transform.DOMove(go.transform.position, distance / speed).SetEase(Ease.Linear);
            seq.Append(tween);
            seq.AppendCallback(delegate { JunkFly(go); });
        }
        seq.AppendCallback(delegate
        {
            callback?.Invoke();
            var candy = m_CandyPosition.transform.Find("candy");
            var candySkeletonAnimation = candy.GetComponent<SkeletonAnimation>();
            candySkeletonAnimation.state.SetAnimation(0, "aniIdle", true);
            // The lid opened below closes 1.5 s after the candy reaches the path's end.
            DOTween.Sequence().AppendInterval(1.5f).AppendCallback(delegate { TrashClose(); });
            Common.StopSoundEffect("P005:p005_trashhit");
        });
        var candy1 = m_CandyPosition.transform.Find("candy");
        var candySkeletonAnimation1 = candy1.GetComponent<SkeletonAnimation>();
        candySkeletonAnimation1.state.SetAnimation(0, "aniSpeedUp", true);
        TrashOpen();
        Common.PlaySoundEffect("P005:p005_trashhit");
    }

    private void CandyFlyToCenterAndHappy(TweenCallback callback = null)
    {
        var candy = m_CandyPosition.transform.Find("candy");
        var candySkeletonAnimation = candy.GetComponent<SkeletonAnimation>();
        // The happy animation plays once with idle queued behind it. The callback fires after a
        // fixed 1.2833333 s delay, and the candy's position is left unchanged.
        TrackEntry trackEntry = candySkeletonAnimation.state.SetAnimation(0, "aniHappy", false);
        candySkeletonAnimation.state.AddAnimation(0, "aniIdle", true, 0);
        DOTween.Sequence().AppendInterval(1.2833333f).AppendCallback(delegate { callback?.Invoke(); });
    }

    private void CandyFlyToExit(TweenCallback callback = null)
    {
        var candyPoint2 = m_HousesList[m_CurrentHouseIndex].transform.Find("candyPoint2");

        var speed = 5f;
        var distance = (candyPoint2.position - m_CandyPosition.transform.position).magnitude;
        var tween1 = m_CandyPosition.transform.DOMove(candyPoint2.position, distance / speed).SetEase(Ease.Linear);
        tween1.onComplete = delegate
        {
            callback?.Invoke();
        };

        var candy = m_CandyPosition.transform.Find("candy");
        var candySkeletonAnimation = candy.GetComponent<SkeletonAnimation>();
        candySkeletonAnimation.state.SetAnimation(0, "aniFlyFront", true);
    }
    
    private void CandyFlyOut(TweenCallback callback = null)
    {
        var candy = m_CandyPosition.transform.Find("candy");
        var candySkeletonAnimation = candy.GetComponent<SkeletonAnimation>();
        candySkeletonAnimation.state.SetAnimation(0, "aniSpeedUp", true);
        
        // Flies 5 units right at speed 5, so this leg always takes 1 s, before the page's
        // FinishGame runs.
        var endPosition = m_CandyPosition.transform.position + new Vector3(5, 0, 0);
        var speed = 5f;
        var distance = (endPosition - m_CandyPosition.transform.position).magnitude;
        var tween1 = m_CandyPosition.transform.DOMove(endPosition, distance / speed).SetEase(Ease.Linear);
        tween1.onComplete = delegate
        {
            callback?.Invoke();
        };
    }

    private void TrashOpen()
    {
        var trash = m_HousesList[m_CurrentHouseIndex].transform.Find("trash2a").Find("trash2b");
        // The lid's rest position is saved each time it opens, and TrashClose moves back to it;
        // opening a second time before closing would save the raised position instead.
        DataManagerShortcuts.SaveCurrentLocalPosition(trash.gameObject);
        trash.transform.DOLocalMoveY(1.5f, 0.1f);
        Common.PlaySoundEffect("P005:p005_1");
    }

    private void TrashClose()
    {
        var trash = m_HousesList[m_CurrentHouseIndex].transform.Find("trash2a").Find("trash2b");
        trash.transform.DOLocalMove(DataManagerShortcuts.GetSavedLocalPositon(trash.gameObject), 0.1f);
        Common.PlaySoundEffect("P005:p005_2");
        Common.StopSoundEffect("P005:p005_3");
    }

    private void ClearAllGrids()
    {
        var junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        var fill = (Fill) DataManagerShortcuts.GetUserData(junkNode, "FillObject");
        foreach (var gridInfo in fill.gridInfos)
        {
            var junkGO = (GameObject) gridInfo.userData;
            var sp = junkGO.GetComponent<SpriteRenderer>();
            // Fades only each tile's own SpriteRenderer to alpha 0 over 0.2 s; the tiles stay
            // active.
            DOTween.To(() => sp.color, x => sp.color = x,
                new Color(sp.color.r, sp.color.g, sp.color.b, 0), 0.2f);
        }
    }

    private void UIStart()
    {
        m_UI_Start.SetActive(true);
    }

    private void UIFinish()
    {
        m_UI_Finish.SetActive(true);
    }

    private void Update()
    {
        // Faces the candy by the sign of its x movement. Vertical-only movement leaves the facing
        // as it was, and the comparison with zero is exact.
        var deltaPosition = m_CandyPosition.transform.position - m_CandyLastPosition;
        if (!deltaPosition.Equals(Vector3.zero))
        {
            var candy = m_CandyPosition.transform.Find("candy");
            if (deltaPosition.x < 0)
            {
                candy.localScale = new Vector3(Mathf.Abs(candy.localScale.x) * -1f,
                    candy.localScale.y, candy.localScale.z);
            }
            else if (deltaPosition.x > 0)
            {
                candy.localScale = new Vector3(Mathf.Abs(candy.localScale.x), candy.localScale.y, candy.localScale.z);
            }

            m_CandyLastPosition = m_CandyPosition.transform.position;
        }
    }

    /// <summary>
    /// Writes the flag for the current house only; the other houses keep their own value.
    /// </summary>
    private void SetJunkTouchEnabled(bool value)
    {
        var candyPoint1 = m_HousesList[m_CurrentHouseIndex].transform.Find("candyPoint1");
        var junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        DataManagerShortcuts.SaveUserData(junkNode, "TouchEnabled", value);
    }

    protected override void GameRealStart()
    {
        m_GameIsLock = false;
    }
    
    private bool GameIsLock()
    {
        return m_GameIsLock;
    }

    private void ScreenShot(UnityAction<Texture2D> callback = null)
    {
        var screenShot = GameObject.Find("screenShot");
        var gameObjectScreenShot = screenShot.GetComponent<GameObjectScreenShot>();
        // The capture rig is placed 10 units toward the camera on z from the current house's
        // position, and the same point is passed as the shot position.
        screenShot.transform.position = m_HousesList[m_CurrentHouseIndex].transform.position + new Vector3(0, 0, -10);
        gameObjectScreenShot.shotWorldPosition =
            m_HousesList[m_CurrentHouseIndex].transform.position + new Vector3(0, 0, -10);
        gameObjectScreenShot.ScreenShot(callback);
    }

    private void ShowFingerHint(float startDelay = 5, bool isLoops = true, float restartDelay = 5)
    {
        var junkNode = m_HousesList[m_CurrentHouseIndex].transform.Find("junkNode");
        var configNumber = (int) DataManagerShortcuts.GetUserData(junkNode, "ConfigNumber");
        var fill = (Fill) DataManagerShortcuts.GetUserData(junkNode, "FillObject");
        var positionList = new List<Vector3>();
        // Builds the hint route from the configured grid indices, each offset by (0.4, -0.5) from
        // its tile. Each index must be within fill.gridInfos.
        foreach (var item in m_PathConfig[configNumber].path)
        {
            var gridInfo = fill.gridInfos[item];
            var go = (GameObject) gridInfo.userData;
            positionList.Add(go.transform.position + new Vector3(0.4f, -0.5f, 0));
        }

        var target = m_FingerSprite;
        target.gameObject.SetActive(true);
        target.color = new Color(target.color.r, target.color.g, target.color.b, 0);
        target.transform.position = positionList[0];
        // After startDelay, the finger fades in, walks the route at 0.2 s per step and fades out,
        // twice in a row, then waits restartDelay. Example: a 4-point route takes 2.0 s plus 5 s
        // per loop.
        var seq = DOTween.Sequence().AppendInterval(startDelay).AppendCallback(() =>
        {
            var seq1 = DOTween.Sequence();
            seq1.AppendCallback(delegate
            {
                // vo03 is skipped while the config-0 voice vo02 is still playing, so the two lines
                // do not overlap.
                if (!Common.IsPlaySoundEffect("Candy:p005_vo02"))
                {
                    Common.PlaySoundEffect("Candy:p005_vo03");
                }
            });
            
            seq1.Append(DOTween.To(() => target.color, x => target.color = x,
                new Color(target.color.r, target.color.g, target.color.b, 1), 0.2f));
            for (var i = 1; i < positionList.Count; i++)
            {
                seq1.Append(target.transform.DOMove(positionList[i], 0.2f).SetEase(Ease.Linear));
            }

            seq1.Append(DOTween.To(() => target.color, x => target.color = x,
                new Color(target.color.r, target.color.g, target.color.b, 0), 0.2f));
            seq1.AppendCallback(delegate { target.transform.position = positionList[0]; });
            seq1.Append(DOTween.To(() => target.color, x => target.color = x,
                new Color(target.color.r, target.color.g, target.color.b, 1), 0.2f));
            for (var i = 1; i < positionList.Count; i++)
            {
                seq1.Append(target.transform.DOMove(positionList[i], 0.2f).SetEase(Ease.Linear));
            }

            seq1.Append(DOTween.To(() => target.color, x => target.color = x,
                new Color(target.color.r, target.color.g, target.color.b, 0), 0.2f));
            seq1.AppendCallback(delegate { target.transform.position = positionList[0]; });

            seq1.AppendInterval(restartDelay);
            
            // The outer delay and the inner loop share one id, so HideFingerHint's single Kill
            // stops either stage.
            seq1.SetId($"{target.GetHashCode()}MoveHint");

            if (isLoops)
            {
                seq1.SetLoops(-1, LoopType.Restart);
            }
        }).SetId($"{target.GetHashCode()}MoveHint");
    }

    private void HideFingerHint()
    {
        var target = m_FingerSprite;
        // Kill with complete false leaves the finger wherever it was; deactivating it hides that
        // state until the next ShowFingerHint resets alpha and position.
        DOTween.Kill($"{target.GetHashCode()}MoveHint", false);
        target.gameObject.SetActive(false);
        Common.StopSoundEffect("Candy:p005_vo03");
    }

    /// <summary>
    /// One house layout. infos holds one status per tile, in the order the tiles are added to Fill,
    /// and gridWidth is passed to Fill.Create.
    /// </summary>
    [System.Serializable]
    public struct ConfigInfo
    {
        public int gridWidth;
        public List<Fill.GridStatus> infos;
    }

    /// <summary>
    /// Ordered grid indices that the finger hint traces for the layout at the same position in
    /// m_ConfigList.
    /// </summary>
    [System.Serializable]
    public class PathInfo
    {
        public List<int> path;
    }
}
