// Stand-in for the Unity engine (UnityEngine): not the real engine; just enough for the game's scripts to run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string nm = "";
        public virtual string name { get => nm; set => nm = value; }

        // Unity's null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool x = a is null || a.destroyed, y = b is null || b.destroyed;
            return x || y ? x && y : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);

        // Destroy takes effect at the end of the frame; DestroyImmediate at once.
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().OfType<T>().ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool act = true, asset, dying;
        internal int sc;
        /// <summary>
        /// A new object's tag is an empty string here, while in Unity it starts as "Untagged".
        /// </summary>
        public string tag = "";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            sc = SceneManager.active;
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => act;
        public bool activeInHierarchy => !destroyed && !dying && act && (transform.p is null || transform.p.go.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            Engine.Sync(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour b) Engine.SyncB(b);
            return c;
        }
        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => Down<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Down<T>(includeInactive).ToArray();
        public T GetComponentInParent<T>() => Up<T>().FirstOrDefault();
        IEnumerable<T> Down<T>(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) if (c is T t) yield return t;
            foreach (var k in transform.kids.ToArray())
                foreach (var t in k.go.Down<T>(inactive)) yield return t;
        }
        IEnumerable<T> Up<T>()
        {
            for (var t = transform; !(t is null); t = t.p)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.comps.ToArray()) if (c is T x) yield return x;
        }

        // Messages reach every MonoBehaviour of an active object, private methods too.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("nothing on " + name + " takes the message " + methodName);
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool r = false;
            for (var t = transform; !(t is null); t = t.p) r |= Engine.Send(t.go, methodName, value);
            if (!r && options == SendMessageOptions.RequireReceiver) Debug.LogError("nothing on " + name + " or above it takes the message " + methodName);
        }

        // By name anywhere, or by path "a/b/c" (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            bool root = name.StartsWith("/");
            name = name.TrimStart('/');
            return Engine.Live().OfType<GameObject>().FirstOrDefault(g => root ? Engine.PathOf(g) == name : ("/" + Engine.PathOf(g)).EndsWith("/" + name));
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        /// <summary>
        /// The tag can only be set through a component here, while Unity's Component.tag can also
        /// be read.
        /// </summary>
        public string tag { set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, null, options);
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (this is MonoBehaviour b) Engine.SyncB(b); }
        }
        public bool isActiveAndEnabled => en && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCo(this, c => ReferenceEquals(c.root, routine));
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public bool IsInvoking(string methodName) => Engine.Invoking(this, methodName, false);
        public void CancelInvoke(string methodName) => Engine.Invoking(this, methodName, true);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;

        // World placement follows the parents' position and scale; rotation is not kept (nothing reads it).
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { set { } }
        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 TransformPoint(Vector3 v) => position + Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 s = lossyScale, d = v - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>
        /// The parent can only be read here. Unity also lets it be assigned, which keeps the world
        /// position as SetParent(parent, true) does.
        /// </summary>
        public Transform parent => p;
        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 wp = position, s = lossyScale;
            int scene = root.go.sc;
            p?.kids.Remove(this);
            p = parent;
            if (p is null) go.sc = scene; else p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                ls = p is null ? s : new Vector3(Div(s.x, p.lossyScale.x), Div(s.y, p.lossyScale.y), Div(s.z, p.lossyScale.z));
            }
            Engine.Sync(go);
        }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while in Unity SetSiblingIndex on a root object
            // reorders it among the roots of its scene.
            if (p is null) return;
            p.kids.Remove(this);
            p.kids.Insert(Mathf.Clamp(index, 0, p.kids.Count), this);
        }
    }

    // Every GameObject's transform is a RectTransform here; its rect is sizeDelta around the pivot.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(.5f, .5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour b;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
        internal bool done, eof;
        internal object wait;
        internal int frame;
    }
    public sealed class WaitForEndOfFrame { }

    public class UnityException : Exception { }

    /// <summary>
    /// Only the form without arguments exists here, while Unity's SpaceAttribute can also take a
    /// height.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
