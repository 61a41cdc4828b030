// Stand-in for the Unity engine (UnityEngine.SceneManagement, AsyncOperation, UnityEngine.Analytics): scenes are built by actions registered under their names.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
        internal void Done()
        {
            progress = 1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined in this stub, unlike Unity, which also has Additive to load a scene
    /// beside those already open.
    /// </summary>
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(AsyncOperation op, string name)> ops = new List<(AsyncOperation, string)>();
        internal static int active;

        // Stand-in-only: build makes the scene's objects; their Awake and OnEnable run once it returns.
        public static void Register(string name, Action build) => scenes[name] = build;

        // Progress rises over a few frames to 0.9, waits there for allowSceneActivation, then the scene loads.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("no scene registered as " + sceneName);
                return null;
            }
            var op = new AsyncOperation();
            ops.Add((op, sceneName));
            return op;
        }

        internal static void Tick()
        {
            foreach (var o in ops.ToArray())
            {
                if (o.op.progress < .9f) o.op.progress = Mathf.Min(.9f, o.op.progress + .3f);
                else if (o.op.allowSceneActivation)
                {
                    ops.Remove(o);
                    Load(o.name);
                    o.op.Done();
                }
            }
        }

        static void Load(string name)
        {
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && !g.asset) Engine.DestroyNow(g);
            active++;
            Engine.loading++;
            try { scenes[name](); }
            finally { Engine.loading--; }
            foreach (var g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && g.sc == active) Engine.Sync(g);
        }

        internal static void Reset()
        {
            scenes.Clear();
            ops.Clear();
            active = 0;
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    // Unity Analytics has no service here: events are only logged.
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData)));
            // This stub always returns Ok, whereas Unity can return other results, such as when
            // analytics is disabled or not initialized.
            return AnalyticsResult.Ok;
        }
    }
}
