using UnityEngine;

/// <summary>
/// Base of every page. It runs the page's lifecycle (SuperAwake, SuperStart, OnFinishLoading once
/// the loading transition has ended, SuperDestroy) and holds what the pages share: the game menu
/// with its next and back buttons, touch, scene changes, ads, photos and the end of a game.
/// </summary>
public abstract class PBase : MonoBehaviour
{
    protected GameObject mGameMenu;
    GameObject mNextBtn;

    void Awake()
    {
        Singleton<GameManager>.Instance.SetCurrentPage(GetPageNum());
        SuperAwake();
    }

    void Start()
    {
        SuperStart();
        // A page that no transition brought has finished loading as soon as it has started.
        if (!LoadingScene.IsLoading)
        {
            OnFinishLoading();
        }
    }

    void OnDestroy()
    {
        SuperDestroy();
    }

    protected virtual void SuperAwake()
    {
        mGameMenu = CandyUtils.FindGameObject("UI Root", "GameMenu");
        if (mGameMenu == null)
        {
            return;
        }
        mNextBtn = CandyUtils.FindGameObject(mGameMenu, "next");
        if (mNextBtn != null)
        {
            mNextBtn.SetActive(false);
            mNextBtn.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate { OnClickNextButton(); };
        }
        GameObject backBtn = CandyUtils.FindGameObject(mGameMenu, "back");
        if (backBtn != null)
        {
            backBtn.AddComponent<NGUIEventDelegate>().OnSingleClick += delegate { OnClickGoback(); };
        }
    }

    protected virtual void SuperStart()
    {
    }

    protected virtual void OnFinishLoading()
    {
    }

    protected virtual void SuperDestroy()
    {
    }

    protected abstract PageNumber GetPageNum();

    protected virtual void OnClickNextButton()
    {
        HideNextBtn();
    }

    protected virtual void OnClickGoback()
    {
        throw new System.NotImplementedException();
    }

    protected virtual void OnNotifySnapshotBefore()
    {
    }

    protected virtual void OnNotifySnapshotAfter()
    {
    }

    protected virtual void GameRealStart()
    {
    }

    public void ShowNextBtn()
    {
        if (mNextBtn != null)
        {
            mNextBtn.SetActive(true);
        }
    }

    protected void HideNextBtn()
    {
        if (mNextBtn != null)
        {
            mNextBtn.SetActive(false);
        }
    }

    protected void FinishGame()
    {
        Singleton<GameManager>.Instance.FinishGame(GetPageNum());
    }

    // Touch is NGUI's input: with every UICamera disabled, no taps or drags reach the page.
    public void SetSceneTouchEnable(bool enable)
    {
        foreach (UICamera uiCamera in FindObjectsOfType<UICamera>())
        {
            uiCamera.enabled = enable;
        }
    }

    public bool CheckCanTakePhoto()
    {
        throw new System.NotImplementedException();
    }

    public void TakePhotoInGame()
    {
        throw new System.NotImplementedException();
    }

    protected void GotoScene(string sceneName, string loadingName)
    {
        LoadingScene.GotoScene(sceneName, loadingName);
    }

    protected void ShowAds()
    {
        throw new System.NotImplementedException();
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    protected void CheckGameLock()
    {
        throw new System.NotImplementedException();
    }

    protected void UmengLevelUp()
    {
        throw new System.NotImplementedException();
    }
}
