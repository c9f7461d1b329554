// Stand-in for the Unity player loop: the frame (Start, Update, coroutines, Invoke, 2D triggers, deferred
// destroys, scene loads), Instantiate, the views that stand for scenes and prefabs, and the printed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<string> Lines = new List<string>();
        public static TextWriter Out = Console.Out;
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Assets");

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static Dictionary<string, Type> types;
        internal static string pendingScene;
        internal static string activeScene = "";

        public static void Log(string line)
        {
            Lines.Add(line);
            Out.WriteLine(line);
        }

        // a fresh player: empty world, prefs, clock and input
        public static void Reset()
        {
            foreach (Transform t in roots.ToArray()) MarkDestroyed(t);
            roots.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            assets.Clear();
            Lines.Clear();
            PlayerPrefs.DeleteAll();
            Time.time = 0;
            Input.Set(Vector3.zero, false);
            pendingScene = null;
            activeScene = "";
        }

        public static void Step()
        {
            Time.time += Time.deltaTime;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            WalkWorld(t =>
            {
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is MonoBehaviour && ((MonoBehaviour)c).m_Enabled && ((MonoBehaviour)c).awoken) live.Add((MonoBehaviour)c);
            });
            foreach (MonoBehaviour m in live)
            {
                if (m.started || !m.isActiveAndEnabled) continue;
                m.started = true;
                Call(m, "Start");
            }
            foreach (MonoBehaviour m in live)
                if (m.started && m.isActiveAndEnabled && !m.destroyed) Call(m, "Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation i in invokes.ToArray())
            {
                if (Object.IsNull(i.owner)) { invokes.Remove(i); continue; }
                if (Time.time + 1e-4f < i.at) continue;
                invokes.Remove(i);
                Message(i.owner, i.method, null);
            }
            // Trigger messages come after Update, coroutines and Invoke in the same frame. In
            // Unity, trigger callbacks run in the physics step, ahead of Update.
            Triggers();
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value > Time.time + 1e-4f) continue;
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                BuildScene(scene);
            }
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime) Step();
        }

        // ---- messages

        internal static MethodInfo FindMessage(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (messages.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            messages[key] = m;
            return m;
        }

        internal static bool Message(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMessage(target.GetType(), name);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object r = Guard(() => m.Invoke(target, args));
            if (r is IEnumerator) target.StartCoroutine((IEnumerator)r);
            return true;
        }

        static void Call(MonoBehaviour target, string name) { Message(target, name, null); }

        // an exception in a script is printed and the game goes on, as in Unity's console
        public static object Guard(Func<object> f)
        {
            try
            {
                return f();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => s.Length > 0) ?? "";
                Log("error " + e.GetType().Name + ": " + e.Message + " " + at);
                return null;
            }
        }

        public static void Guard(Action a) { Guard(() => { a(); return null; }); }

        // ---- lifecycle

        internal static void Wake(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null || c.destroyed) return;
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.m_Enabled && m.owner.activeInHierarchy) Call(m, "OnEnable");
        }

        static void WakeObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (go.activeInHierarchy) Wake(c);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            Walk(go.transform, t =>
            {
                if (now) WakeObject(t.gameObject);
                else
                    foreach (Component c in t.gameObject.components.ToArray())
                        if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).m_Enabled) Call((MonoBehaviour)c, "OnDisable");
            }, true);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            AudioSource a = b as AudioSource;
            if (a != null && a.enabled && a.playOnAwake && a.clip != null && a.owner.activeInHierarchy) a.Play();
            MonoBehaviour m = b as MonoBehaviour;
            if (m == null || !m.owner.activeInHierarchy) return;
            if (m.m_Enabled) Wake(m);
            else if (m.awoken) Call(m, "OnDisable");
        }

        internal static void Enter(Transform t)
        {
            Walk(t, x => x.gameObject.inWorld = true, false);
        }

        internal static void Walk(Transform t, Action<Transform> f, bool activeOnly)
        {
            f(t);
            foreach (Transform c in t.children.ToArray())
                if (!activeOnly || c.gameObject.active) Walk(c, f, activeOnly);
        }

        internal static void WalkWorld(Action<Transform> f)
        {
            foreach (Transform t in roots.ToArray()) Walk(t, f, false);
        }

        // ---- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsNull(obj)) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null && m.awoken && m.isActiveAndEnabled) Call(m, "OnDisable");
                if (m != null && m.awoken) Call(m, "OnDestroy");
                c.owner.components.Remove(c);
                c.destroyed = true;
                return;
            }
            if (go.activeInHierarchy)
            {
                go.active = false;
                ActiveChanged(go, true);
            }
            Walk(go.transform, t =>
            {
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call((MonoBehaviour)c, "OnDestroy");
            }, false);
            Transform tr = go.transform;
            if (tr.m_Parent != null) tr.m_Parent.children.Remove(tr);
            else roots.Remove(tr);
            MarkDestroyed(tr);
        }

        static void MarkDestroyed(Transform t)
        {
            Walk(t, x =>
            {
                x.gameObject.destroyed = true;
                foreach (Component c in x.gameObject.components) c.destroyed = true;
            }, false);
        }

        // ---- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            c.Advance();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + time });
        }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        // ---- 2D triggers and hit tests

        internal static Rect Box(Component c, Vector2 size)
        {
            if (size == Vector2.zero) size = ((RectTransform)c.transform).sizeDelta;
            if (size == Vector2.zero) size = new Vector2(100, 100);
            Vector3 p = c.transform.position;
            return new Rect(p.x - size.x / 2, p.y - size.y / 2, size.x, size.y);
        }

        internal static bool Contains(Rect r, Vector2 p)
        {
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }

        internal static T HitTest<T>(Vector2 point, Func<T, Vector2> size) where T : Component
        {
            T hit = null;
            WalkWorld(t =>
            {
                if (!t.gameObject.activeInHierarchy) return;
                foreach (Component c in t.gameObject.components)
                    if (c is T && ((Behaviour)c).enabled && Contains(Box(c, size((T)c)), point)) hit = (T)c;
            });
            return hit;
        }

        // whether an active object that catches taps is drawn over a button's position (after it in the hierarchy)
        public static bool Covered(GameObject button)
        {
            bool after = false, covered = false;
            WalkWorld(t =>
            {
                if (t.gameObject == button) after = true;
                else if (after && t.gameObject.blocks && t.gameObject.activeInHierarchy && Contains(Box(t, Vector2.zero), button.transform.position)) covered = true;
            });
            return covered;
        }

        static void Triggers()
        {
            List<Collider2D> all = new List<Collider2D>();
            WalkWorld(t =>
            {
                if (t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is Collider2D && ((Collider2D)c).enabled) all.Add((Collider2D)c);
            });
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // A pair counts when either collider is a trigger and the two are on different
                    // GameObjects. Unlike Unity, neither needs a Rigidbody2D.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    Rect ra = Box(a, a.Size), rb = Box(b, b.Size);
                    // Contact means two axis-aligned boxes overlap, each centred on its
                    // transform's position with the collider's Size. Shape and rotation play no
                    // part, unlike in Unity's 2D physics.
                    if (ra.x < rb.x + rb.width && rb.x < ra.x + ra.width && ra.y < rb.y + rb.height && rb.y < ra.y + ra.height)
                        now.Add(Tuple.Create(a, b));
                }
            foreach (Tuple<Collider2D, Collider2D> p in now)
                if (!touching.Contains(p)) Touch(p, "OnTriggerEnter2D");
            foreach (Tuple<Collider2D, Collider2D> p in touching)
                if (!now.Contains(p) && !Object.IsNull(p.Item1) && !Object.IsNull(p.Item2)) Touch(p, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Touch(Tuple<Collider2D, Collider2D> p, string message)
        {
            foreach (Component c in p.Item1.gameObject.components.ToArray())
                if (c is MonoBehaviour) Message((MonoBehaviour)c, message, p.Item2);
            foreach (Component c in p.Item2.gameObject.components.ToArray())
                if (c is MonoBehaviour) Message((MonoBehaviour)c, message, p.Item1);
        }

        // ---- Instantiate

        internal static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject go = Clone(src, map);
            go.name = src.name + "(Clone)";
            foreach (KeyValuePair<object, object> p in map.ToArray())
                if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            // Prints a spawn line for prefab clones, which Unity's Instantiate does not.
            if (src.assetPath != null) Log("spawn " + src.assetPath);
            go.inWorld = true;
            roots.Add(go.transform);
            Enter(go.transform);
            if (go.activeInHierarchy) Walk(go.transform, t => { if (t.gameObject.activeInHierarchy) WakeObject(t.gameObject); }, true);
            return original is GameObject ? (Object)go : (Object)map[original];
        }

        static GameObject Clone(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.active = src.active;
            go.blocks = src.blocks;
            map[src] = go;
            RectTransform from = (RectTransform)src.transform, to = (RectTransform)go.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.offsetMin = from.offsetMin;
            to.offsetMax = from.offsetMax;
            foreach (Component c in src.components)
                if (!(c is Transform)) map[c] = go.AddComponentQuiet(c.GetType());
            foreach (Transform child in from.children)
            {
                GameObject cc = Clone(child.gameObject, map);
                cc.transform.m_Parent = to;
                to.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
            if (from is Behaviour) ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || f.IsInitOnly && !typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(from);
                    if (v is UnityEngine.Events.UnityEventBase) v = ((UnityEngine.Events.UnityEventBase)v).Clone(map);
                    else if (v is Object && map.ContainsKey(v)) v = map[v];
                    else if (v is ICloneable && !(v is string)) v = ((ICloneable)v).Clone();
                    // Any value that is not a mapped Object, a UnityEvent or an ICloneable, such
                    // as a List<T> or an instance of a [Serializable] class, is copied by
                    // reference, so the clone shares it with the original. Unity's Instantiate
                    // gives the clone its own copies of serialized lists and serializable class
                    // fields.
                    f.SetValue(to, v);
                }
        }

        // ---- views: scenes and prefabs written as text

        internal static bool AddsItself(Type t)
        {
            return t == typeof(Image) || t == typeof(Text) || t == typeof(Button) || t == typeof(Animator) || t == typeof(AudioSource)
                || t == typeof(CanvasScaler) || t == typeof(ScrollRect) || t == typeof(UnityEngine.EventSystems.EventSystem)
                || t == typeof(ParticleSystem) || t == typeof(Camera);
        }

        static Type FindType(string name)
        {
            if (types == null)
            {
                types = new Dictionary<string, Type>();
                foreach (Assembly a in new[] { typeof(Engine).Assembly, Assembly.Load("Game") })
                    foreach (Type t in a.GetTypes())
                        if (typeof(Component).IsAssignableFrom(t)) types[t.Name] = t;
            }
            Type found;
            if (!types.TryGetValue(name, out found)) throw new Exception("no component " + name);
            return found;
        }

        // builds the objects of a view; returns them in file order, roots first in their lines
        static List<GameObject> BuildView(string file, string rootName)
        {
            List<GameObject> made = new List<GameObject>();
            GameObject prefabRoot = null;
            List<GameObject> sceneRoots = new List<GameObject>();
            if (rootName != null)
            {
                prefabRoot = new GameObject(rootName, false);
                made.Add(prefabRoot);
            }
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                GameObject go = prefabRoot;
                if (words[0] != ".")
                {
                    string[] parts = words[0].Split('/');
                    Transform t = prefabRoot == null ? null : prefabRoot.transform;
                    for (int i = 0; i < parts.Length; i++)
                    {
                        Transform next = null;
                        if (t == null)
                        {
                            GameObject r = sceneRoots.FirstOrDefault(x => x.name == parts[i]);
                            if (r != null) next = r.transform;
                        }
                        else next = t.Find(parts[i]);
                        if (next == null)
                        {
                            GameObject n = new GameObject(parts[i], false);
                            made.Add(n);
                            if (t == null) sceneRoots.Add(n);
                            else
                            {
                                n.transform.m_Parent = t;
                                t.children.Add(n.transform);
                            }
                            next = n.transform;
                        }
                        t = next;
                    }
                    go = t.gameObject;
                }
                for (int i = 1; i < words.Length; i++)
                {
                    string w = words[i];
                    string[] kv = w.Split(new[] { '=' }, 2);
                    string[] xy = kv.Length > 1 ? kv[1].Split(',') : null;
                    if (kv[0] == "tag") go.tag = kv[1];
                    else if (kv[0] == "at") ((RectTransform)go.transform).anchoredPosition = new Vector2(F(xy[0]), F(xy[1]));
                    else if (kv[0] == "size") ((RectTransform)go.transform).sizeDelta = new Vector2(F(xy[0]), F(xy[1]));
                    else if (w == "hidden") go.active = false;
                    else if (w == "blocks") go.blocks = true;
                    else if (w == "clear") { Image im = Get<Image>(go); im.color = new Color(im.color.r, im.color.g, im.color.b, 0); }
                    else if (kv[0] == "fill") Get<Image>(go).fillAmount = F(kv[1]);
                    else if (w == "trigger") foreach (Component c in go.components) { if (c is Collider2D) ((Collider2D)c).isTrigger = true; if (c is Collider) ((Collider)c).isTrigger = true; }
                    else if (kv[0] == "duration")
                        foreach (Component c in go.components)
                        {
                            FieldInfo f = c.GetType().GetField("duration");
                            if (f != null) f.SetValue(c, F(kv[1]));
                        }
                    else if (kv[0] == "click")
                    {
                        string[] cm = kv[1].Split('.');
                        Get<Button>(go).onClick.AddPersistent(go, cm[0], cm[1]);
                    }
                    else
                    {
                        string[] nm = w.Split(':');
                        Component c = go.GetComponent(FindType(nm[0])) ?? go.AddComponentQuiet(FindType(nm[0]));
                        if (nm.Length > 1 && nm[1] == "off") ((Behaviour)c).m_Enabled = false;
                    }
                }
            }
            foreach (GameObject go in made)
            {
                ScrollRect sr = (ScrollRect)go.GetComponent(typeof(ScrollRect));
                if (sr != null && sr.content == null && go.transform.childCount > 0) sr.content = (RectTransform)go.transform.GetChild(0);
            }
            return made;
        }

        static T Get<T>(GameObject go) where T : Component
        {
            return (T)(go.GetComponent(typeof(T)) ?? go.AddComponentQuiet(typeof(T)));
        }

        internal static Component GetComponent(this GameObject go, Type t)
        {
            foreach (Component c in go.components)
                if (t.IsInstanceOfType(c)) return c;
            return null;
        }

        static float F(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

        internal static GameObject LoadPrefab(string path)
        {
            string file = Path.Combine(Root, "Resources", path + ".prefab.txt");
            if (!File.Exists(file)) return null;
            List<GameObject> made = BuildView(file, path.Split('/').Last());
            made[0].assetPath = path;
            return made[0];
        }

        internal static T Asset<T>(string key, Func<T> load) where T : Object
        {
            Object o;
            if (!assets.TryGetValue(key, out o)) assets[key] = o = load();
            return o as T;
        }

        // an object by its path from a root object, active or not
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            Transform root = roots.LastOrDefault(t => t.name == parts[0] && !t.destroyed);
            Transform found = root == null || parts.Length == 1 ? root : root.Find(parts[1]);
            return found == null ? null : found.gameObject;
        }

        // what the host's show command prints of an object
        public static string Show(GameObject go)
        {
            Vector3 p = go.transform.position;
            string s = "active=" + go.activeInHierarchy.ToString().ToLower() + " at=" + p.x + "," + p.y;
            Text text = (Text)go.GetComponent(typeof(Text));
            Image image = (Image)go.GetComponent(typeof(Image));
            Button button = (Button)go.GetComponent(typeof(Button));
            if (text != null) s += " text=" + text.text;
            if (image != null) s += " alpha=" + image.color.a;
            if (image != null && image.fillAmount != 1) s += " fill=" + image.fillAmount;
            if (button != null) s += " button=" + (button.enabled ? "on" : "off");
            return s;
        }

        public static string[] BuildSettings()
        {
            return File.ReadAllLines(Path.Combine(Root, "Scenes", "BuildSettings.txt")).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }

        static void BuildScene(string name)
        {
            foreach (Transform t in roots.ToArray())
                if (!t.gameObject.keep) DestroyNow(t.gameObject);
            activeScene = name;
            // Prints a scene line on every load, which Unity does not.
            Log("scene " + name);
            List<GameObject> made = BuildView(Path.Combine(Root, "Scenes", name + ".scene.txt"), null);
            foreach (GameObject go in made)
                if (go.transform.m_Parent == null) roots.Add(go.transform);
            foreach (GameObject go in made) go.inWorld = true;
            foreach (GameObject go in made)
                if (go.activeInHierarchy) WakeObject(go);
        }
    }

    public class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Advance()
        {
            if (Object.IsNull(owner) || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (wait is WaitForSeconds && Time.time + 1e-4f < resumeAt) return;
            if (wait is WWW && !((WWW)wait).isDone) return;
            if (wait is Coroutine && !((Coroutine)wait).done) return;
            wait = null;
            while (true)
            {
                IEnumerator top = stack.Peek();
                bool more = false;
                Engine.Guard(() => { more = top.MoveNext(); });
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                wait = y;
                if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                return;
            }
        }
    }
}
