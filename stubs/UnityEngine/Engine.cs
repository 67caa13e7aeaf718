// Stand-in for Unity's engine (UnityEngine): the simulated player loop (Engine, host side), Time, Input, Screen, Application, Debug, Handheld.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each simulated frame lasts exactly frameTime of game time before timeScale, whereas
        /// Unity's deltaTime follows the real clock.
        /// </summary>
        public static float frameTime = 1f / 30f;
        public static Action<int> loadLevelHandler;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        // One frame: Start, FixedUpdate, Update, coroutines, Invoke timers, then the frame's Destroy()s.
        public static void Step()
        {
            Time.frameCount++;
            Input.NextFrame();
            Time.unscaledDeltaTime = frameTime;
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> list = objects.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.onState && !mb.started) { mb.started = true; Send(mb, "Start", null); }
            // FixedUpdate runs once per frame here, and not at all while timeScale is 0, whereas
            // Unity steps it on its own fixed timestep, zero or several times a frame.
            if (Time.timeScale > 0) Each(list, "FixedUpdate");
            Each(list, "Update");
            foreach (MonoBehaviour mb in list)
                foreach (Coroutine c in mb.coroutines.ToArray())
                    if (!c.done && c.Ready) c.Advance();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed) mb.RunInvokes();

            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        static void Each(List<MonoBehaviour> list, string message)
        {
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && mb.onState && mb.started) Send(mb, message, null);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 1e-3);
            for (int i = 0; i < frames; i++) Step();
        }

        // Every object goes (no messages); time, frameTime, Screen and input start again; PlayerPrefs and Resources are read afresh.
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) { mb.coroutines.Clear(); mb.invokes.Clear(); }
                }
            }
            objects.Clear();
            pendingDestroy.Clear();
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            frameTime = 1f / 30f;
            Screen.width = 1280;
            Screen.height = 720;
            Time.frameCount = 0;
            Input.Reset();
            PlayerPrefs.Drop();
            Resources.Clear();
            Random.Reset();
            Application.loadedLevel = 0;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (GameObject g in objects.ToArray())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.destroyed && g.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
        }

        // --- object lifecycle ---

        internal static void EnterScene(GameObject root)
        {
            foreach (GameObject g in root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
            {
                g.inScene = true;
                objects.Add(g);
            }
            RefreshTree(root);
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Refresh(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (!child.destroyed) RefreshTree(child.gameObject);
        }

        // Awake once the object is first active; OnEnable/OnDisable as active-and-enabled changes.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (!mb.gameObject.activeInHierarchy)
            {
                mb.StopAllCoroutines();
                if (mb.onState) { mb.onState = false; Send(mb, "OnDisable", null); }
                return;
            }
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake", null); }
            bool on = mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed;
            if (on != mb.onState) { mb.onState = on; Send(mb, on ? "OnEnable" : "OnDisable", null); }
        }

        internal static void DestroyLater(Object obj) { if (obj is not null) pendingDestroy.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject root)
            {
                GameObject[] all = root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToArray();
                MonoBehaviour[] mbs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
                foreach (MonoBehaviour mb in mbs) Leave(mb, false);
                foreach (MonoBehaviour mb in mbs) Leave(mb, true);
                root.transform.AttachTo(null);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Component c && c is not Transform)
            {
                if (c is MonoBehaviour mb) { Leave(mb, false); Leave(mb, true); }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Leave(MonoBehaviour mb, bool destroy)
        {
            mb.StopAllCoroutines();
            mb.invokes.Clear();
            if (!destroy && mb.onState) { mb.onState = false; Send(mb, "OnDisable", null); }
            if (destroy && mb.awoken) { mb.awoken = false; Send(mb, "OnDestroy", null); }
        }

        // --- messages by name, any visibility, cached per type ---

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToList();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return methods[key] = found;
        }

        internal static object Call(MonoBehaviour mb, MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && value is null && ps[0].ParameterType.IsValueType) value = Activator.CreateInstance(ps[0].ParameterType);
            try { return m.Invoke(mb, ps.Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, value != null);
            if (m == null) return false;
            Call(mb, m, value);
            return true;
        }

        internal static bool SendTo(GameObject go, string name, object value)
        {
            bool found = false;
            if (!go.activeInHierarchy) return false;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed) found |= Send(mb, name, value);
            return found;
        }

        internal static void Missing(bool found, string name, SendMessageOptions options)
        {
            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    // GetKeyDown holds for the one frame after the press.
    public static class Input
    {
        /// <summary>
        /// mousePosition is set by hand here, whereas Unity's is read-only and follows the pointer.
        /// </summary>
        public static Vector3 mousePosition;
        static HashSet<KeyCode> keysPending = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static bool held;

        public static void PressKey(KeyCode key) => keysPending.Add(key);
        public static void SetMouseButton(bool isHeld) => held = isHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// Only button 0 can read as held here; every other button always gives false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;

        internal static void NextFrame()
        {
            keysDown = keysPending;
            keysPending = new HashSet<KeyCode>();
        }
        internal static void Reset()
        {
            keysPending.Clear(); keysDown.Clear();
            held = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain settable fields here, 1280 by 720 after Reset, whereas Unity's read-only
        /// properties follow the display.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed folder under the system temp path, the same for every run, whereas Unity
        /// gives each app its own folder.
        /// </summary>
        public static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UnityPersistentData");
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// These are always Android and always playing here, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;

        // The level's objects replace the current scene's; the host builds them.
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            // Every root object is handed to Destroy, with no exception for objects that Unity
            // would keep through DontDestroyOnLoad.
            foreach (GameObject g in Engine.objects.ToArray())
                if (g.transform.parent is null) Object.Destroy(g);
            Engine.loadLevelHandler?.Invoke(index);
        }
        /// <summary>
        /// This only prints the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
    }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // No movie plays: the path is printed and the call returns true at once.
            Console.WriteLine("[Movie] " + path + " (" + controlMode + ")");
            return true;
        }
    }
}
