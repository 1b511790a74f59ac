using UnityEngine;

/// <summary>
/// The one instance of T, made on first use on an object that is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    static T mInstance;

    public static T Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                mInstance = go.AddComponent<T>();
            }
            return mInstance;
        }
    }
}
