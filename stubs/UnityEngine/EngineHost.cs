// Stand-in for the Unity player loop: object registry, lifecycle messages, frame loop, coroutines, scenes, prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Each Step advances exactly 1/60 s times timeScale, however long the host takes for it;
        /// Unity's deltaTime measures the real time the last frame took.
        /// </summary>
        const float FrameTime = 1f / 60f;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> prefabCache = new Dictionary<string, GameObject>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static List<GameObject> recording;
        internal static int building, frameCount;
        internal static double time, fixedTime, levelTime;
        static bool inFrame;
        static int pendingLoad = -1;

        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; prefabCache.Remove(path); }

        public static GameObject MakeAsset(GameObject go)
        {
            go.transform.Attach(null);
            go.asset = true;
            SyncTree(go);
            return go;
        }

        public static IEnumerable<GameObject> SceneObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in objects) if (!g.destroyed && !g.transform.root.gameObject.asset) list.Add(g);
            return list;
        }

        public static void PressKey(KeyCode k) { Input.queued.Add(k); }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 60f - 1e-3);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                frameCount++;
                Input.BeginFrame();
                float dt = FrameTime * Time.timeScale;
                time += dt; levelTime += dt;
                Time.deltaTime = dt;
                RunStarts();
                float fdt = Time.fixedDeltaTime;
                while (fdt > 0f && fixedTime + fdt <= time + 1e-9)
                {
                    fixedTime += fdt;
                    Time.deltaTime = fdt;
                    CallAll("FixedUpdate");
                    Physics.Step(fdt);
                }
                Time.deltaTime = dt;
                CallAll("Update");
                RunCoroutines();
                CallAll("LateUpdate");
                foreach (Event e in Input.FrameEvents())
                {
                    Event.current = e;
                    CallAll("OnGUI");
                }
                Event.current = null;
                RunDestroys();
                RunLoads();
            }
            finally { inFrame = false; }
        }

        // PUN's callbacks: the method (any visibility) on every enabled script of an active object.
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (!b.destroyed && b.enabledField && b.go.activeInHierarchy) Call(b, method, args, true);
        }

        public static void Reset()
        {
            building = 0; inFrame = false;
            foreach (GameObject g in objects.ToArray()) if (g.transform.parentField == null) DestroyTree(g);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear(); coroutines.Clear();
            startQueue.Clear(); destroyQueue.Clear(); scenes.Clear(); prefabs.Clear(); prefabCache.Clear();
            asyncLoads.Clear();
            recording = null; pendingLoad = -1;
            frameCount = 0; time = fixedTime = levelTime = 0;
            Time.timeScale = 1f; Time.deltaTime = 0f; Time.fixedDeltaTime = 0.02f;
            Input.Clear(); Event.current = null; Physics.Clear();
            QuitRequested = false;
        }

        // ---- registry and lifecycle ----

        internal static void Register(GameObject g) { objects.Add(g); recording?.Add(g); }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            else if (c is Collider col) colliders.Add(col);
            else if (c is Rigidbody rb) bodies.Add(rb);
        }

        static void Unregister(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m) behaviours.Remove(m);
            else if (c is Collider col) colliders.Remove(col);
            else if (c is Rigidbody rb) bodies.Remove(rb);
        }

        internal static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        // Brings a script's messages in line with its state: Awake once when first active, OnEnable/OnDisable on changes.
        internal static void Sync(MonoBehaviour b)
        {
            if (building > 0 || b.destroyed || b.go == null) return;
            bool active = b.go.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
                if (b.destroyed) return;
                active = b.go.activeInHierarchy;
            }
            bool want = active && b.enabledField;
            if (want && !b.live)
            {
                b.live = true;
                if (!b.started && !b.startQueued) { b.startQueued = true; startQueue.Add(b); }
                Call(b, "OnEnable", null);
            }
            else if (!want && b.live)
            {
                b.live = false;
                Call(b, "OnDisable", null);
            }
            if (!active) StopCoroutines(b);
        }

        internal static void SyncTree(GameObject g)
        {
            if (building > 0 || g.destroyed) return;
            foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour m) Sync(m);
            foreach (Transform t in g.transform.children.ToArray()) SyncTree(t.gameObject);
        }

        static void EndBuild()
        {
            if (--building > 0) return;
            foreach (GameObject g in objects.ToArray()) if (g.transform.parentField == null) SyncTree(g);
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && b.started && !b.destroyed) Call(b, method, null);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 8 && startQueue.Count > 0; pass++)
            {
                MonoBehaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in list)
                {
                    b.startQueued = false;
                    if (!b.live || b.started || b.destroyed) continue;
                    b.started = true;
                    if (Call(b, "Start", null) is IEnumerator e) b.StartCoroutine(e);
                }
            }
        }

        // ---- reflection calls ----

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Any visibility, also inherited (below MonoBehaviour). Exact parameter count first; loose (messages) also takes
        // a parameterless one, or (no arguments given) a one-parameter method, which gets its default value.
        static MethodInfo FindMethod(Type type, string name, int argc, bool loose)
        {
            var key = (type, name, loose ? argc : -1 - argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && !IsCoreType(t) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argc) { found = m; break; }
                    if (n == 0 && none == null) none = m;
                    if (n == 1 && argc == 0 && one == null) one = m;
                }
            if (loose) found = found ?? none ?? one;
            methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour b, string name, object[] args, bool loose = false)
        {
            MethodInfo m = FindMethod(b.GetType(), name, args == null ? 0 : args.Length, loose);
            return m == null ? null : Invoke(m, b, args);
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type pt = ps[i].ParameterType;
                object a = args != null && i < args.Length ? args[i] : null;
                if (a == null) a = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!pt.IsInstanceOfType(a) && pt.IsPrimitive && a is IConvertible) a = Convert.ChangeType(a, pt);
                call[i] = a;
            }
            try { return m.Invoke(target, call); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendMessage(GameObject g, string name, bool hasValue, object value, SendMessageOptions options)
        {
            bool received = false;
            if (g.activeInHierarchy)
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.destroyed) continue;
                    MethodInfo m = FindMethod(b.GetType(), name, hasValue ? 1 : 0, true);
                    if (m == null) continue;
                    received = true;
                    Invoke(m, b, hasValue ? new[] { value } : null);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.done = true; return co; }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; break; }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = frameCount;
                if (y is WaitForSeconds w) co.until = time + w.seconds;
                break;
            }
            if (co.done) coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return time >= co.until - 1e-6;
                case WWW w: return w.WaitDone();
                case AsyncOperation a: return a.isDone;
                case Coroutine c: return c.done;
                default: return frameCount > co.waitFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                if (Ready(co)) Advance(co);
            }
        }

        static void StopCoroutines(MonoBehaviour b)
        {
            for (int i = coroutines.Count - 1; i >= 0; i--)
                if (coroutines[i].owner == (object)b) { coroutines[i].done = true; coroutines.RemoveAt(i); }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null) return;
            // A zero delay outside Step destroys at once. Unity always holds destruction until
            // after the current Update loop.
            if (!inFrame && t <= 0f) DestroyNow(obj);
            else destroyQueue.Add(new KeyValuePair<Object, double>(obj, time + t));
        }

        static void RunDestroys()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                var due = new List<Object>();
                for (int i = 0; i < destroyQueue.Count; i++)
                    if (destroyQueue[i].Value <= time + 1e-6) { due.Add(destroyQueue[i].Key); destroyQueue.RemoveAt(i--); }
                if (due.Count == 0) break;
                foreach (Object o in due) DestroyNow(o);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g) DestroyTree(g);
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b) { Disable(b); if (b.awoken) Call(b, "OnDestroy", null); }
                c.go.components.Remove(c);
                Unregister(c);
            }
            else o.destroyed = true;
        }

        static void Disable(MonoBehaviour b)
        {
            if (b.live) { b.live = false; Call(b, "OnDisable", null); }
            StopCoroutines(b);
        }

        // Unity order: OnDisable for the whole tree, then OnDestroy, then the objects are gone.
        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            Collect(root, all);
            root.transform.Attach(null);
            foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b) Disable(b);
            foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) Unregister(c);
                g.destroyed = true;
                objects.Remove(g);
            }
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform t in g.transform.children) Collect(t.gameObject, into);
        }

        // ---- scenes and prefabs ----

        internal static int SceneIndex(string name)
        {
            for (int i = 0; i < scenes.Count; i++) if (scenes[i].Key == name) return i;
            return -1;
        }

        internal static bool CheckLevel(int index, string label)
        {
            if (index >= 0 && index < scenes.Count) return true;
            Debug.LogError("Level '" + label + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        // Outside a frame the load happens at once; inside one, at the end of the frame.
        internal static void LoadLevel(int index)
        {
            if (inFrame) pendingLoad = index;
            else LoadNow(index);
        }

        /// <summary>
        /// The load finishes at the end of the following Step at the earliest, and progress goes
        /// straight from 0 to 0.9 and then to 1. Unity loads in the background over as many frames
        /// as the load takes, with progress rising along the way.
        /// </summary>
        internal static AsyncOperation LoadLevelAsync(int index)
        {
            var op = new AsyncOperation { level = index, frame = frameCount };
            asyncLoads.Add(op);
            return op;
        }

        static void RunLoads()
        {
            foreach (AsyncOperation op in asyncLoads.ToArray())
            {
                if (op.frame >= frameCount) continue;
                op.progress = 0.9f;
                if (!op.allowSceneActivation) continue;
                asyncLoads.Remove(op);
                LoadNow(op.level);
                op.progress = 1f;
                op.isDone = true;
            }
            if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; LoadNow(i); }
        }

        static void LoadNow(int index)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentField == null && !g.asset && !g.keep) DestroyTree(g);
            levelTime = 0;
            recording = new List<GameObject>();
            building++;
            try
            {
                scenes[index].Value();
                var made = new List<GameObject>();
                foreach (GameObject g in recording) if (!g.destroyed && !g.transform.root.gameObject.asset) made.Add(g);
                recording = null;
                WireObjects(made, made, 0);
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { recording = null; EndBuild(); }
        }

        internal static Object LoadPrefab(string path)
        {
            if (prefabCache.TryGetValue(path, out GameObject g) && g != null) return g;
            // A path with no registered prefab logs a warning and gives null; Unity's
            // Resources.Load gives null without a log line.
            if (!prefabs.TryGetValue(path, out Func<GameObject> build))
            {
                Debug.LogWarning("Resources.Load: no asset at path '" + path + "'");
                return null;
            }
            building++;
            try { g = build(); if (g != null) MakeAsset(g); }
            finally { EndBuild(); }
            prefabCache[path] = g;
            return g;
        }
    }
}
