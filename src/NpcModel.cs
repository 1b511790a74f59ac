using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// An NPC model whose look can be changed at random: RandomChange dresses it in another of its
/// cloth skins.
/// </summary>
public class NpcModel : MonoBehaviour
{
    // The model's cloth skins, as its Spine data names them.
    public string[] clothSkins;

    public void RandomChange()
    {
        SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
        List<string> others = new List<string>(clothSkins);
        others.Remove(skeletonAnimation.initialSkinName);
        if (others.Count > 0)
        {
            skeletonAnimation.initialSkinName = others[Random.Range(0, others.Count)];
            skeletonAnimation.Initialize(true);
        }
    }
}
