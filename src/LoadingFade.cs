using Candy;
using UnityEngine;

/// <summary>
/// Base of the loading transitions (Loading1, Loading2): FadeIn covers the screen before a scene
/// loads and FadeOut uncovers it afterwards; each calls back when it is done.
/// </summary>
public abstract class LoadingFade : MonoBehaviour
{
    public abstract void Init();

    public abstract void FadeIn(ED_Void callback);

    public abstract void FadeOut(ED_Void callback);
}
