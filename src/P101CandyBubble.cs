using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hint bubble on the main page (candy, sign or paper) that can be shown and hidden: it pops in
/// and shrinks away.
/// </summary>
public class P101CandyBubble : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }

    public void Hide()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, 0.2f).OnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }
}
