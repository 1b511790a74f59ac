using Spine.Unity;
using UnityEngine;

// The host's part for the training menu: its scene, with the twelve game icons along the scroll
// view, the candy and the back button.
public static class P102Scene
{
    public static void Register()
    {
        UnityHost.RegisterScene("P102MainTraining", Build);
    }

    static void Build()
    {
        new GameObject("PBase").AddComponent<P102MainTraining>();
        GameObject candy = TitleScene.Child(new GameObject("Art"), "candy");
        candy.AddComponent<SkeletonAnimation>().state.SetAnimation(0, "aniIdle", false);
        candy.AddComponent<P101TrainingCandy>();

        GameObject ui = TitleScene.UIRoot();
        GameObject level = TitleScene.Child(ui, "LevelUILayer", -400, 300);
        TitleScene.Child(level, "heart");
        TitleScene.Child(level, "heartNum").AddComponent<UILabel>();
        level.AddComponent<LevelUI>();
        TitleScene.Child(ui, "TouchMask").AddComponent<UIWidget>();
        P101Scene.Button(TitleScene.Child(ui, "GameMenu"), "back", 450, 300);
        GameObject view = TitleScene.Child(ui, "Scroll View");
        view.AddComponent<UIPanel>();
        view.AddComponent<UIScrollView>();
        GameObject icons = TitleScene.Child(view, "gameIcon");
        icons.AddComponent<Animator>();
        // The strip starts at the view's left edge (the screen is 1024 wide) and runs past its right.
        for (int i = 1; i <= 12; i++)
        {
            TitleScene.Child(P101Scene.Button(icons, string.Format("gameIcon{0:00}", i), 200 * i - 662, 0), "lock");
        }
    }
}
