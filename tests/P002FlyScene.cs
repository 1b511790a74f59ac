/*
 * These helpers register P002's assets and scenes with the host: three ufo and ball prefabs, an
 * arrow, the "P002Fly2" scene built by Build, the "P002Finish" success page and an empty
 * "P101Main". Prefab wraps each builder, so every load of an asset makes a new object named after
 * it. Build lays out the UI, the art, the two obstacle groups and the candy; the success page
 * holds a timeline of TimelineSeconds and a next button.
 */
using Cinemachine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;

// The host's part for P002, its prefabs and its success page; the hub is empty. Each obstacle
// group has one pattern, whose one ball flies 4 units down from under the ufo and back up into it.
public static class P002FlyScene
{
    /// <summary>
    /// The tests wait this long for the success page's timeline to end.
    /// </summary>
    public const float TimelineSeconds = 4;

    static void Prefab(string name, System.Action<GameObject> build)
    {
        UnityHost.RegisterAsset("UI/P002Fly2/Prefabs/" + name, delegate
        {
            GameObject go = new GameObject(name);
            build(go);
            return go;
        });
    }

    static GameObject Hidden(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = TitleScene.Child(parent, name, x, y);
        go.SetActive(false);
        return go;
    }

    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        for (int i = 1; i <= 3; i++)
        {
            // The loop variable is shared by every lambda, so a copy is taken to give each ufo its
            // own type from 1 to 3.
            int type = i;
            Prefab("Ufo" + i, go =>
            {
                go.AddComponent<SkeletonAnimation>();
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                P002Ufo ufo = go.AddComponent<P002Ufo>();
                ufo.UfoType = type;
                // With two lives, each ball that returns into the ufo costs half the health bar in
                // the tests.
                ufo.fullLife = 2;
                ufo.normalSpeed = 4;
            });
            Prefab("ball" + i, go =>
            {
                go.AddComponent<Animator>();
                go.AddComponent<CircleCollider2D>().radius = 0.25f;
                // With no gravity, the ball moves only where its path takes it.
                go.AddComponent<Rigidbody2D>().gravityScale = 0;
                go.AddComponent<P002Bullet>();
            });
        }
        Prefab("arrow", go => go.AddComponent<SpriteRenderer>());
        UnityHost.RegisterScene("P002Fly2", Build);
        UnityHost.RegisterScene("P002Finish", delegate
        {
            new GameObject("Art").AddComponent<PlayableDirector>().playableAsset = UnityHost.Timeline(TimelineSeconds);
            P101Scene.Button(TitleScene.Child(TitleScene.UIRoot(), "GameMenu"), "next", 5, -3);
            new GameObject("PBase").AddComponent<P002Finish>();
        });
        UnityHost.RegisterScene("P101Main", delegate { });
    }

    static void Build()
    {
        GameObject ui = TitleScene.UIRoot();
        GameObject bar = TitleScene.Child(ui, "bar");
        bar.AddComponent<UITexture>().width = 400;
        bar.AddComponent<HealthBarAnimation>();
        TitleScene.Child(ui, "healthdown").AddComponent<ParticleSystem>();
        TitleScene.Child(ui, "ufoicon").AddComponent<UISprite>();
        GameObject bossIn = Hidden(ui, "BossInEffect");
        TitleScene.Child(bossIn, "boss").AddComponent<UISprite>();
        bossIn.AddComponent<BossEffect>();
        Hidden(ui, "SuccessEffect").AddComponent<SuccessEffect>();
        GameObject tutorial = Hidden(ui, "tutorial");
        tutorial.AddComponent<BoxCollider2D>();
        tutorial.AddComponent<UILabel>().depth = 10;
        tutorial.AddComponent<Animator>();

        GameObject art = new GameObject("Art");
        GameObject camera = TitleScene.Child(art, "Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject vcam = TitleScene.Child(art, "vcam");
        vcam.AddComponent<CinemachineVirtualCamera>();
        vcam.AddComponent<CinemachineBasicMultiChannelPerlin>();
        GameObject game = P101Scene.Button(art, "Game", 0, 0);
        // The large trigger box catches touches anywhere on the play area.
        game.GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        game.GetComponent<BoxCollider2D>().isTrigger = true;
        game.GetComponent<UISprite>().depth = 0;
        TitleScene.Child(game, "ufo", 0, 3);
        TitleScene.Child(art, "Level");
        foreach (string group in new[] { "HitObstacle", "NoHitObstacle" })
        {
            // HitObstacle's pattern sits at x -2 and NoHitObstacle's at x 2, both at y 3. The
            // tests see the ball start at y 2 and drop to x -2.
            GameObject ball = TitleScene.Child(TitleScene.Child(TitleScene.Child(art, group), "pattern", group[0] == 'H' ? -2 : 2, 3), "ball");
            TitleScene.Child(ball, "0", 0, -1);
            TitleScene.Child(ball, "1", 0, -5);
            TitleScene.Child(ball, "2", 0.2f, 0);
        }
        // The icecream stays hidden until the ufo dies; the candy then flies out through it.
        GameObject icecream = Hidden(art, "icecream", 3, -4);
        icecream.AddComponent<BoxCollider2D>();
        icecream.AddComponent<P002Icecream>();

        // The candy wakes after the page, whose ufo takes it at once.
        GameObject candy = Hidden(art, "candy", -5.5f, -4);
        candy.AddComponent<BoxCollider2D>().isTrigger = true;
        candy.AddComponent<Rigidbody2D>().gravityScale = 0;
        candy.AddComponent<Animator>();
        TitleScene.Child(candy, "shield").AddComponent<Animator>();
        candy.AddComponent<P002Candy>();
        new GameObject("PBase").AddComponent<P002Fly>();
        candy.SetActive(true);
    }
}
