// A plain stand-in for the company's platform SDK (SoltaRex): find helpers, prefab instantiation
// and the record of in-app purchases.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds go through WJUtils, prefabs load from Resources under the parent, and purchased IDs live
/// in a set that UnityHost's reset empties.
/// </summary>
public static class SoltaRex
{
    static readonly HashSet<string> sPurchased = new HashSet<string>();

    static SoltaRex()
    {
        UnityHost.Resetting += sPurchased.Clear;
    }

    public static GameObject FindGameObjectByName(GameObject root, string name)
    {
        return WJUtils.FindGameObjectByName(root, name);
    }

    public static GameObject FindGameObjectByNameInAllChildren(GameObject root, string name)
    {
        return WJUtils.FindGameObjectByNameInAllChildren(root, name);
    }

    public static GameObject InstantiatePrefab(string path, GameObject parent)
    {
        return NGUITools.AddChild(parent, Resources.Load<GameObject>(path));
    }

    public static bool IsInAppPurchased(string iapId)
    {
        return sPurchased.Contains(iapId);
    }

    public static void SetInAppPurchased(string iapId, bool purchased)
    {
        if (purchased)
        {
            sPurchased.Add(iapId);
        }
        else
        {
            sPurchased.Remove(iapId);
        }
    }
}
