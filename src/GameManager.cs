using System.Collections.Generic;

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

    public GameInfo GetGameInfo()
    {
        throw new System.NotImplementedException();
    }

    public void SetGameInfo(PageNumber pageNumber, GameType gameType)
    {
        throw new System.NotImplementedException();
    }

    public void PlayOrFinishGame()
    {
        throw new System.NotImplementedException();
    }

    public void FinishGame(PageNumber pageNumber)
    {
        throw new System.NotImplementedException();
    }

    public bool IsGameFree(PageNumber pageNumber)
    {
        throw new System.NotImplementedException();
    }

    public NpcBase.ModelName GetModelName(PageNumber pageNumber)
    {
        throw new System.NotImplementedException();
    }

    public void GetNextGameNumber()
    {
        throw new System.NotImplementedException();
    }

    public int GetHeartNum()
    {
        throw new System.NotImplementedException();
    }

    public void SetHeartNum(int num)
    {
        throw new System.NotImplementedException();
    }

    public int GetLevelUpNum()
    {
        throw new System.NotImplementedException();
    }

    public void SetLevelUpNum(int num)
    {
        throw new System.NotImplementedException();
    }

    public int GetNeedLevelUpNum()
    {
        throw new System.NotImplementedException();
    }

    public int GetHouseLevel()
    {
        throw new System.NotImplementedException();
    }

    public bool IsGetBonusToday()
    {
        throw new System.NotImplementedException();
    }
}
