/*
 * Drives the P013 sign-making scene through the test host with pointer presses, moves and
 * releases, timed runs and fired animation events, then checks the resulting objects and the
 * recorded host events. Every test starts from a reset host with the P013 scene registered. Step
 * chains a layer's in event, a Drag, the next button and the out event, and the tests call it for
 * layers in the order 0 to 3. The first test follows the whole path from the hub's bubble back to
 * the hub's display. The other tests cover strip scrolling, locked items, misplaced drops and the
 * sticker handles.
 */
using static TitleScene;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P013Tests
{
    /// <summary>
    /// These are world points after the UI root's 0.01 scale. The board is 4 wide and centred on x
    /// = 0, so x = -1 is the middle of its left half and x = 1 the middle of its right half.
    /// </summary>
    static readonly Vector3 Sign = new Vector3(0, 1, 0);
    static readonly Vector3 Opaque = new Vector3(-1, 1, 0);
    static readonly Vector3 Transparent = new Vector3(1, 1, 0);

    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a freshly reset host with the
    /// scene and prefabs registered again.
    /// </summary>
    public P013Tests()
    {
        UnityHost.Reset();
        P013Scene.Register();
    }

    static P013 Page
    {
        // The page is looked up anew on each use, since loading a scene replaces the page object.
        get { return Object.FindObjectOfType<P013>(); }
    }

    static Transform Board()
    {
        // Returns the first child under the sign layer whose name starts with "Board", which is
        // where a placed board's clone ends up, named like "Board2(Clone)".
        return HfUtils.GetChildrenByNameStartsWith(Page.m_SignLayer.transform, "Board")[0];
    }

    // Up out of the strip, a pause while the clone catches up with the finger, then the drop.
    static void Drag(GameObject item, Vector3 to)
    {
        UnityHost.Press(item.transform.position);
        UnityHost.Move(to);
        UnityHost.Run(0.3f);
        UnityHost.Release(to);
        UnityHost.Run(0.5f);
    }

    // The layer's in clip, a drop of the item, the next button and the out clip.
    static void Step(int layer, string item, Vector3 to)
    {
        GameObject layerGo = UI(P013Scene.Layers[layer]);
        // Only the paster layer has its own clip names, and the board, frame and text layers all
        // use the Board ones. For the frame layer, the expected event therefore reads "animator
        // FrameUILayer BoardUILayer@Out".
        string clip = layer == 2 ? "Paster" : "Board";
        UnityHost.ClipEvent(layerGo, "OnAnimationEvent", clip + "In");
        Drag(CandyUtils.FindGameObject(layerGo, item), to);
        UnityHost.Tap(UI("next"));
        // The next button is expected to start the out clip, and the out event is then fired here,
        // as the in event was.
        Assert.Contains("animator " + layerGo.name + " " + clip + "UILayer@Out", UnityHost.Events);
        UnityHost.ClipEvent(layerGo, "OnAnimationEvent", clip + "Out");
    }

    [Fact]
    public void TheSignMadeFromTheHubIsEngravedSavedAndShownAtTheDisplay()
    {
        P101Scene.Register();
        // Today's bonus is marked as taken, and the two prefs set up the hub for this test. With
        // nextBubble at 1 the SignBubble is tapped here, while the P014 tests set it to 2 and tap
        // PaperBubble.
        Singleton<GameManager>.Instance.SetGetBonusToday();
        PlayerPrefs.SetInt("firstFinishGame", 2);
        PlayerPrefs.SetInt("nextBubble", 1);
        UnityHost.LoadScene("P101Main");
        UnityHost.Tap(UI("SignBubble"));
        UnityHost.Run(3);
        Assert.Equal("P013Makesign", SceneManager.GetActiveScene().name);

        // The board and the frame are dropped on the sign, the sticker on the board's opaque left
        // half and the text on the sign again.
        Step(0, "board2", Sign);
        Assert.Equal("Board2(Clone)", Board().name);
        Assert.True(Board().Find("boardshadow").gameObject.activeSelf);
        Step(1, "frame1", Sign);
        Assert.Equal("frame1", Board().Find("frame").GetComponent<UISprite>().spriteName);
        Step(2, "paster1", Opaque);
        Assert.Equal(Board().Find("pasterLayer/icon(Clone)").gameObject, Object.FindObjectOfType<RotateScaleBox>().targetGo);
        Step(3, "text1", Sign);
        Transform text = Board().Find("textPanel/candytext");
        // Choosing text1 sets candytext1_1 on the text sprite and candytext1_2 on its text child.
        Assert.Equal("candytext1_1", text.GetComponent<UISprite>().spriteName);
        Assert.Equal("candytext1_2", text.Find("text").GetComponent<UISprite>().spriteName);

        // The hand reaches the first point in 1 s and engraves the 0.5-unit stroke in 2 s.
        UnityHost.Run(3.1f);
        // The 3.1 s run covers the 1 s reach plus the 2 s stroke with 0.1 s to spare, and a
        // fillAmount of 1 to two decimals means the stroke is fully drawn.
        Assert.Equal(1, text.Find("text").GetComponent<UISprite>().fillAmount, 2);
        // The board's animator is still off right after the engraving, but it is on 2 s later.
        Assert.False(Board().GetComponent<Animator>().enabled);
        UnityHost.Run(2);
        Assert.True(Board().GetComponent<Animator>().enabled);
        UnityHost.Run(3.1f);
        Texture2D saved = CandyUtils.GetTextureFrom("p013_sign");
        // The saved texture has the board sprite's 400 by 200 pixel size, not its scaled world
        // size.
        Assert.Equal(400, saved.width);
        Assert.Equal(200, saved.height);
        Assert.Equal("p013_sign", GameObject.Find("Loading2(Clone)").transform.Find("icon").GetComponent<SpriteRenderer>().sprite.name);

        UnityHost.Run(3);
        Assert.Equal("P101Main", SceneManager.GetActiveScene().name);
        Assert.Equal("p013_sign", CandyUtils.FindGameObject("Art", "displayPic").GetComponent<SpriteRenderer>().sprite.name);
        // The change-decoration effect must sit at the display's position, and its particle play
        // must be recorded.
        Assert.Equal(CandyUtils.FindGameObject("Art", "display").transform.position, GameObject.Find("P101_changedeco(Clone)").transform.position);
        Assert.Contains("particle P101_changedeco(Clone) play", UnityHost.Events);
    }

    // The board layer in, after its strip's auto-scroll.
    static GameObject LoadBoardStep()
    {
        UnityHost.LoadScene("P013Makesign");
        GameObject layer = UI("BoardUILayer");
        UnityHost.ClipEvent(layer, "OnAnimationEvent", "BoardIn");
        // The 5.1 s run lets the strip's auto-scroll finish before any item position is read.
        UnityHost.Run(5.1f);
        return layer;
    }

    [Fact]
    public void StripDragsScrollLockedItemsRefuseAndDropsBesideTheSignFlyBack()
    {
        GameObject layer = LoadBoardStep();
        Transform clones = UI("clonePanel").transform;
        Transform strip = layer.transform.Find("strip");
        GameObject board1 = CandyUtils.FindGameObject(layer, "board1");
        GameObject board3 = CandyUtils.FindGameObject(layer, "board3");

        // Along the strip the drag scrolls it and ends as no tap.
        Vector3 start = board1.transform.position;
        UnityHost.Press(start);
        // The move is mostly sideways (0.5 left, 0.2 up), so it is taken as a scroll. The item
        // moves with the strip by exactly -0.5 in x, and no clone or board appears.
        UnityHost.Move(start + new Vector3(-0.5f, 0.2f, 0));
        Assert.Equal(-0.5f, board1.transform.position.x - start.x, 3);
        // The release lands on the item where it now is, yet it still must not count as a tap.
        UnityHost.Release(board1.transform.position);
        UnityHost.Run(0.5f);
        Assert.Equal(0, clones.childCount);
        Assert.Empty(HfUtils.GetChildrenByNameStartsWith(Page.m_SignLayer.transform, "Board"));

        // A locked item keeps its place until everything is bought.
        Drag(board3, Sign);
        Assert.Equal(0, clones.childCount);
        Assert.Empty(HfUtils.GetChildrenByNameStartsWith(Page.m_SignLayer.transform, "Board"));
        // A refused drag leaves the locked item's icon at unit scale.
        Assert.Equal(Vector3.one, board3.transform.Find("icon").localScale);

        // Beside the sign the clone flies back to its icon.
        UnityHost.Press(board1.transform.position);
        // The point (4, 1) lies outside both the board and the collision box, which reach only to
        // x = 2 and x = 2.5.
        UnityHost.Move(Sign + new Vector3(4, 0, 0));
        // While the drag lasts, the clone sits in clonePanel, and 0.5 s after the release it is
        // gone.
        Assert.Equal(1, clones.childCount);
        UnityHost.Release(Sign + new Vector3(4, 0, 0));
        UnityHost.Run(0.5f);
        Assert.Equal(0, clones.childCount);
        Assert.Empty(HfUtils.GetChildrenByNameStartsWith(Page.m_SignLayer.transform, "Board"));

        // After the GetAll purchase and its callback, a plain tap on board3 places it without any
        // drag, and the next button shows.
        SoltaRex.SetInAppPurchased(StoreTemplate.Tem("GetAll").IapId, true);
        Store.NotifyPurchasedCallback();
        UnityHost.Tap(board3);
        UnityHost.Run(0.5f);
        Assert.Equal("Board3(Clone)", Board().name);
        Assert.True(UI("next").activeSelf);
    }

    [Fact]
    public void StickersStayOnlyOverTheOpaqueBoardAndTheirHandlesTurnAndScaleThem()
    {
        LoadBoardStep();
        Step(0, "board1", Sign);
        Step(1, "frame1", Sign);
        GameObject layer = UI("PasterUILayer");
        UnityHost.ClipEvent(layer, "OnAnimationEvent", "PasterIn");
        GameObject paster1 = CandyUtils.FindGameObject(layer, "paster1");
        Transform pasters = Board().Find("pasterLayer");

        // Transparent lies on the board's right half, so a drop there leaves no sticker.
        Drag(paster1, Transparent);
        Assert.Null(pasters.Find("icon(Clone)"));
        Drag(paster1, Opaque);
        Transform sticker = pasters.Find("icon(Clone)");
        RotateScaleBox box = Object.FindObjectOfType<RotateScaleBox>();
        Assert.Equal(sticker.gameObject, box.targetGo);

        // The corner handle dragged twice as far out, then a quarter turn about the centre.
        Vector3 scale = sticker.localScale;
        Vector3 centre = sticker.position;
        // Child 3 of the box is used as the corner handle, and its offset from the sticker's
        // centre is the vector scaled and turned below.
        Vector3 corner = box.transform.GetChild(3).position - centre;
        UnityHost.Press(centre + corner);
        // Moving the handle out to twice its offset doubles the sticker's scale.
        UnityHost.Move(centre + corner * 2);
        // (-y, x) is the offset turned 90 degrees anticlockwise at the same doubled length. The
        // scale therefore stays doubled while the z angle becomes 90.
        UnityHost.Move(centre + new Vector3(-corner.y, corner.x, 0) * 2);
        UnityHost.Release(centre + new Vector3(-corner.y, corner.x, 0) * 2);
        Assert.Equal(scale.x * 2, sticker.localScale.x, 3);
        Assert.Equal(90, sticker.eulerAngles.z, 1);

        // Moved over the board's transparent half, the sticker is removed with its box.
        UnityHost.Press(centre);
        UnityHost.Move(Transparent);
        UnityHost.Release(Transparent);
        // The 0.1 s run lets the sticker and its box be removed before both are checked.
        UnityHost.Run(0.1f);
        Assert.Null(pasters.Find("icon(Clone)"));
        Assert.Null(Object.FindObjectOfType<RotateScaleBox>());
    }
}
