using UnityEngine;

public class CreateShield : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var shield = animator.transform.Find("shieldFollower/ghostshield");
        var sp = shield.GetComponent<Spine.Unity.SkeletonAnimation>();
        
        // The first time through, the shield is switched on and only idles; later entries replay
        // the show animation before idling again.
        if (!shield.gameObject.activeSelf)
        {
            shield.gameObject.SetActive(true);
            sp.state.AddAnimation(0,"aniShieldidle", true, 0);
        }
        else
        {
            sp.state.ClearTracks();
            sp.state.SetAnimation(0,"aniShieldshow", false);
            sp.state.AddAnimation(0,"aniShieldidle", true, 0);
        }
    }
}
