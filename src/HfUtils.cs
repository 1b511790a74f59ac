using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: random picks from lists, numbers parsed from object names, child lookups by name
/// and evenly spaced points along a polyline.
/// </summary>
public static class HfUtils
{
    public static List<T> GetRandomListFromList<T>(List<T> list, int count)
    {
        throw new System.NotImplementedException();
    }

    public static int GetNumberIntFromString(string s)
    {
        throw new System.NotImplementedException();
    }

    public static bool RandomProbability()
    {
        throw new System.NotImplementedException();
    }

    public static bool RandomProbability(int numerator, int denominator)
    {
        throw new System.NotImplementedException();
    }

    public static List<Transform> GetChildren(Transform parent)
    {
        throw new System.NotImplementedException();
    }

    public static List<Transform> GetChildrenByName(Transform parent, string name)
    {
        throw new System.NotImplementedException();
    }

    public static List<Transform> GetChildrenByNameStartsWith(Transform parent, string prefix)
    {
        throw new System.NotImplementedException();
    }

    public static List<Transform> GetChildrenByNameStartsWithRecursively(Transform parent, string prefix)
    {
        throw new System.NotImplementedException();
    }

    public static List<Transform> GetChildrenByNameContainsRecursively(Transform parent, string part)
    {
        throw new System.NotImplementedException();
    }

    public static Transform GetChildByNameRecursively(Transform parent, string name)
    {
        throw new System.NotImplementedException();
    }

    public static List<Vector3> LerpPath(List<Vector3> path, float step)
    {
        throw new System.NotImplementedException();
    }
}
