using UnityEngine;

/// <summary>
/// Marks an item as locked until the key in GetFreeKey is unlocked.
/// </summary>
public class LockObject : MonoBehaviour
{
    public string GetFreeKey;
}
