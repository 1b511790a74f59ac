/*
 * Registers the NPC preview's seven model prefabs and two versions of its scene, one with the
 * changeNpc and changeCloth buttons and one without them. Each prefab starts in cloth01 and lists
 * three cloth skins.
 */
using Spine.Unity;
using UnityEngine;

// The host's part for the NPC preview: its scene, with or without its two buttons, and the seven
// model prefabs.
public static class TestNpcScene
{
    public static void Register()
    {
        // The casts 1 to 7 cover the ModelName values, and each one's name string forms both the
        // asset path and the object's name.
        for (int i = 1; i <= 7; i++)
        {
            string name = NpcBase.GetModelNameStr((NpcBase.ModelName)i);
            // name is declared inside the loop body, so each delegate captures its own value.
            UnityHost.RegisterAsset("Spine/npc/Perfabs/" + name, delegate
            {
                GameObject go = new GameObject(name);
                go.AddComponent<SkeletonAnimation>().initialSkinName = "cloth01";
                go.AddComponent<NpcModel>().clothSkins = new[] { "cloth01", "cloth02", "cloth03" };
                return go;
            });
        }
        // TestNpcBare builds the same page without its two buttons.
        UnityHost.RegisterScene("TestNpc", delegate { Build(true); });
        UnityHost.RegisterScene("TestNpcBare", delegate { Build(false); });
    }

    static void Build(bool withButtons)
    {
        new GameObject("PBase").AddComponent<TestNpc>();
        GameObject ui = TitleScene.UIRoot();
        TitleScene.Child(ui, "Panel");
        if (withButtons)
        {
            P101Scene.Button(ui, "changeNpc", -2, 0);
            P101Scene.Button(ui, "changeCloth", 2, 0);
        }
    }
}
