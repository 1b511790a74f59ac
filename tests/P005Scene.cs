/*
 * Registers the P005 scene and its prefabs with the test host. The house holds a junk node, two
 * candy points and a trash object. There is a blank tile and five junk tiles, each with a node
 * holding a piece, a shadow and a line particle, plus a line sprite. Build fills sixteen grid
 * configs with their hint paths, then adds the hidden start and finish UI, the art with the candy
 * and finger, and a tagged main camera. The scene is built when the host loads "P005Clean1", and
 * the P101Main scene is registered empty as the end of the battle.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

// The host's part for P005: its scene (the candy, the finger, the main camera, sixteen tiny rooms
// with their hint paths) and the house, junk and line prefabs; the hub is empty.
public static class P005Scene
{
    /// <summary>
    /// These are shorthands for the grid statuses used in the configs below.
    /// </summary>
    static readonly Fill.GridStatus A = Fill.GridStatus.ACTIVE, N = Fill.GridStatus.NORMAL, B = Fill.GridStatus.BLANK;

    static void Prefab(string name, System.Func<GameObject, GameObject> build)
    {
        // Each builder gets a fresh object named after its asset, under the P005Clean1 prefab
        // path.
        UnityHost.RegisterAsset("UI/P005Clean1/Prefabs/" + name, delegate { return build(new GameObject(name)); });
    }

    /// <summary>
    /// The blank tile and the five junk tiles share this sprite renderer and 2D box collider.
    /// </summary>
    static GameObject Tile(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        return go;
    }

    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        Prefab("house", go =>
        {
            TitleScene.Child(go, "junkNode");
            TitleScene.Child(go, "candyPoint1", -2, 0);
            TitleScene.Child(go, "candyPoint2", 2, 0);
            GameObject trash = TitleScene.Child(go, "trash2a", 3, -2);
            TitleScene.Child(trash, "trash2b");
            TitleScene.Child(trash, "centerPoint");
            return go;
        });
        Prefab("junksBlank", Tile);
        for (int i = 1; i <= 5; i++)
        {
            Prefab("junks" + i, go =>
            {
                TitleScene.Child(Tile(go), "node");
                TitleScene.Child(go.transform.Find("node").gameObject, "piece");
                TitleScene.Child(go, "shadow");
                TitleScene.Child(go, "p005_line").AddComponent<ParticleSystem>();
                return go;
            });
        }
        Prefab("line", go =>
        {
            // The line is an 8×64 texture whose sprite pivot, Vector2.zero, is its bottom-left
            // corner.
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(8, 64), new Rect(0, 0, 8, 64), Vector2.zero);
            return go;
        });
        UnityHost.RegisterScene("P005Clean1", Build);
        UnityHost.RegisterScene("P101Main", delegate { });
    }

    static void Build()
    {
        P005 page = new GameObject("PBase").AddComponent<P005>();
        page.m_ConfigList = new List<P005.ConfigInfo>();
        page.m_PathConfig = new List<P005.PathInfo>();
        // Even configs, the tutorial among them, are a row of three; odd ones a 2×2 square with a hole.
        for (int i = 0; i < 16; i++)
        {
            bool row = i % 2 == 0;
            // A row config is width 3 with [A, N, N] and path 0, 1, 2. A square config is width 2
            // with [A, N, B, N], giving A N over B N. Its path 0, 1, 3 goes right, then down past
            // the hole at 2.
            page.m_ConfigList.Add(new P005.ConfigInfo { gridWidth = row ? 3 : 2, infos = row ? new List<Fill.GridStatus> { A, N, N } : new List<Fill.GridStatus> { A, N, B, N } });
            page.m_PathConfig.Add(new P005.PathInfo { path = row ? new List<int> { 0, 1, 2 } : new List<int> { 0, 1, 3 } });
        }
        GameObject ui = TitleScene.UIRoot();
        page.m_UI_Start = TitleScene.Child(ui, "start");
        page.m_UI_Finish = TitleScene.Child(ui, "finish");
        page.m_UI_Start.SetActive(false);
        page.m_UI_Finish.SetActive(false);

        page.m_Art = new GameObject("Art");
        page.m_CandyPosition = TitleScene.Child(page.m_Art, "candyPosition", -3, 0);
        TitleScene.Child(page.m_CandyPosition, "candy").AddComponent<SkeletonAnimation>();
        page.m_FingerSprite = TitleScene.Child(page.m_Art, "finger").AddComponent<SpriteRenderer>();
        // Camera.main finds this camera by its MainCamera tag, and P005Tests reads its position.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    }
}
