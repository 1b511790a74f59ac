using UnityEngine;

/// <summary>
/// Data passed to EventListener_NGUI handlers: the listener and the touch position and movement in
/// world space.
/// </summary>
public class EventData_NGUI
{
    public EventListener_NGUI listener;
    public Vector3 worldPosition;
    public Vector3 deltaInWorld;
}
