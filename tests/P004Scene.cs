using Spine.Unity;
using UnityEngine;

// The host's part for P004: its scene (the candy with its ray followers, nine spawn points, the
// boss node, the bar, the boss-in effect, the hint mask over the boss) and the boss and fireball
// layout prefabs; the ghosts and rays are P003's, and the hub is empty.
public static class P004Scene
{
    static void Prefab(string name, System.Action<GameObject> build)
    {
        UnityHost.RegisterAsset("UI/P004Ghost2/Prefabs/" + name, delegate
        {
            GameObject go = new GameObject(name);
            build(go);
            return go;
        });
    }

    public static void Register()
    {
        P003Scene.Register();
        for (int i = 1; i <= 3; i++)
        {
            Prefab("ghostBoss" + i, go =>
            {
                UnityHost.AddStateBehaviour(go.AddComponent<Animator>(), "CreateShield", new CreateShield());
                go.AddComponent<AnimatorEvent>();
                go.AddComponent<BoxCollider2D>();
                GameObject shield = TitleScene.Child(TitleScene.Child(go, "shieldFollower"), "ghostshield");
                shield.AddComponent<SkeletonAnimation>();
                shield.SetActive(false);
            });
        }
        // Easy layouts hold two fireballs, normal three, hard four.
        foreach (string layout in new[] { "easy1", "normal1", "normal2", "normal3", "hard1", "hard2", "hard3", "hard4", "hard5" })
        {
            Prefab(layout, go =>
            {
                go.AddComponent<AnimatorEvent>();
                for (int f = 0; f < (layout[0] == 'e' ? 2 : layout[0] == 'n' ? 3 : 4); f++)
                {
                    GameObject fire = TitleScene.Child(go, "fire" + f, f * 2 - 3, 0);
                    fire.AddComponent<SpriteRenderer>();
                    fire.AddComponent<BoxCollider2D>();
                    TitleScene.Child(fire, "ghostFireSk").AddComponent<SkeletonAnimation>();
                }
            });
        }
        UnityHost.RegisterScene("P004Ghost2", Build);
        UnityHost.RegisterScene("P101Main", delegate { });
    }

    static void Build()
    {
        P004 page = new GameObject("PBase").AddComponent<P004>();
        GameObject ui = TitleScene.UIRoot();
        page.m_UI_Bar = TitleScene.Child(ui, "bar");
        page.m_UI_Bar.AddComponent<Animator>();
        TitleScene.Child(page.m_UI_Bar, "bar").AddComponent<UITexture>().width = 400;
        TitleScene.Child(page.m_UI_Bar, "healthdown").AddComponent<ParticleSystem>();
        TitleScene.Child(page.m_UI_Bar, "ufoicon").AddComponent<UISprite>();
        page.m_UI_Bar.SetActive(false);
        page.m_UI_BossIn = TitleScene.Child(ui, "bossIn");
        TitleScene.Child(page.m_UI_BossIn, "boss").AddComponent<UISprite>();
        page.m_UI_BossIn.AddComponent<BossEffect>();
        page.m_UI_BossIn.SetActive(false);
        page.m_UI_Success = TitleScene.Child(ui, "success");
        page.m_UI_Success.SetActive(false);
        page.m_FingerHint = TitleScene.Child(ui, "finger");
        page.m_FingerHint.SetActive(false);

        GameObject art = P003Scene.Art(page, 9);
        page.m_BossNode = TitleScene.Child(art, "bossNode", 0, 1);
        TitleScene.Child(page.m_BossNode, "lights").SetActive(false);
        // Drawn over the boss: while it shows, its trigger takes every tap.
        page.m_HintMask = TitleScene.Child(art, "hintMask");
        page.m_HintMask.AddComponent<SpriteRenderer>();
        TitleScene.Child(page.m_HintMask, "trigger").AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
        page.m_HintMask.SetActive(false);
    }
}
