using UnityEngine;

/// <summary>
/// The daily bonus dialog. ShowDialog opens it under UI Root once a day, and returns null when
/// today's bonus has been taken. Its button gives the hearts and closes it, and
/// OnHideEventCallback is raised when it is gone.
/// </summary>
public class DailyBonus : PopupBoxBase
{
    const int BonusHeartNum = 5;

    public static DailyBonus ShowDialog()
    {
        if (Singleton<GameManager>.Instance.IsGetBonusToday())
        {
            return null;
        }
        return ShowPopup<DailyBonus>("DailyBonus");
    }

    protected override void SuperAwake()
    {
        base.SuperAwake();
        CandyUtils.FindGameObject(gameObject, "getBtn").AddComponent<NGUIEventDelegate>().OnSingleClick += OnGetClick;
    }

    void OnGetClick(NGUIEventDelegate sender)
    {
        if (!WJUtils.CanClick("dailyBonus"))
        {
            return;
        }
        Common.PlaySoundEffect("Common:click_normal");
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.SetHeartNum(gameManager.GetHeartNum() + BonusHeartNum);
        gameManager.SetGetBonusToday();
        Hide(null, true);
    }
}
