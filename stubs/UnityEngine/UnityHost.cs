// The host's part of the Unity stand-in: what the Unity player and the editor's assets would do.
// Only tests and the example call it: they register scenes and prefabs, step time, feed pointer
// input and animation clip events, and reset everything between runs. Nothing in src/ calls it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;

namespace UnityEngine
{
    public static class UnityHost
    {
        public const float FrameTime = 1f / 50;

        // What the stand-ins played: scenes, timelines, animator states, particles and sounds.
        public static readonly List<string> Events = new List<string>();
        public static event Action<string> Traced;
        // Stand-ins with state of their own clear it here.
        internal static event Action Resetting;

        internal static void Trace(string line)
        {
            Events.Add(line);
            if (Traced != null)
            {
                Traced(line);
            }
        }

        public static void Reset(int seed = 0)
        {
            Engine.DestroyAll();
            SceneManager.Reset();
            Resources.sAssets.Clear();
            Resources.sLoaded.Clear();
            PlayerPrefs.DeleteAll();
            Input.EndFrame();
            Spine.Animation.sDurations.Clear();
            Events.Clear();
            Traced = null;
            Time.time = Time.fixedTime = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Random.sRandom = new System.Random(seed);
            Application.systemLanguage = SystemLanguage.English;
            Screen.width = 1024;
            Screen.height = 768;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "candy-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            if (Resetting != null)
            {
                Resetting();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.sBuilders[name] = build;
        }

        // A prefab or other asset that Resources.Load finds under this path.
        public static void RegisterAsset(string path, Func<Object> build)
        {
            Resources.sAssets[path] = build;
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
            Frame();
        }

        public static void Frame()
        {
            Engine.Frame(FrameTime);
        }

        // Runs frames until the given unscaled time has passed.
        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime / 2;
            while (Time.unscaledTime < end)
            {
                Frame();
            }
        }

        // Pointer input at a world point; each call runs one frame.
        public static void Press(Vector3 worldPoint)
        {
            Pointer("press", worldPoint);
        }

        public static void Move(Vector3 worldPoint)
        {
            Pointer("move", worldPoint);
        }

        public static void Release(Vector3 worldPoint)
        {
            Pointer("release", worldPoint);
        }

        public static void Tap(GameObject target)
        {
            Press(target.transform.position);
            Release(target.transform.position);
        }

        static void Pointer(string kind, Vector3 worldPoint)
        {
            Input.sPointer.Add(new KeyValuePair<string, Vector3>(kind, worldPoint));
            Frame();
        }

        public static void KeyUp(KeyCode key)
        {
            Input.sKeysUp.Add(key);
            Frame();
        }

        // An animation clip's event: the named method on the animator's object.
        public static void ClipEvent(GameObject target, string method, object argument = null)
        {
            target.SendMessage(method, argument);
        }

        // A state behaviour of the animator's controller, on the state that the trigger enters.
        public static void AddStateBehaviour(Animator animator, string trigger, StateMachineBehaviour behaviour)
        {
            animator.mStateBehaviours.Add(new KeyValuePair<string, StateMachineBehaviour>(trigger, behaviour));
        }

        public static TimelineAsset Timeline(double duration, params string[] trackNames)
        {
            TimelineAsset timeline = new TimelineAsset { mDuration = duration };
            foreach (string name in trackNames)
            {
                timeline.mTracks.Add(new Track { name = name });
            }
            return timeline;
        }

        // The skin that the object's Spine skeleton shows.
        public static string Skin(GameObject go)
        {
            return go.GetComponent<Spine.Unity.SkeletonRenderer>().skeleton.mSkin;
        }

        // How long a Spine animation of that name lasts (1 s unless set).
        public static void SetAnimationDuration(string animation, float seconds)
        {
            Spine.Animation.sDurations[animation] = seconds;
        }

        public static void SetLanguage(SystemLanguage language)
        {
            Application.systemLanguage = language;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
