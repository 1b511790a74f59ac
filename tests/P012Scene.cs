/*
 * Registers the P012 bubble scene with the test host: four colour balls, the "top" and "dot"
 * prefabs, the scene itself and an empty training menu. Build adds a pool holding the dot prefab,
 * a touch area covering the screen, and the bar, boss-in and success UI, all hidden. It then adds
 * the art. The boss node sits at (0, 1) with the boss and the bobble node under it, hidden and
 * with its animator off. Below are the candy, the ball follower and the shoot point, then the dots
 * and fall nodes, and three walls.
 */
using Spine.Unity;
using UnityEngine;

// The host's part for P012: the boss with its bubble grid, the candy and its shoot point below,
// the walls, the touch area, the bar, the dot pool and the bubble prefabs; the training menu is
// empty.
public static class P012Scene
{
    /// <summary>
    /// P012Tests uses this prefix to load the red ball directly.
    /// </summary>
    public const string Prefabs = "UI/P012Bubble2/Prefabs/";

    static void Prefab(string name, System.Action<GameObject> build)
    {
        UnityHost.RegisterAsset(Prefabs + name, delegate
        {
            GameObject go = new GameObject(name);
            build(go);
            return go;
        });
    }

    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        foreach (string colour in new[] { "red", "green", "purple", "yellow" })
        {
            Prefab(colour, go =>
            {
                // Component.tag sets the GameObject's tag, and the tests read it to know the held
                // ball's colour.
                go.AddComponent<P012Ball>().tag = colour;
                go.AddComponent<SkeletonAnimation>();
                go.AddComponent<MeshRenderer>();
                // The trigger collider and a rigidbody with zero gravity let a ball move and touch
                // other balls without falling.
                go.AddComponent<CircleCollider2D>().isTrigger = true;
                go.AddComponent<Rigidbody2D>().gravityScale = 0;
            });
        }
        Prefab("top", go => go.AddComponent<CircleCollider2D>());
        Prefab("dot", go => { });
        UnityHost.RegisterScene("P012Bubble2", Build);
        UnityHost.RegisterScene("P102MainTraining", delegate { });
    }

    static void Build()
    {
        P012 page = new GameObject("PBase").AddComponent<P012>();
        // The pool is given the dot prefab, loaded back from the asset just registered; aiming
        // dots show up under the dots node.
        new GameObject("pool").AddComponent<GameObjectPool>().m_Prefabs.Add(Resources.Load<GameObject>(Prefabs + "dot"));

        GameObject ui = TitleScene.UIRoot();
        page.m_TouchEventArea = P101Scene.Button(ui, "touchArea", 0, 0);
        // A 40×40 collider makes any drag near the screen land on the touch area.
        page.m_TouchEventArea.GetComponent<BoxCollider2D>().size = new Vector2(40, 40);
        page.m_UI_Bar = TitleScene.Child(ui, "uiBar");
        page.m_UI_Bar.AddComponent<Animator>();
        TitleScene.Child(page.m_UI_Bar, "bar").AddComponent<UITexture>();
        TitleScene.Child(page.m_UI_Bar, "healthdown").AddComponent<ParticleSystem>();
        page.m_UI_BossIn = TitleScene.Child(ui, "bossIn");
        page.m_UI_BossIn.AddComponent<BossEffect>();
        page.m_UI_Success = TitleScene.Child(ui, "success");
        page.m_UI_Success.AddComponent<SuccessEffect>();
        foreach (GameObject go in new[] { page.m_UI_Bar, page.m_UI_BossIn, page.m_UI_Success })
        {
            go.SetActive(false);
        }

        GameObject art = new GameObject("Art");
        page.m_BossNode = TitleScene.Child(art, "bossNode", 0, 1);
        page.m_BossNode.AddComponent<Animator>().enabled = false;
        GameObject boss = TitleScene.Child(page.m_BossNode, "popBoss");
        boss.AddComponent<SkeletonAnimation>();
        TitleScene.Child(boss, "p012_bossDie").SetActive(false);
        page.m_BobbleNode = TitleScene.Child(page.m_BossNode, "bobbleNode");
        page.m_BossNode.SetActive(false);
        page.m_Candy = TitleScene.Child(art, "candy", -2, -8);
        page.m_Candy.AddComponent<SkeletonAnimation>();
        page.m_BallFollower = TitleScene.Child(art, "ballFollower", -1, -7.5f);
        page.m_ShootPoint = TitleScene.Child(art, "shootPoint", 0, -8);
        page.m_DotsNode = TitleScene.Child(art, "dots");
        page.m_FallNode = TitleScene.Child(art, "fall");
        // The side walls stand at x −8 and 8, and the top is at y 10. The bank shot in P012Tests
        // aims at the core mirrored about x 7.
        TitleScene.Child(art, "left", -8, 0).AddComponent<BoxCollider2D>().size = new Vector2(1, 40);
        TitleScene.Child(art, "right", 8, 0).AddComponent<BoxCollider2D>().size = new Vector2(1, 40);
        TitleScene.Child(art, "top", 0, 10).AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
    }
}
