using UnityEngine;

// The host's part for the debug menu: a scene with the screen's centre it opens in, the menu
// and its row.
public static class TestGameMenuScene
{
    public static void Register()
    {
        TitleScene.RegisterLoadingPrefabs();
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/TestMenuLayer", delegate
        {
            GameObject go = new GameObject("TestMenuLayer");
            go.AddComponent<UIPanel>();
            TitleScene.Child(go, "Table").AddComponent<UITable>();
            P101Scene.Button(go, "Close", 500, 0);
            go.AddComponent<TestGameMenu>();
            return go;
        });
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/TestMenuSp", delegate
        {
            GameObject go = new GameObject("TestMenuSp");
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<UISprite>();
            TitleScene.Child(go, "name").AddComponent<UILabel>();
            return go;
        });
        UnityHost.RegisterScene("TestMenu", delegate
        {
            TitleScene.Child(TitleScene.UIRoot(), "Screen_Center");
        });
    }
}
