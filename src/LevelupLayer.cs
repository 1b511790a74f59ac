using System;
using UnityEngine;

/// <summary>
/// The house level-up layer. Show opens it under UI Root, raises the house level and starts the
/// level-up points again; its button closes it, and OnLevelUpEnd is raised when it is gone.
/// </summary>
public class LevelupLayer : PopupBoxBase
{
    public event Action OnLevelUpEnd;

    public static LevelupLayer Show()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.SetHouseLevel(gameManager.GetHouseLevel() + 1);
        gameManager.SetLevelUpNum(0);
        return ShowPopup<LevelupLayer>("LevelupLayer");
    }

    protected override void SuperAwake()
    {
        base.SuperAwake();
        CandyUtils.FindGameObject(gameObject, "okBtn").AddComponent<NGUIEventDelegate>().OnSingleClick += OnOkClick;
    }

    void OnOkClick(NGUIEventDelegate sender)
    {
        if (!WJUtils.CanClick("levelUp"))
        {
            return;
        }
        Common.PlaySoundEffect("Common:click_normal");
        Hide(delegate
        {
            if (OnLevelUpEnd != null)
            {
                OnLevelUpEnd();
            }
        }, true);
    }
}
