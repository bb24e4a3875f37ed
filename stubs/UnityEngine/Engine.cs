// Stand-in for the Unity engine's runtime (not the engine itself): the frame loop with Awake,
// OnEnable, Start and Update, coroutines and Invoke, scene loading, Time, PlayerPrefs kept in a
// file, and the plain Application, Screen, Debug and Gizmos calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the engine: the scene list, the frame loop and the loader.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Routine> routines = new List<Routine>();
        static List<Object> toDestroy = new List<Object>();
        static string sceneToLoad;
        /// <summary>Scaled game time, kept in double so that waits stay exact in long runs.</summary>
        static double clock;

        /// <summary>Builds a scene by name; set by the host.</summary>
        public static Action<string> SceneLoader;
        public static string Scene { get; private set; }
        /// <summary>How many scenes have been loaded so far.</summary>
        public static int Loads { get; private set; }
        /// <summary>While a scene loads, activation waits until all its objects are made.</summary>
        internal static bool Loading;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public double until;
            public int frame;
            public string invoke;
        }

        public static void LoadScene(string name)
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); routines.Clear(); toDestroy.Clear();
            Scene = name;
            Loads++;
            Loading = true;
            SceneLoader(name);
            Loading = false;
            foreach (var b in behaviours.ToArray())
                if (b.gameObject.activeInHierarchy) Activate(b);
        }

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>Runs one frame: Start, Update, coroutines, then what waits for the frame's end.</summary>
        public static void Step()
        {
            Time.frameCount++;
            // deltaTime is always FrameTime times timeScale, 1/30 s at scale 1; in Unity it
            // follows each real frame's length.
            Time.deltaTime = FrameTime * Time.timeScale;
            clock += (double)FrameTime * Time.timeScale;
            Time.time = (float)clock;
            foreach (var b in behaviours.ToArray())
                if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            // Only Start and Update are called; this stub has no LateUpdate or FixedUpdate pass,
            // which Unity runs each frame.
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Call(b, "Update");
            foreach (var r in routines.ToArray())
            {
                if (!routines.Contains(r) || clock < r.until || Time.frameCount <= r.frame) continue;
                if (r.invoke != null) { routines.Remove(r); FindMethod(r.owner.GetType(), r.invoke).Invoke(r.owner, null); continue; }
                Advance(r);
            }
            foreach (var o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (sceneToLoad != null) { var s = sceneToLoad; sceneToLoad = null; LoadScene(s); }
        }

        static bool Live(MonoBehaviour b) { return b.enabled && !b.destroyed && b.gameObject.activeInHierarchy; }

        static void Advance(Routine r)
        {
            if (!r.it.MoveNext()) { routines.Remove(r); return; }
            // Any yield other than WaitForSeconds, a started Coroutine included, resumes next
            // frame; Unity waits for a yielded coroutine to finish.
            var w = r.it.Current as WaitForSeconds;
            r.until = w != null ? clock + w.seconds - 1e-6 : 0.0;
            r.frame = Time.frameCount;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner) { routines.RemoveAll(r => r.owner == owner && r.invoke == null); }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            routines.Add(new Routine { owner = owner, invoke = name, until = clock + time - 1e-6 });
        }

        static Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>The parameterless method of that name, of any visibility, looked up once per type.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            methods[key] = m;
            return m;
        }

        static void Call(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return;
            // An exception from a script leaves Step and stops the frame, while Unity logs it and
            // goes on with the other scripts.
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.onEnabled = true; Call(b, "OnEnable"); }
        }

        internal static void ActivateTree(Transform t)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components.ToArray())
                if (c is MonoBehaviour) Activate((MonoBehaviour)c);
            foreach (var ch in t.children.ToArray()) ActivateTree(ch);
        }

        static void DeactivateTree(Transform t, bool root)
        {
            if (!root && !t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components)
                if (c is MonoBehaviour) { ((MonoBehaviour)c).onEnabled = false; StopCoroutines((MonoBehaviour)c); }
            foreach (var ch in t.children) DeactivateTree(ch, false);
        }

        internal static void ActivationChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (Loading || was == now) return;
            if (now) ActivateTree(go.transform);
            else DeactivateTree(go.transform, true);
        }

        internal static void DestroyLater(Object o) { if (o != null) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            var c = o as Component;
            // A Transform passed here destroys its whole game object; Unity refuses to destroy a
            // Transform component and logs an error.
            if (c != null && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour) { behaviours.Remove((MonoBehaviour)c); StopCoroutines((MonoBehaviour)c); }
                return;
            }
            var go = c != null ? c.gameObject : (GameObject)o;
            var t = go.transform;
            if (t.parentField != null) t.parentField.children.Remove(t);
            t.parentField = null;
            Kill(t);
        }

        static void Kill(Transform t)
        {
            var go = t.gameObject;
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour) { behaviours.Remove((MonoBehaviour)c); routines.RemoveAll(r => r.owner == c); }
            }
            foreach (var ch in t.children) Kill(ch);
        }

        internal static void RequestScene(string name) { sceneToLoad = name; }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static int frameCount;
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        /// <summary>
        /// No background load and no AsyncOperation: it switches scene at the end of the current
        /// Step, just as LoadLevel does.
        /// </summary>
        public static void LoadLevelAsync(string name) { Engine.RequestScene(name); }
        /// <summary>
        /// Only prints the address; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("open URL: " + url); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class Debug
    {
        /// <summary>
        /// Empty here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Kept in a text file, one "key&lt;TAB&gt;value" a line; PLAYERPREFS_FILE names another file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        public static string FilePath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".metro-driver-prefs") : p;
            }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var i = line.LastIndexOf('\t');
                        if (i > 0) values[line.Substring(0, i)] = int.Parse(line.Substring(i + 1));
                    }
                return values;
            }
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file, as after a restart.</summary>
        public static void Reload() { values = null; }

        static void Write()
        {
            var lines = new List<string>();
            foreach (var p in values) lines.Add(p.Key + "\t" + p.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static void SetInt(string key, int value)
        {
            int old;
            if (Values.TryGetValue(key, out old) && old == value) return;
            values[key] = value;
            // Written to the file on every change; Unity holds changes in memory until Save or
            // quit.
            Write();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Write(); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
}
