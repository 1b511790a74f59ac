using UnityEngine;

/// <summary>
/// The candy character model on the main page, with a shadow that can be hidden.
/// </summary>
public class CandyModel : MonoBehaviour
{
    public void HideShadow(bool hide)
    {
        transform.Find("shadow").gameObject.SetActive(!hide);
    }
}
