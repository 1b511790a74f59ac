using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers: random picks from lists, numbers parsed from object names, child lookups by name
/// and evenly spaced points along a polyline.
/// </summary>
public static class HfUtils
{
    // count distinct items in random order; a count past the list's size takes the whole list.
    public static List<T> GetRandomListFromList<T>(List<T> list, int count)
    {
        List<T> pool = new List<T>(list);
        List<T> picked = new List<T>();
        while (picked.Count < count && pool.Count > 0)
        {
            int index = Random.Range(0, pool.Count);
            picked.Add(pool[index]);
            pool.RemoveAt(index);
        }
        return picked;
    }

    // The first run of digits in the string, e.g. "ghostBoss2(Clone)" gives 2; -1 when there is none.
    public static int GetNumberIntFromString(string s)
    {
        int start = 0;
        while (start < s.Length && !char.IsDigit(s[start]))
        {
            start++;
        }
        int end = start;
        while (end < s.Length && char.IsDigit(s[end]))
        {
            end++;
        }
        return end > start ? int.Parse(s.Substring(start, end - start)) : -1;
    }

    // An even chance.
    public static bool RandomProbability()
    {
        return RandomProbability(1, 2);
    }

    // True with a chance of numerator in denominator.
    public static bool RandomProbability(int numerator, int denominator)
    {
        return Random.Range(0, denominator) < numerator;
    }

    public static List<Transform> GetChildren(Transform parent)
    {
        return GetChildrenByNameStartsWith(parent, "");
    }

    public static List<Transform> GetChildrenByName(Transform parent, string name)
    {
        return GetChildren(parent).FindAll(t => t.name == name);
    }

    public static List<Transform> GetChildrenByNameStartsWith(Transform parent, string prefix)
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in parent)
        {
            if (child.name.StartsWith(prefix))
            {
                children.Add(child);
            }
        }
        return children;
    }

    public static List<Transform> GetChildrenByNameStartsWithRecursively(Transform parent, string prefix)
    {
        return Descendants(parent).FindAll(t => t.name.StartsWith(prefix));
    }

    public static List<Transform> GetChildrenByNameContainsRecursively(Transform parent, string part)
    {
        return Descendants(parent).FindAll(t => t.name.Contains(part));
    }

    public static Transform GetChildByNameRecursively(Transform parent, string name)
    {
        return Descendants(parent).Find(t => t.name == name);
    }

    // Every descendant, each before its own children.
    static List<Transform> Descendants(Transform parent)
    {
        List<Transform> descendants = new List<Transform>();
        foreach (Transform child in parent)
        {
            descendants.Add(child);
            descendants.AddRange(Descendants(child));
        }
        return descendants;
    }

    // Points every step along the polyline, measured along it from its first point; the last
    // point is in only when the length is a whole number of steps.
    public static List<Vector3> LerpPath(List<Vector3> path, float step)
    {
        List<Vector3> points = new List<Vector3>();
        float next = 0;
        float walked = 0;
        for (int i = 0; i + 1 < path.Count; i++)
        {
            float length = Vector3.Distance(path[i], path[i + 1]);
            while (next <= walked + length + 1e-4f)
            {
                points.Add(Vector3.MoveTowards(path[i], path[i + 1], next - walked));
                next += step;
            }
            walked += length;
        }
        return points;
    }
}
