using UnityEngine;

/// <summary>
/// The house level-up layer; Show opens it and OnLevelUpEnd is raised when it ends.
/// </summary>
public class LevelupLayer : MonoBehaviour
{
    public event System.Action OnLevelUpEnd;

    public static LevelupLayer Show()
    {
        throw new System.NotImplementedException();
    }
}
