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
    const float PhotoInterval = 5;
    const int PaperTextureCount = 5;
    float mLastPhotoTime = -PhotoInterval;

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
        Store.OnStorePurchasedCallback -= OnStorePurchased;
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

    // Leaves the page without finishing it: the practice game being played goes back to the
    // training menu, every other page to the hub.
    protected virtual void OnClickGoback()
    {
        GameManager.GameInfo info = Singleton<GameManager>.Instance.GetGameInfo();
        PageNumber pageNumber = info != null && info.gameType == GameManager.GameType.Training && info.currentPageNumber == GetPageNum() ? PageNumber.P102 : PageNumber.P101;
        GotoScene(Singleton<GameManager>.Instance.GetSceneName(pageNumber), "Loading2");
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

    public void HideNextBtn()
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

    // A page takes at most one photo every PhotoInterval seconds.
    public bool CheckCanTakePhoto()
    {
        return Time.time - mLastPhotoTime >= PhotoInterval;
    }

    // The screen is saved as the next of PaperTexture1..PaperTexture5, replacing the oldest.
    public void TakePhotoInGame()
    {
        mLastPhotoTime = Time.time;
        OnNotifySnapshotBefore();
        Texture2D photo = new Texture2D(Screen.width, Screen.height);
        OnNotifySnapshotAfter();
        int index = PlayerPrefs.GetInt("PaperTextureIndex", 0) % PaperTextureCount + 1;
        PlayerPrefs.SetInt("PaperTextureIndex", index);
        CandyUtils.SaveTextureToPersistent(ref photo, "PaperTexture" + index);
    }

    protected void GotoScene(string sceneName, string loadingName)
    {
        LoadingScene.GotoScene(sceneName, loadingName);
    }

    protected void ShowAds()
    {
        WJUtils.ShowAds();
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    // The game starts once its page is free, at once or after a purchase makes it free.
    protected void CheckGameLock()
    {
        if (Singleton<GameManager>.Instance.IsGameFree(GetPageNum()))
        {
            GameRealStart();
        }
        else
        {
            Store.OnStorePurchasedCallback += OnStorePurchased;
        }
    }

    void OnStorePurchased()
    {
        if (Singleton<GameManager>.Instance.IsGameFree(GetPageNum()))
        {
            Store.OnStorePurchasedCallback -= OnStorePurchased;
            GameRealStart();
        }
    }

    protected void UmengLevelUp()
    {
        WJUtils.UmengEvent("houselevel", Singleton<GameManager>.Instance.GetHouseLevel().ToString());
    }
}
