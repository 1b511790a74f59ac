using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's state across pages: each page's scene, the page before the current one, the game
/// being played and how it ends, hearts, level-up and the house, and the per-game results that
/// paired pages hand on.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public enum GameType
    {
        Training,
        Battle
    }

    public enum GameStatus
    {
        Play,
        Finish,
        Delete
    }

    public class GameInfo
    {
        public GameType gameType;
        public GameStatus gameStatus;
        public PageNumber currentPageNumber;
    }

    public Dictionary<PageNumber, string> mPageNumberSceneDic = new Dictionary<PageNumber, string>
    {
        { PageNumber.P001, "P001Fly1" },
        { PageNumber.P002, "P002Fly2" },
        { PageNumber.P002_1, "P002Finish" },
        { PageNumber.P003, "P003Ghost1" },
        { PageNumber.P004, "P004Ghost2" },
        { PageNumber.P005, "P005Clean1" },
        { PageNumber.P006, "P006Clean2" },
        { PageNumber.P007, "P007" },
        { PageNumber.P008, "P008" },
        { PageNumber.P009, "P009" },
        { PageNumber.P010, "P010" },
        { PageNumber.P011, "P011Bubble1" },
        { PageNumber.P011_1, "P011_1" },
        { PageNumber.P012, "P012Bubble2" },
        { PageNumber.P013, "P013Makesign" },
        { PageNumber.P014, "P014Makepaper1" },
        { PageNumber.P015, "P015Makepaper2" },
        { PageNumber.P021, "P021" },
        { PageNumber.P031, "P031" },
        { PageNumber.P101, "P101Main" },
        { PageNumber.P102, "P102MainTraining" },
        { PageNumber.P201, "P201Scene" },
        { PageNumber.P202, "P202" }
    };

    PageNumber mCurrentPageNumber = PageNumber.None;

    public PageNumber PrevPageNumber { get; private set; }
    public PageNumber CurrentGameNumber { get; set; }
    public PageNumber LastFinishGameNumber { get; set; }
    public int CurrentModelCloth { get; set; }

    public bool p001NeedLearning = true;
    public int p001UfoNo;
    public int P001HitTime;
    public int TempHeartNum;
    public int P003Score;
    public float P005Time;
    public float P011Time;

    public string GetSceneName(PageNumber pageNumber)
    {
        return mPageNumberSceneDic[pageNumber];
    }

    // Each page reports itself as it starts; the one it replaces becomes PrevPageNumber.
    public void SetCurrentPage(PageNumber pageNumber)
    {
        PrevPageNumber = mCurrentPageNumber;
        mCurrentPageNumber = pageNumber;
    }

    // Each battle game goes on through its paired pages; the last page of the chain ends it.
    static readonly Dictionary<PageNumber, PageNumber> mBattleChainDic = new Dictionary<PageNumber, PageNumber>
    {
        { PageNumber.P001, PageNumber.P002 },
        { PageNumber.P002, PageNumber.P002_1 },
        { PageNumber.P003, PageNumber.P004 },
        { PageNumber.P011, PageNumber.P012 }
    };

    // The battle games whose pages this program holds, in the order the customers call for them.
    static readonly PageNumber[] mBattleGames = { PageNumber.P001, PageNumber.P003, PageNumber.P005 };

    GameInfo mGameInfo;

    public GameInfo GetGameInfo()
    {
        return mGameInfo;
    }

    public void SetGameInfo(PageNumber pageNumber, GameType gameType)
    {
        mGameInfo = new GameInfo { gameType = gameType, gameStatus = GameStatus.Play, currentPageNumber = pageNumber };
    }

    // Loads the page being played, or, once the game is finished, the menu it was started from.
    public void PlayOrFinishGame()
    {
        PageNumber pageNumber = mGameInfo.currentPageNumber;
        if (mGameInfo.gameStatus != GameStatus.Play)
        {
            pageNumber = mGameInfo.gameType == GameType.Training ? PageNumber.P102 : PageNumber.P101;
        }
        LoadingScene.GotoScene(GetSceneName(pageNumber), "Loading2");
    }

    public void FinishGame(PageNumber pageNumber)
    {
        LastFinishGameNumber = pageNumber;
        if (pageNumber == PageNumber.P013 || pageNumber == PageNumber.P015 || mGameInfo == null)
        {
            LoadingScene.GotoScene(GetSceneName(PageNumber.P101), "Loading2");
            return;
        }
        PageNumber nextPageNumber;
        if (mGameInfo.gameType == GameType.Battle && mBattleChainDic.TryGetValue(pageNumber, out nextPageNumber))
        {
            mGameInfo.currentPageNumber = nextPageNumber;
        }
        else
        {
            mGameInfo.gameStatus = GameStatus.Finish;
            if (mGameInfo.gameType == GameType.Battle)
            {
                FinishBattle();
            }
        }
        PlayOrFinishGame();
    }

    void FinishBattle()
    {
        SetLevelUpNum(GetLevelUpNum() + 1);
        if (PlayerPrefs.GetInt("firstFinishGame", 0) == 0)
        {
            PlayerPrefs.SetInt("firstFinishGame", 1);
        }
        else if (PlayerPrefs.GetInt("secondFinishGame", 0) == 0)
        {
            PlayerPrefs.SetInt("secondFinishGame", 1);
        }
        PlayerPrefs.SetInt("nextBubble", PlayerPrefs.GetInt("nextBubble", 0) + 1);
        CurrentGameNumber = PageNumber.None;
    }

    // The first games are free; the others once the store's "GetAll" item has been bought.
    public bool IsGameFree(PageNumber pageNumber)
    {
        return pageNumber < PageNumber.P005 || SoltaRex.IsInAppPurchased(StoreTemplate.Tem("GetAll").IapId);
    }

    // Each battle game has its own customer: P001 the first model, P003 the second, and so on.
    public NpcBase.ModelName GetModelName(PageNumber pageNumber)
    {
        return (NpcBase.ModelName)(((int)pageNumber + 1) / 2);
    }

    public PageNumber GetNextGameNumber()
    {
        int index = PlayerPrefs.GetInt("nextGameIndex", 0);
        PlayerPrefs.SetInt("nextGameIndex", (index + 1) % mBattleGames.Length);
        CurrentGameNumber = mBattleGames[index];
        return CurrentGameNumber;
    }

    public int GetHeartNum()
    {
        return PlayerPrefs.GetInt("heartNum", 0);
    }

    public void SetHeartNum(int num)
    {
        PlayerPrefs.SetInt("heartNum", num);
    }

    public int GetLevelUpNum()
    {
        return PlayerPrefs.GetInt("levelUpNum", 0);
    }

    public void SetLevelUpNum(int num)
    {
        PlayerPrefs.SetInt("levelUpNum", num);
    }

    // Each house level takes two more finished battles than the one before.
    public int GetNeedLevelUpNum()
    {
        return GetHouseLevel() * 2;
    }

    public int GetHouseLevel()
    {
        return PlayerPrefs.GetInt("houseLevel", 1);
    }

    public void SetHouseLevel(int level)
    {
        PlayerPrefs.SetInt("houseLevel", level);
    }

    public bool IsGetBonusToday()
    {
        return PlayerPrefs.GetInt("bonusDay", 0) == Today();
    }

    public void SetGetBonusToday()
    {
        PlayerPrefs.SetInt("bonusDay", Today());
    }

    static int Today()
    {
        System.DateTime today = System.DateTime.Today;
        return today.Year * 10000 + today.Month * 100 + today.Day;
    }
}
