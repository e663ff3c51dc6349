// Stand-in for the Unity player loop, PlayerPrefs, Resources and SceneManager: runs fixed frames of
// 1/30 s (pending Awake/Start, Update, tweens, armatures, 2D triggers, deferred Destroy, scene load),
// sends messages, copies prefabs and serves the host's scenes and prefabs and the files of Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances by this fixed step, where Unity's frame time varies from frame to
        /// frame.
        /// </summary>
        public const float deltaTime = 1 / 30f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene = "", pendingScene;
        static bool touched;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>Drops every object, tween and cached asset and reads PlayerPrefs again.</summary>
        public static void Reset()
        {
            foreach (var g in roots.ToList()) Destroy(g, true);
            kept.Clear(); touching.Clear(); doomed.Clear();
            DG.Tweening.DOTween.KillAll();
            Resources.cache.Clear();
            PlayerPrefs.values = null;
            activeScene = ""; pendingScene = null;
        }

        public static void LoadScene(string name)
        {
            foreach (var g in roots.Where(g => !kept.Contains(g)).ToList()) Destroy(g, true);
            touching.Clear();
            activeScene = name;
            Console.WriteLine("[scene] " + name);
            scenes[name]();
        }

        /// <summary>The next frame sees a touch on the screen.</summary>
        public static void Touch() => touched = true;

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / deltaTime); i++) Frame();
        }

        public static void Frame()
        {
            Input.touchCount = touched ? 1 : 0;
            touched = false;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                // Awake runs here at the start of the next frame, and only for enabled behaviours
                // on active objects; Unity calls Awake when the object is created or the component
                // added, even for a disabled component on an active object.
                foreach (var b in fresh.Where(b => !b.awoken)) { b.awoken = true; Call(b, "Awake"); }
                foreach (var b in fresh.Where(b => b.alive && !b.started)) { b.started = true; Call(b, "Start"); }
            }
            foreach (var b in Behaviours()) if (b.alive) Call(b, "Update");
            DG.Tweening.DOTween.Update(deltaTime);
            foreach (var a in Behaviours().OfType<DragonBones.UnityArmatureComponent>()) a.Advance(deltaTime);
            Triggers();
            foreach (var g in doomed) Destroy(g, true);
            doomed.Clear();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>The active objects of the scene, parents before children (or all of them).</summary>
        public static IEnumerable<GameObject> Walk(bool activeOnly)
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (activeOnly && !g.activeSelf) continue;
                yield return g;
                for (int i = g.transform.childCount - 1; i >= 0; i--) stack.Push(g.transform.GetChild(i).gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            Walk(true).ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().Where(b => b.enabled)).ToList();

        internal static bool InScene(GameObject g)
        {
            var t = g.transform;
            while (t.parent != null) t = t.parent;
            return roots.Contains(t.gameObject);
        }

        /// <summary>Runs a script callback; an exception is printed and the frame goes on, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("[error] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        static bool Call(Component c, string name, object arg = null, bool hasArg = false)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            Guard(() =>
            {
                object[] args = ps.Length == 0 ? null
                    : hasArg ? new[] { arg is IConvertible && ps[0].ParameterType.IsPrimitive ? Convert.ChangeType(arg, ps[0].ParameterType) : arg }
                    : ps[0].HasDefaultValue ? new[] { ps[0].DefaultValue }
                    : throw new ArgumentException(name + " needs a parameter");
                m.Invoke(c, args);
            });
            return true;
        }

        internal static void Send(GameObject g, string name, object arg, bool hasArg)
        {
            bool received = false;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) received |= Call(b, name, arg, hasArg);
            if (!received) Console.WriteLine("[error] SendMessage " + name + " has no receiver on " + g.name);
        }

        /// <summary>
        /// Every pair of enabled Collider2D boxes counts as a trigger pair here, with no
        /// Rigidbody2D or isTrigger needed as in Unity's physics.
        /// </summary>
        static void Triggers()
        {
            var colliders = Walk(true).SelectMany(g => g.components.OfType<Collider2D>().Where(c => c.enabled)).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) { Trigger(a, b, "OnTriggerEnter2D"); Trigger(b, a, "OnTriggerEnter2D"); }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1.alive && p.Item2.alive).ToList()) { Trigger(a, b, "OnTriggerExit2D"); Trigger(b, a, "OnTriggerExit2D"); }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Trigger(Collider2D self, Collider2D other, string message)
        {
            if (!self.alive || !other.alive) return;
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Call(b, message, other, true);
        }

        /// <summary>
        /// Axis-aligned boxes only, with rotation ignored, unlike Unity, which turns a box with its
        /// transform.
        /// </summary>
        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.lossyScale, sb = b.transform.lossyScale;
            return Mathf.Abs(pa.x - pb.x) < (a.size.x * Mathf.Abs(sa.x) + b.size.x * Mathf.Abs(sb.x)) / 2
                && Mathf.Abs(pa.y - pb.y) < (a.size.y * Mathf.Abs(sa.y) + b.size.y * Mathf.Abs(sb.y)) / 2;
        }

        internal static void Destroy(Object obj, bool now)
        {
            // Destroying a component removes its whole GameObject here, where Unity removes just
            // that component.
            var g = (obj as Component)?.gameObject ?? obj as GameObject;
            if (g == null || !g.alive) return;
            if (!now) { doomed.Add(g); return; }
            foreach (var c in g.transform.children.ToList()) Destroy(c.gameObject, true);
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform); else roots.Remove(g);
            g.transform._parent = null;
            g.isDestroyed = true;
        }

        /// <summary>Copies an object and its children, pointing references inside the copy at the copy.</summary>
        internal static Object Clone(Object original)
        {
            var source = (original as Component)?.gameObject ?? (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = Copy(source, null, map);
            foreach (var c in copy.GetComponentsInAll())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
            return original is Component ? map[original] : copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name + (parent == null ? "(Clone)" : ""));
            map[source] = g;
            g.SetActive(source.activeSelf);
            g.components.Clear();
            foreach (var c in source.components)
            {
                // MemberwiseClone shares any list or array field between original and copy, where
                // Unity's Instantiate gives the copy its own serialized collections.
                var copy = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
                copy.gameObject = g;
                if (copy is MonoBehaviour b) b.awoken = b.started = false;
                if (copy is Transform t) { g.transform = t; t.children = new List<Transform>(); t._parent = null; }
                copy.OnCloned();
                g.components.Add(copy);
                map[c] = copy;
            }
            if (parent != null) { roots.Remove(g); g.transform._parent = parent; parent.children.Add(g.transform); }
            foreach (var child in source.transform.children) Copy(child.gameObject, g.transform, map);
            return g;
        }

        static IEnumerable<Component> GetComponentsInAll(this GameObject g) =>
            g.components.Concat(g.transform.children.SelectMany(c => c.gameObject.GetComponentsInAll()));
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values;
        static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
        static Dictionary<string, object> Values => values ??= System.IO.File.Exists(File)
            ? JObject.Parse(System.IO.File.ReadAllText(File)).Properties().ToDictionary(p => p.Name,
                p => p.Value.Type == JTokenType.Integer ? (int)p.Value : (object)(string)p.Value)
            : new Dictionary<string, object>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        /// <summary>
        /// Values reach the file only when Save is called; Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    /// <summary>The host's registered prefabs and the files under Resources/ next to the program.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void AddPrefab(string path, Func<GameObject> build) => prefabs[path] = build;

        public static Object Load(string path) => Asset(path);
        public static T Load<T>(string path) where T : Object => Asset(path) as T;

        public static Object[] LoadAll(string path) => LoadAll<Object>(path);
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path);
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/')) : Enumerable.Empty<string>();
            return files.Concat(prefabs.Keys.Where(k => k.StartsWith(path + "/"))).Distinct().OrderBy(p => p, StringComparer.Ordinal)
                .Select(Asset).OfType<T>().ToArray();
        }

        static Object Asset(string path)
        {
            if (cache.TryGetValue(path, out var cached)) return cached;
            Object asset = null;
            if (prefabs.TryGetValue(path, out var build))
            {
                var g = build();
                Engine.roots.Remove(g);
                asset = g;
            }
            else
            {
                var file = new[] { ".json", ".txt", ".png", ".wav", ".ttf" }.Select(e => Path.Combine(root, path + e)).FirstOrDefault(System.IO.File.Exists);
                string name = Path.GetFileName(path);
                switch (Path.GetExtension(file))
                {
                    case ".json": case ".txt": asset = new TextAsset { name = name, text = System.IO.File.ReadAllText(file) }; break;
                    case ".png":
                        var b = System.IO.File.ReadAllBytes(file);
                        asset = new Sprite(name, b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
                        break;
                    case ".wav": asset = new AudioClip { name = name }; break;
                    case ".ttf": asset = new Font { name = name }; break;
                }
            }
            return cache[path] = asset;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
