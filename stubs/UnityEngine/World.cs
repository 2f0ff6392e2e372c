// The engine stand-in's core (no Unity counterpart): the scene's objects, the life cycle
// (Awake, OnEnable, Start, Update, coroutines, LateUpdate, FixedUpdate, OnGUI, OnDisable,
// OnDestroy), end-of-frame Destroy, scene loading, and the host-facing API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene's game objects, coroutines, pending destroys, registered scenes and
    /// resources in static collections, and drives them frame by frame. A host registers scenes and
    /// resources, loads a scene, then advances time with Step or Run; Reset clears everything
    /// between tests. While a scene builder or prefab is running, the _building counter holds back
    /// waking, so Awake and OnEnable run only once construction has finished. Destroy only queues
    /// an object; EndOfFrame destroys the queue and then carries out any level load requested
    /// through RequestLoad. Messages are found by reflection and cached by type, name and whether
    /// an argument is passed.
    /// </summary>
    public static class World
    {
        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        static readonly List<string> _sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> _resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static string _pendingLevel;
        static AsyncOperation _pendingOp;
        static int _building;

        /// <summary>
        /// Each Step advances time by exactly this step, whereas Unity measures real elapsed time,
        /// so Time.time after Run(1f) is 30 times FrameStep.
        /// </summary>
        public const float FrameStep = 1f / 30f;
        public static int frameCount { get; private set; }

        // ---- host-facing API ----

        // Ends the scene's objects (OnDisable, OnDestroy), forgets every object, scene, resource
        // and input; time starts again (tests).
        public static void Reset()
        {
            foreach (GameObject go in Live().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            foreach (GameObject go in _objects) Forget(go);
            foreach (Object o in _resources.Values) if (o is GameObject) foreach (GameObject g in ((GameObject)o).Hierarchy()) Forget(g);
            _objects.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            _scenes.Clear();
            _sceneOrder.Clear();
            _resources.Clear();
            _pendingLevel = null;
            _pendingOp = null;
            _building = 0;
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Application.Reset();
        }

        static void Forget(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components) c._destroyed = true;
        }

        public static void RegisterScene(string name, Action builder)
        {
            _scenes[name] = builder;
            if (!_sceneOrder.Contains(name)) _sceneOrder.Add(name);
        }

        public static bool HasScene(string name) { return _scenes.ContainsKey(name); }

        public static void RegisterResource(string name, Object asset) { _resources[name] = asset; }

        internal static Object LoadResource(string name)
        {
            Object o;
            return _resources.TryGetValue(name, out o) ? o : null;
        }

        // Builds a prefab: an asset that is never woken or updated and outlives scene loads.
        public static GameObject Prefab(Func<GameObject> build)
        {
            _building++;
            GameObject go = build();
            go._asset = true;
            foreach (GameObject g in go.Hierarchy()) _objects.Remove(g);
            _building--;
            return go;
        }

        // Loads a scene at once: the old scene's objects but DontDestroyOnLoad ones are destroyed,
        // the builder makes the new one, it is woken, then OnLevelWasLoaded.
        public static void LoadScene(string name)
        {
            Action builder;
            if (!_scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g._dontDestroy).ToList())
                DestroyNow(go);
            Application.loadedLevelName = name;
            Application.loadedLevel = _sceneOrder.IndexOf(name);
            _building++;
            try { builder(); }
            finally { _building--; }
            WakeAll(Live().ToList());
            foreach (MonoBehaviour mb in Behaviours().Where(b => b._awoken).ToList())
                Call(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
        }

        // Runs one frame.
        public static void Step()
        {
            frameCount++;
            Time.Advance(FrameStep);
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (Runs(mb) && !mb._started)
                {
                    mb._started = true;
                    Call(mb, "Start");
                }
            Send("Update");
            foreach (GameObject go in Live().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go._components.ToList())
                        if (!c._destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) c.EngineUpdate();
            StepCoroutines();
            Send("LateUpdate");
            // FixedUpdate is sent exactly once per frame, after LateUpdate, whereas Unity runs it
            // zero or more times per frame on its own fixed timestep, before Update.
            Send("FixedUpdate");
            GUI.BeginFrame();
            // OnGUI is sent once per frame here, whereas Unity can call it several times per
            // frame, once for each GUI event such as layout and repaint.
            Send("OnGUI");
            GUI.EndFrame();
            EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Step();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b._awoken).ToList()) Call(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // The scene's live objects, in the order they were made.
        public static IEnumerable<GameObject> Live() { return _objects.Where(g => !g._destroyed && !g.IsAsset); }

        // ---- engine internals ----

        internal static void Register(GameObject go) { _objects.Add(go); }

        internal static void BeginBuild() { _building++; }

        internal static void EndBuild(GameObject root)
        {
            if (--_building == 0) WakeAll(root.Hierarchy());
        }

        static void WakeAll(List<GameObject> objects)
        {
            foreach (GameObject go in objects)
                foreach (Component c in go._components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (_building > 0 || c._destroyed || !c.gameObject.activeInHierarchy || c.gameObject.IsAsset) return;
            if (mb == null && !c._engineEnabled)
            {
                c._engineEnabled = true;
                c.EngineEnable();
            }
            if (mb == null || mb._awoken) return;
            mb._awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb._destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().SelectMany(g => g._components.OfType<MonoBehaviour>());
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb._destroyed && mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours().ToList())
                if (mb._started && Runs(mb)) Call(mb, message);
        }

        internal static void ChangeActive(GameObject go, Action change)
        {
            List<GameObject> h = go.Hierarchy();
            bool[] before = h.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < h.Count; i++)
            {
                bool after = h[i].activeInHierarchy;
                if (before[i] && !after)
                {
                    foreach (MonoBehaviour mb in h[i]._components.OfType<MonoBehaviour>().ToList())
                        if (mb._awoken && mb.enabled) Call(mb, "OnDisable");
                    foreach (Coroutine co in _coroutines)
                        if (co._owner.gameObject == h[i]) co._done = true;
                    foreach (Component c in h[i]._components) c._engineEnabled = false;
                }
                else if (!before[i] && after && _building == 0 && !h[i].IsAsset)
                {
                    foreach (Component c in h[i]._components.ToList())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || !mb._awoken) Wake(c);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && mb._awoken && mb.gameObject.activeInHierarchy)
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static MethodInfo FindMethod(Type type, string name, bool hasArg)
        {
            string key = type.FullName + ":" + name + ":" + hasArg;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo[] ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = ms.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
            }
            _methods[key] = found;
            return found;
        }

        // Sends a message to one behaviour; true when it has such a method.
        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, hasArg);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                    args = new object[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                object r = m.Invoke(mb, args);
                if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return true;
        }

        static void LogException(Exception e)
        {
            string[] stack = (e.StackTrace ?? "").Split('\n');
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", stack.Take(3)));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, string methodName, object value, bool hasArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), methodName, hasArg);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
            return StartCoroutine(mb, (IEnumerator)m.Invoke(mb, args), methodName);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { _owner = mb, _routine = routine, _methodName = methodName };
            _coroutines.Add(co);
            StepCoroutine(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, string methodName, IEnumerator routine)
        {
            foreach (Coroutine co in _coroutines)
                if (co._owner == mb && (methodName == null && routine == null || methodName != null && co._methodName == methodName || routine != null && co._routine == routine))
                    co._done = true;
        }

        static void StepCoroutine(Coroutine co)
        {
            co._waitUntil = null;
            try
            {
                if (!co._routine.MoveNext())
                {
                    co._done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co._done = true;
                LogException(e);
                return;
            }
            object current = co._routine.Current;
            co._resumeFrame = frameCount + 1;
            co._resumeTime = 0f;
            if (current is WaitForSeconds)
                co._resumeTime = Time.time + ((WaitForSeconds)current)._seconds;
            else if (current is Coroutine)
            {
                Coroutine other = (Coroutine)current;
                co._waitUntil = () => other._done;
            }
            else if (current is AsyncOperation)
            {
                AsyncOperation op = (AsyncOperation)current;
                co._waitUntil = () => op._done;
            }
            else if (current is IEnumerator)
            {
                Coroutine sub = StartCoroutine(co._owner, (IEnumerator)current, null);
                if (sub != null) co._waitUntil = () => sub._done;
            }
        }

        static void StepCoroutines()
        {
            foreach (Coroutine co in _coroutines.ToList())
            {
                if (co._done) continue;
                if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy)
                {
                    co._done = true;
                    continue;
                }
                if (frameCount >= co._resumeFrame && Time.time >= co._resumeTime && (co._waitUntil == null || co._waitUntil()))
                    StepCoroutine(co);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        internal static void Destroy(Object obj)
        {
            if (Object.IsNull(obj)) return;
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null && go.IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            _destroyQueue.Add(obj);
        }

        static void EndOfFrame()
        {
            while (_destroyQueue.Count > 0)
            {
                Object[] due = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (Object o in due) DestroyNow(o);
            }
            if (_pendingLevel != null)
            {
                string level = _pendingLevel;
                AsyncOperation op = _pendingOp;
                _pendingLevel = null;
                _pendingOp = null;
                LoadScene(level);
                if (op != null) op._done = true;
            }
        }

        static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject)
            {
                GameObject go = (GameObject)obj;
                List<GameObject> h = go.Hierarchy();
                bool[] active = h.Select(g => g.activeInHierarchy).ToArray();
                for (int i = 0; i < h.Count; i++)
                    if (active[i])
                        foreach (MonoBehaviour mb in h[i]._components.OfType<MonoBehaviour>().ToList())
                            if (mb._awoken && mb.enabled && !mb._destroyed) Call(mb, "OnDisable");
                foreach (GameObject g in h)
                    foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToList())
                        if (mb._awoken && !mb._destroyed) Call(mb, "OnDestroy");
                if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
                foreach (GameObject g in h)
                {
                    Forget(g);
                    _objects.Remove(g);
                }
            }
            else if (obj is Component)
            {
                Component c = (Component)obj;
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb._awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else obj._destroyed = true;
            foreach (Coroutine co in _coroutines)
                if (co._owner._destroyed) co._done = true;
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            _pendingLevel = name;
            _pendingOp = op;
        }
    }
}
