using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of popup dialogs such as the test menu and the daily bonus. It shows and hides the box
/// with an animation mode, raises OnHideEventCallback once it is hidden, and gives subclasses a
/// SuperAwake hook.
/// </summary>
public class PopupBoxBase : MonoBehaviour
{
    public enum PopupMode
    {
        ScaleOutbackWithAlpha
    }

    const float PopupTime = 0.3f;

    public event Action OnHideEventCallback;

    void Awake()
    {
        SuperAwake();
    }

    protected virtual void SuperAwake()
    {
    }

    // Makes the popup from its prefab under UI Root and shows it.
    protected static T ShowPopup<T>(string prefabName) where T : PopupBoxBase
    {
        GameObject go = Common.InstantiateDump("UI/GeneralUI/Prefabs/" + prefabName, GameObject.Find("UI Root"));
        T popup = go.GetComponent<T>();
        popup.Show(null, PopupMode.ScaleOutbackWithAlpha);
        return popup;
    }

    // The box grows from half its size with an overshoot while it fades in.
    public void Show(Action callback, PopupMode mode)
    {
        gameObject.SetActive(true);
        transform.localScale = Vector3.one * 0.5f;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.one, PopupTime).SetEase(Ease.OutBack));
        seq.Join(FadeTo(0, 1));
        seq.AppendCallback(delegate
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    // The box shrinks and fades out; then it is destroyed, or only switched off.
    public void Hide(Action callback, bool destroy)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(Vector3.one * 0.5f, PopupTime));
        seq.Join(FadeTo(1, 0));
        seq.AppendCallback(delegate
        {
            if (destroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
            if (callback != null)
            {
                callback();
            }
            if (OnHideEventCallback != null)
            {
                OnHideEventCallback();
            }
        });
    }

    Tween FadeTo(float from, float to)
    {
        UIRect rect = GetComponent<UIRect>();
        rect.alpha = from;
        return DOTween.To(() => rect.alpha, x => rect.alpha = x, to, PopupTime);
    }
}
