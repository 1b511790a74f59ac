using DG.Tweening;
using UnityEngine;

/// <summary>
/// Level and heart display: the heart count in its "heartNum" label beside the "heart" icon.
/// AddHeart flies hearts from a world position to the icon, adds them, and returns the length of
/// the animation; Dirty refreshes the display.
/// </summary>
public class LevelUI : MonoBehaviour
{
    const float FlyTime = 0.8f;
    const float HeartInterval = 0.1f;

    void Start()
    {
        Dirty();
    }

    public float AddHeart(Vector3 worldPosition, int heartNum, float delay)
    {
        GameObject heartGo = CandyUtils.FindGameObject(gameObject, "heart");
        for (int i = 0; i < heartNum; i++)
        {
            GameObject flyGo = NGUITools.AddChild(gameObject, heartGo);
            flyGo.transform.position = worldPosition;
            flyGo.transform.DOMove(heartGo.transform.position, FlyTime).SetDelay(delay + i * HeartInterval).OnComplete(delegate
            {
                Destroy(flyGo);
                GameManager gameManager = Singleton<GameManager>.Instance;
                gameManager.SetHeartNum(gameManager.GetHeartNum() + 1);
                Dirty();
            });
        }
        return delay + (heartNum - 1) * HeartInterval + FlyTime;
    }

    public void Dirty()
    {
        CandyUtils.FindGameObject(gameObject, "heartNum").GetComponent<UILabel>().text = Singleton<GameManager>.Instance.GetHeartNum().ToString();
    }
}
