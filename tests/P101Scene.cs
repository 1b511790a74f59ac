/*
 * Registers with the test host the loading prefabs, the daily-bonus and level-up popups, the guide
 * mask, twelve phone game previews and a builder for the P101Main hub scene. Build lays out the
 * hub's art objects at fixed places, making each tappable one with Button. It then builds the UI
 * root with the bubbles, the decoration menu, the level display and the phone dialog, and a
 * component goes on only after the children it is built with. EnterFromTitle chains title
 * registration, this registration, the title scene and timed runs into one entry into the hub.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;

// The host's part for the hub: its scene, the phone's game previews and the dialogs it opens.
public static class P101Scene
{
    /// <summary>
    /// The length in seconds of the hub's intro timeline, passed to UnityHost.Timeline in Build.
    /// </summary>
    public const float IntroSeconds = 2;

    // A tappable object: a collider with a widget above the scene's art.
    public static GameObject Button(GameObject parent, string name, float x, float y)
    {
        // The P013 and P014 scene builders also make their tappable objects through this method.
        GameObject go = TitleScene.Child(parent, name, x, y);
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<UISprite>().depth = 10;
        return go;
    }

    static void RegisterPopup<T>(string name, string button) where T : Component
    {
        // Each popup is a UIWidget root with one button at (0, -8) whose depth of 100 is above the
        // depth-10 buttons. The component T is added last, once that button child exists.
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/" + name, delegate
        {
            GameObject go = new GameObject(name);
            go.AddComponent<UIWidget>();
            Button(go, button, 0, -8).GetComponent<UISprite>().depth = 100;
            go.AddComponent<T>();
            return go;
        });
    }

    static void Sprite(GameObject art, string name, float x = 0, float y = 0)
    {
        TitleScene.Child(art, name, x, y).AddComponent<SpriteRenderer>();
    }

    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        RegisterPopup<DailyBonus>("DailyBonus", "getBtn");
        RegisterPopup<LevelupLayer>("LevelupLayer", "okBtn");
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/GuideMask", delegate
        {
            GameObject go = new GameObject("GuideMask");
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<UISprite>().depth = 100;
            go.AddComponent<GuideMask>();
            return go;
        });
        // The format pads the number to two digits, giving gameScene01 to gameScene12. Each
        // preview object is itself named "gameScene" and has a "lock" child.
        for (int i = 1; i <= 12; i++)
        {
            UnityHost.RegisterAsset(string.Format("UI/P101Main/PhoneDialog/Prefabs/gameScene{0:00}", i), delegate
            {
                GameObject go = new GameObject("gameScene");
                TitleScene.Child(go, "lock");
                return go;
            });
        }
        // Registered under "P101Main", the name the P013 and P014 tests load and wait for.
        UnityHost.RegisterScene("P101Main", Build);
    }

    // The way a player comes in: the title page's start button, then today's bonus is taken and
    // the intro plays.
    public static void EnterFromTitle()
    {
        // The 3.5 s wait outlasts the 2 s title animation set here, and the final 3 s run outlasts
        // the hub's 2 s intro.
        UnityHost.SetAnimationDuration(TitleScene.TitleAnimation, 2);
        TitleScene.Register(3);
        Register();
        UnityHost.LoadScene("P201Scene");
        UnityHost.Run(3.5f);
        UnityHost.Tap(CandyUtils.FindGameObject("frontLayer", "start"));
        UnityHost.Run(3);
    }

    static void Build()
    {
        new GameObject("PBase").AddComponent<P101Main>();

        GameObject art = new GameObject("Art");
        PlayableDirector director = art.AddComponent<PlayableDirector>();
        director.playableAsset = UnityHost.Timeline(IntroSeconds);
        // The intro timeline is attached, but its director starts disabled.
        director.enabled = false;
        art.AddComponent<Animator>();
        GameObject phone = Button(art, "phone", 0, 0);
        phone.AddComponent<Animator>();
        phone.AddComponent<SpriteRenderer>();
        phone.AddComponent<P101Phone>();
        GameObject candy = Button(art, "candy", 2, 0);
        candy.AddComponent<SkeletonAnimation>();
        candy.AddComponent<CandyModel>();
        TitleScene.Child(candy, "shadow");
        TitleScene.Child(art, "arrow");
        // The display, the newspaper and the train door are spaced 2 units apart along x, with
        // trainName above the door and candyTrainPos below it. The P013 test expects the
        // change-decoration effect at the display's position.
        Button(art, "display", 4, 0).AddComponent<SpriteRenderer>();
        Button(art, "newspaper", 6, 0).AddComponent<SpriteRenderer>();
        Button(art, "trainDoor", 8, 0).AddComponent<SkeletonAnimation>();
        Button(art, "trainName", 8, 2).AddComponent<SpriteRenderer>();
        TitleScene.Child(art, "candyTrainPos", 8, -1);
        foreach (string name in new[] { "displayPic", "newspaperPic", "bg", "trainHouse", "monitor", "desk" })
        {
            Sprite(art, name);
        }
        Button(art, "redDot", 0, 2);
        // redDotPos01 to redDotPos12 all sit at (0, 2), the red dot's own place.
        for (int i = 1; i <= 12; i++)
        {
            TitleScene.Child(art, string.Format("redDotPos{0:00}", i), 0, 2);
        }

        GameObject ui = TitleScene.UIRoot();
        TitleScene.Child(ui, "GameMenu").AddComponent<UIWidget>();
        GameObject uiLayer = TitleScene.Child(ui, "UiLayer");
        uiLayer.AddComponent<UIPanel>();
        TitleScene.Child(Button(uiLayer, "build_button", -4, 4), "point");
        // Builds CandyBubble, SignBubble and PaperBubble, each in its own panel and hidden at the
        // start.
        foreach (string name in new[] { "Candy", "Sign", "Paper" })
        {
            GameObject layer = TitleScene.Child(ui, name + "BubbleLayer");
            layer.AddComponent<UIPanel>();
            GameObject bubble = Button(layer, name + "Bubble", -2, 4);
            bubble.AddComponent<P101CandyBubble>();
            bubble.SetActive(false);
        }
        GameObject deco = TitleScene.Child(ui, "DecoUILayer");
        string[] decoNames = { "phone", "monitor", "desk" };
        for (int slot = 0; slot < 3; slot++)
        {
            for (int i = 1; i <= 7; i++)
            {
                // Three rows of seven buttons: phone01 to phone07 at y = 6, monitor01 to monitor07
                // at y = 7 and desk01 to desk07 at y = 8, with x from -3 to 3.
                Button(deco, string.Format("{0}{1:00}", decoNames[slot], i), i - 4, 6 + slot);
            }
        }
        Button(deco, "close", 5, 6);
        // P101DecoUI is added once all 21 buttons and close exist, and the layer is hidden
        // afterwards.
        deco.AddComponent<P101DecoUI>();
        deco.SetActive(false);
        GameObject level = TitleScene.Child(ui, "LevelUILayer", -6, 4);
        TitleScene.Child(level, "heart");
        TitleScene.Child(level, "heartNum").AddComponent<UILabel>();
        level.AddComponent<LevelUI>();
        GameObject phoneLayer = TitleScene.Child(ui, "phoneLayer");
        phoneLayer.AddComponent<Animator>();
        phoneLayer.AddComponent<UIPanel>();
        TitleScene.Child(phoneLayer, "portrait").AddComponent<UISprite>();
        // The phone dialog's five tappable parts sit in a row at y = -4, with x from -2 to 6.
        Button(phoneLayer, "dialogSmall", -2, -4);
        Button(phoneLayer, "okBtn", 0, -4);
        Button(phoneLayer, "closeBtn", 2, -4);
        Button(phoneLayer, "dialogOutMask", 4, -4);
        Button(phoneLayer, "dialogBig", 6, -4);
    }
}
