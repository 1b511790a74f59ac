using UnityEngine;

/// <summary>
/// Boss appearance effect; shows a chosen boss and reports when the effect has finished.
/// </summary>
public class BossEffect : MonoBehaviour
{
    public void SetFinishCallBack(System.Action callback)
    {
        throw new System.NotImplementedException();
    }

    public void ChangeBoss(int bossId)
    {
        throw new System.NotImplementedException();
    }
}
