using Spine.Unity;
using UnityEngine;
using UnityEngine.Playables;

// The host's part for the title page: its scene, the toolbar prefab and the loading prefabs, as
// the editor's assets would hold them. Shared by the tests and the example.
public static class TitleScene
{
    public const string TitleAnimation = "aniIn";

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    // An object under UI Root, found by name.
    public static GameObject UI(string name)
    {
        return CandyUtils.FindGameObject("UI Root", name);
    }

    // A UI root with the camera whose UICamera dispatches taps.
    public static GameObject UIRoot()
    {
        GameObject root = new GameObject("UI Root");
        GameObject camera = Child(root, "Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<UICamera>();
        return root;
    }

    public static void RegisterLoadingPrefabs()
    {
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/Loading1", delegate
        {
            GameObject go = new GameObject("Loading1");
            go.AddComponent<Animator>();
            go.AddComponent<Loading1>();
            return go;
        });
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/Loading2", delegate
        {
            GameObject go = new GameObject("Loading2");
            go.AddComponent<Animator>();
            GameObject icon = Child(go, "icon");
            icon.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("UI/GeneralUI/Sprite/loadingIcon");
            icon.transform.eulerAngles = new Vector3(0, 0, 30);
            go.AddComponent<Loading2>();
            return go;
        });
    }

    // The title scene: the page, the intro timeline with a pair of title tracks per language,
    // the title skeleton playing its intro, and the hidden start button with its particle.
    public static void Register(float timelineSeconds)
    {
        RegisterLoadingPrefabs();
        UnityHost.RegisterAsset("UI/GeneralUI/Prefabs/HomeToolbar", delegate
        {
            GameObject go = new GameObject("HomeToolbar");
            go.AddComponent<HomeToolbar>();
            return go;
        });
        UnityHost.RegisterScene("P201Scene", delegate
        {
            new GameObject("PBase").AddComponent<P201Scene>();
            UIRoot();
            GameObject art = new GameObject("Art");
            PlayableDirector director = art.AddComponent<PlayableDirector>();
            director.playOnAwake = false;
            director.playableAsset = UnityHost.Timeline(timelineSeconds, "titleState", "title_active", "titleState_cn", "title_active_cn");
            Child(art, "title").AddComponent<SkeletonAnimation>().state.SetAnimation(0, TitleAnimation, false);
            GameObject front = new GameObject("frontLayer");
            GameObject start = Child(front, "start", 0, -2);
            start.AddComponent<UISprite>().depth = 10;
            start.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            start.SetActive(false);
            Child(front, "p201_start").AddComponent<ParticleSystem>();
        });
    }
}
