using DG.Tweening;
using UnityEngine;

/// <summary>
/// A photo on the paper-making page that can be dragged onto a paper slot or tapped to open the
/// photo layer. While it is dragged the free slots blink; dropped near a free slot it stays in
/// it, and anywhere else it flies back.
/// </summary>
public class PhotoTouch : MonoBehaviour
{
    public Texture2D texture2d;
    public string g_SaveClickName;

    const float DropDistance = 1;
    Transform mStartParent;
    Vector3 mStartLocalPosition;
    bool mIsDragged;

    void Start()
    {
        GetComponent<NGUIEventDelegate>().OnSingleClick += OnPhotoClick;
    }

    void OnPress(bool isPressed)
    {
        P014Makepaper1 page = P014Makepaper1.instance;
        if (isPressed)
        {
            mIsDragged = false;
            mStartParent = transform.parent;
            mStartLocalPosition = transform.localPosition;
            page.StopTip();
            page.DoAniGameObjects();
            return;
        }
        page.StopAniGameObjects();
        page.GetGameObjectsList(page.mLastPaperTypeIndex);
        foreach (GameObject slot in page.mPaperPhotoPos)
        {
            if (mIsDragged && Vector3.Distance(slot.transform.position, UICamera.lastWorldPosition) < DropDistance)
            {
                transform.parent = slot.transform;
                transform.localPosition = Vector3.zero;
                Common.PlaySoundEffect("P014:p014_photoin");
                return;
            }
        }
        transform.parent = mStartParent;
        transform.DOLocalMove(mStartLocalPosition, 0.3f);
    }

    void OnDrag(Vector2 delta)
    {
        mIsDragged = true;
        transform.position += (Vector3)delta;
    }

    // A tap opens the photo layer with this photo, without ads or the next button.
    void OnPhotoClick(NGUIEventDelegate sender)
    {
        if (mIsDragged)
        {
            return;
        }
        Common.PlaySoundEffect("Common:button");
        GameObject photoLayer = CandyUtils.FindGameObject("UI Root", "photoLayer");
        photoLayer.SetActive(true);
        photoLayer.transform.Find("SnapshotBg/SnapshotTexture").GetComponent<UITexture>().mainTexture = texture2d;
        P014Makepaper1.instance.GHideAds();
        P014Makepaper1.instance.HideNextBtn();
    }
}
