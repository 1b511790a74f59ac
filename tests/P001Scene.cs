/*
 * These helpers register with UnityHost the ufo asset and the "P001Fly1" scene that the P001 tests
 * load, building the scene's UI, art, obstacle templates and candy in code. Register must run
 * before the scene loads. The builder then runs at every load, so each load gets new objects and
 * the learning and level names given to Register. The templates sit under an inactive "Obstacle"
 * node, so their colliders and components stay out of play.
 */
using System.Collections.Generic;
using Cinemachine;
using Spine.Unity;
using UnityEngine;

// The host's part for the flying course: its scene, the obstacle templates and the ufo prefab.
// The house blocks the lower lane; the sign (a post with a shaking board) and the speed-up stand
// in the upper lane; the speed-up's collider is offset by 0.5.
public static class P001Scene
{
    /// <summary>
    /// This is the y of the upper lane. The sign and speed-up templates stand at it, and the tests
    /// drag or tap to it to move the candy up.
    /// </summary>
    public const float Lane = 2.5f;

    /// <summary>
    /// Each template gets a box 2 wide with the given height and horizontal offset, plus component
    /// T. The speed-up's offset of 0.5 is what the tests see as a width of 1.5.
    /// </summary>
    static GameObject Template<T>(GameObject parent, string name, float y, float height, float offset = 0) where T : P001Obstacle
    {
        GameObject go = TitleScene.Child(parent, name, 0, y);
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, height);
        box.offset = new Vector2(offset, 0);
        go.AddComponent<T>();
        return go;
    }

    /// <summary>
    /// Each call builds a new list from the names, so the two configs share no list.
    /// </summary>
    static P001LevelConfig Level(string[] names)
    {
        return new P001LevelConfig { level = new List<string>(names) };
    }

    public static void Register(string[] learning, params string[] level)
    {
        // The loading prefabs let the transition into this scene play.
        TitleScene.RegisterLoadingPrefabs();
        UnityHost.RegisterAsset("UI/P001Fly1/Prefabs/ufo", delegate
        {
            GameObject ufo = new GameObject("ufo");
            ufo.AddComponent<SkeletonAnimation>();
            return ufo;
        });
        UnityHost.RegisterScene("P001Fly1", delegate
        {
            GameObject ui = TitleScene.UIRoot();
            TitleScene.Child(ui, "GameMenu");
            // The tests expect the candy icon to end at x 400, this bar's width.
            TitleScene.Child(ui, "progressbar2").AddComponent<UISprite>().width = 400;
            TitleScene.Child(ui, "candyicon").AddComponent<UISprite>();
            TitleScene.Child(TitleScene.Child(ui, "Screen_Top"), "ufo").AddComponent<UISprite>();
            TitleScene.Child(ui, "handTip").AddComponent<UISprite>().gameObject.AddComponent<FingerMoveTip>();
            TitleScene.Child(ui, "circleTip").AddComponent<UISprite>().gameObject.AddComponent<FingerCircleTip>();
            foreach (string name in new[] { "StartEffect", "FinishEffect", "tips1Text", "tips2Text" })
            {
                TitleScene.Child(ui, name).AddComponent<UILabel>().gameObject.SetActive(false);
            }
            GameObject art = new GameObject("Art");
            GameObject camera = TitleScene.Child(art, "Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            GameObject game = P101Scene.Button(art, "Game", 0, 0);
            // The wide box puts the Game button under every press along the course.
            game.GetComponent<BoxCollider2D>().size = new Vector2(1000, 100);
            game.AddComponent<PolygonCollider2D>();
            TitleScene.Child(game, "Level");
            GameObject obstacles = TitleScene.Child(art, "Obstacle");
            obstacles.SetActive(false);
            Template<P001Obstacle>(obstacles, "house", -1.5f, 4);
            GameObject board = TitleScene.Child(Template<P001Sign>(obstacles, "sign", Lane, 2), "board");
            board.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
            board.AddComponent<Animator>();
            Template<P001Speedup>(obstacles, "speedup", Lane, 2, 0.5f);
            TitleScene.Child(art, "bgMask").AddComponent<Animator>().gameObject.SetActive(false);
            GameObject candy = TitleScene.Child(art, "candyLayer");
            GameObject vcam = TitleScene.Child(art, "vcam");
            vcam.AddComponent<CinemachineVirtualCamera>().Follow = candy.transform;
            vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();

            GameObject page = new GameObject("PBase");
            // The page starts inactive so both level configs are set before Unity wakes it;
            // SetActive(true) then runs its Awake.
            page.SetActive(false);
            P001Fly fly = page.AddComponent<P001Fly>();
            fly.learningLevel = Level(learning);
            fly.levelList = new List<P001LevelConfig> { Level(level) };
            page.SetActive(true);

            // The candy's own component is added only after the page is active, so the page wakes
            // first.
            candy.AddComponent<BoxCollider2D>().isTrigger = true;
            candy.AddComponent<Rigidbody2D>().gravityScale = 0;
            candy.AddComponent<Animator>();
            TitleScene.Child(candy, "shield").AddComponent<Animator>();
            candy.AddComponent<P001Candy>();
        });
    }
}
