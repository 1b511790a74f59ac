using UnityEngine;

/// <summary>
/// Forwards animation clip events of an Animator to a delegate, with the event name.
/// </summary>
public class AnimatorEvent : MonoBehaviour
{
    public delegate void AnimationEventDelegate(Animator animator, string eventName);

    public AnimationEventDelegate animationEvent;
}
