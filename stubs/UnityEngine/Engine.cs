// Stand-in for the Unity player loop, which the host program (example/) drives: messages by name
// in Unity's order, coroutines, Invoke, end-of-frame Destroy, scene loading through scene builders
// that the host registers, and 2D trigger overlaps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly HashSet<long> touching = new HashSet<long>();
        static AsyncOperation loadOp;
        static string loadName;
        static int loadFrames;
        static float fixedAccumulator;
        static int building;
        static readonly List<GameObject> built = new List<GameObject>();

        public static int frameCount;
        /// <summary>Exceptions thrown by scripts: logged like Unity's console, and kept for tests.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Debug.Log lines go to stderr only when this is on.</summary>
        public static bool Verbose;
        /// <summary>Set by exitGame (the SDK stand-in): the host ends its run.</summary>
        public static bool QuitRequested;
        public static event Action<float> TweenUpdate;
        static readonly List<Action> posted = new List<Action>();

        /// <summary>Runs an action at the start of the next frame (messages from the Java side).</summary>
        public static void Post(Action action) { posted.Add(action); }

        /// <summary>Drops every object, scene and queue: a fresh player (tests start from here).</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) Kill(go);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); invokes.Clear();
            scenes.Clear(); touching.Clear(); posted.Clear(); Debug.Errors.Clear(); AndroidJavaObject.Calls.Clear(); built.Clear(); Exceptions.Clear();
            loadOp = null; fixedAccumulator = 0; building = 0; frameCount = 0; QuitRequested = false;
            Time.Reset();
            Input.Clear();
            Application.loadedLevelName = "";
            Resources.ClearCache();
            PlayerPrefs.Clear();
            DG.Tweening.DOTween.KillAll();
        }

        /// <summary>Registers a scene by name; its builder creates the scene's objects in code.</summary>
        public static void RegisterScene(string name, Action builder) { scenes.Add(new KeyValuePair<string, Action>(name, builder)); }

        /// <summary>Opens a scene at once, as the player opens the first scene of the build.</summary>
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("scene not registered: " + name);
            foreach (GameObject go in roots.ToArray())
                if (!go.dontDestroy) DestroyNow(go);
            Application.loadedLevelName = name;
            Build(scenes[index].Value);
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Call(b, "OnLevelWasLoaded", index);
        }

        /// <summary>Creates objects with their messages held back until the builder returns, as a scene's
        /// objects are all wired before the first Awake.</summary>
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0)
            {
                GameObject[] made = built.ToArray();
                built.Clear();
                foreach (GameObject go in made)
                    if (!go.destroyed && go.transform.parent == null && go.activeInHierarchy) Activate(go);
            }
        }
        internal static bool Building { get { return building > 0; } }
        internal static void NoteBuilt(GameObject go) { if (building > 0) built.Add(go); }

        internal static AsyncOperation LoadLevelAsync(string name)
        {
            loadOp = new AsyncOperation();
            loadName = name;
            loadFrames = 0;
            return loadOp;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Time.BeginFrame(deltaTime);
            Action[] now = posted.ToArray();
            posted.Clear();
            foreach (Action a in now) a();

            RunStarts();

            fixedAccumulator += deltaTime;
            // There is no cap on fixed steps per frame here, unlike Unity, which limits catch-up
            // through Time.maximumDeltaTime.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (Live(b) && b.started) Call(b, "FixedUpdate", null);
                Triggers();
                Time.inFixed = false;
            }

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && b.started) Call(b, "Update", null);

            RunInvokes();
            RunCoroutines(false);
            if (TweenUpdate != null) TweenUpdate(deltaTime);

            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b) && b.started) Call(b, "LateUpdate", null);

            RunCoroutines(true);
            Input.Clear();
            FlushDestroys();
            AdvanceLoad();
        }

        /// <summary>Start for every live behaviour not started yet, those created by a Start included.</summary>
        static void RunStarts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in behaviours.ToArray())
                    if (Live(b) && !b.started)
                    {
                        b.started = true;
                        again = true;
                        Call(b, "Start", null);
                    }
            }
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

        /// <summary>Sends a message to every live behaviour (the host's OnApplicationPause).</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (Live(b)) Call(b, message, arg);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; break; }
                if (m != null) break;
            }
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message by name, private ones too; a message that returns IEnumerator runs as a coroutine.</summary>
        internal static void Call(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    object a = arg;
                    if (a != null && !ps[0].ParameterType.IsInstanceOfType(a))
                        a = Convert.ChangeType(a, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture);
                    args = new object[] { a };
                }
                object r = m.Invoke(c, args);
                if (r is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)r);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        public static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine("Exception: " + e);
        }

        internal static void AwakeAndEnable(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || b.destroyed) return;
            if (Building) { NoteBuilt(b.go.transform.root.go); return; }
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Call(b, "Awake", null);
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable", null);
            }
        }

        internal static void Disable(MonoBehaviour b)
        {
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable", null);
        }

        /// <summary>Awake and OnEnable down a tree that has just become active.</summary>
        internal static void Activate(GameObject go)
        {
            if (Building) { NoteBuilt(go.transform.root.go); return; }
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) if (go.activeInHierarchy) AwakeAndEnable(c);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeSelf_ && go.activeInHierarchy) Activate(child.go);
        }

        /// <summary>OnDisable down a tree that has just become inactive; its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null) continue;
                Disable(b);
                StopCoroutines(b, null);
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.activeSelf_) Deactivate(child.go);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void FlushDestroys()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
                if (d.Value <= Time.time + 1e-5f)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) Deactivate(go);
                Kill(go);
                Transform t = go.transform;
                if (t.parent_ != null) t.parent_.children.Remove(t);
                else roots.Remove(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                End(c);
                c.go.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        /// <summary>A component's end: OnDisable if enabled, its coroutines stopped, OnDestroy if awoken.</summary>
        static void End(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Disable(b);
                StopCoroutines(b, null);
                if (b.awoken) Call(b, "OnDestroy", null);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) Kill(child.go);
            foreach (Component c in go.components.ToArray()) End(c);
            go.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.methodName = MethodNameOf(routine);
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static string MethodNameOf(IEnumerator routine)
        {
            // A C# iterator's class is named "<Method>d__N".
            string n = routine == null ? "" : routine.GetType().Name;
            int close = n.IndexOf('>');
            return n.StartsWith("<") && close > 0 ? n.Substring(1, close - 1) : n;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) co.stopped = true;
        }


        static void Advance(Coroutine co)
        {
            while (!co.done && !co.stopped)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; break; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object cur = top.Current;
                co.resumeFrame = frameCount;
                if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
                co.waiting = cur;
                if (cur is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)cur).seconds;
                return;
            }
            coroutines.Remove(co);
            // As in Unity, a coroutine waiting on this one resumes in the same frame it ends.
            foreach (Coroutine w in coroutines.ToArray())
                if (w.waiting == co && !w.done && !w.stopped && !w.owner.destroyed && w.owner.go.activeInHierarchy) Advance(w);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.stopped || co.owner.destroyed || !co.owner.go.activeInHierarchy)
                {
                    co.stopped = true;
                    coroutines.Remove(co);
                    continue;
                }
                object w = co.waiting;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.resumeAt - 1e-5f;
                else if (w is Coroutine) ready = ((Coroutine)w).done || ((Coroutine)w).stopped;
                else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
                else ready = frameCount > co.resumeFrame;
                if (ready) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(Tuple.Create(owner, method, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (Tuple<MonoBehaviour, string, float> i in invokes.ToArray())
                if (i.Item3 <= Time.time + 1e-5f)
                {
                    invokes.Remove(i);
                    if (!i.Item1.destroyed) Call(i.Item1, i.Item2, null);
                }
        }

        // ---- scene loading ----
        static void AdvanceLoad()
        {
            // A load here always ends on the third frame after the call, with progress 0.45, 0.9
            // and then 1. In Unity, the time depends on the load itself.
            if (loadOp == null) return;
            loadFrames++;
            if (loadFrames < 3) { loadOp.progress_ = 0.45f * loadFrames; return; }
            AsyncOperation op = loadOp;
            loadOp = null;
            op.progress_ = 0.9f;
            LoadScene(loadName);
            op.progress_ = 1f;
            op.isDone_ = true;
        }

        // ---- 2D triggers ----
        static void Triggers()
        {
            List<BoxCollider2D> live = new List<BoxCollider2D>();
            foreach (GameObject root in roots.ToArray())
                foreach (BoxCollider2D c in root.GetComponentsInChildren<BoxCollider2D>(false))
                    if (c.enabled && c.go.activeInHierarchy) live.Add(c);
            HashSet<long> now = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    BoxCollider2D a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.go == b.go || !a.Overlaps(b)) continue;
                    long key = PairKey(a, b);
                    now.Add(key);
                    if (touching.Contains(key)) continue;
                    if (!a.destroyed && a.go.activeInHierarchy && !b.destroyed) a.go.SendMessage("OnTriggerEnter2D", b);
                    if (!b.destroyed && b.go.activeInHierarchy && !a.destroyed) b.go.SendMessage("OnTriggerEnter2D", a);
                }
            touching.Clear();
            touching.UnionWith(now);
        }
        static long PairKey(object a, object b)
        {
            long x = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a), y = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            return x < y ? (x << 32) | (uint)y : (y << 32) | (uint)x;
        }
    }
}
