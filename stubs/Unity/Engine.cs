// Stand-in for the Unity engine (UnityEngine): the player loop, life cycle, messages, coroutines and Instantiate; stand-in-only driver `Engine`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // Stand-in-only: the example and the tests drive the game with it.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> cos = new List<Coroutine>();
        static readonly List<Inv> invs = new List<Inv>();
        static readonly List<Object> pending = new List<Object>();
        static readonly Queue<Action> posts = new Queue<Action>();
        internal static int loading;
        static bool inFrame;

        public static event Action OnReset;

        class Inv { public MonoBehaviour b; public string m; public double at; public int frame; public bool dead; }

        // One frame: time, posted actions, scene loading, Start, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, then the pending Destroys. Game exceptions reach the caller.
        // The frame runs as a task on the frame scheduler, so task continuations that the game attaches
        // (with the current scheduler) run on a later frame, never on another thread.
        public static void Frame()
        {
            var t = new System.Threading.Tasks.Task(FrameBody);
            t.RunSynchronously(Firebase.FrameTask.Frames);
            if (t.IsFaulted) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(t.Exception.InnerException);
        }

        static void FrameBody()
        {
            inFrame = true;
            try
            {
                Time.Step();
                int n;
                lock (posts) n = posts.Count;
                while (n-- > 0)
                {
                    Action a;
                    lock (posts) a = posts.Dequeue();
                    a();
                }
                SceneManager.Tick();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                var bs = behaviours.ToArray();
                foreach (var b in bs) if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
                foreach (var b in bs) if (b.live && b.started) Call(b, "Update");
                foreach (var i in invs.ToArray())
                {
                    if (i.dead || Time.frameCount <= i.frame || Time.t + 1e-6 < i.at) continue;
                    i.dead = true;
                    invs.Remove(i);
                    if (!i.b.destroyed && !Call(i.b, i.m)) Debug.LogError("Invoke: " + i.b.GetType().Name + " has no method " + i.m);
                }
                foreach (var c in cos.ToArray()) if (!c.done && !c.eof && Ready(c)) Step(c);
                foreach (var b in bs) if (b.live && b.started) Call(b, "LateUpdate");
                foreach (var c in cos.ToArray()) if (!c.done && c.eof && c.frame <= Time.frameCount) Step(c);
                cos.RemoveAll(c => c.done);
                while (pending.Count > 0)
                {
                    var a = pending.ToArray();
                    pending.Clear();
                    foreach (var o in a) DestroyNow(o);
                }
            }
            finally { inFrame = false; }
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        // Runs a on the next frame, after the actions posted before it.
        public static void Post(Action a) { lock (posts) posts.Enqueue(a); }

        // Forgets every object (no callbacks) and all engine state, then raises OnReset.
        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); cos.Clear(); invs.Clear(); pending.Clear();
            lock (posts) posts.Clear();
            loading = 0;
            inFrame = false;
            Time.Reset();
            Random.InitState(0);
            PlayerPrefs.prefs = null;
            Resources.reg.Clear();
            SceneManager.Reset();
            Shader.globals.Clear();
            OnReset?.Invoke();
        }

        public static void Quit()
        {
            foreach (var b in Active()) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused) { foreach (var b in Active()) Call(b, "OnApplicationPause", paused); }

        static MonoBehaviour[] Active() => behaviours.Where(b => !b.destroyed && b.awoken && b.go.activeInHierarchy && !IsAsset(b.go)).ToArray();

        public static string PathOf(GameObject go) => go.transform.p is null ? go.name : PathOf(go.transform.p.go) + "/" + go.name;

        internal static IEnumerable<Object> Live()
        {
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy && !IsAsset(g))
                {
                    yield return g;
                    foreach (var c in g.comps.ToArray()) yield return c;
                }
        }

        internal static bool IsAsset(GameObject g)
        {
            for (var t = g.transform; !(t is null); t = t.p) if (t.go.asset) return true;
            return false;
        }

        // ---- life cycle ----
        internal static void Sync(GameObject g)
        {
            if (loading > 0) return;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) SyncB(b);
            foreach (var k in g.transform.kids.ToArray()) Sync(k.go);
        }

        // Awake once when first active; OnEnable / OnDisable on each change of active-and-enabled.
        internal static void SyncB(MonoBehaviour b)
        {
            if (loading > 0 || b.destroyed || IsAsset(b.go)) return;
            if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Call(b, "Awake"); }
            bool on = b.en && !b.destroyed && b.go.activeInHierarchy;
            if (on == b.live) return;
            b.live = on;
            if (on) Call(b, "OnEnable");
            else
            {
                if (!b.go.activeInHierarchy) StopCo(b, c => true);
                Call(b, "OnDisable");
            }
        }

        internal static void Destroy(Object o)
        {
            if (!(o is null)) pending.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                g.dying = true;
                Sync(g);
                foreach (var x in g.GetComponentsInChildren<Transform>(true))
                {
                    foreach (var c in x.go.comps.ToArray())
                        if (c is MonoBehaviour b)
                        {
                            b.live = false;
                            StopCo(b, k => true);
                            if (b.awoken && !b.destroyed) Call(b, "OnDestroy");
                        }
                    foreach (var c in x.go.comps) c.destroyed = true;
                    x.go.destroyed = true;
                }
                g.transform.p?.kids.Remove(g.transform);
            }
            else if (o is Transform) Debug.LogError("a Transform goes only with its GameObject: not destroyed");
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                    StopCo(b, k => true);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] Methods(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var x = t; x != null; x = x.BaseType)
                l.AddRange(x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
            return methods[(t, name)] = l.ToArray();
        }

        // A one-parameter method that takes the value, else one without parameters.
        internal static MethodInfo Pick(Type t, string name, object v)
        {
            var ms = Methods(t, name);
            bool One(MethodInfo m) => m.GetParameters().Length == 1;
            return v != null
                ? ms.FirstOrDefault(m => One(m) && m.GetParameters()[0].ParameterType.IsInstanceOfType(v)) ?? ms.FirstOrDefault(m => !One(m))
                : ms.FirstOrDefault(m => !One(m)) ?? ms.FirstOrDefault(One);
        }

        internal static object Run(Object target, MethodInfo m, object v) =>
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { v }, null);

        internal static bool Call(Object target, string name, object v = null)
        {
            var m = Pick(target.GetType(), name, v);
            if (m == null) return false;
            if (Run(target, m, v) is IEnumerator e && target is MonoBehaviour b) StartCo(b, e);
            return true;
        }

        internal static bool Send(GameObject g, string name, object v)
        {
            if (!g.activeInHierarchy) return false;
            bool r = false;
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b && !b.destroyed) r |= Call(b, name, v);
            return r;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour b, string m, float t) =>
            invs.Add(new Inv { b = b, m = m, at = Time.t + t, frame = Time.frameCount });

        internal static bool Invoking(MonoBehaviour b, string m, bool cancel)
        {
            bool r = false;
            foreach (var i in invs.ToArray())
                if (ReferenceEquals(i.b, b) && i.m == m)
                {
                    r = true;
                    if (cancel) { i.dead = true; invs.Remove(i); }
                }
            return r;
        }

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
        {
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine on " + b.name + ", which is inactive: not started");
                return null;
            }
            var c = new Coroutine { b = b, root = e };
            c.st.Push(e);
            cos.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCo(MonoBehaviour b, Func<Coroutine, bool> f)
        {
            foreach (var c in cos) if (ReferenceEquals(c.b, b) && f(c)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case Coroutine k: return k.done;
                // Any yielded value that is not an IEnumerator, a Coroutine or WaitForEndOfFrame
                // resumes on the next frame. Unity instead gives each YieldInstruction, such as
                // WaitForSeconds, its own wait.
                default: return Time.frameCount >= c.frame;
            }
        }

        // Runs the coroutine to its next yield; nested IEnumerators run inside it.
        static void Step(Coroutine c)
        {
            c.wait = null;
            c.eof = false;
            while (!c.done)
            {
                var e = c.st.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch { c.done = true; throw; }
                if (c.done) return;
                if (!more)
                {
                    c.st.Pop();
                    if (c.st.Count > 0) continue;
                    c.done = true;
                    foreach (var w in cos.ToArray()) if (!w.done && ReferenceEquals(w.wait, c)) Step(w);
                    return;
                }
                var y = e.Current;
                if (y is IEnumerator n) { c.st.Push(n); continue; }
                if (y is Coroutine k && k.done) continue;
                c.wait = y;
                c.frame = Time.frameCount + 1;
                if (y is WaitForEndOfFrame) { c.eof = true; if (inFrame) c.frame--; }
                return;
            }
        }

        // ---- Instantiate ----
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object o, Transform parent)
        {
            // An original that is neither a GameObject nor a Component fails this cast here, while
            // Unity's Instantiate copies any Object.
            var src = o as GameObject ?? ((Component)o).go;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var g = Copy(src, map);
            g.name = src.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform)) Fields(c, kv.Value, c.GetType(), map, 0);
            var t = g.transform;
            if (parent is null) t.lp = src.transform.position;
            else
            {
                t.p = parent;
                parent.kids.Add(t);
            }
            Sync(g);
            return o is GameObject ? g : map[o];
        }

        static GameObject Copy(GameObject s, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.name) { act = s.act, tag = s.tag, layer = s.layer };
            RectTransform a = (RectTransform)s.transform, b = (RectTransform)g.transform;
            map[s] = g;
            map[a] = b;
            b.lp = a.lp; b.ls = a.ls;
            b.sizeDelta = a.sizeDelta; b.pivot = a.pivot;
            foreach (var c in s.comps)
                if (!(c is Transform))
                {
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    if (c is Behaviour x) ((Behaviour)n).en = x.en;
                    g.Attach(n);
                    map[c] = n;
                }
            foreach (var k in a.kids)
            {
                var kt = Copy(k.go, map).transform;
                kt.p = b;
                b.kids.Add(kt);
            }
            return g;
        }

        // Copies what Unity would serialize: public or [SerializeField] fields of the game's types (all
        // fields of the stand-in's own components), except [NonSerialized] and readonly ones. References
        // into the copied tree are remapped, also inside arrays, lists, events and [Serializable] classes.
        static void Fields(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
        {
            for (; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool mine = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (mine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && Value(f.GetValue(from), map, depth, out var v))
                        f.SetValue(to, v);
            }
        }

        static bool Value(object v, Dictionary<Object, Object> map, int depth, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) r = m; return true; }
            if (v is UnityEventBase e)
            {
                r = e.Copy(d => d.Target is Object x && map.TryGetValue(x, out var y) ? Delegate.CreateDelegate(d.GetType(), y, d.Method) : d);
                return true;
            }
            var t = v.GetType();
            if (v is Array a && a.Rank == 1)
            {
                var et = t.GetElementType();
                if (et.IsValueType || et == typeof(string)) { r = a.Clone(); return true; }
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, depth + 1, out var x) ? x : null, i);
                r = n;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) n.Add(Value(x, map, depth + 1, out var y) ? y : null);
                r = n;
                return true;
            }
            if (depth < 10 && !(v is Delegate) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
            {
                r = memberwise.Invoke(v, null);
                Fields(v, r, t, map, depth + 1);
                return true;
            }
            return false;
        }
    }
}
