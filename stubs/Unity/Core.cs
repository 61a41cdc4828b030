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
        static int ids;
        internal int id = NewId();
        internal static int NewId() => ++ids;
        internal bool destroyed;
        string nm = "";
        public virtual string name { get => nm; set => nm = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Unity's null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool x = a is null || a.destroyed, y = b is null || b.destroyed;
            return x || y ? x && y : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

        // Destroy takes effect at the end of the frame (or after t seconds); DestroyImmediate at once.
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Engine.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (!(g is null)) g.transform.root.go.sc = -1;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().OfType<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => Engine.Live().OfType<T>().FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => Engine.Live().Where(type.IsInstanceOfType).ToArray();
        public static Object FindObjectOfType(Type type) => Engine.Live().FirstOrDefault(type.IsInstanceOfType);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool act = true, asset, dying;
        internal int sc;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sc = SceneManager.active;
            transform = new RectTransform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => act;
        public bool activeInHierarchy => !destroyed && !dying && act && (transform.p is null || transform.p.go.activeInHierarchy);
        public Scene scene => new Scene(transform.root.go.sc);
        public void SetActive(bool value)
        {
            if (act == value) return;
            act = value;
            Engine.Sync(this);
        }
        public bool CompareTag(string t) => tag == t;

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
        public T GetComponentInParent<T>(bool includeInactive = false) => Up<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Up<T>(includeInactive).ToArray();
        IEnumerable<T> Down<T>(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            foreach (var c in comps.ToArray()) if (c is T t) yield return t;
            foreach (var k in transform.kids.ToArray())
                foreach (var t in k.go.Down<T>(inactive)) yield return t;
        }
        IEnumerable<T> Up<T>(bool inactive)
        {
            for (var t = transform; !(t is null); t = t.p)
                if (inactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.comps.ToArray()) if (c is T x) yield return x;
        }

        // Messages reach every MonoBehaviour of an active object, private methods too.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool r = false;
            for (var t = transform; !(t is null); t = t.p) r |= Engine.Send(t.go, methodName, value);
            if (!r && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool r = false;
            foreach (var t in Down<Transform>(false)) r |= Engine.Send(t.go, methodName, value);
            if (!r && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        // By name anywhere, or by path "a/b/c" (a leading '/' means from a root).
        public static GameObject Find(string name)
        {
            bool root = name.StartsWith("/");
            name = name.TrimStart('/');
            return Engine.Live().OfType<GameObject>().FirstOrDefault(g => root ? Engine.PathOf(g) == name : ("/" + Engine.PathOf(g)).EndsWith("/" + name));
        }
        public static GameObject FindWithTag(string tag) => Engine.Live().OfType<GameObject>().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().OfType<GameObject>().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, null, options);
        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, null, options);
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
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.Pick(GetType(), methodName, value);
            return m == null ? null : Engine.StartCo(this, (IEnumerator)Engine.Run(this, m, value), methodName);
        }
        public void StopCoroutine(IEnumerator routine) => Engine.StopCo(this, c => ReferenceEquals(c.root, routine));
        public void StopCoroutine(Coroutine routine) => Engine.StopCo(this, c => ReferenceEquals(c, routine));
        public void StopCoroutine(string methodName) => Engine.StopCo(this, c => c.nm == methodName);
        public void StopAllCoroutines() => Engine.StopCo(this, c => true);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public bool IsInvoking(string methodName) => Engine.Invoking(this, methodName, false);
        public bool IsInvoking() => Engine.Invoking(this, null, false);
        public void CancelInvoke(string methodName) => Engine.Invoking(this, methodName, true);
        public void CancelInvoke() => Engine.Invoking(this, null, true);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        // World placement follows the parents' position and scale (rotation is kept but not applied to points).
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 TransformPoint(Vector3 v) => position + Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 s = lossyScale, d = v - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => p; set => SetParent(value); }
        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 wp = position, s = lossyScale;
            Quaternion wr = rotation;
            int scene = root.go.sc;
            p?.kids.Remove(this);
            p = parent;
            if (p is null) go.sc = scene; else p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p is null ? s : new Vector3(Div(s.x, p.lossyScale.x), Div(s.y, p.lossyScale.y), Div(s.z, p.lossyScale.z));
            }
            Engine.Sync(go);
        }
        public int GetSiblingIndex() => p is null ? 0 : p.kids.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (p is null) return;
            p.kids.Remove(this);
            p.kids.Insert(Mathf.Clamp(index, 0, p.kids.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/')) if ((t = t.kids.FirstOrDefault(k => k.name == s)) is null) return null;
            return t;
        }
        public bool IsChildOf(Transform parent)
        {
            for (var t = this; !(t is null); t = t.p) if (ReferenceEquals(t, parent)) return true;
            return false;
        }
        public void DetachChildren() { foreach (var k in kids.ToArray()) k.SetParent(null); }
        public IEnumerator GetEnumerator() { for (int i = 0; i < kids.Count; i++) yield return kids[i]; }
    }

    // Every GameObject's transform is a RectTransform here; its rect is sizeDelta around the pivot.
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(.5f, .5f), anchorMin = new Vector2(.5f, .5f), anchorMax = new Vector2(.5f, .5f);
        public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour b;
        internal IEnumerator root;
        internal string nm;
        internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
        internal bool done, eof;
        internal object wait;
        internal int frame;
        internal double until;
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly double end;
        public WaitForSecondsRealtime(float time) { end = Time.ut + time; }
        public override bool keepWaiting => Time.ut + 1e-6 < end;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> f;
        public WaitUntil(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting => !f();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> f;
        public WaitWhile(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting => f();
    }

    public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
}
