/*
 * Tests the newspaper page as reached from the hub. Photos are taken in the hub and laid out by
 * the page, and the tests drag, tap and switch papers, then check the saved file and the move on
 * to the next scene. The constructor resets the host and registers the hub and the paper scene,
 * plus an empty P015Makepaper2 scene so that the page's move onward has a scene to load.
 */
using static TitleScene;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class P014Tests
{
    public P014Tests()
    {
        UnityHost.Reset();
        P101Scene.Register();
        P014Scene.Register();
        // An empty builder is enough here, since the test checks only the active scene's name.
        UnityHost.RegisterScene("P015Makepaper2", delegate { });
        Singleton<GameManager>.Instance.SetGetBonusToday();
    }

    /// <summary>
    /// Loads the hub and takes count photos through P101Main, so the photos exist before the paper
    /// scene opens.
    /// </summary>
    static void TakePhotos(int count)
    {
        UnityHost.LoadScene("P101Main");
        for (int i = 0; i < count; i++)
        {
            Object.FindObjectOfType<P101Main>().TakePhotoInGame();
        }
    }

    [Fact]
    public void PhotosFromTheGamesAreLaidOnTheChosenPaperWhichIsSavedAtTheEnd()
    {
        PlayerPrefs.SetInt("firstFinishGame", 2);
        PlayerPrefs.SetInt("nextBubble", 2);
        TakePhotos(2);
        UnityHost.Tap(UI("PaperBubble"));
        UnityHost.Run(2);
        Assert.Equal(P014Scene.Scene, SceneManager.GetActiveScene().name);
        P014Makepaper1 page = P014Makepaper1.instance;
        // Two photos fill TouchItems 0 and 1, and the second one shows PaperTexture2. The third
        // place stays hidden, and the no-photo sign stays off.
        Assert.Equal("PaperTexture2", page.TouchItems[1].GetComponent<UI2DSprite>().sprite2D.name);
        Assert.False(page.TouchItems[2].activeSelf);
        Assert.False(UI("nophoto").activeSelf);

        UnityHost.Tap(UI("rightarrow"));
        UnityHost.Run(0.5f);
        // The chosen paper index is saved in prefs, and paper1 replaces paper0.
        Assert.Equal(1, PlayerPrefs.GetInt("mLastPaperTypeIndex", 0));
        Assert.True(page.PaperType[1].activeSelf);
        Assert.False(page.PaperType[0].activeSelf);

        // A photo dragged onto a free slot stays in it.
        GameObject photo = page.TouchItems[0];
        // Child 2 is pos2, and the drop lands 0.2 units off its centre yet still goes into it.
        Transform slot = page.PaperType[1].transform.GetChild(2);
        UnityHost.Press(photo.transform.position);
        UnityHost.Move(slot.position + new Vector3(0.2f, 0, 0));
        UnityHost.Release(slot.position + new Vector3(0.2f, 0, 0));
        Assert.Equal(slot, photo.transform.parent);
        // A drag that ends in a slot must not open the photo panel.
        Assert.False(UI("photoLayer").activeSelf);

        // A tap opens the photo panel without ads or the next button; close brings them back.
        GameObject next = UI("next");
        UnityHost.Tap(page.TouchItems[1]);
        Assert.True(UI("photoLayer").activeSelf);
        Assert.False(next.activeSelf);
        // Opening the panel records HideAds and hides next, and closing it records ShowAds and
        // shows next again.
        Assert.Contains("sdk HideAds", UnityHost.Events);
        UnityHost.Tap(UI("ButtonShare"));
        Assert.Contains(UnityHost.Events, e => e.StartsWith("sdk SharePhoto"));
        UnityHost.Tap(UI("ButtonClose"));
        UnityHost.Run(0.5f);
        Assert.False(UI("photoLayer").activeSelf);
        Assert.True(next.activeSelf);
        Assert.Contains("sdk ShowAds", UnityHost.Events);

        UnityHost.Tap(next);
        UnityHost.Run(1);
        // One second after next, the paper is saved as p014_paper.png in persistentDataPath while
        // the scene stays. After 1.6 s more, the empty P015 scene is active.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "p014_paper.png")));
        Assert.Equal(P014Scene.Scene, SceneManager.GetActiveScene().name);
        UnityHost.Run(1.6f);
        Assert.Equal("P015Makepaper2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WithoutPhotosTheNoPhotoSignShows()
    {
        UnityHost.LoadScene(P014Scene.Scene);
        Assert.True(UI("nophoto").activeSelf);
        // With no photos taken, the page shows nophoto and records the p014_vo01 sound.
        Assert.Contains("sound p014_vo01", UnityHost.Events);
    }

    [Fact]
    public void TheSixthPhotoReplacesTheOldest()
    {
        // Five photos are taken at the default screen size and a sixth at 640 by 480, so the
        // widths tell them apart. PaperTexture1 then holds the 640-wide sixth photo, while
        // PaperTexture2 keeps an earlier 1024-wide one.
        TakePhotos(5);
        UnityHost.SetScreen(640, 480);
        TakePhotos(1);
        Assert.Equal(640, CandyUtils.GetTextureFrom("PaperTexture1").width);
        Assert.Equal(1024, CandyUtils.GetTextureFrom("PaperTexture2").width);
    }

    [Fact]
    public void APhotoDroppedAwayFromTheFreeSlotsGoesBack()
    {
        TakePhotos(1);
        UnityHost.LoadScene(P014Scene.Scene);
        GameObject photo = P014Makepaper1.instance.TouchItems[0];
        Vector3 start = photo.transform.position;
        UnityHost.Press(start);
        // The origin lies away from every slot, which are all at y = 2. The photo must therefore
        // return under photos to exactly its start point, without opening the panel.
        UnityHost.Move(new Vector3(0, 0, 0));
        UnityHost.Release(new Vector3(0, 0, 0));
        UnityHost.Run(0.5f);
        Assert.Equal("photos", photo.transform.parent.name);
        Assert.Equal(start, photo.transform.position);
        Assert.False(UI("photoLayer").activeSelf);
    }
}
