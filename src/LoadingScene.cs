using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes to another scene behind a loading transition: the loading prefab is made and kept across
/// the load, FadeIn covers the screen, the scene loads, FadeOut uncovers it, and then the new
/// page's OnFinishLoading runs.
/// </summary>
public class LoadingScene
{
    static LoadingFade mFade;

    public static bool IsLoading
    {
        get { return mFade != null; }
    }

    // The transition starts after delay seconds.
    public static void GotoScene(string sceneName, string loadingName, float delay = 0)
    {
        GameObject go = Object.Instantiate(Resources.Load<GameObject>("UI/GeneralUI/Prefabs/" + loadingName));
        Object.DontDestroyOnLoad(go);
        LoadingFade fade = go.GetComponent<LoadingFade>();
        mFade = fade;
        fade.Init();
        DOTween.Sequence().AppendInterval(delay).AppendCallback(delegate
        {
            fade.FadeIn(delegate
            {
                fade.StartCoroutine(LoadAndFadeOut(fade, sceneName));
            });
        });
    }

    static IEnumerator LoadAndFadeOut(LoadingFade fade, string sceneName)
    {
        yield return SceneManager.LoadSceneAsync(sceneName);
        fade.FadeOut(delegate
        {
            Object.Destroy(fade.gameObject);
            mFade = null;
            PBase page = Object.FindObjectOfType<PBase>();
            if (page != null)
            {
                page.gameObject.SendMessage("OnFinishLoading");
            }
        });
    }
}
