using System;
using UnityEngine;

/// <summary>
/// Guide mask that highlights a target object and reports a click on it: the mask prefab is laid
/// over the target under UI Root, and a tap on it runs the callback and takes the mask away.
/// </summary>
public class GuideMask : MonoBehaviour
{
    Action mClickCallback;

    public static GuideMask LoadGuideMask(GameObject target)
    {
        GameObject go = Common.InstantiateDump("UI/GeneralUI/Prefabs/GuideMask", GameObject.Find("UI Root"));
        go.transform.position = target.transform.position;
        return go.GetComponent<GuideMask>();
    }

    void Awake()
    {
        gameObject.AddComponent<NGUIEventDelegate>().OnSingleClick += OnMaskClick;
    }

    public void SetMaskClickCallback(Action callback)
    {
        mClickCallback = callback;
    }

    void OnMaskClick(NGUIEventDelegate sender)
    {
        Destroy(gameObject);
        if (mClickCallback != null)
        {
            mClickCallback();
        }
    }
}
