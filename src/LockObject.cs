using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an item as locked until the key in GetFreeKey is unlocked: the free keys are open from
/// the start, the others once the store's "GetAll" item has been bought.
/// </summary>
public class LockObject : MonoBehaviour
{
    // The sign page gives the first two items of each kind.
    static readonly HashSet<string> mFreeKeys = new HashSet<string>
    {
        "13:board:1", "13:board:2", "13:frame:1", "13:frame:2",
        "13:paster:1", "13:paster:2", "13:text:1", "13:text:2"
    };

    public string GetFreeKey;

    public bool IsLocked
    {
        get { return !mFreeKeys.Contains(GetFreeKey) && !SoltaRex.IsInAppPurchased(StoreTemplate.Tem("GetAll").IapId); }
    }
}
