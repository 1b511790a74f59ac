using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of reusable game objects by index, one prefab per slot: hands out active instances and
/// takes them back inactive under the pool.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    public List<GameObject> m_Prefabs = new List<GameObject>();
    readonly Dictionary<int, List<GameObject>> mFree = new Dictionary<int, List<GameObject>>();

    public GameObject GetGameObject(int poolIndex)
    {
        List<GameObject> free = Free(poolIndex);
        GameObject go;
        if (free.Count > 0)
        {
            go = free[free.Count - 1];
            free.RemoveAt(free.Count - 1);
        }
        else
        {
            go = Instantiate(m_Prefabs[poolIndex], transform, false);
        }
        go.SetActive(true);
        return go;
    }

    // An object already given back stays given back once.
    public void RecycleGameObject(int poolIndex, GameObject go)
    {
        List<GameObject> free = Free(poolIndex);
        if (free.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        go.transform.parent = transform;
        free.Add(go);
    }

    List<GameObject> Free(int poolIndex)
    {
        if (!mFree.ContainsKey(poolIndex))
        {
            mFree[poolIndex] = new List<GameObject>();
        }
        return mFree[poolIndex];
    }
}
