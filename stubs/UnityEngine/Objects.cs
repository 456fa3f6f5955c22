// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): the object tree, component lookup, activation with its messages, Destroy and
// Instantiate. The frame loop that drives the messages is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (Dead(a) && Dead(b)) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (Dead(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            // Marks the root of whatever tree obj sits in, so a call on a child keeps its whole
            // tree, whereas Unity acts only on root objects or components on them and warns for
            // any other object.
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, position, rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool dontDestroy;
        /// <summary>Assets (loaded prefabs, placeholders) live outside every scene and get no messages.</summary>
        internal bool isAsset;
        public int layer;
        public bool isStatic;
        Transform _transform;

        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            isAsset = asset;
            _transform = (Transform)Activator.CreateInstance(transformType, true);
            _transform.go = this;
            components.Add(_transform);
            if (!asset) { Engine.roots.Add(this); Engine.NoteBuilt(this); }
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || IsAssetTree) return false;
                for (Transform t = _transform; t != null; t = t.parent)
                    if (!t.go.activeSelf_) return false;
                return true;
            }
        }
        internal bool IsAssetTree { get { return _transform.root.go.isAsset; } }

        internal void ReplaceTransform(Transform t)
        {
            components[0] = t;
            _transform = t;
            t.go = this;
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            bool now = activeInHierarchy;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                // As in Unity, a RectTransform takes the place of the plain Transform.
                RectTransform rt = new RectTransform();
                Transform old = _transform;
                rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
                rt.parent_ = old.parent_;
                if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
                rt.children.AddRange(old.children);
                foreach (Transform child in old.children) child.parent_ = rt;
                ReplaceTransform(rt);
                return rt;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (activeInHierarchy) Engine.AwakeAndEnable(c);
            return c;
        }
        /// <summary>Adds a component without messages (prefab loading and cloning wire it first).</summary>
        internal Component AddComponentSilently(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return _transform.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _transform.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return _transform.GetComponentsInChildren<T>(false); }

        /// <summary>Calls the named method on every behaviour of this object, with arg if it takes one.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, methodName, value);
        }
        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>Finds an active object by name, or by a path "A/B" ending at it.</summary>
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in Engine.roots.ToArray())
            {
                GameObject hit = FindIn(root.transform, parts, name.StartsWith("/"));
                if (hit != null) return hit;
            }
            return null;
        }
        static GameObject FindIn(Transform t, string[] parts, bool fromRoot)
        {
            if (!t.go.activeSelf_ || t.go.destroyed) return null;
            if (t.name == parts[parts.Length - 1] && PathMatches(t, parts, fromRoot)) return t.go;
            foreach (Transform c in t.children.ToArray())
            {
                GameObject hit = FindIn(c, parts, fromRoot);
                if (hit != null) return hit;
            }
            return null;
        }
        static bool PathMatches(Transform t, string[] parts, bool fromRoot)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return !fromRoot || t == null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return transform.FindInChildren<T>(false); }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.go.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool inactive, List<T> list)
        {
            // Tests only activeSelf_ from the starting object down, so a search that starts below
            // an inactive parent still collects components, whereas Unity with includeInactive
            // false finds nothing on objects not active in the hierarchy.
            if (!inactive && !t.go.activeSelf_) return;
            foreach (Component c in t.go.components)
                if (c is T && !c.destroyed) list.Add((T)(object)c);
            foreach (Transform child in t.children.ToArray()) Collect(child, inactive, list);
        }
        internal T FindInChildren<T>(bool inactive)
        {
            T[] all = GetComponentsInChildren<T>(inactive);
            return all.Length > 0 ? all[0] : default(T);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (go != null && go.activeInHierarchy && this is MonoBehaviour)
                {
                    if (value) Engine.AwakeAndEnable(this);
                    else Engine.Disable((MonoBehaviour)this);
                }
            }
        }
        internal void SetEnabledSilently(bool value) { _enabled = value; }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            // An unknown method name gives null with no message here, whereas Unity logs an error
            // that the coroutine could not be started.
            if (m == null) return null;
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }

    /// <summary>A running coroutine: the stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal bool done, stopped;
        internal int resumeFrame;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal float progress_;
        internal bool isDone_;
        public bool isDone { get { return isDone_; } }
        public float progress { get { return progress_; } }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field)] public abstract class PropertyAttribute : Attribute { }
}

namespace UnityEngine.Audio
{
    // The namespace of Unity's audio mixer; the game names it in a using line and calls nothing in it.
    internal static class AudioNamespace { }
}
