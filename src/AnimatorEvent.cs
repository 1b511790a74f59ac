using UnityEngine;

/// <summary>
/// Forwards animation clip events of an Animator to a delegate, with the event name. Each clip
/// event calls OnAnimationEvent with its name as the string argument.
/// </summary>
public class AnimatorEvent : MonoBehaviour
{
    public delegate void AnimationEventDelegate(Animator animator, string eventName);

    public AnimationEventDelegate animationEvent;

    public void OnAnimationEvent(string eventName)
    {
        if (animationEvent != null)
        {
            animationEvent(GetComponent<Animator>(), eventName);
        }
    }
}
