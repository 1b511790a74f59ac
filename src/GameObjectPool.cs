using UnityEngine;

/// <summary>
/// Pools of reusable game objects by index; hands out active instances and takes them back.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    public GameObject GetGameObject(int poolIndex)
    {
        throw new System.NotImplementedException();
    }

    public void RecycleGameObject(int poolIndex, GameObject go)
    {
        throw new System.NotImplementedException();
    }
}
