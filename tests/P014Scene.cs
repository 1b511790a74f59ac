/*
 * Registers a builder for the newspaper scene under the name in Scene. The builder creates the
 * P014Makepaper1 page and fills its TouchItems, BtnSingleClick, PaperType and LoadingWhite fields
 * with objects built here, along with the named objects the page and the tests look up. The photo
 * places start hidden and only the first paper is active. The photo panel is built completely,
 * with its P014PhotoClick component, before it is turned off.
 */
using UnityEngine;

// The host's part for the newspaper page: five photo places on the board, three papers of five
// slots each, the arrows, the photo panel and the capture.
public static class P014Scene
{
    /// <summary>
    /// The tests load this name and compare the active scene's name against it.
    /// </summary>
    public const string Scene = "P014Makepaper1";

    /// <summary>
    /// Builds a P101Scene.Button and adds an NGUI UIButton to it, for the photo panel's buttons.
    /// </summary>
    static GameObject UIButton(GameObject parent, string name, float x, float y)
    {
        GameObject go = P101Scene.Button(parent, name, x, y);
        go.AddComponent<UIButton>();
        return go;
    }

    public static void Register()
    {
        UnityHost.RegisterScene(Scene, delegate
        {
            P014Makepaper1 page = new GameObject("PBase").AddComponent<P014Makepaper1>();
            GameObject ui = TitleScene.UIRoot();
            P101Scene.Button(TitleScene.Child(ui, "GameMenu"), "next", 7, -6);
            GameObject photos = TitleScene.Child(TitleScene.Child(ui, "BoardUILayer"), "photos");
            page.TouchItems = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // The five photo places sit at x = -6, -4, -2, 0 and 2, all at y = -4. Each starts
                // inactive, and the tests expect only as many to show as photos were taken.
                page.TouchItems[i] = TitleScene.Child(photos, "photo" + i, -6 + 2 * i, -4);
                page.TouchItems[i].AddComponent<BoxCollider2D>();
                page.TouchItems[i].AddComponent<UI2DSprite>().depth = 10;
                page.TouchItems[i].SetActive(false);
            }
            // The arrows at x = -7 and 7 are the page's single-click buttons, and the tests tap
            // rightarrow to switch papers.
            page.BtnSingleClick = new[] { P101Scene.Button(ui, "leftarrow", -7, 0), P101Scene.Button(ui, "rightarrow", 7, 0) };
            GameObject paperLayer = TitleScene.Child(ui, "paperLayer");
            paperLayer.AddComponent<Animator>();
            page.PaperType = new GameObject[3];
            for (int p = 0; p < 3; p++)
            {
                page.PaperType[p] = TitleScene.Child(paperLayer, "paper" + p);
                page.PaperType[p].AddComponent<UISprite>();
                for (int i = 0; i < 5; i++)
                {
                    // Slots pos0 to pos4 sit at x = -4 to 4 in steps of 2 at y = 2, each a UIPanel
                    // with a frame child. The tests find a slot by its child index, so pos2 is
                    // child 2.
                    GameObject slot = TitleScene.Child(page.PaperType[p], "pos" + i, -4 + 2 * i, 2);
                    slot.AddComponent<UIPanel>();
                    TitleScene.Child(slot, "frame");
                }
                // Only paper0 starts active, and switching papers changes which one is shown.
                page.PaperType[p].SetActive(p == 0);
            }
            page.LoadingWhite = TitleScene.Child(ui, "LoadingWhite").AddComponent<UISprite>();
            foreach (string name in new[] { "nophoto", "correctbig" })
            {
                TitleScene.Child(ui, name).SetActive(false);
            }
            TitleScene.Child(ui, "Screen_BottomRight");
            TitleScene.Child(ui, "fingerTip").AddComponent<UISprite>().gameObject.AddComponent<FingerMoveTip>();
            new GameObject("screenShot").AddComponent<GameObjectScreenShot>();

            GameObject photoLayer = TitleScene.Child(ui, "photoLayer");
            photoLayer.AddComponent<Animator>();
            GameObject bg = TitleScene.Child(photoLayer, "SnapshotBg");
            bg.AddComponent<UISprite>();
            TitleScene.Child(bg, "SnapshotTexture").AddComponent<UITexture>();
            UIButton(bg, "ButtonClose", 4, 3);
            string[] buttons = { "Share", "Email", "Photos" };
            for (int i = 0; i < 3; i++)
            {
                GameObject button = UIButton(photoLayer, "Button" + buttons[i], -2 + 2 * i, -3);
                // The labels are named "@snapshot:share", "@snapshot:email" and
                // "@snapshot:photos", under ButtonShare, ButtonEmail and ButtonPhotos at x = -2, 0
                // and 2.
                TitleScene.Child(button, "@snapshot:" + buttons[i].ToLower()).AddComponent<UILabel>();
            }
            photoLayer.AddComponent<P014PhotoClick>();
            // The panel is hidden at the start, and the tests expect a tap on a photo to show it.
            photoLayer.SetActive(false);
        });
    }
}
