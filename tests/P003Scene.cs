using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

// The host's part for P003: its scene (the candy with its ray followers, the spawn points, the hint
// mask over them) and the ghost, mask and ray prefabs; P004 and the training menu are empty.
public static class P003Scene
{
    public static P003.ConfigInfo Wave(int ghosts, int masks, float durationTime)
    {
        return new P003.ConfigInfo { ghostAmount = ghosts, maskAmount = masks, appearRamdomTime = 1, durationTime = durationTime, delayTime = 0.5f };
    }

    static void Prefab(string name, System.Func<GameObject, GameObject> build)
    {
        UnityHost.RegisterAsset("UI/P003Ghost1/Prefabs/" + name, delegate { return build(new GameObject(name)); });
    }

    public static void Register(params P003.ConfigInfo[] waves)
    {
        TitleScene.RegisterLoadingPrefabs();
        foreach (string ray in new[] { "rayL", "rayR" })
        {
            Prefab(ray, go =>
            {
                go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(8, 256), new Rect(0, 0, 8, 256), Vector2.zero);
                return go;
            });
        }
        for (int i = 1; i <= 6; i++)
        {
            Prefab("ghost" + i, go =>
            {
                go.AddComponent<SkeletonAnimation>();
                go.AddComponent<BoxCollider2D>();
                go.AddComponent<MeshRenderer>();
                TitleScene.Child(go, "maskNode");
                return go;
            });
        }
        Prefab("ghostmask", go =>
        {
            go.AddComponent<SkeletonAnimation>();
            go.AddComponent<MeshRenderer>();
            return go;
        });
        UnityHost.RegisterScene("P003Ghost1", delegate { Build(waves); });
        UnityHost.RegisterScene("P004Ghost2", delegate { });
        UnityHost.RegisterScene("P102MainTraining", delegate { });
    }

    // The art both ghost pages look up: the game node, the candy between its ray followers and
    // end points, and the spawn points in a row.
    public static GameObject Art(dynamic page, int points)
    {
        GameObject art = new GameObject("Art");
        page.m_GameNode = TitleScene.Child(art, "gameNode");
        GameObject candyNode = TitleScene.Child(art, "candyNode", 0, -3);
        page.m_Candy = TitleScene.Child(candyNode, "candy");
        page.m_Candy.AddComponent<Animator>();
        page.m_RayFollowerL = TitleScene.Child(candyNode, "followerL", -1, 0);
        page.m_RayFollowerR = TitleScene.Child(candyNode, "followerR", 1, 0);
        page.m_RayEndPoint1 = TitleScene.Child(candyNode, "endPoint1");
        page.m_RayEndPoint2 = TitleScene.Child(candyNode, "endPoint2");
        page.m_GhostPostionTransfomList = new List<Transform>();
        for (int i = 0; i < points; i++)
        {
            page.m_GhostPostionTransfomList.Add(TitleScene.Child(art, "pos" + i, i * 2 - points + 1, 2).transform);
        }
        return art;
    }

    static void Build(P003.ConfigInfo[] waves)
    {
        P003 page = new GameObject("PBase").AddComponent<P003>();
        page.m_Config = new List<P003.ConfigInfo>(waves);
        GameObject ui = TitleScene.UIRoot();
        page.m_UI_Start = TitleScene.Child(ui, "start");
        page.m_UI_Finish = TitleScene.Child(ui, "finish");
        page.m_UI_Start.SetActive(false);
        page.m_UI_Finish.SetActive(false);
        page.m_UI_Number = TitleScene.Child(ui, "number");
        page.m_UI_Number.AddComponent<UILabel>();

        GameObject art = Art(page, 8);
        // Drawn over the ghosts: while it shows, its trigger takes every tap.
        page.m_HintMask = TitleScene.Child(art, "hintMask");
        page.m_HintMask.AddComponent<SpriteRenderer>();
        TitleScene.Child(page.m_HintMask, "trigger").AddComponent<BoxCollider2D>().size = new Vector2(40, 40);
        page.m_HintMask.SetActive(false);
    }
}
