/*
 * Tests the NPC preview page. Tapping changeNpc shows exactly one scaled model, and changeCloth
 * changes that model's skin. Without the buttons, the page opens with its camera enabled and an
 * empty panel.
 */
using Spine.Unity;
using UnityEngine;
using Xunit;

public class TestNpcTests
{
    public TestNpcTests()
    {
        UnityHost.Reset();
        TestNpcScene.Register();
    }

    [Fact]
    public void ChangeNpcShowsOneModelAndChangeClothRedressesIt()
    {
        UnityHost.LoadScene("TestNpc");
        // Two taps still leave only one child under Panel, so each new model replaces the one
        // before it.
        UnityHost.Tap(GameObject.Find("changeNpc"));
        UnityHost.Tap(GameObject.Find("changeNpc"));
        Transform panel = GameObject.Find("Panel").transform;
        Assert.Equal(1, panel.childCount);
        GameObject model = panel.GetChild(0).gameObject;
        Assert.Contains(model.name.Replace("(Clone)", ""), new[] { "baker", "doctor", "farmer", "painter", "pilot", "sailor", "teacher" });
        // The model is scaled to 100 inside the panel.
        Assert.Equal(100, model.transform.localScale.x);

        UnityHost.Tap(GameObject.Find("changeCloth"));
        Assert.NotEqual("cloth01", model.GetComponent<SkeletonAnimation>().initialSkinName);
    }

    [Fact]
    public void ThePageStartsWithoutItsButtons()
    {
        UnityHost.LoadScene("TestNpcBare");
        UnityHost.Run(0.5f);
        // After 0.5 s the camera takes taps, and no model is shown yet.
        Assert.True(GameObject.Find("Camera").GetComponent<UICamera>().enabled);
        Assert.Equal(0, GameObject.Find("Panel").transform.childCount);
    }
}
