// Stand-in for the Unity player loop (UnityEngine): the frame, scaled time, the lifecycle messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), Invoke,
// coroutines, deferred Destroy and Instantiate's cloning. UnityHost drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// A constant 0.02 s here, where Unity's Time.fixedDeltaTime is a property that scripts may
        /// change, so the length of a fixed step cannot be altered in this stub.
        /// </summary>
        public const float fixedDeltaTime = 0.02f;
        static float sTimeScale = 1;

        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float unscaledTime { get; internal set; }

        public static float timeScale
        {
            get { return sTimeScale; }
            set { sTimeScale = value; }
        }
    }

    internal class Invocation
    {
        internal MonoBehaviour mOwner;
        internal string mMethod;
        internal float mDue;
        internal float mRate;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> sRoots = new List<GameObject>();
        internal static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
        internal static readonly List<Invocation> sInvokes = new List<Invocation>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        internal static int sFrame;
        internal static int sSuspend;
        internal static bool sAssetMode;

        // Stand-ins that run once a frame after the scripts' Update (tweens) hook in here.
        internal static event Action Updated;

        internal static void Frame(float dt)
        {
            SceneManagement.SceneManager.LoadPending();
            sFrame++;
            Time.unscaledTime += dt;
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            Time.deltaTime = scaled;
            Broadcast("Start");
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                // Only deltaTime switches during the fixed steps; Time.time keeps the frame's
                // value, whereas in Unity, Time.time read inside FixedUpdate gives Time.fixedTime.
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            Broadcast("Update");
            RunInvokes();
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (!c.mDone && c.Ready)
                {
                    c.Advance();
                }
            }
            sCoroutines.RemoveAll(c => c.mDone);
            if (Updated != null)
            {
                Updated();
            }
            Broadcast("LateUpdate");
            Input.EndFrame();
            foreach (KeyValuePair<Object, float> d in sDestroys.ToArray())
            {
                if (d.Value <= Time.time + 1e-4f)
                {
                    sDestroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Behaviour b in sBehaviours.ToArray())
            {
                if (!b.isActiveAndEnabled)
                {
                    continue;
                }
                if (message == "Start")
                {
                    if (!b.mStarted)
                    {
                        b.mStarted = true;
                        object r = Send(b, "Start", null);
                        if (r is IEnumerator && b is MonoBehaviour)
                        {
                            ((MonoBehaviour)b).StartCoroutine((IEnumerator)r);
                        }
                    }
                }
                else if (b.mStarted)
                {
                    Send(b, message, null);
                }
            }
        }

        // Finds a message method on the most derived type first, private ones included.
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            string key = type.FullName + ":" + name + withArg;
            MethodInfo found;
            if (sMethods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(Behaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && (n == 0 || (withArg && n == 1)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            sMethods[key] = found;
            return found;
        }

        internal static object Send(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg != null);
            if (m == null)
            {
                return null;
            }
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by a message is rethrown with its first stack trace and ends
                // the whole frame, while Unity logs it and goes on calling the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // Awake and OnEnable for a component that starts life on an active object.
        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || sSuspend > 0 || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.mAwoken)
            {
                b.mAwoken = true;
                Send(b, "Awake", null);
            }
            if (b.enabled && !b.mEnableSent && !b.mDestroyed && b.gameObject.activeInHierarchy)
            {
                SendEnable(b, true);
            }
        }

        internal static void SendEnable(Behaviour b, bool enable)
        {
            b.mEnableSent = enable;
            Send(b, enable ? "OnEnable" : "OnDisable", null);
        }

        // After a change that may have switched the object on or off in the hierarchy.
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (!was && go.activeInHierarchy)
            {
                Activate(go);
            }
            else if (was && !go.activeInHierarchy)
            {
                Deactivate(go);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (sSuspend > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.mComponents.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null && b.mEnableSent)
                {
                    SendEnable(b, false);
                }
            }
            sCoroutines.RemoveAll(c => c.mOwner.gameObject == go);
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                Deactivate(child.gameObject);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            sInvokes.Add(new Invocation { mOwner = owner, mMethod = method, mDue = Time.time + time, mRate = rate });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in sInvokes.ToArray())
            {
                if (!sInvokes.Contains(i) || Time.time < i.mDue - 1e-4f)
                {
                    continue;
                }
                if (i.mRate > 0)
                {
                    i.mDue += i.mRate;
                }
                else
                {
                    sInvokes.Remove(i);
                }
                MethodInfo m = FindMethod(i.mOwner.GetType(), i.mMethod, false);
                if (m == null)
                {
                    Debug.LogWarning("Trying to Invoke method: " + i.mOwner.GetType().Name + "." + i.mMethod + " couldn't be called.");
                    continue;
                }
                Send(i.mOwner, i.mMethod, null);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
            {
                sDestroys.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : float.MinValue));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null)
                {
                    DestroyComponent(c, c.gameObject.activeInHierarchy);
                    c.gameObject.mComponents.Remove(c);
                }
                obj.mDestroyed = true;
                return;
            }
            bool active = go.activeInHierarchy;
            Transform parent = go.transform.mParent;
            if (parent != null)
            {
                parent.mChildren.Remove(go.transform);
            }
            sRoots.Remove(go);
            DestroyTree(go, active);
        }

        static void DestroyTree(GameObject go, bool active)
        {
            active = active && go.mActiveSelf;
            foreach (Component c in go.mComponents.ToArray())
            {
                DestroyComponent(c, active);
            }
            go.mDestroyed = true;
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                DestroyTree(child.gameObject, active);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            Behaviour b = c as Behaviour;
            if (b != null)
            {
                if (active && b.mEnableSent)
                {
                    SendEnable(b, false);
                }
                if (b.mAwoken)
                {
                    Send(b, "OnDestroy", null);
                }
                sBehaviours.Remove(b);
                sInvokes.RemoveAll(i => i.mOwner == b);
                sCoroutines.RemoveAll(co => co.mOwner == b);
            }
            c.mDestroyed = true;
        }

        // Drops every object at once, with no messages (UnityHost.Reset).
        internal static void DestroyAll()
        {
            foreach (GameObject root in sRoots)
            {
                Drop(root);
            }
            foreach (Behaviour b in sBehaviours)
            {
                Drop(b.gameObject);
            }
            sRoots.Clear();
            sBehaviours.Clear();
            sInvokes.Clear();
            sCoroutines.Clear();
            sDestroys.Clear();
        }

        static void Drop(GameObject go)
        {
            go.mDestroyed = true;
            foreach (Component c in go.mComponents)
            {
                c.mDestroyed = true;
            }
            foreach (Transform child in go.transform.mChildren)
            {
                Drop(child.gameObject);
            }
        }

        // Instantiate: a deep copy of the hierarchy with its components and their serialized
        // field values; references inside the copy point at the copy.
        internal static Object Clone(Object original, Transform parent, bool worldSpace)
        {
            Component component = original as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool assetMode = sAssetMode;
            sAssetMode = false;
            sSuspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (worldSpace || source.mAsset)
                {
                    Transform t = source.transform;
                    copy.transform.mLocalPosition = t.position;
                    copy.transform.mLocalScale = t.lossyScale;
                    copy.transform.mLocalEuler = new Vector3(t.mLocalEuler.x, t.mLocalEuler.y, t.WorldAngle);
                }
                if (parent != null)
                {
                    copy.transform.SetParent(parent, worldSpace);
                }
            }
            finally
            {
                sSuspend--;
                sAssetMode = assetMode;
            }
            Activate(copy);
            return component != null ? (Object)map[component] : copy;
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.mActiveSelf = source.mActiveSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.transform.mLocalPosition = source.transform.mLocalPosition;
            copy.transform.mLocalEuler = source.transform.mLocalEuler;
            copy.transform.mLocalScale = source.transform.mLocalScale;
            foreach (Component c in source.mComponents)
            {
                if (!(c is Transform) && !c.mDestroyed)
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.mChildren)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                sRoots.Remove(childCopy);
                childCopy.transform.mParent = copy.transform;
                copy.transform.mChildren.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field is copied unless it is marked [NonSerialized], is
                    // readonly or is a delegate, so private fields without [SerializeField] are
                    // copied too; Unity's Instantiate copies only public and [SerializeField]
                    // fields and leaves the others at their initial values.
                    if ((f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && !(value is Delegate))
            {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return copy;
            }
            // An object whose type is not [Serializable], such as a Dictionary, stays shared
            // between the original and the copy; Unity does not serialize such fields, so its
            // clone would keep whatever value the field initializer gives.
            return value;
        }
    }
}
