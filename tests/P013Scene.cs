/*
 * Registers with the test host the loading prefabs, three numbered board and hand-point prefabs,
 * and a builder for the P013 scene. Register must run before the scene is loaded, because the
 * prefab factories and Build run only when the host calls them. Build creates the objects and
 * stores them in the P013 component's fields, so the page uses the same layer objects that the
 * tests later look up by name.
 */
using UnityEngine;

// The host's part for P013: its scene (the four layers with their strips of items, the sign with
// its collision box, the laser hand, the screenshot camera) and the board and hand-point prefabs.
// The UI root scales NGUI's pixels by 0.01: the sign is at (0, 1), 4 by 2, opaque on its left half.
public static class P013Scene
{
    /// <summary>
    /// The order matters: Build stores index 0 to 3 as the board, frame, paster and text layers and
    /// derives item names from these strings, and the tests pick layers by this index.
    /// </summary>
    public static readonly string[] Layers = { "BoardUILayer", "FrameUILayer", "PasterUILayer", "TextUILayer" };

    /// <summary>
    /// Makes a named child through TitleScene.Child and gives it a UISprite. It returns the child
    /// rather than the sprite, so callers can keep nesting under it.
    /// </summary>
    static GameObject Sprite(GameObject parent, string name)
    {
        GameObject go = TitleScene.Child(parent, name);
        go.AddComponent<UISprite>();
        return go;
    }

    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        // One texture is shared by every board made from these prefabs, and only its left pixel is
        // set to white here.
        Texture2D texture = new Texture2D(2, 1);
        texture.SetPixel(0, 0, Color.white);
        for (int n = 1; n <= 3; n++)
        {
            // This is declared inside the loop, so each delegate keeps its own number and the
            // prefabs are named Board1 to Board3 and handpoint1 to handpoint3, rather than all
            // taking the last value.
            string number = n.ToString();
            UnityHost.RegisterAsset("UI/P013Makesign/Prefabs/Board" + number, delegate
            {
                GameObject go = new GameObject("Board" + number);
                // The board's animator starts disabled, and the hub test checks that it is on only
                // some time after the text is engraved.
                go.AddComponent<Animator>().enabled = false;
                UISprite board = Sprite(go, "board").GetComponent<UISprite>();
                // 400 by 200 pixels become 4 by 2 units under the root's 0.01 scale, which is also
                // the size the saved sign texture is expected to have.
                board.width = 400;
                board.height = 200;
                board.mainTexture = texture;
                foreach (string name in new[] { "boardshadow", "boardback", "frame" })
                {
                    Sprite(go, name);
                }
                TitleScene.Child(go, "pasterLayer");
                GameObject text = Sprite(TitleScene.Child(go, "textPanel"), "candytext");
                Sprite(text, "text");
                Sprite(text, "textshadow");
                return go;
            });
            UnityHost.RegisterAsset("UI/P013Makesign/Prefabs/handpoint" + number, delegate
            {
                GameObject go = new GameObject("handpoint" + number);
                // The two points lie 50 pixels apart, which is 0.5 units after scaling: the stroke
                // length the hub test times.
                TitleScene.Child(go, "point1", -25, 0);
                TitleScene.Child(go, "point2", 25, 0);
                return go;
            });
        }
        UnityHost.RegisterScene(Singleton<GameManager>.Instance.GetSceneName(PageNumber.P013), Build);
    }

    static void Build()
    {
        P013 page = new GameObject("PBase").AddComponent<P013>();
        new GameObject("screenShot").AddComponent<GameObjectScreenShot>();
        GameObject ui = TitleScene.UIRoot();
        P101Scene.Button(TitleScene.Child(ui, "GameMenu"), "next", 500, 300);
        page.m_SignLayer = TitleScene.Child(ui, "signLayer", 0, 100);
        page.m_CollisionBox = TitleScene.Child(ui, "collisionBox", 0, 100).AddComponent<BoxCollider2D>();
        // Centred with the sign at (0, 1), 500 by 300 pixels span x from -2.5 to 2.5 and y from
        // -0.5 to 2.5 once scaled, a little wider than the 4 by 2 board.
        page.m_CollisionBox.size = new Vector2(500, 300);
        page.m_HandLayer = TitleScene.Child(ui, "hand", 0, -400);
        GameObject laser = Sprite(page.m_HandLayer, "laser");
        GameObject particle = TitleScene.Child(laser, "p013_laser");
        particle.AddComponent<ParticleSystem>();
        TitleScene.Child(particle, "cricle");
        GameObject[] layers = new GameObject[4];
        for (int k = 0; k < 4; k++)
        {
            layers[k] = TitleScene.Child(ui, Layers[k]);
            layers[k].AddComponent<Animator>();
            layers[k].AddComponent<AnimatorEvent>();
            // Each strip shows its three items side by side in its own place.
            GameObject strip = TitleScene.Child(layers[k], "strip", 700 * k - 1050, -250);
            strip.AddComponent<UIPanel>().SetRect(0, 0, 400, 100);
            strip.AddComponent<UIScrollView>();
            // "BoardUILayer" gives "board", so the items are named board1 to board3, frame1 to
            // frame3, paster1 to paster3 and text1 to text3.
            string kind = Layers[k].Replace("UILayer", "").ToLower();
            for (int i = 1; i <= 3; i++)
            {
                GameObject item = P101Scene.Button(strip, kind + i, 150 * i - 300, 0);
                item.AddComponent<LockObject>();
                Sprite(item, "icon");
            }
            // The layer is deactivated only after its strip and items are built, so it starts
            // hidden with all its children in place.
            layers[k].SetActive(false);
        }
        page.m_BoardUILayer = layers[0];
        page.m_FrameUILayer = layers[1];
        page.m_PasterUILayer = layers[2];
        page.m_TextUILayer = layers[3];
        // The scale is set last, after every position above has been given in pixels, and the
        // tests work in the resulting units.
        ui.transform.localScale = new Vector3(0.01f, 0.01f, 1);
    }
}
