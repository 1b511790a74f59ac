/*
 * Runs the paper-choosing page. On wake it loads up to five saved textures named PaperTexture1 to
 * PaperTexture5 into touchable photo items, or shows a no-photo notice if none are found. The left
 * and right arrows cycle through three paper backgrounds with a slide and crossfade, and the
 * choice is kept in PlayerPrefs. FixedUpdate drives the paper crossfade, the blinking of the
 * current paper's photo slots between DoAniGameObjects and StopAniGameObjects, a finger hint after
 * idle time, and the closing white fade. The Next button snapshots the shown paper, saves it as
 * "p014_paper", hides the page UI and loads the next scene 2.5 s later.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class P014Makepaper1 : PBase
{
    /// <summary>
    /// Set only by the first instance to wake; P014PhotoClick reaches the page through it.
    /// </summary>
    public static P014Makepaper1 instance;

    public GameObject[] TouchItems;
    public GameObject[] BtnSingleClick;
    public GameObject[] PaperType;
    public Camera mShotCamera;

    /// <summary>
    /// Cleared by DoTweenAni and set again when ChangePaperAni finishes, so arrow clicks during the
    /// 0.4 s slide are ignored.
    /// </summary>
    private bool mCanClick = true;
    [HideInInspector]
    public int mLastPaperTypeIndex;
    private List<Texture2D> mLastFiveTexture2D;
    private List<string> mLastFiveTexture2DName;
    /// <summary>
    /// Rebuilt by GetGameObjectsList as the children of one paper that currently hold exactly one
    /// child.
    /// </summary>
    public List<GameObject> mPaperPhotoPos;
    public UISprite LoadingWhite;
    private bool mDoChangeFade;
    private bool mDoTouchingFade;
    private bool mCanTip;
    private bool mEndGame;

    [HideInInspector]
    public float mTipTime;

    private GameObject mFingerTip;
    private GameObject mPaperLayer;

    private Transform snapShot;
    private float mDoTouchingFadeTime;
    protected override void SuperAwake()
    {
        base.SuperAwake();
        if (instance == null)
            instance = this;
        // Falls back to paper 0 when nothing has been saved.
        mLastPaperTypeIndex = PlayerPrefs.GetInt("mLastPaperTypeIndex", 0);
        // mShownPaperIndex marks the currently shown paper, and OutData snapshots PaperType[mShownPaperIndex], so it
        // must match the saved index even before any arrow is pressed.
        mShownPaperIndex = mLastPaperTypeIndex;
        mLastFiveTexture2D = new List<Texture2D>();
        mLastFiveTexture2DName = new List<string>();
        // Only textures that load are added, so items fill from slot 0 without gaps; if
        // PaperTexture2 is missing, PaperTexture3 goes into TouchItems[1].
        for (int i = 1; i <= 5; i++)
        {
            Texture2D tex = CandyUtils.GetTextureFrom("PaperTexture" + i);
            if (tex != null)
            {
                mLastFiveTexture2D.Add(tex);
                mLastFiveTexture2DName.Add("PaperTexture" + i);
            }
        }
        if (mLastFiveTexture2D.Count == 0)
        {

            var noPhoto = CandyUtils.FindGameObject("UI Root", "nophoto");
            noPhoto.gameObject.SetActive(true);

            Common.PlaySoundEffect("Candy:p014_vo01");
        }
        else
        {
            Common.PlaySoundEffect("Candy:p014_vo02");
            for (int i = 0; i < mLastFiveTexture2D.Count; i++)
            {

                TouchItems[i].gameObject.SetActive(true);
                Sprite newSprite = Sprite.Create(mLastFiveTexture2D[i], new Rect(0, 0, mLastFiveTexture2D[i].width, mLastFiveTexture2D[i].height), Vector2.zero);
                newSprite.name = mLastFiveTexture2DName[i];
                TouchItems[i].name = mLastFiveTexture2DName[i];
                var uiTex = TouchItems[i].GetComponent<UI2DSprite>();
                uiTex.sprite2D = newSprite;

                // Keeps the sprite height and fits its width to the texture: a 600x400 texture
                // gives hwPercent 0.667, so height 200 becomes width 300.
                float hwPercent = (float)mLastFiveTexture2D[i].height / mLastFiveTexture2D[i].width;
                uiTex.width = (int)(uiTex.height / hwPercent);
                TouchItems[i].AddComponent<NGUIEventDelegate>();

                // The PhotoTouch gets the texture and the same name as the item.
                TouchItems[i].AddComponent<PhotoTouch>().texture2d = mLastFiveTexture2D[i];

                TouchItems[i].GetComponent<PhotoTouch>().g_SaveClickName = TouchItems[i].name;

                Common.PlaySoundEffect("P014:p014_photoin");
            }


        }
        for (int i = 0; i < BtnSingleClick.Length; i++)
        {
            // Both arrows share one handler, which tells them apart by object name.
            BtnSingleClick[i].AddComponent<NGUIEventDelegate>().OnSingleClick += OnBtnSingleClick;
        }

        mFingerTip = CandyUtils.FindGameObject("UI Root", "fingerTip");
        mPaperLayer = CandyUtils.FindGameObject("UI Root", "paperLayer");
        snapShot = CandyUtils.FindGameObject("UI Root","photoLayer").transform;

    }

    protected override void SuperStart()
    {
        base.SuperStart();
        ShowNextBtn();
    }
    protected override PageNumber GetPageNum()
    {
        return PageNumber.P014;
    }

    void FixedUpdate()
    {
        if (mEndGame)
        {
            LoadingWhite.alpha += 0.02f;
            return;
        }
        if (mDoChangeFade)
        {
            // Moves the alpha by 0.05 per fixed step, so a full crossfade takes 20 steps, or 0.4 s
            // at Unity's default 0.02 s fixed step. This matches the slide length.
            PaperType[mPrevPaperIndex].transform.GetComponent<UISprite>().alpha -= 0.05f;
            PaperType[mShownPaperIndex].transform.GetComponent<UISprite>().alpha += 0.05f;
        }
        if (mDoTouchingFade)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step. The phase wraps every
            // second: slots fade by 0.02 per step for the first half and recover in the second.
            mDoTouchingFadeTime += Time.deltaTime;
            if (mDoTouchingFadeTime >= 1)
            {
                mDoTouchingFadeTime = 0;
            }
            for (int i = 0; i < mPaperPhotoPos.Count; i++)
            {
                if (mDoTouchingFadeTime < 0.5f)
                {
                    mPaperPhotoPos[i].GetComponent<UIPanel>().alpha -= 0.02f;
                }
                else
                {
                    mPaperPhotoPos[i].GetComponent<UIPanel>().alpha += 0.02f;
                }
            }
        }
        //计时器
        if (mTipTime > 5)
        {
            IfTip();
            mTipTime = -2;
        }
        mTipTime += Time.deltaTime;
    }

    private void OnBtnSingleClick(NGUIEventDelegate sender)
    {
        if (!mCanClick)
        {
            return;
        }
        switch (sender.name)
        {
            case "leftarrow":
                // Passes the current index so the coroutine can tell when to wrap around.
                StartCoroutine(ChangePaperAni(false, mLastPaperTypeIndex));
                break;
            case "rightarrow":
                StartCoroutine(ChangePaperAni(true, mLastPaperTypeIndex));
                break;
        }
        Common.PlaySoundEffect("Common:button");
    }

    /// <summary>
    /// Cycles three papers: right from 2 wraps to 0, left from 0 wraps to 2. The old paper is
    /// deactivated only after the 0.4 s slide, and the new index is saved before clicks are allowed
    /// again.
    /// </summary>
    private IEnumerator ChangePaperAni(bool right, int index)
    {
        if (right)
        {
            if (index != 2)
            {
                mPrevPaperIndex = mLastPaperTypeIndex;
                mLastPaperTypeIndex++;
                mShownPaperIndex = mLastPaperTypeIndex;
                // Going right, the old paper slides to x 0 while the new one starts at 0 and moves
                // to -138; going left, both use -276 as the off side.
                DoTweenAni(0, -138);
                yield return new WaitForSeconds(0.4f);
                mDoChangeFade = false;
                PaperType[mPrevPaperIndex].SetActive(false);
            }
            else
            {
                mPrevPaperIndex = mLastPaperTypeIndex;
                mLastPaperTypeIndex = 0;
                mShownPaperIndex = mLastPaperTypeIndex;
                DoTweenAni(0, -138);
                yield return new WaitForSeconds(0.4f);
                mDoChangeFade = false;
                PaperType[mPrevPaperIndex].SetActive(false);
            }
        }
        else
        {
            if (index != 0)
            {
                mPrevPaperIndex = mLastPaperTypeIndex;
                mLastPaperTypeIndex--;
                mShownPaperIndex = mLastPaperTypeIndex;
                DoTweenAni(-276, -138);
                yield return new WaitForSeconds(0.4f);
                mDoChangeFade = false;
                PaperType[mPrevPaperIndex].SetActive(false);
            }
            else
            {
                mPrevPaperIndex = mLastPaperTypeIndex;
                mLastPaperTypeIndex = 2;
                mShownPaperIndex = mLastPaperTypeIndex;
                DoTweenAni(-276, -138);
                yield return new WaitForSeconds(0.4f);
                mDoChangeFade = false;
                PaperType[mPrevPaperIndex].SetActive(false);
            }
        }
        PlayerPrefs.SetInt("mLastPaperTypeIndex", mLastPaperTypeIndex);
        mCanClick = true;
    }

    /// <summary>
    /// Needs mPrevPaperIndex and mShownPaperIndex set first. It starts the new paper at alpha 0 so
    /// the FixedUpdate crossfade brings it in, and it locks the arrows.
    /// </summary>
    private void DoTweenAni(int x1, int x2)
    {
        PaperType[mShownPaperIndex].SetActive(true);
        PaperType[mShownPaperIndex].GetComponent<UISprite>().alpha = 0;
        PaperType[mPrevPaperIndex].transform.DOLocalMove(new Vector3(x1, 0, 0), 0.4f);
        PaperType[mShownPaperIndex].transform.localPosition = new Vector3(x1, 0, 0);
        PaperType[mShownPaperIndex].transform.DOLocalMove(new Vector3(x2, 0, 0), 0.4f);
        mDoChangeFade = true;
        mCanClick = false;
    }

    /// <summary>
    /// 提示
    /// </summary>
    private void IfTip()
    {
        FingerMoveTip tip = mFingerTip.GetComponent<FingerMoveTip>();
        // Scans from the last touch item down and picks the first active one still under
        // "BoardUILayer". The finger goes from it to the first photo slot of the current paper; if
        // no item or slot qualifies, no hint plays.
        for (int i = 4; i >= 0; i--)
        {
            if (TouchItems[i].activeSelf && TouchItems[i].transform.parent.parent.name == "BoardUILayer")
            {
                tip.startPos = TouchItems[i].transform.position;
                GetGameObjectsList(mLastPaperTypeIndex);
                if (mPaperPhotoPos.Count != 0)
                {
                    tip.endPos = mPaperPhotoPos[0].transform.position;
                    tip.PlayFingerTip();
                    // The hint stops after 2 s through StopTip, which also resets the idle timer.
                    StartCoroutine(Tip());
                    break;
                }
            }
        }


    }

    /// <summary>
    /// 2秒后停止提示
    /// </summary>
    /// <returns></returns>
    private IEnumerator Tip()
    {
        yield return new WaitForSeconds(2);
        StopTip();
    }

    public void StopTip()
    {
        FingerMoveTip tip = mFingerTip.GetComponent<FingerMoveTip>();
        tip.StopFingerTip();
        mTipTime = -2;
    }

    public void DoAniGameObjects()
    {
        // Same as GetGameObjectsList(mLastPaperTypeIndex) for 0 to 2; any other value leaves the
        // slot list unchanged.
        switch (mLastPaperTypeIndex)
        {
            case 0:
                GetGameObjectsList(0);
                break;
            case 1:
                GetGameObjectsList(1);
                break;
            case 2:
                GetGameObjectsList(2);
                break;
        }
        mDoTouchingFade = true;
        // Resetting the phase makes the blink always start with its fade-out half.
        mDoTouchingFadeTime = 0;
    }

    public void StopAniGameObjects()
    {
        mDoTouchingFade = false;
        // The blink can stop at any alpha, so every slot is set back to fully visible.
        for (int i = 0; i < mPaperPhotoPos.Count; i++)
        {
            mPaperPhotoPos[i].GetComponent<UIPanel>().alpha = 1;
        }
    }

    public void GetGameObjectsList(int index)
    {
        mPaperPhotoPos = new List<GameObject>();
        // Looks only at the paper's first five children.
        for (int i = 0; i < 5; i++)
        {
            if (PaperType[index].transform.GetChild(i).childCount == 1)
            {

                    mPaperPhotoPos.Add(PaperType[index].transform.GetChild(i).gameObject);
            }
        }
    }
    int mPrevPaperIndex;
    int mShownPaperIndex;
    /// <summary>
    /// The snapshot is requested through OutData before the paper layer's animator is disabled and
    /// the layer slides to x 110.
    /// </summary>
    protected override void OnClickNextButton()
    {
        if (snapShot.gameObject.activeSelf)
        {
            snapShot.gameObject.SetActive(false);
        }

        base.OnClickNextButton();
        Common.PlaySoundEffect("Candy:p014_vo03");
        StopTip();
        OutData();

        var gameMenu = CandyUtils.FindGameObject("UI Root","GameMenu");
        gameMenu.gameObject.SetActive(false);
        mPaperLayer.GetComponent<Animator>().enabled = false;
        mPaperLayer.transform.DOLocalMove(new Vector3(110, 0, 0), 0.5f);

        var bottomRight = CandyUtils.FindGameObject("UI Root","Screen_BottomRight");
        bottomRight.gameObject.SetActive(false);
        var correctBig =   CandyUtils.FindGameObject("UI Root","correctbig");

        correctBig.gameObject.SetActive(true);
        // Hides the first two single-click buttons, the arrows.
        for (int i = 0; i < 2; i++)
        {
            BtnSingleClick[i].gameObject.SetActive(false);
        }
        StartCoroutine(Finsh());
    }

    /// <summary>
    /// After 1.5 s the white fade starts in FixedUpdate at 0.02 alpha per step; one second later
    /// the next scene loads.
    /// </summary>
    IEnumerator Finsh()
    {
        Common.PlaySoundEffect("Effect:finish_UI");
        Common.PlaySoundEffect("Common:win");
        yield return new WaitForSeconds(1.5f);
        mEndGame = true;
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("P015Makepaper2");
    }
    void OutData()
    {

        GameObjectScreenShot shot = FindObjectOfType<GameObjectScreenShot>();

        var paper = PaperType[mShownPaperIndex];
        // Places the screenshot object 10 units toward negative z from the shown paper and targets
        // that paper; the result is saved to persistent storage as "p014_paper".
        shot.transform.position = paper.transform.position + new Vector3(0,0,-10);
        shot.targetGameObject = paper.gameObject;
        shot.ScreenShot(tex =>
        {
            CandyUtils.SaveTextureToPersistent(ref tex, "p014_paper");
        });
        
    }

    /// <summary>
    /// Public wrappers that let other components, such as the snapshot panel, call the page's
    /// protected ad methods.
    /// </summary>
    public void GHideAds()
    {
        HideAds();
    }

    public void GShowAds()
    {
        ShowAds();
    }
}
