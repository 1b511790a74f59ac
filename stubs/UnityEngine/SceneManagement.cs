// Stand-in for Unity's scene loading (UnityEngine.SceneManagement). Scenes are assets: the host
// registers a builder per scene name (UnityHost.RegisterScene). A load takes effect at the start of
// the next frame: the current scene's objects are destroyed, except those kept with
// DontDestroyOnLoad, and the builder makes the new ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    /// <summary>
    /// A scene carries only its name here.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> sBuilders = new Dictionary<string, Action>();
        static readonly List<KeyValuePair<string, LoadSceneMode>> sPending = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<AsyncOperation> sOperations = new List<AsyncOperation>();
        internal static string sActive = "";

        public static Scene GetActiveScene()
        {
            return new Scene { name = sActive };
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // An unregistered name throws here. Unity logs this error and loads nothing, without
            // throwing.
            if (!sBuilders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
            AsyncOperation op = new AsyncOperation();
            sPending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
            sOperations.Add(op);
            return op;
        }

        internal static void LoadPending()
        {
            while (sPending.Count > 0)
            {
                KeyValuePair<string, LoadSceneMode> load = sPending[0];
                AsyncOperation op = sOperations[0];
                sPending.RemoveAt(0);
                sOperations.RemoveAt(0);
                if (load.Value == LoadSceneMode.Single)
                {
                    foreach (GameObject root in Engine.sRoots.ToArray())
                    {
                        if (!root.mDontDestroy)
                        {
                            Engine.DestroyNow(root);
                        }
                    }
                    sActive = load.Key;
                }
                UnityHost.Trace("scene " + load.Key);
                List<GameObject> before = new List<GameObject>(Engine.sRoots);
                Engine.sSuspend++;
                try
                {
                    sBuilders[load.Key]();
                }
                finally
                {
                    Engine.sSuspend--;
                }
                foreach (GameObject root in Engine.sRoots.ToArray())
                {
                    if (!before.Contains(root))
                    {
                        Engine.Activate(root);
                    }
                }
                op.isDone = true;
            }
        }

        internal static void Reset()
        {
            sBuilders.Clear();
            sPending.Clear();
            sOperations.Clear();
            sActive = "";
        }
    }
}
