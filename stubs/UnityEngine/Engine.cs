// Part of a plain headless stand-in for the Unity engine (not the real engine): the frame loop, scenes, prefabs, coroutines, printed lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        public static TextWriter Output = Console.Out;
        public static readonly List<string> Errors = new List<string>();
        public static event Action OnInput, OnFrame, OnReset;

        public static bool PointerPressed { get; private set; }
        public static Vector2 PointerPosition { get; private set; }
        public static bool PointerDownThisFrame { get; private set; }
        public static bool PointerUpThisFrame { get; private set; }
        public static HashSet<KeyCode> KeysDownThisFrame { get; private set; } = new HashSet<KeyCode>();
        private static bool s_NextPressed;
        private static Vector2 s_NextPosition;
        private static readonly HashSet<KeyCode> s_NextKeys = new HashSet<KeyCode>();

        internal static double s_Time;
        internal static int s_Frame;
        internal static string s_DataDir = Path.Combine(Directory.GetCurrentDirectory(), "data");
        internal static string s_ActiveScene = "";
        private static string s_PendingScene;
        private static int s_BuildDepth, s_AssetDepth;
        private static bool s_EndPhase;

        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, double time, float repeat)> s_Invokes = new List<(MonoBehaviour, string, double, float)>();
        private static readonly List<(Object obj, double time)> s_Destroys = new List<(Object, double)>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, (Func<GameObject> build, bool popup)> s_Prefabs = new Dictionary<string, (Func<GameObject>, bool)>();
        private static readonly Dictionary<string, GameObject> s_Assets = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        static Engine() { UnityEngine.EventSystems.EventSystem.Install(); }

        public static void Print(string tag, string text) => Output.WriteLine(text == null ? "[" + tag + "]" : "[" + tag + "] " + text);

        public static void RegisterScene(string name, Action build) => s_Scenes[name] = build;
        public static void RegisterPrefab(string name, Func<GameObject> build, bool popup = false) => s_Prefabs[name] = (build, popup);

        public static void Reset(string dataDir)
        {
            foreach (GameObject g in s_Roots.ToArray()) MarkDestroyed(g);
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear();
            s_Assets.Clear(); s_Placeholders.Clear(); Errors.Clear();
            s_Time = 0; s_Frame = 0; s_PendingScene = null; s_ActiveScene = ""; s_BuildDepth = s_AssetDepth = 0;
            PointerPressed = s_NextPressed = PointerDownThisFrame = PointerUpThisFrame = false;
            s_NextKeys.Clear(); KeysDownThisFrame = new HashSet<KeyCode>();
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            Random.InitState(1);
            s_DataDir = dataDir;
            Directory.CreateDirectory(dataDir);
            PlayerPrefs.Load();
            OnReset?.Invoke();
        }
        private static void MarkDestroyed(GameObject g)
        {
            g.m_Destroyed = true;
            foreach (Component c in g.m_Components) c.m_Destroyed = true;
            foreach (Transform c in g.transform.m_Children) MarkDestroyed(c.gameObject);
        }

        public static void SetPointer(bool pressed, Vector2 screenPos) { s_NextPressed = pressed; s_NextPosition = screenPos; }
        /// <summary>Whether a screen point lies on the screen (0…Screen.width × 0…Screen.height); a touch elsewhere hits nothing.</summary>
        public static bool OnScreen(Vector2 p) => p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
        public static void PressKey(KeyCode key) => s_NextKeys.Add(key);

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Step()
        {
            PointerDownThisFrame = s_NextPressed && !PointerPressed;
            PointerUpThisFrame = !s_NextPressed && PointerPressed;
            PointerPressed = s_NextPressed;
            PointerPosition = s_NextPosition;
            KeysDownThisFrame = new HashSet<KeyCode>(s_NextKeys);
            s_NextKeys.Clear();
            Guard(OnInput);
            if (s_PendingScene != null) LoadPendingScene();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started || !b.isActiveAndEnabled) continue;
                b.m_Started = true;
                if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
            }
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Started && b.isActiveAndEnabled) Call(b, "Update");
            RunCoroutines();
            RunInvokes();
            Guard(OnFrame);
            foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (b.m_Started && b.isActiveAndEnabled) Call(b, "LateUpdate");
            s_EndPhase = true;
            RunCoroutines();
            s_EndPhase = false;
            foreach (var d in s_Destroys.Where(d => d.time <= s_Time + 1e-6).ToList()) { s_Destroys.Remove(d); DestroyNow(d.obj); }
            s_Time += FrameTime;
            s_Frame++;
        }

        private static void Guard(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList())
            {
                try { h(); } catch (Exception e) { LogException(e); }
            }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string text = e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Errors.Add(text);
            Print("error", text);
        }

        // ---- scenes and prefabs
        internal static void RequestScene(string name) => s_PendingScene = name;
        private static void LoadPendingScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject g in s_Roots.ToArray()) if (!g.m_DontDestroy) DestroyNow(g);
            s_ActiveScene = name;
            Print("scene", name);
            if (s_Scenes.TryGetValue(name, out Action build))
            {
                s_BuildDepth++;
                try { build(); } catch (Exception e) { LogException(e); }
                finally { s_BuildDepth--; }
                foreach (GameObject g in s_Roots.ToArray()) if (!g.m_DontDestroy) Activate(g);
            }
        }

        internal static GameObject LoadPrefabAsset(string name)
        {
            if (s_Assets.TryGetValue(name, out GameObject a) && a) return a;
            if (!s_Prefabs.TryGetValue(name, out var p)) return null;
            s_AssetDepth++;
            try { a = p.build(); } finally { s_AssetDepth--; }
            a.m_PrefabName = name;
            return s_Assets[name] = a;
        }

        internal static Object Clone(Object original, Transform src)
        {
            GameObject s = src.gameObject, copy;
            Dictionary<object, object> map = new Dictionary<object, object>();
            s_BuildDepth++;
            try
            {
                if (s.m_IsAsset && s.m_PrefabName != null)
                {
                    // A prefab asset is rebuilt from its registered build function, so changes
                    // made to the loaded asset never reach its clones, unlike Unity, where
                    // Instantiate copies the asset's current state.
                    copy = s_Prefabs[s.m_PrefabName].build();
                    copy.m_Popup = s_Prefabs[s.m_PrefabName].popup;
                    copy.m_PrefabName = s.m_PrefabName;
                    copy.name = s.name + "(Clone)";
                }
                else
                {
                    copy = CopyTree(s, map);
                    foreach (object c in map.Values) if (c is Component comp && !(c is Transform)) RemapFields(comp, map);
                    copy.name = s.name + "(Clone)";
                    copy.transform.localPosition = src.position;
                    copy.transform.localRotation = src.rotation;
                    copy.transform.localScale = src.lossyScale;
                }
            }
            finally { s_BuildDepth--; }
            if (copy.m_Popup) Print("popup", copy.m_PrefabName);
            Activate(copy);
            if (original is GameObject) return copy;
            if (map.TryGetValue(original, out object mapped)) return (Object)mapped;
            return copy.GetComponent(original.GetType());
        }

        private static GameObject CopyTree(GameObject s, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(s.name) { layer = s.layer, tag = s.tag };
            g.m_ActiveSelf = s.m_ActiveSelf;
            if (s.transform is RectTransform sr)
            {
                g.transform.MakeRect();
                RectTransform r = (RectTransform)g.transform;
                r.sizeDelta = sr.sizeDelta; r.pivot = sr.pivot; r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax;
            }
            g.transform.localPosition = s.transform.localPosition;
            g.transform.localRotation = s.transform.localRotation;
            g.transform.localScale = s.transform.localScale;
            map[s] = g; map[s.transform] = g.transform;
            foreach (Component c in s.m_Components.Skip(1))
            {
                Component cc = (Component)c.CloneAsset();
                cc.m_GameObject = g;
                if (cc is MonoBehaviour mb) mb.m_Awoken = mb.m_OnEnabled = mb.m_Started = false;
                g.m_Components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in s.transform.m_Children.ToArray())
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.m_Parent = g.transform;
                g.transform.m_Children.Add(cg.transform);
                s_Roots.Remove(cg);
            }
            return g;
        }

        private static void RemapFields(Component c, Dictionary<object, object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly || f.FieldType.IsClass) f.SetValue(c, Remap(f.GetValue(c), map));
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(Remap(e, map));
                    return nl;
                case UnityEngine.Events.UnityEventBase ev: return ev.CloneRemapped(x => Remap(x, map));
                case Delegate d:
                    Delegate r = null;
                    foreach (Delegate part in d.GetInvocationList())
                        r = Delegate.Combine(r, part.Target != null && map.TryGetValue(part.Target, out object nt) ? Delegate.CreateDelegate(part.GetType(), nt, part.Method) : part);
                    return r;
                default: return v;
            }
        }

        // ---- hierarchy bookkeeping
        internal static void Register(GameObject g)
        {
            if (s_AssetDepth > 0) { g.m_IsAsset = true; return; }
            s_Roots.Add(g);
        }
        internal static void AddRoot(GameObject g) { if (!g.m_IsAsset && !s_Roots.Contains(g)) s_Roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => s_Roots.Remove(g);

        public static IEnumerable<GameObject> AllActiveInOrder()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in s_Roots.ToArray()) Walk(r, list);
            return list;
        }
        private static void Walk(GameObject g, List<GameObject> list)
        {
            if (g.m_Destroyed || !g.m_ActiveSelf) return;
            list.Add(g);
            foreach (Transform c in g.transform.m_Children.ToArray()) Walk(c.gameObject, list);
        }

        // ---- lifecycle
        internal static void Activate(GameObject g)
        {
            if (s_BuildDepth > 0 || !g.activeInHierarchy) return;
            foreach (Component c in g.m_Components.ToArray()) if (c is MonoBehaviour mb) Activate(mb);
            foreach (Transform c in g.transform.m_Children.ToArray()) if (c.gameObject.m_ActiveSelf) Activate(c.gameObject);
        }
        internal static void Activate(MonoBehaviour mb)
        {
            if (s_BuildDepth > 0 || mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_OnEnabled = true;
                Call(mb, "OnEnable");
            }
        }
        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, x => true);
                    DisableBehaviour(mb);
                }
            foreach (Transform c in g.transform.m_Children.ToArray()) if (c.gameObject.m_ActiveSelf) Deactivate(c.gameObject);
        }
        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb.m_OnEnabled) return;
            mb.m_OnEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void ScheduleDestroy(Object o, float t) => s_Destroys.Add((o, s_Time + t));

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                if (g.transform.m_Parent != null) g.transform.m_Parent.m_Children.Remove(g.transform);
                s_Roots.Remove(g);
                if (g.m_Popup) Print("popup-close", g.m_PrefabName);
            }
            else if (o is Transform tr) DestroyNow(tr.gameObject);
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    DisableBehaviour(mb);
                    if (mb.m_Awoken) Call(mb, "OnDestroy");
                }
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }
        private static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy");
                c.m_Destroyed = true;
            }
            g.m_Destroyed = true;
            foreach (Transform c in g.transform.m_Children.ToArray()) DestroyTree(c.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return s_Methods[(type, name)] = m;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                int n = m.GetParameters().Length;
                return m.Invoke(mb, n == 0 ? null : n == 1 ? new[] { arg } : null);
            }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void Send(GameObject g, string method, object value)
        {
            foreach (Component c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb && FindMethod(mb.GetType(), method) != null) Call(mb, method, value);
        }

        // ---- coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method = null)
        {
            Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine, m_Method = method };
            // A coroutine started on an inactive object comes back already finished and nothing is
            // logged, unlike Unity, which logs an error that the coroutine couldn't be started.
            if (!owner.gameObject.activeInHierarchy) { c.m_Done = true; return c; }
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (c.m_Owner == owner && which(c)) Stop(c);
        }
        private static void Stop(Coroutine c)
        {
            c.m_Done = true;
            s_Coroutines.Remove(c);
            if (c.m_Wait is Coroutine child && child.m_Nested) Stop(child);
        }

        private static void Advance(Coroutine c)
        {
            try
            {
                if (!c.m_Routine.MoveNext()) { c.m_Done = true; s_Coroutines.Remove(c); return; }
            }
            catch (Exception e) { LogException(e); c.m_Done = true; s_Coroutines.Remove(c); return; }
            object y = c.m_Routine.Current;
            c.m_Wait = y;
            c.m_ResumeFrame = s_Frame + 1;
            switch (y)
            {
                case WaitForSeconds w: c.m_WaitUntil = s_Time + w.m_Seconds; break;
                case WaitForEndOfFrame _: c.m_ResumeFrame = s_EndPhase ? s_Frame + 1 : s_Frame; break;
                case CustomYieldInstruction _: break;
                case IEnumerator e:
                    Coroutine child = StartCoroutine(c.m_Owner, e);
                    child.m_Nested = true;
                    c.m_Wait = child;
                    break;
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForEndOfFrame _: return s_EndPhase && s_Frame >= c.m_ResumeFrame;
                case WaitForSeconds _: return !s_EndPhase && s_Time >= c.m_WaitUntil - 1e-6;
                case Coroutine co: return !s_EndPhase && co.m_Done;
                case CustomYieldInstruction cy: return !s_EndPhase && !cy.keepWaiting;
                case AsyncOperation op: return !s_EndPhase && op.isDone;
                default: return !s_EndPhase && s_Frame >= c.m_ResumeFrame;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (!c.m_Owner || !c.m_Owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                bool ready;
                try { ready = Ready(c); } catch (Exception e) { LogException(e); Stop(c); continue; }
                if (ready) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) => s_Invokes.Add((owner, method, s_Time + time, repeat));
        private static void RunInvokes()
        {
            foreach (var inv in s_Invokes.ToArray())
            {
                if (!inv.owner) { s_Invokes.Remove(inv); continue; }
                if (s_Time < inv.time - 1e-6) continue;
                s_Invokes.Remove(inv);
                if (inv.repeat > 0) s_Invokes.Add((inv.owner, inv.method, inv.time + inv.repeat, inv.repeat));
                Call(inv.owner, inv.method);
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_Method;
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_ResumeFrame;
        internal bool m_Done, m_Nested;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone => m_Done;
    }
    public sealed class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Time
    {
        public static float timeScale = 1f;
        /// <summary>
        /// Always the fixed frame step of 1/30 s times timeScale, unlike Unity, where deltaTime is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Engine.FrameTime * timeScale;
        /// <summary>
        /// Ignores timeScale, because Step advances the clock by the unscaled FrameTime, unlike
        /// Unity, where Time.time is scaled time.
        /// </summary>
        public static float time => (float)Engine.s_Time;
        public static int frameCount => Engine.s_Frame;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes a "[log]" line to Engine.Output rather than to a console.
        /// </summary>
        public static void Log(object message) => Engine.Print("log", message?.ToString() ?? "Null");
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer, whatever the host is, unlike Unity, which reports the platform it
        /// runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always NotReachable, unlike Unity, which reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        /// <summary>
        /// Only prints the link and opens nothing, unlike Unity, which hands it to the system.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("url", url);
        /// <summary>
        /// Saves PlayerPrefs and prints a line but does not end the process, unlike Unity in a
        /// player build.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); Engine.Print("quit", null); }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> s_Values = new Dictionary<string, int>();
        private static string FilePath => Path.Combine(Engine.s_DataDir, "PlayerPrefs.txt");

        public static int GetInt(string key, int defaultValue = 0) => s_Values.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static bool HasKey(string key) => s_Values.ContainsKey(key);

        // One line a key: the key, a tab and the value; tabs, newlines and backslashes in keys are escaped.
        public static void Save()
        {
            Directory.CreateDirectory(Engine.s_DataDir);
            // Writes a plain text file under the data folder, unlike Unity, which keeps
            // PlayerPrefs in a platform store such as the registry or a plist.
            File.WriteAllLines(FilePath, s_Values.Select(kv => Escape(kv.Key) + "\t" + kv.Value));
        }
        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split('\t');
                if (p.Length == 2 && int.TryParse(p[1], out int v)) s_Values[Unescape(p[0])] = v;
            }
        }
        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        private static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object) && path != null && Engine.LoadPrefabAsset(path) != null) return Engine.LoadPrefabAsset(path);
            // A Sprite, Texture or AudioClip path gives a placeholder even when nothing exists
            // there, unlike Unity, which returns null for a missing resource.
            return Placeholder(path, type);
        }
        /// <summary>
        /// Finishes at once, with the asset already set, unlike Unity, which loads over later
        /// frames.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { m_Asset = Load<T>(path), m_Done = true };
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Gives at most one placeholder, named after the path with "_0" added, unlike Unity,
            // which returns every asset found at the path.
            T one = (T)Placeholder(path, typeof(T));
            if (one != null) one.name = Path.GetFileName(path) + "_0";
            return one == null ? new T[0] : new[] { one };
        }

        // The game's art and sounds are not here: every other path gives a blank placeholder named after it.
        internal static Object Placeholder(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (Engine.s_Placeholders.TryGetValue(key, out Object o) && o) return o;
            if (type == typeof(Sprite)) o = Sprite.Placeholder(path);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = Texture2D.Placeholder(path);
            else if (type == typeof(AudioClip)) o = AudioClip.Placeholder(path);
            else return null;
            return Engine.s_Placeholders[key] = o;
        }
    }

    // Reads a file of StreamingAssets; the art is not here, so every picture is a blank placeholder named after its path.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        public readonly string url;
        private readonly string m_Path;
        public WWW(string url)
        {
            this.url = url;
            m_Path = url.Replace("file://", "");
            string root = Application.streamingAssetsPath;
            if (m_Path.StartsWith(root)) m_Path = m_Path.Substring(root.Length).TrimStart('/');
        }
        /// <summary>
        /// Done at once, with no error and no file read, unlike Unity's WWW, which waits for the
        /// request to finish.
        /// </summary>
        public override bool keepWaiting => false;
        public bool isDone => true;
        public string error => null;
        public Texture2D texture => Texture2D.Placeholder(m_Path);
        public Texture2D textureNonReadable => Texture2D.Placeholder(m_Path);
        public void Dispose() { }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1920 × 1080 screen, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5.4f;
        /// <summary>
        /// Picks the first enabled Camera in hierarchy order, whatever its tag, unlike Unity, which
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.AllActiveInOrder().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        private float PixelsPerUnit => Screen.height / (2f * orthographicSize);
        /// <summary>
        /// Maps points as an orthographic camera with no rotation, using orthographicSize alone,
        /// unlike Unity, which uses the camera's full projection and rotation.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / PixelsPerUnit, c.y + (s.y - Screen.height / 2f) / PixelsPerUnit, c.z + s.z);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// Only "Default" and "UI" are known and every other name gives -1, unlike Unity, which
        /// also resolves the layers a project defines.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1;
    }

    // A 3D collider: the game only declares fields of it.
    public class Collider : Behaviour { }

    // Only reached on Android: the device's Java side is not here.
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        /// <summary>
        /// Always the default value, unlike Unity, which reads the static field on the Java side.
        /// </summary>
        public T GetStatic<T>(string fieldName) => default;
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            /// <summary>
            /// Every Scene value reports the currently active scene's name, unlike Unity, where
            /// each Scene refers to its own scene.
            /// </summary>
            public string name => Engine.s_ActiveScene;
        }
        public static class SceneManager
        {
            /// <summary>
            /// An unregistered name still destroys the current objects and leaves an empty scene,
            /// unlike Unity, which logs an error and loads nothing.
            /// </summary>
            public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
            public static Scene GetActiveScene() => new Scene();
        }
    }
}
