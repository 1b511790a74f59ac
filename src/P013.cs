/*
 * Runs a four-step sign-making page: the player picks a board background, then a frame, then
 * stickers, then text, each from a scrolling item layer that is shown in turn. An item is applied
 * by clicking it, or by dragging a clone of its icon onto m_CollisionBox, and the result is built
 * on a Board prefab instance under m_SignLayer. Animation events from each layer drive the steps:
 * the "in" event sets m_CurrentStep and enables touch, and the "out" event, played from the next
 * button, shows the following layer. m_TouchEanbled gates input while a piece animates, and
 * m_OutPastersList holds placed stickers for depth ordering. After the text layer leaves, a hand
 * traces the lettering while it fills, the board flips, and a screenshot of the board is saved
 * before the page finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using UnityEngine.Events;

/// <summary>
/// 玩具化——棒棒糖招牌工作流程的相关接口
/// </summary>
public class P013 : PBase
{
    /// <summary>
    /// 流程状态
    /// </summary>
    private enum Step
    {
        /// <summary>
        /// NONE is the default before the first layer's in-event arrives, so none of the step
        /// branches in the touch handlers match until then.
        /// </summary>
        NONE = 0,
        BOARD = 1,	//招牌背景
        FRAME,		//招牌框
        PASTER,		//贴纸
        TEXT,		//招牌文字
    }

    /// <summary>
    /// 是否开启DEBUG模式
    /// </summary>
    public bool isDebug = false;

    /// <summary>
    /// 当前步骤
    /// </summary>
    private Step m_CurrentStep;

    /// <summary>
    /// 板子UI层
    /// </summary>
    public GameObject m_BoardUILayer;

    /// <summary>
    /// 边框UI层
    /// </summary>
    public GameObject m_FrameUILayer;

    /// <summary>
    /// 贴纸UI层
    /// </summary>
    public GameObject m_PasterUILayer;

    /// <summary>
    /// 文本UI层
    /// </summary>
    public GameObject m_TextUILayer;

    /// <summary>
    /// 标志层
    /// </summary>
    public GameObject m_SignLayer;

    /// <summary>
    /// 判定零件是否拉到招牌上的碰撞体
    /// </summary>
    public BoxCollider2D m_CollisionBox;

    /// <summary>
    /// 小手的Layer
    /// </summary>
    public GameObject m_HandLayer;

    /// <summary>
    /// clonePanel的层数设定
    /// </summary>
    public string m_ClonePanelSortingLayerName;
    /// <summary>
    /// Sorting order for the "clonePanel" created in InitClonePanel; dragged and clicked icon
    /// clones are parented to that panel and use this value with m_ClonePanelSortingLayerName.
    /// </summary>
    public int m_ClonePanelSortOrder;



    /// <summary>
    /// 记录当前是否是可触摸状态
    /// </summary>
    private bool m_TouchEanbled;

    /// <summary>
    /// 记录所有贴纸实例
    /// </summary>
    private List<GameObject> m_OutPastersList;

    /// <summary>
    /// 页面UI GUID
    /// </summary>
    protected override PageNumber GetPageNum()
    {
        return PageNumber.P013;
    }

    /// <summary>
    /// 初始化数据/读取数据
    /// </summary>
    protected override void SuperAwake()
    {
        // The base setup runs first, then the sticker list is created before any touch handler can
        // add to it.
        base.SuperAwake();

        InitSceneData();
        if (!isDebug)
        {
            // Skipped in debug mode so the page can run without stored data; the method body is
            // currently empty.
            InData();
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void SuperStart()
    {
        base.SuperStart();

        // Listeners and the clone panel are set up in Start, which is before OnFinishLoading shows
        // the first layer and touch is enabled.
        InitGameObjects();
    }

    /// <summary>
    /// 析构
    /// </summary>
    protected override void SuperDestroy()
    {
        base.SuperDestroy();
    }

    /// <summary>
    /// 资源加载完成，执行开场动画
    /// </summary>
    protected override void OnFinishLoading()
    {
        base.OnFinishLoading();

        // Only the board layer is shown here; the later layers are chained from
        // AnimationEventCallback as each previous layer's out-animation ends.
        BoardUILayerIn();
    }

    /// <summary>
    /// 初始化场景数据
    /// </summary>
    private void InitSceneData()
    {
        // Must exist before any sticker is placed, since the drop and click handlers iterate and
        // add to it.
        m_OutPastersList = new List<GameObject>();
    }

    /// <summary>
    /// 读取数据
    /// </summary>
    private void InData()
    {
    }

    /// <summary>
    /// 输出数据
    /// </summary>
    private void OutData()
    {
        // Takes the first GameObjectScreenShot component found in the scene, with no null check;
        // the finish path needs exactly such a component present.
        GameObjectScreenShot shot = Object.FindObjectOfType<GameObjectScreenShot>();
        // The first child of m_SignLayer whose name starts with "Board" is the current sign; the
        // board step destroys the previous one before adding a new one, so normally there is at
        // most one.
        Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
        // Puts the capture object at the board's x and y, 10 units toward negative z, so it looks
        // at the board from in front.
        shot.transform.position = board.transform.position + new Vector3(0f, 0f, -10f);
        shot.targetGameObject = board.gameObject;
        // The capture is asynchronous; saving and finishing happen in the callback, after the
        // texture is ready.
        shot.ScreenShot(tex =>
        {
            CandyUtils.SaveTextureToPersistent(ref tex, "p013_sign");

            // FinishGame runs only after the texture has been saved under the key "p013_sign", so
            // the next page can read it.
            FinishGame();
        });
    }

    /// <summary>
    /// 初始化游戏对象
    /// </summary>
    private void InitGameObjects()
    {
        // Animation events are hooked first so that the board layer's in-event, raised after
        // OnFinishLoading, is already handled.
        InitAnimationEvent();
        InitUILayerTouchEvent();
        InitClonePanel();
    }

    /// <summary>
    /// 游戏完成
    /// </summary>
    private void GameFinishFunc()
    {
        // The 3 second delay lets the board flip and the finish particles play before the
        // screenshot is taken; in debug mode the delay still runs but nothing is saved.
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(3f);
        sequence.AppendCallback(() => {

            if (!isDebug)
            {
                OutData();
            }
        });


        // Particles start at once on the UI root, in parallel with the delayed save.
        CandyUtils.ShowParticles("Particles/finish_UI", GameObject.Find("UI Root"), 0f);
    }

    /// <summary>
    /// 初始化动画事件
    /// </summary>
    private void InitAnimationEvent()
    {
        // All four layers share one callback, which tells them apart by comparing the Animator's
        // GameObject with each layer field.
        AnimatorEvent boardUILayer_animatorEvent = m_BoardUILayer.GetComponent<AnimatorEvent>();
        boardUILayer_animatorEvent.animationEvent += AnimationEventCallback;

        AnimatorEvent frameUILayer_animatorEvent = m_FrameUILayer.GetComponent<AnimatorEvent>();
        frameUILayer_animatorEvent.animationEvent += AnimationEventCallback;

        AnimatorEvent pasterUILayer_animatorEvent = m_PasterUILayer.GetComponent<AnimatorEvent>();
        pasterUILayer_animatorEvent.animationEvent += AnimationEventCallback;

        AnimatorEvent textUILayer_animatorEvent = m_TextUILayer.GetComponent<AnimatorEvent>();
        textUILayer_animatorEvent.animationEvent += AnimationEventCallback;
    }

    /// <summary>
    /// 输出当前的动画事件和事件名字
    /// </summary>
    /// <param name="animator">动画组件</param>
    /// <param name="eventName">事件名字</param>
    private void AnimationEventCallback(Animator animator, string eventName)
    {
        // Each layer's "in" event enables touch and sets the step, and its "out" event starts the
        // next layer. The frame and text layers reuse the "BoardIn"/"BoardOut" event names and the
        // board's out clip, while the paster layer has its own "PasterIn"/"PasterOut" names.
        if (animator.gameObject == m_BoardUILayer)
        {
            if (eventName == "BoardIn")
            {
                // Starts an automatic scroll on the layer's scroll view with the values 5 and 0,
                // before input is enabled.
                WJNGUITools.ScrollViewAutoScroll(m_BoardUILayer.GetComponentInChildren<UIScrollView>(), 5f, 0f);
                m_TouchEanbled = true;
                m_CurrentStep = Step.BOARD;
            }
            else if (eventName == "BoardOut")
            {
                FrameUILayerIn();
            }
        }
        else if (animator.gameObject == m_FrameUILayer)
        {
            // The frame layer raises the same event names as the board layer, which is why these
            // strings match "BoardIn" and "BoardOut" here as well.
            if (eventName == "BoardIn")
            {
                WJNGUITools.ScrollViewAutoScroll(m_FrameUILayer.GetComponentInChildren<UIScrollView>(), 5f, 0f);
                m_TouchEanbled = true;
                m_CurrentStep = Step.FRAME;
            }
            else if (eventName == "BoardOut")
            {
                PasterUILayerIn();
            }
        }
        else if (animator.gameObject == m_PasterUILayer)
        {
            // The paster step shows the next button as soon as the layer is in, whereas the board,
            // frame and text steps show it only when the first piece is placed.
            if (eventName == "PasterIn")
            {
                WJNGUITools.ScrollViewAutoScroll(m_PasterUILayer.GetComponentInChildren<UIScrollView>(), 5f, 0f);
                m_TouchEanbled = true;
                m_CurrentStep = Step.PASTER;

                ShowNextBtn();
            }
            else if (eventName == "PasterOut")
            {
                TextUILayerIn();
            }
        }
        else if (animator.gameObject == m_TextUILayer)
        {
            if (eventName == "BoardIn")
            {
                WJNGUITools.ScrollViewAutoScroll(m_TextUILayer.GetComponentInChildren<UIScrollView>(), 5f, 0f);
                m_TouchEanbled = true;
                m_CurrentStep = Step.TEXT;
            }
            else if (eventName == "BoardOut")
            {
                // After the text layer leaves, the hand engraving runs first, and only once it
                // ends do the board flip and the finish sequence start.
                HandLaserEngraving(() =>
                {
                    BoardRotateAnimation();
                    GameFinishFunc();
                });
            }
        }
    }

    //===========================================================================
    //
    //BoardUILayer
    //
    //===========================================================================

    /// <summary>
    /// BoardUILayer的移入动画
    /// </summary>
    private void BoardUILayerIn()
    {
        // Activation alone starts this layer; m_CurrentStep and m_TouchEanbled are set later, when
        // its "BoardIn" event arrives.
        m_BoardUILayer.SetActive(true);

        Common.PlaySoundEffect("Common:menu_in");
        Common.PlaySoundEffect("Candy:p013_vo01");
    }

    /// <summary>
    /// BoardUILayer的移出动画
    /// </summary>
    private void BoardUILayerOut()
    {
        // Touch is disabled for the whole out-animation; the following layer's in-event turns it
        // back on.
        m_BoardUILayer.GetComponent<Animator>().Play("BoardUILayer@Out", 0);
        m_TouchEanbled = false;
    }

    //===========================================================================
    //
    //FrameUILayer
    //
    //===========================================================================

    /// <summary>
    /// FrameUILayer的移入动画
    /// </summary>
    private void FrameUILayerIn()
    {
        m_FrameUILayer.SetActive(true);
        Common.PlaySoundEffect("Common:menu_in");
        Common.PlaySoundEffect("Candy:p013_vo02");
    }

    /// <summary>
    /// FrameUILayer的移出动画
    /// </summary>
    private void FrameUILayerOut()
    {
        // The frame layer plays the board layer's out clip by name, so its Animator must contain a
        // state with that name.
        m_FrameUILayer.GetComponent<Animator>().Play("BoardUILayer@Out", 0);
        m_TouchEanbled = false;
    }

    //===========================================================================
    //
    //PasterUILayer
    //
    //===========================================================================

    /// <summary>
    /// PasterUILayer的移入动画
    /// </summary>
    private void PasterUILayerIn()
    {
        m_PasterUILayer.SetActive(true);
        Common.PlaySoundEffect("Common:menu_in");
        Common.PlaySoundEffect("Candy:p013_vo03");
    }

    /// <summary>
    /// PasterUILayer的移出动画
    /// </summary>
    private void PasterUILayerOut()
    {
        // Besides hiding the layer, this turns off the colliders of all placed stickers, so they
        // can no longer be picked and rotated during the text step.
        m_PasterUILayer.GetComponent<Animator>().Play("PasterUILayer@Out", 0);
        m_TouchEanbled = false;

        foreach (GameObject outPasterObj in m_OutPastersList)
        {
            if (outPasterObj != null)
            {
                // Entries are null-checked because stickers dragged off the board through
                // RotateScaleBox are removed from the list, and any other destroyed one would
                // compare equal to null in Unity.
                outPasterObj.GetComponent<Collider2D>().enabled = false;
            }
        }
    }

    //===========================================================================
    //
    //TextUILayer
    //
    //===========================================================================

    /// <summary>
    /// TextUILayer的移入动画
    /// </summary>
    private void TextUILayerIn()
    {
        m_TextUILayer.SetActive(true);
        Common.PlaySoundEffect("Common:menu_in");
        Common.PlaySoundEffect("Candy:p013_vo04");
    }

    /// <summary>
    /// TextUILayer的移出动画
    /// </summary>
    private void TextUILayerOut()
    {
        m_TextUILayer.GetComponent<Animator>().Play("BoardUILayer@Out", 0);
        m_TouchEanbled = false;
    }

    /// <summary>
    /// 初始化clonePanel
    /// </summary>
    private void InitClonePanel()
    {
        // The panel is created at runtime and later found by the name "clonePanel"; touch handlers
        // call GameObject.Find on that name, so it must be created before any drag or click.
        GameObject uiRootObj = GameObject.Find("UI Root");
        GameObject clonePanelObj = NGUITools.AddChild(uiRootObj, uiRootObj.layer);
        clonePanelObj.name = "clonePanel";
        UIPanel clonePanel = clonePanelObj.AddComponent<UIPanel>();
        // useSortingOrder makes the panel use the configured sorting layer and order, so clones
        // are drawn by those values rather than by the panel's default order.
        clonePanel.useSortingOrder = true;
        clonePanel.sortingLayerName = m_ClonePanelSortingLayerName;
        clonePanel.sortingOrder = m_ClonePanelSortOrder;
    }

    /// <summary>
    /// 初始化UILayer的触摸事件
    /// </summary>
    private void InitUILayerTouchEvent()
    {
        // Items are found by name substring, recursively, so any descendant whose name contains
        // "board" gets listeners and must carry a LockObject component and an "icon" child.
        List<Transform> boards = HfUtils.GetChildrenByNameContainsRecursively(m_BoardUILayer.transform, ("board"));
        foreach (Transform tf in boards)
        {
            EventListener_NGUI l = EventListener_NGUI.Get(tf.gameObject);
            l.onTouchBegan += OnItemTouchBegan;
            l.onTouchMoved += OnItemTouchMoved;
            l.onTouchEnded += OnItemTouchEnded;

            l.onClick += OnItemTouchClick;

            int customeNumber = (HfUtils.GetNumberIntFromString(tf.name));

            // The lock key combines the step with the number taken from the item's name; for
            // example an item whose number is 2 in the frame layer gets "13:frame:2".
            tf.GetComponent<LockObject>().GetFreeKey = "13:board:" + customeNumber;
        }



        List<Transform> frames = HfUtils.GetChildrenByNameContainsRecursively(m_FrameUILayer.transform, ("frame"));
        foreach (Transform tf in frames)
        {
            EventListener_NGUI l = EventListener_NGUI.Get(tf.gameObject);
            l.onTouchBegan += OnItemTouchBegan;
            l.onTouchMoved += OnItemTouchMoved;
            l.onTouchEnded += OnItemTouchEnded;

            l.onClick += OnItemTouchClick;

            int customeNumber = (HfUtils.GetNumberIntFromString(tf.name));

            tf.GetComponent<LockObject>().GetFreeKey = "13:frame:" + customeNumber;
        }



        List<Transform> pasters = HfUtils.GetChildrenByNameContainsRecursively(m_PasterUILayer.transform, ("paster"));
        foreach (Transform tf in pasters)
        {
            EventListener_NGUI l = EventListener_NGUI.Get(tf.gameObject);
            l.onTouchBegan += OnItemTouchBegan;
            l.onTouchMoved += OnItemTouchMoved;
            l.onTouchEnded += OnItemTouchEnded;

            l.onClick += OnItemTouchClick;

            int customeNumber = (HfUtils.GetNumberIntFromString(tf.name));

            tf.GetComponent<LockObject>().GetFreeKey = "13:paster:" + customeNumber;
        }

        // The text items use the same four listeners as the other layers, so one set of handlers
        // serves all steps and branches on m_CurrentStep.
        List<Transform> texts = HfUtils.GetChildrenByNameContainsRecursively(m_TextUILayer.transform, ("text"));
        foreach (Transform tf in texts)
        {
            EventListener_NGUI l = EventListener_NGUI.Get(tf.gameObject);
            l.onTouchBegan += OnItemTouchBegan;
            l.onTouchMoved += OnItemTouchMoved;
            l.onTouchEnded += OnItemTouchEnded;

            l.onClick += OnItemTouchClick;

            int customeNumber = (HfUtils.GetNumberIntFromString(tf.name));

            tf.GetComponent<LockObject>().GetFreeKey = "13:text:" + customeNumber;
        }
    }



    /// <summary>
    /// 触碰开始
    /// </summary>
    private void OnItemTouchBegan(GameObject go, EventData_NGUI data)
    {
        // When input is gated, the move and end events of this touch are cancelled, so no clone is
        // created and no saved scale is restored for it.
        if (!m_TouchEanbled)
        {
            data.listener.BreakMovedAndEnded();
            return;
        }

        // The icon's scale is saved before it is enlarged by 1.1; both the lock path in
        // OnItemTouchMoved and OnItemTouchEnded restore from this saved value and then delete it.
        DataManagerShortcuts.SaveCurrentLocalScale(go.transform.Find("icon").gameObject);
        go.transform.Find("icon").localScale = go.transform.Find("icon").localScale * 1.1f;
    }

    /// <summary>
    /// 触碰滑动
    /// </summary>
    private void OnItemTouchMoved(GameObject go, EventData_NGUI data)
    {
        // Looked up on every move event; it is disabled while a clone is being dragged so the list
        // does not scroll under the finger.
        UIScrollView scrollView = go.GetComponentInParent<UIScrollView>();
        // Until the drag leaves the scroll view upward, moves are left to the scroll view and no
        // clone exists.
        if (!data.listener.IsDragOutUp())//判断触摸是否超出ScrollView的粘合区
        {
            return;
        }

        GameObject outSprite;

        // The "OutSprite" user data on the item marks an active drag: absent on the first
        // qualifying move, then present until the drop finishes animating.
        if (!DataManagerShortcuts.ContainsUserData(go, "OutSprite"))
        {
            // Touch and scrolling are disabled before the lock check, and the lock branch turns
            // both back on.
            m_TouchEanbled = false;
            scrollView.enabled = false;

            // For a locked item the rest of the gesture is cancelled and the icon goes back to its
            // saved scale, so OnItemTouchEnded will not run for it.
            if (CandyUtils.CheckItemLock(go))
            {
                go.GetComponent<EventListener_NGUI>().BreakMovedAndEnded();
                m_TouchEanbled = true;
                scrollView.enabled = true;
                go.transform.Find("icon").transform.localScale = DataManagerShortcuts.GetSavedLocalScale(go.transform.Find("icon").gameObject);
                DataManagerShortcuts.DeleteSavedLocalScale(go.transform.Find("icon").gameObject);
                return;
            }

            // The clone keeps its world position when reparented to clonePanel, so it starts
            // exactly over the list icon.
            outSprite = Instantiate(go.transform.Find("icon").gameObject, GameObject.Find("clonePanel").transform, true);
            // Storing the clone on the item is what later calls use to find it, and
            // OnItemTouchEnded branches on its presence.
            DataManagerShortcuts.SaveUserData(go, "OutSprite", outSprite);

            // The list icon is dimmed to half alpha while its clone is away; every drop path
            // brings it back to 1.
            go.transform.Find("icon").GetComponent<UISprite>().alpha = 0.5f;

            // The clone grows by another 1.1 and moves to the finger over 0.2 seconds, relative to
            // the item's position, so it catches up with the touch point.
            outSprite.transform.DOScale(outSprite.transform.localScale * 1.1f, 0.2f);
            outSprite.transform.DOBlendableMoveBy(data.worldPosition - go.transform.position, 0.2f, false);

            Common.PlaySoundEffect("Common:button1");
        }
        else
        {
            // Later moves just add the frame's world delta, so the clone follows the finger from
            // where the catch-up tween left it.
            outSprite = (GameObject)DataManagerShortcuts.GetUserData(go, "OutSprite");
            outSprite.transform.position += data.deltaInWorld;
        }
    }

    /// <summary>
    /// 触碰结束
    /// </summary>
    private void OnItemTouchEnded(GameObject go, EventData_NGUI data)
    {
        // The scale saved in OnItemTouchBegan is restored on every end, whether or not a clone was
        // made.
        go.transform.Find("icon").transform.localScale = DataManagerShortcuts.GetSavedLocalScale(go.transform.Find("icon").gameObject);
        DataManagerShortcuts.DeleteSavedLocalScale(go.transform.Find("icon").gameObject);

        // No clone means the touch never left the scroll view, so it was a tap or a scroll; touch
        // is re-enabled and OnItemTouchClick handles a tap.
        if (!DataManagerShortcuts.ContainsUserData(go, "OutSprite"))
        {
            m_TouchEanbled = true;
            return;
        }

        // Captured here because the completion callbacks below re-enable this scroll view after
        // the clone's tween ends.
        UIScrollView scrollView = go.GetComponentInParent<UIScrollView>();

        GameObject outSprite = (GameObject)DataManagerShortcuts.GetUserData(go, "OutSprite");

        // Only the finger position is tested against m_CollisionBox. Outside it, the clone scales
        // and moves back to the list icon in 0.2 seconds and is destroyed; the icon alpha,
        // scrolling, touch and the drag marker are reset in the callback.
        if (!m_CollisionBox.OverlapPoint(data.worldPosition))//不在碰撞盒里
        {
            outSprite.transform.DOScale(go.transform.Find("icon").transform.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(go.transform.Find("icon").transform.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                scrollView.enabled = true;
                DataManagerShortcuts.RemoveUserData(go, "OutSprite");
            });
        }
        else if (m_CurrentStep == Step.BOARD)
        {
            // A new board replaces the old one. The next button appears only when no board existed
            // yet, so it is shown once however many boards are tried.
            List<Transform> boardNodes = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board");
            if (boardNodes.Count != 0)
            {
                Object.Destroy(boardNodes[0].gameObject);
            }
            else
            {
                // ShowNextBtn is called only for the first board; replacing an existing board does
                // not call it again.
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);
            // The prefab path ends in the item's number; for example an item numbered 3 loads
            // "UI/P013Makesign/Prefabs/Board3", and that prefab must have children named "board",
            // "boardshadow" and "textPanel/candytext/text".
            GameObject boardNode = Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/P013Makesign/Prefabs/Board" + index), m_SignLayer.transform, false);
            // The lettering starts fully unfilled; HandLaserEngraving later tweens fillAmount from
            // 0 to 1 in step with the hand.
            boardNode.transform.Find("textPanel/candytext/text").GetComponent<UISprite>().fillAmount = 0f;
            List<Transform> children = HfUtils.GetChildren(boardNode.transform);
            Transform board = null;
            // Every direct child is hidden, so the frame, sticker layer and text panel stay off
            // until their own steps turn them on; "board" is remembered as the clone's target.
            foreach (Transform child in children)
            {
                child.gameObject.SetActive(false);

                if (child.name == "board")
                {
                    board = child;
                }
            }

            outSprite.transform.DOScale(board.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(board.position, 0.2f, false);
            // When the clone lands it is destroyed and the real board and its shadow appear in its
            // place, which hides the swap.
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                board.gameObject.SetActive(true);
                boardNode.transform.Find("boardshadow").gameObject.SetActive(true);

                go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                scrollView.enabled = true;
                DataManagerShortcuts.RemoveUserData(go, "OutSprite");

                CandyUtils.ShowParticles("Particles/correctsmall_UI", board.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_boardin");
            });

            // The icon alpha tween back to 1 starts at once and does not wait for the clone to
            // land.
            UISprite iconSp = go.transform.Find("icon").GetComponent<UISprite>();
            DOTween.To(() => { return iconSp.alpha; }, x => { iconSp.alpha = x; }, 1f, 0.1f);
        }
        else if (m_CurrentStep == Step.FRAME)
        {
            // The frame, sticker and text steps index [0] with no check; they depend on a board
            // having been placed, which the next button only allows after the first board.
            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform frame = board.Find("frame");
            // Clearing the sprite before the clone arrives keeps the old frame from showing under
            // it; the new sprite is set in the completion callback.
            frame.GetComponent<UISprite>().spriteName = string.Empty;

            // The first frame turns the object on and shows the next button; later choices only
            // change the sprite.
            if (!frame.gameObject.activeSelf)
            {
                frame.gameObject.SetActive(true);
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);

            //整体做个缩放
            outSprite.transform.DOScale(frame.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(frame.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                scrollView.enabled = true;
                DataManagerShortcuts.RemoveUserData(go, "OutSprite");

                // The sprite name is "frame" plus the item number, for example "frame4".
                HfNGUITools.ChangeUISprite(frame.GetComponent<UISprite>(), "frame" + index, true);

                CandyUtils.ShowParticles("Particles/correctsmall_UI", frame.gameObject, 0f);

                Common.PlaySoundEffect("P013:p013_framein");
            });

            UISprite iconSp = go.transform.Find("icon").GetComponent<UISprite>();
            DOTween.To(() => { return iconSp.alpha; }, x => { iconSp.alpha = x; }, 1f, 0.1f);
        }
        else if (m_CurrentStep == Step.PASTER)
        {
            // The sticker layer is found under the board, and its sibling "board" sprite is the
            // shape used to test where the sticker lands.
            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform pasterLayer = board.Find("pasterLayer");
            UISprite boardSp = pasterLayer.parent.Find("board").GetComponent<UISprite>();

            // The drop point is tested against the board sprite's pixels with a 0.1 threshold;
            // points that pass keep the clone as a placed sticker, and the others send it back
            // like a miss.
            if (!HfNGUITools.IsTransparentPixelUISpriteAtPoint(boardSp, data.worldPosition, 0.1f))//落点在招牌不透明区域上
            {
                if (!pasterLayer.gameObject.activeSelf)
                {
                    pasterLayer.gameObject.SetActive(true);
                }

                // Unlike the other steps the clone is not destroyed; it becomes the sticker itself
                // by moving into pasterLayer, and NGUI is told that its parent changed.
                outSprite.transform.parent = pasterLayer.transform;
                outSprite.GetComponent<UISprite>().ParentHasChanged();

                // Each placed sticker gets an event delegate, a rotate-and-scale box parented to
                // the UI root, and a widget collider. Touching it later calls OnOutPasterClick,
                // and ending a box move calls OnOutPasterBoxMoveEnd.
                outSprite.AddComponent<NGUIEventDelegate>();
                RotateScaleBox boxScript = RotateScaleBox.CreateRotateScaleBox(outSprite);
                boxScript.transform.parent = GameObject.Find("UI Root").transform;
                boxScript.OnMoveEnd += OnOutPasterBoxMoveEnd;
                outSprite.GetComponent<NGUIEventDelegate>().OnTouchBegin += OnOutPasterClick;
                NGUITools.AddWidgetCollider(outSprite);

                {
                    UISprite iconSp = go.transform.Find("icon").GetComponent<UISprite>();
                    var iconTween = DOTween.To(() => { return iconSp.alpha; }, x => { iconSp.alpha = x; }, 1f, 0.1f);
                    // Here the input reset waits for the 0.1 second icon fade, since there is no
                    // clone tween to wait for.
                    iconTween.onComplete += () =>
                    {
                        m_TouchEanbled = true;

                        go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                        scrollView.enabled = true;
                        DataManagerShortcuts.RemoveUserData(go, "OutSprite");
                    };
                }




                // The new sticker's depth becomes one above the highest depth among live stickers,
                // so the newest one draws on top. When no live sticker exists, its cloned depth is
                // kept, and any depth of 0 or less leaves maxDepth at 0.
                int maxDepth = 0;
                int haveSortNum = 0;
                foreach (GameObject outPasterObj in m_OutPastersList)
                {
                    if (outPasterObj != null)
                    {
                        haveSortNum++;

                        int currentDepth = outPasterObj.GetComponent<UISprite>().depth;
                        if (currentDepth > maxDepth)
                        {
                            maxDepth = currentDepth;
                        }
                    }
                }
                if (haveSortNum > 0)
                {
                    outSprite.GetComponent<UISprite>().depth = maxDepth + 1;
                }


                // The list is what OnOutPasterClick, OnOutPasterBoxMoveEnd and PasterUILayerOut
                // read; stickers are added only once they are on the board.
                m_OutPastersList.Add(outSprite);


                CandyUtils.ShowParticles("Particles/correctsmall_UI", pasterLayer.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_paste");
            }
            else
            {
                // A drop on a transparent part of the board is treated like a drop outside the
                // box: the clone returns to the list icon and is destroyed.
                outSprite.transform.DOScale(go.transform.Find("icon").transform.localScale, 0.2f);
                Tweener tweener = outSprite.transform.DOMove(go.transform.Find("icon").transform.position, 0.2f, false);
                tweener.OnComplete(() =>
                {
                    Object.Destroy(outSprite);

                    m_TouchEanbled = true;

                    go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                    scrollView.enabled = true;
                    DataManagerShortcuts.RemoveUserData(go, "OutSprite");
                });
            }
        }
        else if (m_CurrentStep == Step.TEXT)
        {
            // The text step works on textPanel/candytext, whose own sprite, "text" child and
            // "textshadow" child are all replaced per choice.
            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform textPanel = board.Find("textPanel");
            Transform candytext = textPanel.Find("candytext");
            // All three sprites are blanked at once so the old text is hidden while the clone
            // flies in.
            candytext.GetComponent<UISprite>().spriteName = string.Empty;
            candytext.Find("text").GetComponent<UISprite>().spriteName = string.Empty;
            candytext.Find("textshadow").GetComponent<UISprite>().spriteName = string.Empty;

            // Showing the panel for the first time also shows the next button, once.
            if (!textPanel.gameObject.activeSelf)
            {
                textPanel.gameObject.SetActive(true);
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);

            outSprite.transform.DOScale(candytext.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(candytext.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                go.transform.Find("icon").GetComponent<UISprite>().alpha = 1f;
                scrollView.enabled = true;
                DataManagerShortcuts.RemoveUserData(go, "OutSprite");

                // The base and shadow both use "candytext{n}_1"; for an item numbered 2 that is
                // "candytext2_1".
                HfNGUITools.ChangeUISprite(candytext.GetComponent<UISprite>(), "candytext" + index + "_1", true);
                HfNGUITools.ChangeUISprite(candytext.Find("textshadow").GetComponent<UISprite>(), "candytext" + index + "_1", true);

                // The fill layer switches by language: "_2_cn" when Chinese, otherwise "_2", for
                // example "candytext2_2_cn" or "candytext2_2".
                if (CandyUtils.IsChinese())
                {
                    HfNGUITools.ChangeUISprite(candytext.Find("text").GetComponent<UISprite>(), "candytext" + index + "_2_cn", true);
                }
                else
                {
                    HfNGUITools.ChangeUISprite(candytext.Find("text").GetComponent<UISprite>(), "candytext" + index + "_2", true);
                }

                // Hand-point children from an earlier text choice are destroyed first so that only
                // the current choice's set remains.
                List<Transform> handpoints = HfUtils.GetChildrenByNameStartsWith(candytext, "handpoint");
                foreach (Transform handpoint in handpoints)
                {
                    Object.Destroy(handpoint.gameObject);
                }

                // Adds "handpoint{n}" under candytext; HandLaserEngraving later collects children
                // whose names start with "point" anywhere under m_SignLayer.
                GameObject handPointNode = Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/P013Makesign/Prefabs/handpoint" + index), candytext, false);

                CandyUtils.ShowParticles("Particles/correctsmall_UI", candytext.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_framein");
            });

            UISprite iconSp = go.transform.Find("icon").GetComponent<UISprite>();
            DOTween.To(() => { return iconSp.alpha; }, x => { iconSp.alpha = x; }, 1f, 0.1f);
        }
    }

    /// <summary>
    /// 贴纸拖到区域外时执行(摧毁自己)
    /// </summary>
    /// <param name="box"></param>
    private void OnOutPasterBoxMoveEnd(RotateScaleBox box)
    {
        // Called when a sticker's box move ends; the sticker's center position is tested against
        // the board shape, not the finger.
        GameObject go = box.targetGo;
        Transform pasterLayer = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0].Find("pasterLayer");
        UISprite boardSp = pasterLayer.parent.Find("board").GetComponent<UISprite>();

        // A sticker whose center ends on a transparent part of the board is dropped from the list
        // and handed to box.Remove, and one still on the board is left as is.
        if (HfNGUITools.IsTransparentPixelUISpriteAtPoint(boardSp, go.transform.position, 0.1f))
        {
            m_OutPastersList.Remove(go);
            box.Remove();
        }
    }

    /// <summary>
    /// 为贴纸添加拉伸和旋转组件并置于最上层
    /// </summary>
    private void OnOutPasterClick(NGUIEventDelegate sender)
    {
        // Each tap makes a new rotate-and-scale box for the sticker and hooks the same move-end
        // check.
        RotateScaleBox boxScript = RotateScaleBox.CreateRotateScaleBox(sender.gameObject);
        boxScript.transform.parent = GameObject.Find("UI Root").transform;
        boxScript.OnMoveEnd += OnOutPasterBoxMoveEnd;

        GameObject go = sender.gameObject;
        // The tapped sticker is brought to the front: its depth becomes the highest live sticker
        // depth plus one. For depths 5 and 8 it becomes 9, and since the tapped sticker is itself
        // in the list, tapping the top one at 9 moves it to 10.
        int maxDepth = 0;
        int haveSortNum = 0;
        foreach (GameObject outPasterObj in m_OutPastersList)
        {
            if (outPasterObj != null)
            {
                haveSortNum++;

                int currentDepth = outPasterObj.GetComponent<UISprite>().depth;
                if (currentDepth > maxDepth)
                {
                    maxDepth = currentDepth;
                }
            }
        }
        if (haveSortNum > 0)
        {
            go.GetComponent<UISprite>().depth = maxDepth + 1;
        }
    }

    /// <summary>
    /// 触碰点击
    /// </summary>
    private void OnItemTouchClick(GameObject go, EventData_NGUI data)
    {
        // A tap uses the same gate as dragging, so it is ignored while a drag or another placement
        // tween is running.
        if (!m_TouchEanbled)
        {
            return;
        }

        // The gate is closed before the other checks; the lock branch and each step's completion
        // callback open it again.
        m_TouchEanbled = false;

        // Each click tween is tagged with the id "Click", so a new click is refused while one is
        // still playing.
        if (DOTween.IsTweening(("Click"), false)) { return; }

        UIScrollView scrollView = go.GetComponentInParent<UIScrollView>();

        // A locked item cancels the gesture and reopens input without creating any clone.
        if (CandyUtils.CheckItemLock(go))
        {
            go.GetComponent<EventListener_NGUI>().BreakMovedAndEnded();
            m_TouchEanbled = true;
            scrollView.enabled = true;
            return;
        }



        if (m_CurrentStep == Step.BOARD)
        {
            // Clicking follows the same board replacement as dropping, but the clone flies from
            // the list icon rather than the finger, and the icon was never dimmed, so its alpha is
            // not reset.
            GameObject outSprite = Instantiate(go.transform.Find("icon").gameObject, GameObject.Find("clonePanel").transform, true);

            List<Transform> boardNodes = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board");
            if (boardNodes.Count != 0)
            {
                Object.Destroy(boardNodes[0].gameObject);
            }
            else
            {
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);
            GameObject boardNode = Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/P013Makesign/Prefabs/Board" + index), m_SignLayer.transform, false);
            boardNode.transform.Find("textPanel/candytext/text").GetComponent<UISprite>().fillAmount = 0f;
            List<Transform> children = HfUtils.GetChildren(boardNode.transform);
            Transform board = null;
            foreach (Transform child in children)
            {
                child.gameObject.SetActive(false);

                if (child.name == "board")
                {
                    board = child;
                }
            }

            // The clone scales and moves onto the hidden board over 0.2 seconds; on completion the
            // board and its shadow are shown and the clone is destroyed.
            outSprite.transform.DOScale(board.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(board.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                board.gameObject.SetActive(true);
                boardNode.transform.Find("boardshadow").gameObject.SetActive(true);

                CandyUtils.ShowParticles("Particles/correctsmall_UI", board.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_boardin");
            });
            // Tagging with "Click" is what the IsTweening check at the top of this method looks
            // for.
            tweener.SetId("Click");
        }
        else if (m_CurrentStep == Step.FRAME)
        {
            GameObject outSprite = Instantiate(go.transform.Find("icon").gameObject, GameObject.Find("clonePanel").transform, true);

            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform frame = board.Find("frame");
            frame.GetComponent<UISprite>().spriteName = string.Empty;

            if (!frame.gameObject.activeSelf)
            {
                frame.gameObject.SetActive(true);
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);

            //整体做个缩放
            outSprite.transform.DOScale(frame.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(frame.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                HfNGUITools.ChangeUISprite(frame.GetComponent<UISprite>(), "frame" + index, true);

                CandyUtils.ShowParticles("Particles/correctsmall_UI", frame.gameObject, 0f);

                Common.PlaySoundEffect("P013:p013_framein");
            });
            tweener.SetId("Click");
        }
        else if (m_CurrentStep == Step.PASTER)
        {
            // A clicked sticker is not tested against the board shape; it always goes to the
            // sticker layer's position.
            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform pasterLayer = board.Find("pasterLayer");
            UISprite boardSp = pasterLayer.parent.Find("board").GetComponent<UISprite>();

            // Turned on before the jump, so the layer is visible when the sticker arrives.
            if (!pasterLayer.gameObject.activeSelf)
            {
                pasterLayer.gameObject.SetActive(true);
            }

            GameObject outSprite = Instantiate(go.transform.Find("icon").gameObject, GameObject.Find("clonePanel").transform, true);

            // Jumps once, with a jump strength of 0.2 and a 0.2 second duration, to the sticker
            // layer's position; the rest of the setup waits for the landing.
            Sequence squence = outSprite.transform.DOJump(pasterLayer.transform.position, 0.2f, 1, 0.2f, false);
            squence.onComplete = () =>
            {
                m_TouchEanbled = true;

                outSprite.transform.parent = pasterLayer.transform;
                outSprite.GetComponent<UISprite>().ParentHasChanged();

                outSprite.AddComponent<NGUIEventDelegate>();
                RotateScaleBox boxScript = RotateScaleBox.CreateRotateScaleBox(outSprite);
                boxScript.transform.parent = GameObject.Find("UI Root").transform;
                boxScript.OnMoveEnd += OnOutPasterBoxMoveEnd;
                // A clicked sticker's delegate uses OnSingleClick, where a dropped sticker's uses
                // OnTouchBegin; either one leads to OnOutPasterClick.
                outSprite.GetComponent<NGUIEventDelegate>().OnSingleClick += OnOutPasterClick;
                NGUITools.AddWidgetCollider(outSprite);


                int maxDepth = 0;
                int haveSortNum = 0;
                foreach (GameObject outPasterObj in m_OutPastersList)
                {
                    if (outPasterObj != null)
                    {
                        haveSortNum++;

                        int currentDepth = outPasterObj.GetComponent<UISprite>().depth;
                        if (currentDepth > maxDepth)
                        {
                            maxDepth = currentDepth;
                        }
                    }
                }
                if (haveSortNum > 0)
                {
                    outSprite.GetComponent<UISprite>().depth = maxDepth + 1;
                }


                m_OutPastersList.Add(outSprite);


                CandyUtils.ShowParticles("Particles/correctsmall_UI", pasterLayer.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_paste");
            };
            squence.SetId("Click");
        }
        else if (m_CurrentStep == Step.TEXT)
        {
            // The text click follows the drop version, minus the icon alpha and scroll view
            // resets, since a click never changes them.
            GameObject outSprite = Instantiate(go.transform.Find("icon").gameObject, GameObject.Find("clonePanel").transform, true);

            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            Transform textPanel = board.Find("textPanel");
            Transform candytext = textPanel.Find("candytext");
            candytext.GetComponent<UISprite>().spriteName = string.Empty;
            candytext.Find("text").GetComponent<UISprite>().spriteName = string.Empty;
            candytext.Find("textshadow").GetComponent<UISprite>().spriteName = string.Empty;

            if (!textPanel.gameObject.activeSelf)
            {
                textPanel.gameObject.SetActive(true);
                ShowNextBtn();
            }

            int index = HfUtils.GetNumberIntFromString(go.name);

            outSprite.transform.DOScale(candytext.localScale, 0.2f);
            Tweener tweener = outSprite.transform.DOMove(candytext.position, 0.2f, false);
            tweener.OnComplete(() =>
            {
                Object.Destroy(outSprite);

                m_TouchEanbled = true;

                HfNGUITools.ChangeUISprite(candytext.GetComponent<UISprite>(), "candytext" + index + "_1", true);
                HfNGUITools.ChangeUISprite(candytext.Find("textshadow").GetComponent<UISprite>(), "candytext" + index + "_1", true);

                if (CandyUtils.IsChinese())
                {
                    HfNGUITools.ChangeUISprite(candytext.Find("text").GetComponent<UISprite>(), "candytext" + index + "_2_cn", true);
                }
                else
                {
                    HfNGUITools.ChangeUISprite(candytext.Find("text").GetComponent<UISprite>(), "candytext" + index + "_2", true);
                }

                List<Transform> handpoints = HfUtils.GetChildrenByNameStartsWith(candytext, "handpoint");
                foreach (Transform handpoint in handpoints)
                {
                    Object.Destroy(handpoint.gameObject);
                }

                GameObject handPointNode = Object.Instantiate<GameObject>(Resources.Load<GameObject>("UI/P013Makesign/Prefabs/handpoint" + index), candytext, false);

                CandyUtils.ShowParticles("Particles/correctsmall_UI", candytext.gameObject, 0f);
                Common.PlaySoundEffect("P013:p013_framein");
            });
            tweener.SetId("Click");
        }

        Common.PlaySoundEffect("Common:button1");
    }



    /// <summary>
    /// 小手刻字动画
    /// </summary>
    private void HandLaserEngraving(TweenCallback callback = null)
    {
        // Every transform whose name starts with "point" under m_SignLayer, searched recursively,
        // becomes one waypoint of the engraving path, in the order the search returns them.
        List<Transform> points = HfUtils.GetChildrenByNameStartsWithRecursively(m_SignLayer.transform, "point");
        ParticleSystem particle = m_HandLayer.transform.Find("laser/p013_laser").GetComponent<ParticleSystem>();
        float startTime = 1.0f;
        float waitTime = 2.0f;
        float totalEngraveTime = 0f;
        Sequence squence = DOTween.Sequence();
        // The loop runs Count + 1 times: index 0 moves the hand to the first point, the middle
        // indices add one segment each, and the last index adds the ending steps.
        for (int i = 0; i <= points.Count; i++)
        {
            if (i == 0)
            {
                // The move to the first point takes startTime, 1 second, and the laser sprite,
                // particles and sound turn on only when the hand arrives.
                squence.Append(m_HandLayer.transform.DOMove(points[i].position, startTime, false));
                squence.AppendCallback(() =>
                {
                    m_HandLayer.transform.Find("laser").GetComponent<UISprite>().alpha = 1f;
                    particle.Play();

                    Common.PlaySoundEffect("P013:p013_signin");
                });
            }
            else if (i == points.Count)
            {
                // At the end the laser is hidden, the particles stop, the "cricle" object is
                // turned off and the sound stops, then the hand moves 2 units down over waitTime
                // before the callback runs.
                squence.AppendCallback(() =>
                {
                    m_HandLayer.transform.Find("laser").GetComponent<UISprite>().alpha = 0f;
                    particle.Stop();
                    m_HandLayer.transform.Find("laser/p013_laser/cricle").gameObject.SetActive(false);

                    Common.StopSoundEffect("P013:p013_signin");
                });
                squence.Append(m_HandLayer.transform.DOBlendableMoveBy(new Vector3(0, -2f, 0), waitTime, false));
                squence.AppendCallback(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                });
            }
            else
            {
                // Each segment's duration comes from its length at a fixed speed, so the hand
                // moves at the same speed whatever the spacing of the points.
                Vector3 dictance = points[i].position - points[i - 1].position;
                float magnitude = dictance.magnitude;
                // Dividing by 0.25 means 0.25 world units per second; for example a 0.5 unit
                // segment takes 0.5 / 0.25 = 2 seconds, and three such segments give
                // totalEngraveTime = 6.
                float vTime = magnitude / 0.25f;
                totalEngraveTime += vTime;
                squence.Append(m_HandLayer.transform.DOMove(points[i].position, vTime, false).SetEase(Ease.Linear));
            }
        }

        // A second sequence waits the same startTime as the hand's first move, so the fill starts
        // as the laser turns on.
        Sequence squence_GoldFill = DOTween.Sequence();
        squence_GoldFill.AppendInterval(startTime);
        squence_GoldFill.AppendCallback(() =>
        {
            Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
            UISprite sp = board.transform.Find("textPanel/candytext/text").GetComponent<UISprite>();
            // totalEngraveTime is read when this callback runs, after the loop above has added
            // every segment, so the linear fill from its current value to 1 lasts exactly as long
            // as the hand's path.
            var tween = DOTween.To(() => { return sp.fillAmount; }, x => { sp.fillAmount = x; }, 1f, totalEngraveTime);
            tween.SetEase(Ease.Linear);
        });
    }

    /// <summary>
    /// 板子的翻转动画
    /// </summary>
    private void BoardRotateAnimation(TweenCallback callback = null)
    {
        // The flip works on the same first "Board" child that every other step uses.
        Transform board = HfUtils.GetChildrenByNameStartsWith(m_SignLayer.transform, "Board")[0];
        // The back face is given the front's sprite name, so both sides show the chosen background
        // during the flip.
        board.Find("boardback").GetComponent<UISprite>().spriteName = board.Find("board").GetComponent<UISprite>().spriteName;
        // The board's Animator is only enabled here, so its flip starts now and not when the
        // prefab is first created.
        board.GetComponent<Animator>().enabled = true;

        Sequence squence = DOTween.Sequence();
        // The finish sound plays 1.5 seconds into the flip, while the voice line below starts at
        // once.
        squence.AppendInterval(1.5f);
        squence.AppendCallback(() =>
        {
            Common.PlaySoundEffect("P013:p013_finish");
        });

        Common.PlaySoundEffect("Candy:p014_vo03");
    }

    protected override void OnClickNextButton()
    {
        base.OnClickNextButton();

        // The next button only starts the current layer's out-animation; the step changes later,
        // when that layer's out-event in AnimationEventCallback shows the next layer.
        if (m_CurrentStep == Step.BOARD)
        {
            BoardUILayerOut();
        }
        else if (m_CurrentStep == Step.FRAME)
        {
            FrameUILayerOut();
        }
        else if (m_CurrentStep == Step.PASTER)
        {
            PasterUILayerOut();
        }
        else if (m_CurrentStep == Step.TEXT)
        {
            TextUILayerOut();
        }
    }
}
