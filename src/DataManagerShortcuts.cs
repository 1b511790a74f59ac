/*
 * Keeps a dictionary of named values for each GameObject in a ConditionalWeakTable, made on first
 * access and kept only while that GameObject's C# object is reachable. The Component overloads
 * forward to the component's gameObject. The position and scale helpers store transform values
 * under fixed keys. Their getters unbox the stored value, so each needs a matching Save call
 * first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// User data attached to objects by key, and saved positions and scales of game objects. A
/// component's data is its game object's; the data goes with the object.
/// </summary>
public static class DataManagerShortcuts
{
    /// <summary>
    /// The table matches keys by reference rather than Unity's ==, so a destroyed object keeps its
    /// data while its C# object is still referenced.
    /// </summary>
    static readonly ConditionalWeakTable<GameObject, Dictionary<string, object>> mUserData = new ConditionalWeakTable<GameObject, Dictionary<string, object>>();

    const string SavedPositionKey = "SavedPosition";
    const string SavedLocalPositionKey = "SavedLocalPosition";
    const string SavedLocalScaleKey = "SavedLocalScale";

    static Dictionary<string, object> UserData(GameObject go)
    {
        // GetOrCreateValue adds an empty dictionary on first use, so even reads and Contains
        // checks attach one.
        return mUserData.GetOrCreateValue(go);
    }

    public static void SaveUserData(GameObject go, string key, object value)
    {
        UserData(go)[key] = value;
    }

    public static void SaveUserData(Component c, string key, object value)
    {
        SaveUserData(c.gameObject, key, value);
    }

    // null when nothing is saved under the key.
    public static object GetUserData(GameObject go, string key)
    {
        object value;
        // A stored null reads the same as a missing key; ContainsUserData tells them apart.
        return UserData(go).TryGetValue(key, out value) ? value : null;
    }

    public static object GetUserData(Component c, string key)
    {
        return GetUserData(c.gameObject, key);
    }

    public static bool ContainsUserData(GameObject go, string key)
    {
        return UserData(go).ContainsKey(key);
    }

    public static bool ContainsUserData(Component c, string key)
    {
        return ContainsUserData(c.gameObject, key);
    }

    public static void RemoveUserData(GameObject go, string key)
    {
        UserData(go).Remove(key);
    }

    public static void SaveCurrentPosition(GameObject go)
    {
        // World position, unlike the local values saved below.
        SaveUserData(go, SavedPositionKey, go.transform.position);
    }

    public static Vector3 GetSavedPositon(GameObject go)
    {
        // With nothing saved, the null from GetUserData fails to unbox to Vector3 and throws a
        // NullReferenceException.
        return (Vector3)GetUserData(go, SavedPositionKey);
    }

    public static void SaveCurrentLocalPosition(GameObject go)
    {
        SaveUserData(go, SavedLocalPositionKey, go.transform.localPosition);
    }

    public static Vector3 GetSavedLocalPositon(GameObject go)
    {
        // ContainsSavedLocalPositon lets callers check before this throws.
        return (Vector3)GetUserData(go, SavedLocalPositionKey);
    }

    public static bool ContainsSavedLocalPositon(GameObject go)
    {
        return ContainsUserData(go, SavedLocalPositionKey);
    }

    public static void SaveCurrentLocalScale(GameObject go)
    {
        SaveUserData(go, SavedLocalScaleKey, go.transform.localScale);
    }

    public static Vector3 GetSavedLocalScale(GameObject go)
    {
        return (Vector3)GetUserData(go, SavedLocalScaleKey);
    }

    public static bool ContainsSavedLocalScale(GameObject go)
    {
        return ContainsUserData(go, SavedLocalScaleKey);
    }

    public static void DeleteSavedLocalScale(GameObject go)
    {
        // Removing a key that was never saved does nothing.
        RemoveUserData(go, SavedLocalScaleKey);
    }
}
