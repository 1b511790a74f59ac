/*
 * Sets up and runs the snapshot panel. Awake sizes the snapshot texture to the screen's aspect
 * ratio, widens the frame to match, moves the close button, and sets the labels. Start wires the
 * email, photos, share and close buttons by child name. Saving to photos animates a copy of the
 * snapshot into the pressed button before saving. Closing restores the page's ads and Next button,
 * then hides the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class P014PhotoClick : MonoBehaviour
{
    public GameObject g_sender;
    void Awake()
    {
        UITexture textureSprite = transform.Find("SnapshotBg/SnapshotTexture").GetComponent<UITexture>();
        // Width follows the screen shape: at 1920x1080, whScale is 1.778, so a texture 400 high
        // becomes 711 wide.
        float whScale = (float)Screen.width / Screen.height;
        textureSprite.width = (int)(textureSprite.height * whScale);
        UISprite bgSprite = transform.Find("SnapshotBg").GetComponent<UISprite>();
        // Leaves a 55-unit margin of frame around the texture.
        bgSprite.width = textureSprite.width + 55;
        Transform closeButton = transform.Find("SnapshotBg/ButtonClose");
        // Equals 1 at 16:9. At 4:3 it is 0.75, which scales the close button's world x by that
        // amount to follow the narrower texture.
        float aspectFactor = whScale / (16f / 9f);
        closeButton.transform.position = new Vector3(closeButton.transform.position.x * aspectFactor, closeButton.transform.position.y, closeButton.transform.position.z);
        CandyUtils.AutoSetLabel(transform.Find("ButtonShare/@snapshot:share").gameObject);
        CandyUtils.AutoSetLabel(transform.Find("ButtonEmail/@snapshot:email").gameObject);
        CandyUtils.AutoSetLabel(transform.Find("ButtonPhotos/@snapshot:photos").gameObject);
    }
    // Use this for initialization
    void Start()
    {
        // Only direct children are checked; the close button sits deeper and is wired separately
        // below.
        foreach (Transform trans in transform)
        {
            if (trans.name.Equals("ButtonEmail"))
            {
                trans.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickEmail));
            }
            else if (trans.name.Equals("ButtonPhotos"))
            {
                trans.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickPhoto));
            }
            else if (trans.name.Equals("ButtonShare"))
            {
                trans.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnClickShare));
            }
        }
        UIButton btnClose = transform.Find("SnapshotBg/ButtonClose").GetComponent<UIButton>();
        btnClose.onClick.Add(new EventDelegate(OnClickClose));
    }

    void OnClickPhoto()
    {
        Common.PlaySoundEffect("Common:button");

        GameObject textureSprite = transform.Find("SnapshotBg/SnapshotTexture").gameObject;
        // The clone is drawn above everything at depth 999. Over 1 s it flies to the pressed
        // button, shrinks to zero and spins; once it finishes, the screenshot is saved and the
        // clone destroyed.
        GameObject newTexture = GameObject.Instantiate(textureSprite);
        newTexture.transform.parent = textureSprite.transform.parent;
        newTexture.transform.position = textureSprite.transform.position;
        newTexture.transform.localScale = textureSprite.transform.localScale;
        newTexture.GetComponent<UITexture>().depth = 999;
        NGUITools.MarkParentAsChanged(newTexture);

        Sequence seq = DOTween.Sequence();
        seq.Append(newTexture.transform.DOMove(UIButton.current.transform.position, 1f));
        seq.Join(newTexture.transform.DOScale(Vector3.zero, 1f));
        seq.Join(newTexture.transform.DOLocalRotate(new Vector3(0f, 0f, 100f), 1f, RotateMode.Fast));
        seq.OnComplete(() =>
        {
            WJUtils.SaveLastScreenshotToSystemAlbum("SuperheroCandy");
            WJUtils.UmengEvent("photosave", new string[] { SceneManager.GetActiveScene().name });
            Destroy(newTexture);
        });
    }

    void OnClickEmail()
    {
        Common.PlaySoundEffect("Common:button");

        WJUtils.UmengEvent("photoemail", new string[] { SceneManager.GetActiveScene().name });
        // The message text is joined to the value returned by SaveLastScreenshot(false).
        WJUtils.SendEMail("|超能小特工糖糖!|找到一个很好玩的儿童游戏，赶快下载下来玩玩吧!\n\n 这是下载地址: market://details?id=com.example.candygame|" + WJUtils.SaveLastScreenshot(false));
    }

    void OnClickShare()
    {
        Common.PlaySoundEffect("Common:button");

        WJUtils.UmengEvent("photoshare", new string[] { SceneManager.GetActiveScene().name });
        // Shares the saved screenshot with an empty second argument.
        WJUtils.SharePhoto(WJUtils.SaveLastScreenshot(false), string.Empty, "YOUR_FACEBOOK_APP_ID");
    }

    void OnClickClose()
    {
        Common.PlaySoundEffect("Common:close");
        // Brings back the page's ads and Next button before the exit animation plays.
        P014Makepaper1.instance.GShowAds();
        P014Makepaper1.instance.ShowNextBtn();
        gameObject.GetComponent<Animator>().Play("photoLayer@Out");
        // The panel is hidden once the exit animation has played over 0.5 s; the texture
        // reference is cleared then so the panel no longer holds onto the screenshot.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.5f);
        s.AppendCallback(delegate
        {
            transform.Find("SnapshotBg/SnapshotTexture").GetComponent<UITexture>().mainTexture = null;
            gameObject.SetActive(false);
        });
    }
}
