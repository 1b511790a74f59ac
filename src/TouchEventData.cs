using UnityEngine;

/// <summary>
/// Data passed to TouchEventTrigger handlers: the touch position in world space and the trigger.
/// </summary>
public class TouchEventData
{
    public Vector3 worldPosition;
    public TouchEventTrigger trigger;
}
