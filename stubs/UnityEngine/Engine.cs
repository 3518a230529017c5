// Stand-in for the Unity player loop, which can't be had here: Engine runs frames (physics, mouse
// messages, Start, Update, coroutines, end-of-frame destruction and scene loads) over the objects of
// Object.cs, and is what the host drives. Also stands in for Time, SceneManager, Debug, Application
// and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly Dictionary<string, Action> layouts = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static List<GameObject> building;
        static string sceneToLoad;

        public static string activeScene = "";
        public static bool quit;
        public static event Action<string> log;

        internal static void Log(string line) { if (log != null) log(line); else Console.WriteLine(line); }

        // The host registers each scene's layout: code that builds its objects
        public static void RegisterScene(string name, Action layout) => layouts[name] = layout;

        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear();
            sceneToLoad = null; activeScene = ""; quit = false;
            Time.Reset(); Input.Reset(); Physics.Reset(); PlayerPrefs.Reload();
        }

        public static void LoadScene(string name)
        {
            if (!layouts.TryGetValue(name, out Action layout))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in roots.Where(r => !r.keep).ToList()) DestroyNow(root);
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            Build(layout);
        }

        // Builds objects the way a scene load does: all fields set before the first Awake
        public static void Build(Action layout)
        {
            building = new List<GameObject>();
            try { layout(); }
            finally
            {
                List<GameObject> made = building;
                building = null;
                foreach (GameObject go in made) foreach (Component c in go.components) Serialization.Fill(c);
                foreach (GameObject go in made.Where(g => !g.asset))
                    foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>()) behaviours.Add(b);
                foreach (GameObject go in made.Where(g => !g.asset && g.transform.parent is null && g.activeSelf)) Activate(go);
            }
        }

        // A prefab: kept out of the scene, never started, only copied by Instantiate
        public static GameObject Asset(GameObject go)
        {
            go.asset = true;
            roots.Remove(go);
            foreach (Transform child in go.transform.children) Asset(child.gameObject);
            return go;
        }

        internal static void Created(GameObject go)
        {
            if (building != null) building.Add(go);
            roots.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (building != null || c.owner.asset || !(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            if (c.owner.activeInHierarchy) Wake(b);
        }

        internal static void AddRoot(GameObject go) { if (!go.asset && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);
        public static IEnumerable<GameObject> Roots() => roots.Where(r => r).ToList();
        public static List<GameObject> SceneObjects() => Objects(false);
        internal static List<GameObject> ActiveObjects() => Objects(true);

        static List<GameObject> Objects(bool activeOnly)
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots) if (!root.destroyed) Add(root.transform, all, activeOnly);
            return all;
        }

        static void Add(Transform t, List<GameObject> all, bool activeOnly)
        {
            if (activeOnly && !t.owner.activeSelf_) return;
            all.Add(t.owner);
            foreach (Transform child in t.children) Add(child, all, activeOnly);
        }

        // The life cycle
        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && b && b.owner.activeInHierarchy) Message(b, "OnEnable");
        }

        static void Activate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) if (b && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToList()) if (child.gameObject.activeSelf && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                StopCoroutines(c => c.owner == b);
                if (b.awoken && b.enabled) Message(b, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.asset) return;
            if (nowActive) Activate(go); else Deactivate(go);
        }

        internal static void Message(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, null);
            // Only parameterless methods run, and their return value is dropped. An IEnumerator
            // Start is therefore never run as a coroutine here, unlike Unity, which starts it as
            // one.
            if (m != null && m.GetParameters().Length == 0) Call(b, m, null);
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
                methods[(type, name)] = found = list.ToArray();
            }
            return found.FirstOrDefault(m => m.GetParameters().Length == 1 && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0)
                ?? found.FirstOrDefault();
        }

        // A script's exception is logged and the frame goes on
        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                if (args != null && m.GetParameters().Length == 1 && args[0] != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(args[0]))
                    args = new[] { Convert.ChangeType(args[0], m.GetParameters()[0].ParameterType) };
                if (args == null && m.GetParameters().Length == 1) args = new object[] { null };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static void Run(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Destruction: at the end of the frame, or after t seconds
        internal static void ScheduleDestroy(Object obj, float t) => doomed.Add((obj, Time.time + t));

        /// <summary>
        /// Unlike Unity, which sends OnDestroy to destroyed scripts, no OnDestroy message is sent
        /// on either path here, neither for a destroyed GameObject's behaviours and children nor
        /// for a single destroyed component.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Transform t = go.transform;
                if (!go.asset && go.activeInHierarchy) Deactivate(go);
                Destroyed(go);
                if (t.parent is null) roots.Remove(go); else t.parent.children.Remove(t);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken && b.enabled && c.owner.activeInHierarchy) { StopCoroutines(x => x.owner == b); Message(b, "OnDisable"); }
                c.owner.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Destroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) Destroyed(child.gameObject);
            foreach (Component c in go.components) c.destroyed = true;
            StopCoroutines(c => c.owner.owner == go);
            go.destroyed = true;
        }

        // Instantiate: the whole hierarchy, serialized fields copied, references inside it remapped
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            GameObject copy = Copy(source, null, map, made);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) Serialization.Copy(c, pair.Value, map);
            foreach (GameObject go in made) foreach (Component c in go.components) Serialization.Fill(c);
            if (position.HasValue) copy.transform.position = position.Value; else copy.transform.localPosition = source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (GameObject go in made) behaviours.AddRange(go.components.OfType<MonoBehaviour>());
            if (copy.activeSelf) Activate(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { tag = source.tag, activeSelf_ = source.activeSelf };
            roots.Remove(go);
            if (parent != null) { go.transform.parent_ = parent; parent.children.Add(go.transform); }
            else roots.Add(go);
            made.Add(go);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            foreach (Component c in source.components.Where(c => !(c is Transform) && c))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = go;
                if (c is Behaviour b) ((Behaviour)n).enabled = b.enabled;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, go.transform, map, made);
            return go;
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, methodName = methodName };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.stack.Clear(); more = false; }
                if (c.done) return;
                if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; coroutines.Remove(c); }
                    continue;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waitingFor = top.Current;
                c.yieldFrame = Time.frameCount;
                if (top.Current is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.yieldFrame >= Time.frameCount) return false;
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // One frame: physics, mouse, Start, Update, coroutines, destruction, scene load
        public static void Frame()
        {
            // Each frame sends only Start and Update, and physics steps once per frame. Unity also
            // sends FixedUpdate on a fixed timestep and LateUpdate after Update.
            Time.Advance();
            Physics.Step();
            Input.SendMouseMessages();
            List<MonoBehaviour> toStart;
            while ((toStart = behaviours.Where(b => !b.started && b && b.enabled && b.owner.activeInHierarchy).ToList()).Count > 0)
                foreach (MonoBehaviour b in toStart) if (!b.started && b && b.enabled && b.owner.activeInHierarchy) { b.started = true; Message(b, "Start"); }
            foreach (MonoBehaviour b in behaviours.ToList()) if (b.started && b && b.enabled && b.owner.activeInHierarchy) Message(b, "Update");
            foreach (Coroutine c in coroutines.ToList()) if (!c.done && Ready(c)) Step(c);
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
            behaviours.RemoveAll(b => b.destroyed);
            Input.EndFrame();
            if (sceneToLoad != null) { string name = sceneToLoad; sceneToLoad = null; LoadScene(name); }
        }

        public static void Frames(int count) { for (int i = 0; i < count && !quit; i++) Frame(); }
        public static void Wait(float seconds) => Frames(Mathf.CeilToInt(seconds * 60));

        internal static void RequestScene(string name) => sceneToLoad = name;
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Fixed at 1/60 s, unlike Unity, where this is the real time the last frame took. With
        /// timeScale 1, time grows by exactly 1/60 per Frame, whatever the wall clock does.
        /// </summary>
        public static float unscaledDeltaTime => 1 / 60f;
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void Reset() { timeScale = 1; deltaTime = 0; time = 0; timeSinceLevelLoad = 0; frameCount = 0; }
        internal static void Advance()
        {
            frameCount++;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());
        public static void LogError(object message) => Engine.Log("Error: " + message);
        /// <summary>
        /// Only the exception's type, message and first stack line are written, where Unity logs
        /// the whole stack trace.
        /// </summary>
        public static void LogException(Exception e) => Engine.Log("Exception: " + e.GetType().Name + ": " + e.Message + " at " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, WindowsEditor }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here, whatever the machine, unlike Unity, which reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Comes from an environment variable or else the relative folder "data", not from Unity's
        /// per-user, per-platform folder.
        /// </summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("FRACTIOQUEST_DATA") ?? "data";
        /// <summary>
        /// Only sets Engine.quit, which makes Frames stop running frames; Unity closes the player
        /// instead.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 x 1080, where Unity returns the window's real size. Camera and mouse-ray
        /// math use these values.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }
}

namespace UnityEngine.UI
{
    internal static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };

        // Loads at the end of the frame, as Unity does
        public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
    }
}
