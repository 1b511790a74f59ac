using UnityEngine;

/// <summary>
/// User data attached to objects by key, and saved positions and scales of game objects.
/// </summary>
public static class DataManagerShortcuts
{
    public static void SaveUserData(GameObject go, string key, object value)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveUserData(Component c, string key, object value)
    {
        throw new System.NotImplementedException();
    }

    public static object GetUserData(GameObject go, string key)
    {
        throw new System.NotImplementedException();
    }

    public static object GetUserData(Component c, string key)
    {
        throw new System.NotImplementedException();
    }

    public static bool ContainsUserData(GameObject go, string key)
    {
        throw new System.NotImplementedException();
    }

    public static bool ContainsUserData(Component c, string key)
    {
        throw new System.NotImplementedException();
    }

    public static void RemoveUserData(GameObject go, string key)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveCurrentPosition(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static Vector3 GetSavedPositon(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveCurrentLocalPosition(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static Vector3 GetSavedLocalPositon(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static bool ContainsSavedLocalPositon(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static void SaveCurrentLocalScale(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static Vector3 GetSavedLocalScale(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static bool ContainsSavedLocalScale(GameObject go)
    {
        throw new System.NotImplementedException();
    }

    public static void DeleteSavedLocalScale(GameObject go)
    {
        throw new System.NotImplementedException();
    }
}
