/*
 * Drives the main hub scene. On load it finds the art and UI objects, places the candy character
 * according to the page the player came from, and hooks click handlers that load other scenes.
 * After loading, an optional daily-bonus dialog runs before the intro step. The intro then plays
 * the timeline, walks the candy back from the train scene, or goes straight to IntroFinish2.
 * IntroFinish2 runs the level-up check (which starts or resumes a phone game), one-time guide and
 * rating prompts and decoration effects, then picks one of three bubbles. SetUiVisible is the
 * shared switch for the menu, UI layer, bubbles, arrow and candy position, and it records the
 * result in isUiVisible, which OnCandyClick and IntroFinish2 read.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine.Playables;

public class P101Main : PBase
{
    private P101Phone phoneScript;
    private UnityEngine.GameObject mUiLayerGo;
    /// <summary>
    /// Candy character object. Its scene position is saved in SuperAwake, and every later placement
    /// either returns to that saved position or offsets from it.
    /// </summary>
    private UnityEngine.GameObject mCandyGo;

    private SkeletonAnimation mDoorSk;
    /// <summary>
    /// The candy, sign and paper bubbles; IntroFinish2 shows exactly one of them on each pass,
    /// chosen by the nextBubble index 0, 1 or 2.
    /// </summary>
    private P101CandyBubble mCandyBubble;
    private P101CandyBubble mSignBubble;
    private P101CandyBubble mPaperBubble;
    private PlayableDirector playable;
    private GameObject mArrowGo;
    /// <summary>
    /// Mirrors the last SetUiVisible call. It starts true so the candy is clickable before any
    /// call, and IntroFinish2 reads it to decide whether to fade the UI back in.
    /// </summary>
    private bool isUiVisible = true;

    protected override void SuperAwake()
    {
        base.SuperAwake();

        phoneScript = CandyUtils.FindGameObject("Art", "phone").GetComponent<P101Phone>();
        playable = GameObject.Find("Art").GetComponent<PlayableDirector>();

        mCandyGo = CandyUtils.FindGameObject("Art","candy");
        // Saved before InitUI and InitCandy move the candy, so SetUiVisible and the intro walk can
        // return it to the authored spot.
        DataManagerShortcuts.SaveCurrentPosition(mCandyGo);

        // InitUI's SetUiVisible call places the candy relative to the saved spot first; InitCandy
        // then overrides that placement for the timeline arrival (local x = 10) or the train
        // arrival.
        InitUI();
        InitCandy();
    }

    protected override PageNumber GetPageNum()
    {
        return PageNumber.P101;
    }

    protected override void OnFinishLoading()
    {
        base.OnFinishLoading();

        SetSceneTouchEnable(true);
        // A Unity object tests false when null. When a dialog is shown, the intro waits for it to
        // close, and RefreshUI runs first so the level layer and build-button dot reflect the
        // state after the dialog.
        DailyBonus dailybonus = DailyBonus.ShowDialog();
        if (dailybonus)
        {
            dailybonus.OnHideEventCallback += delegate
            {
                RefreshUI();
                IntroFinish();
            };
        }
        else
        {
            IntroFinish();
        }
    }

    /// <summary>
    /// Polled every 0.1 s from IntroFinish. Once the director is no longer playing, it continues
    /// the intro and cancels its own repeating invoke, so IntroFinish2 runs a single time on this
    /// path.
    /// </summary>
    private void CheckIntroTimelineFinish()
    {
        if (playable.state != UnityEngine.Playables.PlayState.Playing)
        {
            IntroFinish2();
            CancelInvoke("CheckIntroTimelineFinish");
        }
    }

    private void IntroFinish()
    {


        // Arriving from P201, from P001 through P012, or from P202 and later (by enum order) plays
        // the intro timeline with touch disabled. On this path IntroFinish2 is started by the poll
        // instead of being called here.
        if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P201 || (Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P001 && Singleton<GameManager>.Instance.PrevPageNumber <= PageNumber.P012) || Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P202)
        {
            SetSceneTouchEnable(false);
            mCandyGo.GetComponent<CandyModel>().HideShadow(false);
            // Enabling the director starts the timeline; the first poll runs 0.1 s later.
            playable.enabled = true;

            InvokeRepeating("CheckIntroTimelineFinish", 0.1f, 0.1f);


            Common.PlaySoundEffect("Candy:p101_vo01");
        }
        else if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P102)
        {
            // Back from the train scene, the rest of the intro runs at once while the candy walks
            // from the train spot to its saved position. It grows from scale 0.6 (set in
            // InitCandy) to 0.8 over 1 s.
            IntroFinish2();
            // This must come after IntroFinish2, which re-enables touch as its last step;
            // disabling it here keeps the walk untouchable until the tween's OnComplete turns
            // touch back on.
            SetSceneTouchEnable(false);
            mCandyGo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "aniWalk", true);
            mCandyGo.transform.DOScale(Vector3.one * 0.8f, 1f).SetEase(Ease.Linear);
            Common.PlaySoundEffect("Common:candy_walk");
            mCandyGo.transform.DOMove(DataManagerShortcuts.GetSavedPositon(mCandyGo), 1f).OnComplete(delegate
            {
                Common.StopSoundEffect("Common:candy_walk");
                mCandyGo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "aniIdle", true);
                SetSceneTouchEnable(true);
            }).SetEase(Ease.Linear);
        }
        else
        {
            IntroFinish2();
        }
    }

    private void IntroFinish2()
    {
        // CheckLevelUp either opens the phone dialog through LoadGame right away or defers it
        // until the level-up layer ends.
        CheckLevelUp();
        var buildBtn = CandyUtils.FindGameObject("UI Root", "build_button");
        ShowGenderTip();
        // Only the value 1 triggers the build-button guide mask, whose click opens the decoration
        // UI. Writing 2 makes this a one-time event, and needShowGender makes the survey appear
        // when that UI closes.
        if (PlayerPrefs.GetInt("firstFinishGame", 0) == 1)
        {
            SetUiVisible(true);
            var guideMask = GuideMask.LoadGuideMask(buildBtn);
            guideMask.SetMaskClickCallback(delegate (){
                OnBuildBtnClick(null);
            });

            PlayerPrefs.SetInt("needShowGender", 1);
            PlayerPrefs.SetInt("firstFinishGame", 2);
        }
        else if (PlayerPrefs.GetInt("secondFinishGame", 0) == 1)
        {
            Common.ShowFirstTimeRate();
            PlayerPrefs.SetInt("secondFinishGame", 2);
        }

        // Returning from the page whose game was just finished plays a burst over the display
        // (P013) or the newspaper picture (P014, P015). The None check stops a cleared
        // LastFinishGameNumber from matching a previous page of None.
        if (Singleton<GameManager>.Instance.PrevPageNumber == Singleton<GameManager>.Instance.LastFinishGameNumber
            && Singleton<GameManager>.Instance.PrevPageNumber != PageNumber.None)
        {
            var pageNumber = Singleton<GameManager>.Instance.PrevPageNumber;
            if (pageNumber == PageNumber.P013)
            {
                var displayGo = CandyUtils.FindGameObject("Art", "display");
                Common.PlaySoundEffect("P008:p008_4");
                var ps = CandyUtils.ShowParticles("Particles/P101_changedeco", GameObject.Find("Art"), -1);
                ps.transform.position = displayGo.transform.position;

            }else if (pageNumber == PageNumber.P014 || pageNumber == PageNumber.P015)
            {
                var newspaperPicGo = CandyUtils.FindGameObject("Art", "newspaperPic");
                Common.PlaySoundEffect("P008:p008_4");
                var ps = CandyUtils.ShowParticles("Particles/P101_changedeco", GameObject.Find("Art"), -1);
                ps.transform.position = newspaperPicGo.transform.position;
            }
        }


        // Returning from P013 to P015 without finishing that game reopens the decoration layer
        // with the UI hidden and stops here. LastFinishGameNumber is then not cleared, and no
        // bubble is shown.
        if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P013
            || Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P014
            || Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P015)
        {
            if (Singleton<GameManager>.Instance.PrevPageNumber != Singleton<GameManager>.Instance.LastFinishGameNumber)
            {
                var decoGo = CandyUtils.FindGameObject("UI Root", "DecoUILayer");
                decoGo.SetActive(true);
                SetUiVisible(false);
                return;
            }
        }

        // Cleared so the burst above plays only on the first return after a finished game.
        Singleton<GameManager>.Instance.LastFinishGameNumber = PageNumber.None;


        // Stored counter modulo 3; for example, a stored 5 gives 2, which shows the paper bubble.
        // Before the first finished game the candy bubble is forced, matching the early return in
        // the sign and paper click handlers.
        var nextBubble = PlayerPrefs.GetInt("nextBubble", 0) % 3;
        if (PlayerPrefs.GetInt("firstFinishGame", 0) == 0)
        {
            nextBubble = 0;
        }
        if (nextBubble == 0)
        {
            mCandyBubble.Show();
        }
        else if (nextBubble == 1)
        {
            mSignBubble.Show();
        }
        else
        {
            mPaperBubble.Show();
        }

        // Fades the UI back in if an earlier step hid it; an open level-up layer shows it when it
        // ends.
        if (!isUiVisible && FindObjectOfType<LevelupLayer>() == null)
        {
            SetUiVisible(true, true);
        }

        SetSceneTouchEnable(true);
    }

    /// <summary>
    /// Advances the game number and opens the small phone dialog. The help voice plays on alternate
    /// calls (counter 0 plays, 1 skips, 2 plays), and the counter is stored in PlayerPrefs so the
    /// alternation carries across sessions.
    /// </summary>
    protected void CreateNewGame()
    {
        Singleton<GameManager>.Instance.GetNextGameNumber();
        phoneScript.ShowDialogSmall(true);

        var candyHelpVoice = PlayerPrefs.GetInt("IsPlayCandyHelpVoice", 0);
        if (candyHelpVoice % 2 == 0)
        {
            Common.PlaySoundEffect("Candy:p101_vo02");
        }
        candyHelpVoice++;
        PlayerPrefs.SetInt("IsPlayCandyHelpVoice", candyHelpVoice);
    }

    protected void LoadGame()
    {
        var currentPageNumber = Singleton<GameManager>.Instance.CurrentGameNumber;
        var prevPageNumber = Singleton<GameManager>.Instance.PrevPageNumber;
        // An existing game is resumed only when one is set and the player returns from a page from
        // P013 up to, but not including, P201; every other arrival starts a new game.
        if (currentPageNumber != PageNumber.None && prevPageNumber >= PageNumber.P013 && prevPageNumber < PageNumber.P201)
        {
            phoneScript.ShowDialogSmall(true);
        }
        else
        {
            CreateNewGame();
        }
    }


    /// <summary>
    /// Wires clicks, applies the stored decorations, then sets the starting UI visibility without
    /// animation. P102 and P013 to P015 are tested before the bonus and timeline cases, so those
    /// arrivals never reach the later branches.
    /// </summary>
    private void InitUI()
    {
        var uiRootGo = UnityEngine.GameObject.Find("UI Root");
        mUiLayerGo = WJUtils.FindGameObjectByNameInAllChildren(uiRootGo, "UiLayer");

        var buildBtn = WJUtils.FindGameObjectByNameInAllChildren(uiRootGo, "build_button");

        buildBtn.AddComponent<NGUIEventDelegate>().OnSingleClick += OnBuildBtnClick;
        var pointGo = WJUtils.FindGameObjectByNameInAllChildren(buildBtn, "point");
        // The build-button dot shows when any locked phone, monitor or desk item is affordable.
        if (CheckCanBuyDeco())
        {
            pointGo.SetActive(true);
        }
        else
        {
            pointGo.SetActive(false);
        }

        mArrowGo = CandyUtils.FindGameObject("Art", "arrow");

        mSignBubble = CandyUtils.FindGameObject("UI Root", "SignBubble").GetComponent<P101CandyBubble>();
        mSignBubble.gameObject.AddComponent<NGUIEventDelegate>().OnSingleClick += OnSignClick;
        // The display art shares OnSignClick with the sign bubble, and the newspaper shares
        // OnPaperClick with the paper bubble.
        CandyUtils.FindGameObject("Art", "display").AddComponent<NGUIEventDelegate>().OnSingleClick += OnSignClick;

        mPaperBubble = CandyUtils.FindGameObject("UI Root", "PaperBubble").GetComponent<P101CandyBubble>();
        mPaperBubble.gameObject.AddComponent<NGUIEventDelegate>().OnSingleClick += OnPaperClick;
        CandyUtils.FindGameObject("Art", "newspaper").AddComponent<NGUIEventDelegate>().OnSingleClick += OnPaperClick;

        var doorGo = CandyUtils.FindGameObject("Art", "trainDoor");
        doorGo.AddComponent<NGUIEventDelegate>().OnSingleClick += OnDoorClick;
        mDoorSk = doorGo.GetComponent<SkeletonAnimation>();

        var trainNameGo = CandyUtils.FindGameObject("Art", "trainName");
        trainNameGo.AddComponent<NGUIEventDelegate>().OnSingleClick += OnTrainNameClick;

        // Restores each stored choice; without withAni, SetDeco only swaps sprites.
        SetDeco("monitor", P101DecoBoard.GetCurrentChooseDeco("monitor"));
        SetDeco("desk", P101DecoBoard.GetCurrentChooseDeco("desk"));
        SetDeco("phone", P101DecoBoard.GetCurrentChooseDeco("phone"));
        SetDeco("house", P101DecoBoard.GetCurrentChooseDeco("house"));

        var displaySpr = CandyUtils.FindGameObject("Art", "displayPic").GetComponent<SpriteRenderer>();
        // The p013_sign and p014_paper sprites replace the default pictures only when GetSprite
        // returns one.
        var sign = CandyUtils.GetSprite("p013_sign");
        if(sign != null)
        {
            displaySpr.sprite = sign;
        }

        var newsSpr = CandyUtils.FindGameObject("Art", "newspaperPic").GetComponent<SpriteRenderer>();
        var paper = CandyUtils.GetSprite("p014_paper");
        if(paper != null)
        {
            newsSpr.sprite = paper;
        }

        if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P102)
        {
            SetUiVisible(true, false);
        }
        else if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P013
                 || Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P014
                 || Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P015)
        {
            // An unfinished decoration game reopens the decoration layer and hides the UI. In both
            // branches the Art animator jumps to art@idle.
            if (Singleton<GameManager>.Instance.PrevPageNumber != Singleton<GameManager>.Instance.LastFinishGameNumber)
            {
                var decoGo = CandyUtils.FindGameObject("UI Root", "DecoUILayer");
                decoGo.SetActive(true);

                UnityEngine.GameObject.Find("Art").GetComponent<Animator>().Play("art@idle");

                SetUiVisible(false, false);
            }
            else
            {

                UnityEngine.GameObject.Find("Art").GetComponent<Animator>().Play("art@idle");
            }
        }
        else if (!Singleton<GameManager>.Instance.IsGetBonusToday())
        {
            SetUiVisible(false, false);
        }
        else if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P201 || (Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P001 && Singleton<GameManager>.Instance.PrevPageNumber <= PageNumber.P012) || Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P202)
        {
            SetUiVisible(false, false);
        }
        else if (Singleton<GameManager>.Instance.PrevPageNumber != PageNumber.P201){
            SetUiVisible(true, false);
        }
    }

    /// <summary>
    /// The train name is a second hit area for the door.
    /// </summary>
    private void OnTrainNameClick(NGUIEventDelegate sender)
    {
        OnDoorClick(sender);
    }

    /// <summary>
    /// Disables touch, opens the door, flips the candy and walks it to candyTrainPos while
    /// shrinking it to 0.6 over 1 s. P102 loads after a fixed 1 s interval that matches the walk,
    /// and InitCandy restores this position and scale when the player returns.
    /// </summary>
    private void OnDoorClick(NGUIEventDelegate sender)
    {
        Common.PlaySoundEffect("P101:p101_trainIn");

        SetSceneTouchEnable(false);
        mCandyBubble.Hide();

        var trackEntry = mDoorSk.state.SetAnimation(0, "aniOpen", false);
        var duration = trackEntry.animation.duration;

        var candyTrainPosGo = CandyUtils.FindGameObject("Art", "candyTrainPos");
        mCandyGo.GetComponent<SkeletonAnimation>().skeleton.FlipX = true;
        mCandyGo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "aniWalk", true);
        mCandyGo.transform.DOMove(candyTrainPosGo.transform.position, 1f).SetEase(Ease.Linear);
        mCandyGo.transform.DOScale(Vector3.one * 0.6f, 1f).SetEase(Ease.Linear);

        Common.PlaySoundEffect("Common:candy_walk");

        var seq = DOTween.Sequence();
        seq.AppendInterval(1f);
        seq.AppendCallback(delegate
        {
            Common.StopSoundEffect("Common:candy_walk");
            mCandyGo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "aniIdle", true);
            GotoScene(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P102), "Loading2");
        });
    }

    private void OnPaperClick(NGUIEventDelegate sender)
    {
        // Before the first finished game the newspaper and display ignore clicks.
        if (PlayerPrefs.GetInt("firstFinishGame", 0) == 0)
        {
            return;
        }

        CandyUtils.ShowParticles("Particles/correctsmall",CandyUtils.FindGameObject("Art", "newspaperPic"), -1, true);

        SetSceneTouchEnable(false);
        LoadingScene.GotoScene(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P014), "Loading2");
    }

    private void OnSignClick(NGUIEventDelegate sender)
    {
        if (PlayerPrefs.GetInt("firstFinishGame", 0) == 0)
        {
            return;
        }

        SetSceneTouchEnable(false);
        CandyUtils.ShowParticles("Particles/correctsmall", CandyUtils.FindGameObject("Art", "displayPic"), -1, true);
        LoadingScene.GotoScene(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P013), "Loading2");
    }

    /// <summary>
    /// Loads sprites from Resources with the number padded to two digits, so decoNo 3 gives
    /// mainBg03. "house" swaps the background, train, train name, newspaper, display and door skin
    /// together. Any other name swaps the single Art child of that name from
    /// UI/P101Main/Sprite/{name}/image/{name}{NN}.
    /// </summary>
    public void SetDeco(string decoName, int decoNo, bool withAni = false)
    {
        if (decoName == "house")
        {
            var bgSr = CandyUtils.FindGameObject("Art", "bg").GetComponent<SpriteRenderer>();
            bgSr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/bg/mainBg{0:00}", decoNo));
            var trainSr = CandyUtils.FindGameObject("Art", "trainHouse").GetComponent<SpriteRenderer>();
            trainSr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/train/train{0:00}", decoNo));

            var trainNameSr = CandyUtils.FindGameObject("Art", "trainName").GetComponent<SpriteRenderer>();
            trainNameSr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/train/trainName{0:00}", decoNo));
            // The train name is clickable, so its collider is resized to the new sprite and
            // recentred.
            var size = trainNameSr.sprite.bounds.size;
            trainNameSr.GetComponent<BoxCollider2D>().size = size;
            trainNameSr.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0);

            var paperSr = CandyUtils.FindGameObject("Art", "newspaper").GetComponent<SpriteRenderer>();
            paperSr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/bg/newspaper{0:00}", decoNo));
            var displaySr = CandyUtils.FindGameObject("Art", "display").GetComponent<SpriteRenderer>();
            displaySr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/bg/display{0:00}", decoNo));
            var doorSk = CandyUtils.FindGameObject("Art", "trainDoor").GetComponent<SkeletonAnimation>();
            doorSk.skeleton.SetSkin(string.Format("trainDoor{0:00}", decoNo));

            if (withAni)
            {
                var ps = CandyUtils.ShowParticles("Particles/P101_changehouse", GameObject.Find("Art"), -1);
                Common.PlaySoundEffect("P101:p101_changeDeco");
            }
        }
        else
        {
            var decoSr = CandyUtils.FindGameObject("Art", decoName).GetComponent<SpriteRenderer>();
            decoSr.sprite = Resources.Load<Sprite>(string.Format("UI/P101Main/Sprite/{0}/image/{0}{1:00}", decoName, decoNo));

            if (withAni)
            {
                var artGo = GameObject.Find("Art");
                var particleName = string.Empty;
                // Each item has its own change effect, which is placed on the item's sprite.
                if (decoName == "phone" || decoName == "sign" || decoName == "paper")
                {
                    particleName = "Particles/P101_changedeco";
                }
                else if (decoName == "monitor")
                {
                    particleName = "Particles/P101_changeMonitor";
                }
                else if (decoName == "desk")
                {
                    particleName = "Particles/P101_changeDesk";
                }
                var ps = CandyUtils.ShowParticles(particleName, artGo, 0);
                ps.transform.position = decoSr.transform.position;
            }
        }
    }

    // 刷新界面
    public void RefreshUI()
    {
        // Marks the level display dirty and recomputes the build-button dot from the current heart
        // count.
        LevelUI levelUi = CandyUtils.FindGameObject("UI Root", "LevelUILayer").GetComponent<LevelUI>();
        levelUi.Dirty();
        var buildBtn = CandyUtils.FindGameObject(mUiLayerGo, "build_button");
        var pointGo = CandyUtils.FindGameObject(buildBtn, "point");
        if (CheckCanBuyDeco())
        {
            pointGo.SetActive(true);
        }
        else
        {
            pointGo.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the decoration layer, fades the UI out, and registers ShowGenderTip as the close
    /// callback so that a pending survey appears after decorating.
    /// </summary>
    private void OnBuildBtnClick(NGUIEventDelegate sender)
    {
        if (WJUtils.CanClick("build", 0.5f))
        {
            Common.PlaySoundEffect("Common:click_normal");

            var decoGo = CandyUtils.FindGameObject("UI Root", "DecoUILayer");
            decoGo.SetActive(true);

            Common.PlaySoundEffect("P101:sfx_19");
            Common.PlaySoundEffect("Candy:p101_vo03");

            SetUiVisible(false, true);

            var decoUi = decoGo.GetComponent<P101DecoUI>();
            decoUi.SetCloseCallback(ShowGenderTip);
        }
    }

    /// <summary>
    /// Shows or hides the hub UI as one unit, calling RefreshUI first when showing. With isWithAni,
    /// each panel is activated at a starting alpha of 0.01 or 1, tweened over 0.2 s to the target
    /// alpha, and deactivated at the end when hiding. Without it, panels are simply switched on or
    /// off.
    /// </summary>
    public void SetUiVisible(bool isVisible, bool isWithAni = false)
    {
        if (isVisible)
        {
            RefreshUI();
        }
        if (isWithAni)
        {
            
            var gamemenuWidget = mGameMenu.GetComponent<UIWidget>();
            var widgetSeq = DOTween.Sequence();
            widgetSeq.AppendCallback(delegate {
                gamemenuWidget.gameObject.SetActive(true);
                if (isVisible)
                {
                    gamemenuWidget.alpha = 0.01f;
                }
                else
                {
                    gamemenuWidget.alpha = 1;
                }
            });
            widgetSeq.Append(DOTween.ToAlpha(delegate {
                return gamemenuWidget.color;
            }, delegate (Color x) {
                gamemenuWidget.color = x;
            }, isVisible ? 1 : 0.01f, 0.2f));
            widgetSeq.AppendCallback(delegate {
                if (!isVisible)
                {
                    gamemenuWidget.gameObject.SetActive(false);
                }
            });
        }
        else
        {
            mGameMenu.SetActive(isVisible);
        }


        
        // The UI layer stays off until the first game is finished, whatever isVisible is.
        if(PlayerPrefs.GetInt("firstFinishGame", 0) > 0)
        {
            if (isWithAni)
            {

                var uilayerPanel = mUiLayerGo.GetComponent<UIPanel>();
                var seq = DOTween.Sequence();
                seq.AppendCallback(delegate
                {
                    mUiLayerGo.SetActive(true);
                    if (isVisible)
                    {
                        uilayerPanel.alpha = 0.01f;
                    }
                    else
                    {
                        uilayerPanel.alpha = 1f;
                    }
                });

                seq.Append(DOTween.To(delegate
                {
                    return uilayerPanel.alpha;
                }, delegate (float x){
                    uilayerPanel.alpha = x;
                }, isVisible ? 1 : 0.01f, 0.2f));

                seq.AppendCallback(delegate {
                    if (!isVisible)
                    {
                        mUiLayerGo.SetActive(false);
                    }
                });


            }
            else
            {
                mUiLayerGo.SetActive(isVisible);
            }
        }
        else
        {
            mUiLayerGo.SetActive(false);
        }


        // Hiding puts the candy 4 units below its saved position and showing returns it there;
        // when animated, the move takes 0.5 s with an overshoot ease.
        if (isWithAni)
        {
            if (isVisible)
            {
                mCandyGo.transform.DOMove(DataManagerShortcuts.GetSavedPositon(mCandyGo), 0.5f).SetEase(Ease.OutBack);
            }
            else
            {
                mCandyGo.transform.DOMove(DataManagerShortcuts.GetSavedPositon(mCandyGo) + new Vector3(0, -4.0f, 0), 0.5f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (isVisible)
            {
                mCandyGo.transform.position = DataManagerShortcuts.GetSavedPositon(mCandyGo);
            }
            else
            {
                mCandyGo.transform.position = DataManagerShortcuts.GetSavedPositon(mCandyGo) + new Vector3(0, -4.0f, 0);
            }
        }

        phoneScript.SetSmallVisible(isVisible);

        var candyBubbleLayer = CandyUtils.FindGameObject("UI Root", "CandyBubbleLayer");

        // The bubble layers are never deactivated here, only set to alpha 1 or 0.01.
        candyBubbleLayer.GetComponent<UIPanel>().alpha = isVisible ? 1 : 0.01f;


        var signLayer = CandyUtils.FindGameObject("UI Root", "SignBubbleLayer");


        signLayer.GetComponent<UIPanel>().alpha = isVisible ? 1 : 0.01f;

        var paperLayer = CandyUtils.FindGameObject("UI Root", "PaperBubbleLayer");


        paperLayer.GetComponent<UIPanel>().alpha = isVisible ? 1 : 0.01f;

        mArrowGo.SetActive(isVisible);

        // Recorded at call time, before any tween has finished.
        isUiVisible = isVisible;
    }

    /// <summary>
    /// Returns true at the first locked phone, monitor or desk item numbered 1 to 7 whose
    /// HouseDecoTemplate price (key "phone:1" and so on) is at most the heart count; house items
    /// are not checked. For example, 30 hearts and a locked monitor 2 costing 25 gives true.
    /// </summary>
    private bool CheckCanBuyDeco()
    {
        var heartNum = Singleton<GameManager>.Instance.GetHeartNum();
        for (var i = 1; i <= 7; i++)
        {
            if (!P101DecoBoard.IsUnlockDeco("phone", i))
            {
                var price = HouseDecoTemplate.Tem(string.Format("{0}:{1}", "phone", i)).value;
                if (price <= heartNum)
                {
                    return true;
                }
            }

            if (!P101DecoBoard.IsUnlockDeco("monitor", i))
            {
                var price = HouseDecoTemplate.Tem(string.Format("{0}:{1}", "monitor", i)).value;
                if (price <= heartNum)
                {
                    return true;
                }
            }

            if (!P101DecoBoard.IsUnlockDeco("desk", i))
            {
                var price = HouseDecoTemplate.Tem(string.Format("{0}:{1}", "desk", i)).value;
                if (price <= heartNum)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// From house level 5 upward, LoadGame runs directly. Below that, once the level-up count
    /// reaches the needed count, the UI and ads are hidden and the level-up layer is shown. When
    /// the layer ends, the house advances to currentLevel + 1 with its effect, the UI returns, and
    /// only then does LoadGame run. Otherwise LoadGame runs at once.
    /// </summary>
    private void CheckLevelUp()
    {
        var currentLevel = Singleton<GameManager>.Instance.GetHouseLevel();
        if (currentLevel >= 5)
        {
            LoadGame();
        }
        else
        {
            UmengLevelUp();
            var curLevelUpNum = Singleton<GameManager>.Instance.GetLevelUpNum();
            var needLevelUpNum = Singleton<GameManager>.Instance.GetNeedLevelUpNum();
            if (curLevelUpNum >= needLevelUpNum)
            {
                SetUiVisible(false, false);
                var levelUpUi = LevelupLayer.Show();
                WJUtils.HideAds();
                levelUpUi.OnLevelUpEnd += delegate
                {
                    P101DecoBoard.SetCurrentChooseDeco("house", currentLevel + 1);
                    SetDeco("house", currentLevel + 1, true);
                    Common.PlaySoundEffect("P101:sfx_28");
                    SetUiVisible(true, false);
                    LoadGame();
                    Common.ShowAdsLastPos();
                    UmengLevelUp();
                    // Frees the replaced house art after the swap.
                    Resources.UnloadUnusedAssets();
                    GC.Collect();
                };
            }
            else
            {
                LoadGame();
            }
        }
    }

    /// <summary>
    /// Clears the flag first so the surveys run once per request, then chains the gender survey,
    /// the age survey and notification registration in that order.
    /// </summary>
    private void ShowGenderTip()
    {
        if (PlayerPrefs.GetInt("needShowGender", 0) == 1)
        {
            PlayerPrefs.SetInt("needShowGender", 0);
            Common.PlaySoundEffect("Candy:candy_openning1");
            LBPlayerSurvey.ShowGender(delegate {
                LBPlayerSurvey.ShowAge(delegate {
                    Common.PlaySoundEffect("Candy:candy_openning2");
                    WJUtils.RegisterNotification();
                });
            });
        }
    }

    /// <summary>
    /// Wires the candy and candy-bubble clicks, then pre-places the candy for the intro. For the
    /// timeline case it goes to local x = 10, flipped; arriving from P102 it goes to the train spot
    /// at scale 0.6, unflipped.
    /// </summary>
    private void InitCandy()
    {
        mCandyBubble = CandyUtils.FindGameObject("UI Root", "CandyBubble").GetComponent<P101CandyBubble>();
        mCandyBubble.gameObject.AddComponent<NGUIEventDelegate>().OnSingleClick += OnCandyClick;

        mCandyGo.AddComponent<NGUIEventDelegate>().OnSingleClick += OnCandyClick;


        if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P201 || (Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P001 && Singleton<GameManager>.Instance.PrevPageNumber <= PageNumber.P012) || Singleton<GameManager>.Instance.PrevPageNumber >= PageNumber.P202)
        {
            var pos = mCandyGo.transform.localPosition;
            pos.x = 10f;
            mCandyGo.transform.localPosition = pos;
            mCandyGo.GetComponent<SkeletonAnimation>().skeleton.FlipX = true;
        }
        else if (Singleton<GameManager>.Instance.PrevPageNumber == PageNumber.P102)
        {
            var candyTrainPosGo = CandyUtils.FindGameObject("Art", "candyTrainPos");
            mCandyGo.transform.position = candyTrainPosGo.transform.position;
            mCandyGo.transform.localScale = Vector3.one * 0.6f;
            mCandyGo.GetComponent<SkeletonAnimation>().skeleton.FlipX = false;
        }
    }


    private void OnCandyClick(NGUIEventDelegate sender)
    {
        // Ignored while the UI is hidden, for example during the timeline arrival or the
        // decoration layer.
        if (!isUiVisible)
        {
            return;
        }

        Common.PlaySoundEffect("Candy:happy");
        var ps = CandyUtils.ShowParticles("Particles/p101_candyCloth", mCandyGo, -1);
        ps.transform.localPosition = new Vector3(0, 1.45f, 0);
        mCandyGo.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "aniHappy", true);

        LoadingScene.GotoScene(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P031), "Loading2");
    }

    /// <summary>
    /// Hides the UI, then sets the candy exactly on its saved position, replacing the 4-unit drop
    /// that SetUiVisible applied. OnNotifySnapshotAfter shows the UI again.
    /// </summary>
    protected override void OnNotifySnapshotBefore()
    {
        base.OnNotifySnapshotBefore();
        SetUiVisible(false, false);
        mCandyGo.transform.position = DataManagerShortcuts.GetSavedPositon(mCandyGo);
    }

    protected override void OnNotifySnapshotAfter()
    {
        base.OnNotifySnapshotAfter();
        SetUiVisible(true, false);
    }
}
