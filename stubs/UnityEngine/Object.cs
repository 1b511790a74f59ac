// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. The lifecycle is run by Engine (Engine.cs) as Unity runs it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's object model over plain .NET objects: destroyed objects compare equal to
    /// null, and active state is checked up the parent chain. Transforms are two-dimensional and
    /// turn only about the z axis.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] string mName = "";

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.mDestroyed;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            go.transform.root.gameObject.mDontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, true);
        }

        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
        {
            return (T)Engine.Clone(original, parent, instantiateInWorldSpace);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject root in Engine.sRoots.ToArray())
            {
                if (root.activeSelf)
                {
                    found.AddRange(root.GetComponentsInChildren<T>());
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return mGameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mStarted;
        [NonSerialized] internal bool mEnableSent;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                {
                    return;
                }
                mEnabled = value;
                if (mAwoken && gameObject.activeInHierarchy)
                {
                    Engine.SendEnable(this, value);
                }
            }
        }

        internal bool isActiveAndEnabled
        {
            get { return !mDestroyed && mEnabled && mAwoken && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time)
        {
            Engine.AddInvoke(this, methodName, time, -1);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke(string methodName)
        {
            Engine.sInvokes.RemoveAll(i => i.mOwner == this && i.mMethod == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.sCoroutines.Add(c);
            c.Advance();
            return c;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> mComponents = new List<Component>();
        [NonSerialized] internal bool mActiveSelf = true;
        [NonSerialized] internal bool mAsset;
        [NonSerialized] internal bool mDontDestroy;
        readonly Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            mAsset = Engine.sAssetMode;
            mTransform = new Transform();
            Attach(mTransform);
            if (!mAsset)
            {
                Engine.sRoots.Add(this);
            }
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return mTransform; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return mActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                return !mAsset && !mDestroyed && mActiveSelf
                    && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy);
            }
        }

        // A bare name matches an active object anywhere; "a/b" matches the end of a path, and a
        // leading "/" ties the path to a root.
        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.sRoots.ToArray())
            {
                GameObject found = FindIn(root.transform, path, name.StartsWith("/"));
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static GameObject FindIn(Transform t, string[] path, bool rooted)
        {
            if (!t.gameObject.mActiveSelf)
            {
                return null;
            }
            if (t.name == path[path.Length - 1] && PathMatches(t, path, rooted))
            {
                return t.gameObject;
            }
            foreach (Transform child in t.mChildren)
            {
                GameObject found = FindIn(child, path, rooted);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static bool PathMatches(Transform t, string[] path, bool rooted)
        {
            for (int i = path.Length - 1; i >= 0; i--, t = t.mParent)
            {
                if (t == null || t.name != path[i])
                {
                    return false;
                }
            }
            return !rooted || t == null;
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            mActiveSelf = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Wake(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
            if (c is Behaviour)
            {
                Engine.sBehaviours.Add((Behaviour)c);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T && !c.mDestroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.mParent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(mTransform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.mActiveSelf)
            {
                return;
            }
            foreach (Component c in t.gameObject.mComponents)
            {
                if (c is T && !c.mDestroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.mChildren)
            {
                Collect(child, found);
            }
        }

        // Messages reach every behaviour on an active object, private methods too.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents.ToArray())
            {
                if (c is Behaviour && !c.mDestroyed)
                {
                    Engine.Send(c, methodName, value);
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition;
        internal Vector3 mLocalEuler;
        internal Vector3 mLocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalEuler; }
            set { mLocalEuler = value; }
        }

        public Vector3 position
        {
            get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
            set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            // The z angle is the world angle wrapped to 0..360, but x and y stay local and
            // unwrapped; Unity returns all three as world angles.
            get { return new Vector3(mLocalEuler.x, mLocalEuler.y, Wrap(WorldAngle)); }
            set { mLocalEuler = new Vector3(value.x, value.y, value.z - (mParent == null ? 0 : mParent.WorldAngle)); }
        }

        public Quaternion rotation
        {
            // The rotation carries only the z angle; Unity keeps all three axes.
            get { return Quaternion.Euler(0, 0, eulerAngles.z); }
            set { eulerAngles = value.mEuler; }
        }

        internal float WorldAngle
        {
            get { return mLocalEuler.z + (mParent == null ? 0 : mParent.WorldAngle); }
        }

        internal Vector3 lossyScale
        {
            get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return mParent == null ? this : mParent.root; }
        }

        public int childCount { get { return mChildren.Count; } }

        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            Vector3 scale = lossyScale;
            float angle = WorldAngle;
            bool was = gameObject.activeInHierarchy;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            else
            {
                Engine.sRoots.Remove(gameObject);
            }
            mParent = newParent;
            if (newParent != null)
            {
                newParent.mChildren.Add(this);
            }
            else if (!gameObject.mAsset)
            {
                Engine.sRoots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                mLocalScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
                mLocalEuler.z = angle - (newParent == null ? 0 : newParent.WorldAngle);
            }
            Engine.ActiveChanged(gameObject, was);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.mChildren.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Only the z angle turns points; x and y angles are stored but ignored here and in
            // Translate, whereas Unity rotates in three dimensions.
            Vector3 local = Turn(Vector3.Scale(p, mLocalScale), mLocalEuler.z) + mLocalPosition;
            return mParent == null ? local : mParent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = (mParent == null ? p : mParent.InverseTransformPoint(p)) - mLocalPosition;
            local = Turn(local, -mLocalEuler.z);
            return new Vector3(Div(local.x, mLocalScale.x), Div(local.y, mLocalScale.y), Div(local.z, mLocalScale.z));
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * Mathf.Deg2Rad;
            float c = Mathf.Cos(r);
            float s = Mathf.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        // Moves along the object's own axes, or along the world's.
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? Turn(translation, WorldAngle) : translation;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            // Only the axis's z component counts, so a turn about x or y does nothing, unlike
            // Unity; the angle is added without wrapping.
            mLocalEuler.z += axis.z * angle;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToArray().GetEnumerator();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        object mWait;
        float mUntil;
        int mFrame = -1;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            mOwner = owner;
            mStack.Push(routine);
        }

        internal bool Ready
        {
            get
            {
                if (mFrame == Engine.sFrame)
                {
                    return false;
                }
                if (mWait is WaitForSeconds)
                {
                    return Time.time >= mUntil - 1e-4f;
                }
                if (mWait is Coroutine)
                {
                    return ((Coroutine)mWait).mDone;
                }
                if (mWait is AsyncOperation)
                {
                    return ((AsyncOperation)mWait).isDone;
                }
                return true;
            }
        }

        internal void Advance()
        {
            mFrame = Engine.sFrame;
            while (mStack.Count > 0)
            {
                IEnumerator top = mStack.Peek();
                if (!top.MoveNext())
                {
                    mStack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    mStack.Push((IEnumerator)top.Current);
                    continue;
                }
                mWait = top.Current;
                if (mWait is WaitForSeconds)
                {
                    mUntil = Time.time + ((WaitForSeconds)mWait).mSeconds;
                }
                return;
            }
            mDone = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }
}
