// Stand-in for Unity (UnityEngine): the player loop that the host drives (lifecycle messages,
// coroutines, deferred destruction, scene loading, pointer and key input), plus Time, Input,
// Application, Screen, Cursor, Debug and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public enum PointerKind
    {
        Enter,
        Exit,
        Click
    }

    /// <summary>The host's side of the engine: the frame loop, scenes, input and a reset for tests.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        private static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        private static int pendingScene = -1;
        internal static double time;

        /// <summary>Runs after the Updates and before the coroutines each frame, with the frame's delta time (tweens).</summary>
        internal static event Action<float> AfterUpdate;

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> RootObjects => Roots.ToList();

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static void PressKey(KeyCode key) => nextDown.Add(key);
        public static void ReleaseKey(KeyCode key) => nextUp.Add(key);

        /// <summary>Destroys every loaded object and forgets all pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            coroutines.Clear();
            destroys.Clear();
            pendingScene = -1;
            nextDown.Clear();
            nextUp.Clear();
            QuitRequested = false;
            AfterUpdate?.Invoke(-1f);
        }

        public static void Frame()
        {
            time += Time.deltaTime;
            (down, nextDown) = (nextDown, down);
            (up, nextUp) = (nextUp, up);
            nextDown.Clear();
            nextUp.Clear();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                foreach (GameObject root in Roots.Where(r => !r.keep).ToArray())
                {
                    DestroyNow(root);
                }
                scenes[scene]();
                DestroyDue();
            }
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => !b.started))
            {
                if (b.live)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in LiveBehaviours().Where(b => b.started))
            {
                if (b.live)
                {
                    Call(b, "Update");
                }
            }
            AfterUpdate?.Invoke(Time.deltaTime);
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.resumeAt <= time + 1e-6 && coroutines.Contains(c))
                {
                    Step(c);
                }
            }
            DestroyDue();
        }

        private static void DestroyDue()
        {
            for (int i = 0; i < destroys.Count; i++)
            {
                if (destroys[i].due <= time + 1e-6)
                {
                    Object o = destroys[i].obj;
                    destroys.RemoveAt(i--);
                    DestroyNow(o);
                }
            }
        }

        /// <summary>Runs frames until the given seconds of game time have passed.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            do
            {
                Frame();
            }
            while (time < end && !QuitRequested);
        }

        internal static void LoadScene(int index)
        {
            if (!scenes.ContainsKey(index))
            {
                // Unity logs an error and loads nothing for a scene index that is not in the
                // build; this stub throws instead.
                throw new ArgumentException("Scene " + index + " is not registered");
            }
            pendingScene = index;
        }

        private static MonoBehaviour[] LiveBehaviours() =>
            Roots.ToArray().SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>()).ToArray();

        internal static void Refresh(GameObject go, bool deep = true)
        {
            if (go.destroyed || go.isAsset)
            {
                return;
            }
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                RefreshBehaviour(b);
            }
            if (deep)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    Refresh(child.gameObject);
                }
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (b.destroyed || b.go.isAsset)
            {
                return;
            }
            if (!b.awoken && b.go.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            bool live = !b.destroyed && b.awoken && b.enabled && b.go.activeInHierarchy;
            if (live && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable");
            }
            else if (!live && b.live)
            {
                b.live = false;
                Call(b, "OnDisable");
            }
            if (!b.go.activeInHierarchy)
            {
                coroutines.RemoveAll(c => c.owner == b);
            }
        }

        internal static void SetAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            foreach (Transform child in go.transform.children)
            {
                SetAsset(child.gameObject, asset);
            }
        }

        private static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        /// <summary>Calls a message method by name if the component has one; exceptions are logged.</summary>
        internal static bool Call(Component c, string name)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            // Unity runs a Start or other message that returns IEnumerator as a coroutine; here
            // the returned enumerator is dropped, so the method's body never runs.
            Guard(() => m.Invoke(c, null));
            return true;
        }

        /// <summary>Runs an action; an exception is logged and the loop goes on, as in Unity.</summary>
        public static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Debug.LogException(e);
            }
        }

        internal static void SendMessage(GameObject go, string name, bool broadcast)
        {
            bool received = false;
            var targets = broadcast ? go.GetComponentsInChildren<MonoBehaviour>() : go.activeInHierarchy ? go.components.OfType<MonoBehaviour>().ToArray() : new MonoBehaviour[0];
            foreach (MonoBehaviour b in targets)
            {
                received |= Call(b, name);
            }
            if (!received)
            {
                Debug.LogError((broadcast ? "BroadcastMessage " : "SendMessage ") + name + " has no receiver!");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            // Every yielded value but WaitForSeconds waits just one frame here, a yielded
            // Coroutine or IEnumerator included, whereas Unity waits for a yielded coroutine to
            // finish.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? time + w.seconds : time + Time.deltaTime / 2;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                destroys.Add((obj, time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = go.GetComponentsInChildren<Component>(true);
                foreach (Behaviour b in all.OfType<Behaviour>().Where(b => b.live))
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                foreach (Behaviour b in all.OfType<Behaviour>().Where(b => b.awoken))
                {
                    Call(b, "OnDestroy");
                }
                go.transform.parent?.children.Remove(go.transform);
                Roots.Remove(go);
                foreach (Component c in all)
                {
                    c.destroyed = true;
                    c.go.destroyed = true;
                }
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                }
                component.go.components.Remove(component);
            }
            obj.destroyed = true;
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        /// <summary>Copies a hierarchy, pointing references inside it at the copies, as Instantiate does.</summary>
        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyObject(source, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                CopyFields(from, to, map);
            }
            SetAsset(copy, false);
            return copy;
        }

        private static GameObject CopyObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, true) { active = source.active };
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component to = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType());
                if (!(c is Transform))
                {
                    to.go = copy;
                    copy.components.Add(to);
                }
                map[c] = to;
                pairs.Add((c, to));
            }
            foreach (Transform child in source.transform.children)
            {
                CopyObject(child.gameObject, map, pairs).transform.Attach(copy.transform);
            }
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool stub = t.Assembly == typeof(Object).Assembly;
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType) ||
                        !stub && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        internal static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEventBase e:
                    return e.Clone(map);
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(CopyValue(item, map));
                    }
                    return copy;
                // Other values, such as instances of plain [Serializable] classes and
                // dictionaries, are passed on by reference, so copy and source share them; Unity's
                // Instantiate gives serializable classes their own copies and does not copy
                // dictionaries.
                default:
                    return value;
            }
        }

        /// <summary>
        /// Sends a pointer event to the object: it lands only while an EventSystem is active, on an
        /// active object with an enabled Collider2D or raycast-target Graphic, and goes to the
        /// handlers on that object or its nearest ancestor that has one.
        /// </summary>
        public static bool Pointer(GameObject target, PointerKind kind)
        {
            EventSystem system = LiveObjects<EventSystem>().FirstOrDefault(e => e.IsActive());
            if (target == null || !target.activeInHierarchy || system == null)
            {
                return false;
            }
            if (!target.components.Any(c => c is Collider2D col && col.enabled || c is UI.Graphic g && g.enabled && g.raycastTarget))
            {
                return false;
            }
            var data = new PointerEventData(system);
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = kind == PointerKind.Enter ? t.gameObject.components.OfType<IPointerEnterHandler>().Cast<object>()
                    : kind == PointerKind.Exit ? t.gameObject.components.OfType<IPointerExitHandler>().Cast<object>()
                    : t.gameObject.components.OfType<IPointerClickHandler>().Cast<object>();
                object[] list = handlers.ToArray();
                if (list.Length == 0)
                {
                    continue;
                }
                foreach (object h in list)
                {
                    Guard(() =>
                    {
                        if (kind == PointerKind.Enter) ((IPointerEnterHandler)h).OnPointerEnter(data);
                        else if (kind == PointerKind.Exit) ((IPointerExitHandler)h).OnPointerExit(data);
                        else ((IPointerClickHandler)h).OnPointerClick(data);
                    });
                }
                // Enter and exit stop at the nearest object with handlers here, whereas Unity
                // sends them to every object up the hierarchy below the root it shares with the
                // last hovered object.
                return true;
            }
            return true;
        }

        /// <summary>The components of type T on every loaded object, inactive ones included.</summary>
        internal static IEnumerable<T> LiveObjects<T>() =>
            Roots.ToArray().SelectMany(r => r.GetComponentsInChildren<T>(true));
    }

    public static class Time
    {
        /// <summary>
        /// Time.deltaTime is always the period of the frame-rate target here; Unity measures the
        /// real time of each frame.
        /// </summary>
        public static float deltaTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
    }

    public enum KeyCode
    {
        None,
        Space,
        A,
        B,
        D,
        H,
        S,
        W,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Engine.up.Contains(key);
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        German,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Unknown
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        /// <summary>
        /// Starts at 60 here; Unity's default is -1, meaning no target.
        /// </summary>
        public static int targetFrameRate = 60;
        public static event LogCallback logMessageReceived;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "Persistent");

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Languages not in this enum, French for one, come out as Unknown here, though
                // Unity names them.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "zh": return SystemLanguage.Chinese;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "de": return SystemLanguage.German;
                    case "pt": return SystemLanguage.Portuguese;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() => Engine.QuitRequested = true;

        internal static void Log(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>
        /// The stack trace handed to logMessageReceived is empty for these calls; Unity fills it
        /// in.
        /// </summary>
        public static void Log(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogWarning(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Warning);
        public static void LogError(object message) => Application.Log(message?.ToString() ?? "Null", "", LogType.Error);

        public static void LogException(Exception exception) =>
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the start of the next frame, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
