// Stand-in of the Unity engine: the host's API (scenes, frame loop, taps) and SceneManager.
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly object gate = new object();
        static Vector3? tap;
        static KeyCode? key;
        static int busy, pending = -1;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> fresh = new List<MonoBehaviour>();
        internal static readonly List<Inv> invokes = new List<Inv>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static Scene active = new Scene { name = "", buildIndex = -1 };
        internal class Inv { internal MonoBehaviour b; internal string m; internal double at; internal float rate; }

        // Called by the activity's QuitGame.
        public static Action OnQuit;

        // Scenes get build indexes in registration order; registering a name again replaces its build.
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build); else scenes.Add((name, build));
        }

        // Thread-safe: the action runs on the frame loop at the start of the next frame.
        public static void Post(Action a) => posted.Enqueue(a);
        // For the next frame only: mouse button 0 / touch 0 at the point, or the key.
        public static void Tap(Vector3 screenPoint) { lock (gate) tap = screenPoint; }
        public static void KeyDown(KeyCode k) { lock (gate) key = k; }

        public static IEnumerable<MonoBehaviour> Behaviours() => Objects().SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

        public static void Run(float seconds) => RunUntil(() => false, seconds);

        // 60 frames a second in real time; true when done() became true.
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            var sw = Stopwatch.StartNew();
            for (int i = 0, n = (int)Math.Round(maxSeconds * 60); i < n; i++)
            {
                if (done()) return true;
                Frame();
                double wait = (i + 1) * 1000.0 / 60 - sw.Elapsed.TotalMilliseconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromMilliseconds(wait));
            }
            return done();
        }

        public static void Frame()
        {
            busy++;
            try
            {
                Time.frameCount++;
                // Time grows by a fixed timeScale/60 s per frame, however long the frame really
                // took, where Unity adds the measured frame time.
                Time.t += Time.timeScale / 60.0;
                lock (gate)
                {
                    Input.down = tap.HasValue;
                    if (tap.HasValue) Input.mousePosition = tap.Value;
                    Input.key = key;
                    tap = null;
                    key = null;
                }
                for (int n = posted.Count; n > 0 && posted.TryDequeue(out var a); n--)
                    try { a(); } catch (Exception x) { Log(x, null); }
                foreach (var b in Behaviours()) if (b.on && !b.started) { b.started = true; Call(b, "Start"); }
                foreach (var b in Behaviours()) if (b.on && b.started) Call(b, "Update");
                foreach (var i in invokes.ToArray())
                {
                    if (i.b.destroyed) invokes.Remove(i);
                    if (!invokes.Contains(i) || Time.t + 1e-6 < i.at) continue;
                    if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
                    Call(i.b, i.m);
                }
                foreach (var c in coroutines.ToArray()) if (!c.done && c.ready) c.Step();
                coroutines.RemoveAll(c => c.done);
            }
            finally { busy--; }
            Pending();
        }

        internal static int IndexOf(string name) => scenes.FindIndex(s => s.name == name);

        // Deferred to the end of the frame (or of the load) when called inside one.
        internal static void Load(int index)
        {
            if (index < 0 || index >= scenes.Count) { Debug.Log("Scene " + index + " is not registered"); return; }
            pending = index;
            Pending();
        }

        static void Pending()
        {
            while (busy == 0 && pending >= 0)
            {
                int index = pending;
                pending = -1;
                busy++;
                try
                {
                    foreach (var g in roots.ToArray()) if (!g.persistent) Object.Destroy(g);
                    active = new Scene { name = scenes[index].name, buildIndex = index };
                    loading = true;
                    fresh.Clear();
                    try { scenes[index].build(); Fill(); }
                    finally { loading = false; }
                    foreach (var g in roots.ToArray()) Refresh(g);
                }
                finally { busy--; }
            }
        }

        // Every null field of a script made by the scene that holds an engine object gets a new one
        // named after the field (game objects under "<f>Parent" under "<f>Group" under the script's
        // object); null arrays of them get empty arrays. New scripts are filled the same way.
        static void Fill()
        {
            var depth = new Dictionary<MonoBehaviour, int>();
            for (int i = 0; i < fresh.Count; i++)
            {
                var s = fresh[i];
                depth.TryGetValue(s, out int d);
                if (d > 4) continue;
                for (var t = s.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        // Unity leaves unassigned references null, but here they are filled, so a
                        // script's null check on such a field sees the made object.
                        if (f.Name[0] == '<' || f.GetValue(s) != null) continue;
                        var ft = f.FieldType;
                        object v = ft.IsArray && Fillable(ft.GetElementType()) ? Array.CreateInstance(ft.GetElementType(), 0)
                            : Fillable(ft) ? Make(s, f.Name, ft) : null;
                        if (v is MonoBehaviour m) depth[m] = d + 1;
                        if (v != null) f.SetValue(s, v);
                    }
            }
        }

        static bool Fillable(Type t) => t == typeof(GameObject) || t == typeof(Texture) || t == typeof(Texture2D)
            || t == typeof(Sprite) || t == typeof(Material)
            || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Component) && t != typeof(MonoBehaviour);

        static object Make(MonoBehaviour s, string n, Type t)
        {
            if (t == typeof(Sprite)) return new Sprite { name = n };
            if (t == typeof(Material)) return new Material { name = n };
            if (t == typeof(Texture) || t == typeof(Texture2D)) return new Texture2D(2, 2) { name = n };
            var group = new GameObject(n + "Group");
            var parent = new GameObject(n + "Parent");
            var g = new GameObject(n);
            group.transform.Link(s.transform, false);
            parent.transform.Link(group.transform, false);
            g.transform.Link(parent.transform, false);
            return t == typeof(GameObject) ? g : typeof(Transform).IsAssignableFrom(t) ? g.transform : g.AddComponent(t);
        }

        internal static List<GameObject> Objects()
        {
            var l = new List<GameObject>();
            foreach (var g in roots.ToArray()) Add(l, g);
            return l;
        }

        static void Add(List<GameObject> l, GameObject g)
        {
            l.Add(g);
            foreach (var t in g.transform.children) Add(l, t.gameObject);
        }

        // Runs Awake / OnEnable / OnDisable for the object and its children as their active state asks.
        internal static void Refresh(GameObject g)
        {
            if (loading || g.destroyed) return;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed) continue;
                if (g.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (g.activeInHierarchy && !b.on && !b.destroyed) { b.on = true; Call(b, "OnEnable"); }
                else if (!g.activeInHierarchy) Off(b);
            }
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Off(Component c)
        {
            if (!(c is MonoBehaviour b) || !b.on) return;
            b.on = false;
            foreach (var k in coroutines) if (ReferenceEquals(k.owner, b)) k.done = true;
            Call(b, "OnDisable");
        }

        internal static void Kill(GameObject g)
        {
            // Only OnDisable runs here, and OnDestroy, which Unity calls on each awoken script of
            // a destroyed object, is never called.
            foreach (var c in g.comps.ToArray()) { Off(c); c.destroyed = true; }
            foreach (var t in g.transform.children.ToArray()) Kill(t.gameObject);
            g.destroyed = true;
        }

        internal static void Call(MonoBehaviour b, string name)
        {
            if (!methods.TryGetValue((b.GetType(), name), out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[(b.GetType(), name)] = m;
            }
            if (m == null || b.destroyed) return;
            // Any callback returning an IEnumerator runs as a coroutine here, where Unity allows
            // this for Start and reports an error for Awake or Update.
            try { if (m.Invoke(b, null) is IEnumerator e) b.StartCoroutine(e); }
            catch (TargetInvocationException x) { Log(x.InnerException, b); }
        }

        // Like Unity, an exception in a script's callback is logged and the frame goes on.
        internal static void Log(Exception x, Object where) =>
            Console.Error.WriteLine("Exception in " + (where is null ? "posted action" : where.GetType().Name) + ": " + x);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(Engine.IndexOf(sceneName));
        public static void LoadScene(int sceneBuildIndex) => Engine.Load(sceneBuildIndex);
        public static Scene GetActiveScene() => Engine.active;
    }
}
