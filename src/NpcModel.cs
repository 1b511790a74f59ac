using UnityEngine;

/// <summary>
/// An NPC model whose look can be changed at random.
/// </summary>
public class NpcModel : MonoBehaviour
{
    public void RandomChange()
    {
        throw new System.NotImplementedException();
    }
}
