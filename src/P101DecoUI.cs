using System;
using UnityEngine;

/// <summary>
/// The house decoration UI on the main page: one item per slot and number (e.g. "phone03") for the
/// phone, monitor and desk decorations 1 to 7. An unlocked item is chosen at once; a locked one is
/// bought with hearts at its HouseDecoTemplate price. The choice is saved and shown in the hub.
/// Closing it shows the hub's UI again and calls back.
/// </summary>
public class P101DecoUI : MonoBehaviour
{
    static readonly string[] mDecoNames = { "phone", "monitor", "desk" };
    Action mCloseCallback;

    void Awake()
    {
        foreach (string decoName in mDecoNames)
        {
            for (int i = 1; i <= 7; i++)
            {
                CandyUtils.FindGameObject(gameObject, string.Format("{0}{1:00}", decoName, i)).AddComponent<NGUIEventDelegate>().OnSingleClick += OnItemClick;
            }
        }
        CandyUtils.FindGameObject(gameObject, "close").AddComponent<NGUIEventDelegate>().OnSingleClick += OnCloseClick;
    }

    public void SetCloseCallback(Action callback)
    {
        mCloseCallback = callback;
    }

    void OnItemClick(NGUIEventDelegate sender)
    {
        string decoName = sender.name.Substring(0, sender.name.Length - 2);
        int decoNo = int.Parse(sender.name.Substring(sender.name.Length - 2));
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (!P101DecoBoard.IsUnlockDeco(decoName, decoNo))
        {
            int price = HouseDecoTemplate.Tem(string.Format("{0}:{1}", decoName, decoNo)).value;
            if (gameManager.GetHeartNum() < price)
            {
                return;
            }
            gameManager.SetHeartNum(gameManager.GetHeartNum() - price);
        }
        P101DecoBoard.SetCurrentChooseDeco(decoName, decoNo);
        P101Main main = GameObject.Find("PBase").GetComponent<P101Main>();
        main.SetDeco(decoName, decoNo, true);
        main.RefreshUI();
    }

    void OnCloseClick(NGUIEventDelegate sender)
    {
        Common.PlaySoundEffect("Common:close");
        gameObject.SetActive(false);
        GameObject.Find("PBase").GetComponent<P101Main>().SetUiVisible(true, true);
        if (mCloseCallback != null)
        {
            mCloseCallback();
        }
    }
}
