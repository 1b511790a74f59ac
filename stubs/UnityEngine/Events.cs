// Stand-in for Unity's UnityEngine.Events.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}

// Unity's uGUI namespace: imported by the scripts, no type of it used.
namespace UnityEngine.UI
{
}
