// Stand-in for the Firebase Realtime Database (Firebase.Database): not the real database; an in-memory tree in this process, also read by the REST stand-in (UnityEngine.Networking).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
    }

    public class DatabaseReference
    {
        internal readonly string[] path;
        internal DatabaseReference(string[] p) { path = p; }
        public DatabaseReference Child(string p) => new DatabaseReference(path.Concat(Tree.Split(p)).ToArray());
        public DatabaseReference Push() => Child(Tree.PushKey());

        public Task SetValueAsync(object value)
        {
            Tree.Set(path, Tree.Norm(value));
            // The write lands in memory at once and the task is already complete. The real
            // SetValueAsync completes only after the server acknowledges the write.
            return FrameTask.Done(true);
        }

        public FrameTask<DataSnapshot> GetValueAsync() => FrameTask.Done(Tree.Snap(path));

        // Runs once, on the value as it is now, and writes the result.
        public FrameTask<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> f)
        {
            var box = new[] { Tree.Copy(Tree.Get(Tree.root, path)) };
            // The handler's TransactionResult is ignored, so an aborted transaction still writes.
            // The real database may call the handler more than once and honours an abort.
            f(new MutableData(box, new string[0]));
            Tree.Set(path, box[0]);
            return FrameTask.Done(Tree.Snap(path));
        }

        // Fires on a later frame with the value as it was when subscribed, then likewise after each write that changes it.
        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { var l = new Tree.Listener { path = path, h = value, sender = this }; var s = Tree.Snap(path); Tree.listeners.Add(l); Engine.Post(() => Tree.Fire(l, s)); }
            remove { Tree.listeners.Remove(Tree.listeners.Find(l => l.h == value && l.path.SequenceEqual(path))); }
        }
    }

    public class DatabaseError { }

    public class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot s) { Snapshot = s; }
        /// <summary>
        /// No error is ever reported here, unlike the real database, which passes one when a
        /// listener is cancelled, for example by security rules.
        /// </summary>
        public DatabaseError DatabaseError => null;
        public DataSnapshot Snapshot { get; }
    }

    public class DataSnapshot
    {
        readonly object v;
        internal DataSnapshot(object value) { v = value; }
        // A string, long, double or bool, or a Dictionary<string, object> of the children; null when nothing is there.
        public object Value => Tree.Copy(v);
        public long ChildrenCount => (v as Dictionary<string, object>)?.Count ?? 0;
        public bool HasChild(string p) => Child(p).v != null;
        public DataSnapshot Child(string p) => new DataSnapshot(Tree.Get(v, Tree.Split(p)));
    }

    public class MutableData
    {
        readonly object[] box;
        readonly string[] path;
        internal MutableData(object[] b, string[] p) { box = b; path = p; }
        public MutableData Child(string p) => new MutableData(box, path.Concat(Tree.Split(p)).ToArray());
        public object Value { set => box[0] = Tree.With(box[0], path, 0, Tree.Norm(value)); }
    }

    public class TransactionResult
    {
        public static TransactionResult Success(MutableData d) => new TransactionResult();
    }

    // The tree: null, a leaf (string, long, double, bool) or a Dictionary<string, object> with no empty children.
    static class Tree
    {
        internal class Listener { internal string[] path; internal EventHandler<ValueChangedEventArgs> h; internal object sender; }
        internal static object root;
        internal static List<Listener> listeners = new List<Listener>();
        static long pushes;
        static Tree() { Engine.OnReset += () => { root = null; listeners.Clear(); pushes = 0; }; }

        internal static string[] Split(string p) => p.Split('/', StringSplitOptions.RemoveEmptyEntries);
        internal static DataSnapshot Snap(string[] p) => new DataSnapshot(Copy(Get(root, p)));
        internal static void Fire(Listener l, DataSnapshot s) { if (listeners.Contains(l)) l.h(l.sender, new ValueChangedEventArgs(s)); }

        // A counter, zero-padded: unique, and later keys sort after earlier ones.
        internal static string PushKey() => "k" + (++pushes).ToString("D12");

        internal static void Set(string[] p, object v)
        {
            bool Related(string[] a) => a.Zip(p, (x, y) => x == y).All(e => e);
            var before = listeners.Where(l => Related(l.path)).Select(l => (l, json: Json(Get(root, l.path)))).ToList();
            root = With(root, p, 0, v);
            foreach (var (l, json) in before)
                if (Json(Get(root, l.path)) != json) { var s = Snap(l.path); Engine.Post(() => Fire(l, s)); }
        }

        internal static object Get(object node, string[] p)
        {
            foreach (var k in p) if (!(node is Dictionary<string, object> d && d.TryGetValue(k, out node))) return null;
            return node;
        }

        internal static object With(object node, string[] p, int i, object v)
        {
            if (i == p.Length) return v;
            var d = node as Dictionary<string, object> ?? new Dictionary<string, object>();
            d.TryGetValue(p[i], out var c);
            var n = With(c, p, i + 1, v);
            if (n == null) d.Remove(p[i]); else d[p[i]] = n;
            return d.Count == 0 ? null : d;
        }

        internal static object Copy(object v) => v is Dictionary<string, object> d ? d.ToDictionary(e => e.Key, e => Copy(e.Value)) : v;

        // What SetValueAsync accepts, as the tree keeps it: whole numbers as long, lists as children "0", "1", ...
        internal static object Norm(object v)
        {
            switch (v)
            {
                case null: return null;
                case string _: case bool _: return v;
                case float _: case double _: case decimal _:
                    double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                    return d == Math.Floor(d) && Math.Abs(d) < 9e18 ? (object)(long)d : d;
                case IDictionary m:
                    return m.Keys.Cast<object>().Aggregate((object)null, (t, k) => With(t, new[] { k.ToString() }, 0, Norm(m[k])));
                case IEnumerable e:
                    return e.Cast<object>().Select((x, i) => (x, i)).Aggregate((object)null, (t, x) => With(t, new[] { x.i.ToString() }, 0, Norm(x.x)));
                default: return Convert.ToInt64(v, CultureInfo.InvariantCulture);
            }
        }

        internal static string Json(object v) => v switch
        {
            null => "null",
            bool b => b ? "true" : "false",
            string s => Quote(s),
            long l => l.ToString(CultureInfo.InvariantCulture),
            double d => d.ToString("R", CultureInfo.InvariantCulture),
            _ => "{" + string.Join(",", ((Dictionary<string, object>)v).OrderBy(e => e.Key, StringComparer.Ordinal).Select(e => Quote(e.Key) + ":" + Json(e.Value))) + "}"
        };

        static string Quote(string s)
        {
            var b = new StringBuilder("\"");
            foreach (char c in s) b.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? $"\\u{(int)c:x4}" : c.ToString());
            return b.Append('"').ToString();
        }

        // Query order: null, false, true, numbers, strings, objects; keys that are whole numbers sort first, as numbers.
        internal static object KeyValue(string k) => long.TryParse(k, out var n) ? n : (object)k;
        static int Rank(object v) => v switch { null => 0, bool b => b ? 2 : 1, long _ => 3, double _ => 3, string _ => 4, _ => 5 };
        internal static int Cmp(object a, object b)
        {
            int r = Rank(a).CompareTo(Rank(b));
            if (r != 0) return r;
            if (a is string s) return string.CompareOrdinal(s, (string)b);
            if (a is long x && b is long y) return x.CompareTo(y);
            return Rank(a) == 3 ? Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)) : 0;
        }

        // A REST read: "<path>.json" and the query (orderBy, equalTo, startAt, endAt, limitToLast, each
        // value JSON-encoded); answers the JSON text. A malformed query throws.
        internal static string Rest(string path, string query)
        {
            if (path.EndsWith(".json")) path = path.Substring(0, path.Length - 5);
            object v = Get(root, Split(Uri.UnescapeDataString(path)));
            var q = query.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split('=', 2))
                .ToDictionary(a => a[0], a => JsonValue(Uri.UnescapeDataString(a[1])));
            // Without orderBy, any other filter is ignored and the whole node is answered; the
            // real REST API rejects such a query.
            if (!q.TryGetValue("orderBy", out var by)) return Json(v);
            var d = v as Dictionary<string, object> ?? new Dictionary<string, object>();
            string o = (string)by;
            // "$key" and "$value" are read as child names here rather than as the real API's
            // ordering by key or by value, and no .indexOn rule is needed.
            var kids = d.Select(e => (k: e.Key, s: Get(e.Value, Split(o)))).ToList();
            kids.Sort((a, b) => Cmp(a.s, b.s) != 0 ? Cmp(a.s, b.s) : Cmp(KeyValue(a.k), KeyValue(b.k)));
            if (q.TryGetValue("equalTo", out var eq)) kids.RemoveAll(c => Cmp(c.s, eq) != 0);
            if (q.TryGetValue("startAt", out var st)) kids.RemoveAll(c => Cmp(c.s, st) < 0);
            if (q.TryGetValue("endAt", out var en)) kids.RemoveAll(c => Cmp(c.s, en) > 0);
            // limitToFirst is not applied here, unlike in the real API.
            if (q.TryGetValue("limitToLast", out var l)) kids = kids.Skip(Math.Max(0, kids.Count - (int)(long)l)).ToList();
            return Json(kids.ToDictionary(c => c.k, c => d[c.k]));
        }

        static object JsonValue(string s) =>
            s == "true" ? true : s == "false" ? false : s == "null" ? null
            : s.Length > 1 && s[0] == '"' && s[^1] == '"' ? Regex.Unescape(s.Substring(1, s.Length - 2))
            : long.TryParse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var n) ? n
            : (object)double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
