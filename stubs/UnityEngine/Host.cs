// Stand-in for the Unity engine (written for this project, not Unity's code): the player loop,
// scenes, coroutines, Invoke, Destroy and Instantiate, plus Time, Random, Input, Screen, Debug,
// Application and PlayerPrefs. Host is the side that the example program and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal class PendingInvoke
        {
            public string method;
            public double time;
            public float repeat;

            public PendingInvoke(string method, double time, float repeat)
            {
                this.method = method;
                this.time = time;
                this.repeat = repeat;
            }
        }

        class SceneEntry
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _components = new List<Component>();
        static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<SceneEntry> _scenes = new List<SceneEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static SceneEntry _activeScene, _pendingScene;
        static bool _loading;
        static double _time, _fixedTime;
        static int _frame;

        /// <summary>Exceptions thrown by scripts; like Unity, the loop logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs after coroutines each frame: the tween stand-ins advance here.</summary>
        public static event Action<float> TweenStep;

        internal static double Now
        {
            get { return _time; }
        }

        internal static Scene ActiveScene
        {
            get { return _activeScene == null ? new Scene(string.Empty, -1) : new Scene(_activeScene.name, _activeScene.buildIndex); }
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            _scenes.RemoveAll(s => s.name == name || s.buildIndex == buildIndex);
            _scenes.Add(new SceneEntry { name = name, buildIndex = buildIndex, build = build });
        }

        /// <summary>Empties the world, time and physics state; scene registrations stay.</summary>
        public static void Reset()
        {
            foreach (GameObject g in _objects.ToArray())
            {
                MarkDestroyed(g);
            }
            _objects.Clear();
            _components.Clear();
            _destroys.Clear();
            _activeScene = _pendingScene = null;
            _time = _fixedTime = 0;
            _frame = 0;
            Time.time = 0f;
            Exceptions.Clear();
            Input.Clear();
            Physics.ResetWorld();
            ResetTweens?.Invoke();
        }

        /// <summary>Lets the tween stand-ins drop their running tweens on Reset.</summary>
        public static event Action ResetTweens;

        /// <summary>Loads a scene at once, as the player does with build index 0 at start.</summary>
        public static void LoadFirst(int buildIndex)
        {
            Load(_scenes.Find(s => s.buildIndex == buildIndex));
        }

        /// <summary>Marks a built object and its hierarchy as a prefab asset: no messages, no Find.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            List<GameObject> hierarchy = new List<GameObject>();
            root.transform.CollectHierarchy(hierarchy);
            foreach (GameObject g in hierarchy)
            {
                g._isAsset = true;
                _objects.Remove(g);
                _components.RemoveAll(c => c.gameObject == g);
            }
            return root;
        }

        public static void SetMouse(Vector3 position, bool down, bool up)
        {
            Input.mousePosition = position;
            Input._down = down;
            Input._up = up;
        }

        /// <summary>Runs one frame of the given length, in Unity's order.</summary>
        public static void Frame(float deltaTime)
        {
            _frame++;
            _time += deltaTime;
            Time.time = (float)_time;
            Time.deltaTime = deltaTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb._started && Running(mb))
                {
                    mb._started = true;
                    CallMethod(mb, "Start", null);
                }
            }

            while (_fixedTime + Time.fixedDeltaTime <= _time + 1e-7)
            {
                _fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Guard(() => Physics.Step(Time.fixedDeltaTime));
            }
            Time.deltaTime = deltaTime;

            Each("Update");

            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (PendingInvoke invoke in mb._invokes.ToArray())
                {
                    if (invoke.time > _time + 1e-7 || !mb._invokes.Contains(invoke) || mb._destroyed)
                    {
                        continue;
                    }
                    if (invoke.repeat < 0)
                    {
                        mb._invokes.Remove(invoke);
                    }
                    else
                    {
                        invoke.time += invoke.repeat;
                    }
                    CallMethod(mb, invoke.method, null);
                }
            }

            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb._coroutines.ToArray())
                {
                    if (mb._coroutines.Contains(c) && !mb._destroyed && _frame >= c.resumeFrame && _time + 1e-7 >= c.resumeAt)
                    {
                        StepCoroutine(mb, c);
                    }
                }
            }

            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                {
                    Component component = c;
                    Guard(() => component.EngineTick(deltaTime));
                }
            }
            Guard(() => TweenStep?.Invoke(deltaTime));

            Each("LateUpdate");

            foreach (KeyValuePair<Object, double> entry in _destroys.ToArray())
            {
                if (entry.Value <= _time + 1e-7)
                {
                    _destroys.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }

            Input._down = false;
            Input._up = false;

            if (_pendingScene != null)
            {
                SceneEntry next = _pendingScene;
                _pendingScene = null;
                Load(next);
            }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb._started && Running(mb))
                {
                    CallMethod(mb, message, null);
                }
            }
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in _components)
            {
                if (c is MonoBehaviour mb && !c._destroyed)
                {
                    list.Add(mb);
                }
            }
            return list;
        }

        internal static IEnumerable<Component> LiveComponents()
        {
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed && !c.gameObject._destroyed)
                {
                    yield return c;
                }
            }
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject g in _objects.ToArray())
            {
                if (!g._destroyed)
                {
                    yield return g;
                }
            }
        }

        internal static void Register(GameObject g)
        {
            _objects.Add(g);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject._isAsset)
            {
                return;
            }
            _components.Add(c);
            if (!_loading && c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        static void Wake(MonoBehaviour mb)
        {
            mb._awoken = true;
            CallMethod(mb, "Awake", null);
            if (mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
            {
                CallMethod(mb, "OnEnable", null);
            }
        }

        /// <summary>Awake and OnEnable, in the order made, for new scripts on active objects.</summary>
        static void WakeAll(List<Component> made)
        {
            foreach (Component c in made)
            {
                if (c is MonoBehaviour mb && !mb._awoken && !mb._destroyed && mb.gameObject.activeInHierarchy)
                {
                    Wake(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (g._isAsset || _loading || g._destroyed)
            {
                return;
            }
            foreach (Component c in g._components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (nowActive)
                    {
                        if (!mb._awoken)
                        {
                            Wake(mb);
                        }
                        else if (mb.enabled)
                        {
                            CallMethod(mb, "OnEnable", null);
                        }
                    }
                    else
                    {
                        if (mb._awoken && mb.enabled)
                        {
                            CallMethod(mb, "OnDisable", null);
                        }
                        mb._coroutines.Clear();
                        mb._invokes.Clear();
                    }
                }
                else
                {
                    c.OnActivation(nowActive);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, double>(obj, _time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
            {
                return;
            }
            if (obj is GameObject g)
            {
                List<GameObject> hierarchy = new List<GameObject>();
                g.transform.CollectHierarchy(hierarchy);
                foreach (GameObject each in hierarchy)
                {
                    foreach (Component c in each._components.ToArray())
                    {
                        SendDestroyMessages(c);
                    }
                }
                Transform parent = g.transform.parent;
                if (!ReferenceEquals(parent, null))
                {
                    parent._children.Remove(g.transform);
                }
                MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                SendDestroyMessages(c);
                c._destroyed = true;
                c.gameObject._components.Remove(c);
                _components.Remove(c);
            }
            else
            {
                obj._destroyed = true;
            }
        }

        static void SendDestroyMessages(Component c)
        {
            if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    CallMethod(mb, "OnDisable", null);
                }
                CallMethod(mb, "OnDestroy", null);
                mb._coroutines.Clear();
                mb._invokes.Clear();
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            List<GameObject> hierarchy = new List<GameObject>();
            g.transform.CollectHierarchy(hierarchy);
            foreach (GameObject each in hierarchy)
            {
                each._destroyed = true;
                foreach (Component c in each._components)
                {
                    c._destroyed = true;
                    _components.Remove(c);
                }
                _objects.Remove(each);
            }
        }

        internal static void RequestLoad(string name, int buildIndex)
        {
            SceneEntry entry = _scenes.Find(s => name != null ? s.name == name : s.buildIndex == buildIndex);
            if (entry == null)
            {
                Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded: it is not registered");
                return;
            }
            _pendingScene = entry;
        }

        static void Load(SceneEntry entry)
        {
            foreach (GameObject g in _objects.ToArray())
            {
                if (!g._destroyed && ReferenceEquals(g.transform.parent, null) && !g._dontDestroy)
                {
                    DestroyNow(g);
                }
            }
            _destroys.RemoveAll(d => d.Key._destroyed);
            _activeScene = entry;
            int firstNew = _components.Count;
            _loading = true;
            try
            {
                entry.build();
            }
            finally
            {
                _loading = false;
            }
            WakeAll(_components.GetRange(firstNew, _components.Count - firstNew));
        }

        internal static T Clone<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> made = new List<Component>();
            bool wasLoading = _loading;
            _loading = true;
            GameObject root;
            try
            {
                root = CloneTree(source, null, map, made);
                foreach (Component c in made)
                {
                    Remap(c, map);
                }
                root.name = source.name + "(Clone)";
                if (!ReferenceEquals(parent, null))
                {
                    root.transform.SetParent(parent, false);
                }
                if (setPose)
                {
                    root.transform.position = position;
                    root.transform.rotation = rotation;
                }
            }
            finally
            {
                _loading = wasLoading;
            }
            if (!_loading)
            {
                WakeAll(made);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy._activeSelf = source._activeSelf;
            if (!ReferenceEquals(parent, null))
            {
                copy.transform.SetParent(parent, false);
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component clone = (Component)c.CloneShallow();
                clone.gameObject = copy;
                clone._destroyed = false;
                clone.OnCloned();
                copy._components.Add(clone);
                map[c] = clone;
                made.Add(clone);
                _components.Add(clone);
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, copy.transform, map, made);
            }
            return copy;
        }

        static void Remap(Component clone, Dictionary<Object, Object> map)
        {
            for (Type type = clone.GetType(); type != null && type.Assembly != typeof(Host).Assembly; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(clone);
                    if (value is Object o)
                    {
                        if (map.TryGetValue(o, out Object mapped))
                        {
                            field.SetValue(clone, mapped);
                        }
                    }
                    else if (value is Array array)
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            if (copy.GetValue(i) is Object element && map.TryGetValue(element, out Object mappedElement))
                            {
                                copy.SetValue(mappedElement, i);
                            }
                        }
                        field.SetValue(clone, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object element in list)
                        {
                            copy.Add(element is Object e && map.TryGetValue(e, out Object mappedElement) ? mappedElement : element);
                        }
                        field.SetValue(clone, copy);
                    }
                }
            }
        }

        internal static void StepCoroutine(MonoBehaviour mb, Coroutine c)
        {
            bool more = false;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(e);
            }
            if (!more)
            {
                mb._coroutines.Remove(c);
                return;
            }
            c.resumeFrame = _frame + 1;
            c.resumeAt = c.routine.Current is WaitForSeconds wait ? _time + wait.seconds : 0;
        }

        internal static void CallMethod(MonoBehaviour mb, string name, object argument)
        {
            MethodInfo method = FindMethod(mb.GetType(), name);
            if (method == null)
            {
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new object[] { Convert(argument, parameters[0].ParameterType) };
            try
            {
                object result = method.Invoke(mb, args);
                if (result is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type);
            }
            return value;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    {
                        found = m;
                        break;
                    }
                }
            }
            _methods[(type, name)] = found;
            return found;
        }

        static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal int resumeFrame;
        internal double resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60f;
        public static float time;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>Whole numbers: the upper bound is left out.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        }

        /// <summary>Floats: both bounds are in.</summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so maxInclusive itself never comes back here. Unity's
            // float Range can return it.
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static float value
        {
            // This is never exactly 1 here, while Unity's value can be.
            get { return (float)_random.NextDouble(); }
        }
    }

    public static class Input
    {
        internal static bool _down, _up;

        public static Vector3 mousePosition;

        internal static void Clear()
        {
            _down = _up = false;
            mousePosition = Vector3.zero;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can be down here. Unity also reports the right and middle buttons (1
            // and 2).
            return button == 0 && _down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && _up;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes. Unity reports the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Debug
    {
        /// <summary>Turned off by the tests to keep their output short.</summary>
        public static bool quiet;

        public static void Log(object message)
        {
            Write(message);
        }

        public static void LogError(object message)
        {
            Write(message);
        }

        static void Write(object message)
        {
            if (!quiet)
            {
                Console.Error.WriteLine(message);
            }
        }

        /// <summary>
        /// This draws nothing. Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    /// <summary>Kept in a plain text file: the one named by PLAYERPREFS, else PlayerPrefs.txt here.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                _values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return _values;
            }
        }

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            // Every Set and DeleteAll rewrites the file at once. Unity keeps changes in memory
            // until PlayerPrefs.Save or quitting.
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string value) && int.TryParse(value, out int result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString();
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Newlines become spaces because the file holds one entry per line. Unity keeps the
            // string as given.
            Values[key] = value.Replace("\n", " ");
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return Host.ActiveScene;
        }

        /// <summary>Replaces the scene at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(sceneName, -1);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad(null, sceneBuildIndex);
        }
    }
}
