// Stand-in for the Unity engine (UnityEngine): the frame loop, scenes, messages and coroutines, driven by a host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the host calls: register scene builders, load the first scene, run frames. One frame runs
    /// Starts, Updates, coroutines, animators, then a pending scene load.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Behaviour> _behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> _scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        static int _created;
        internal static bool Building;
        internal static int? _pendingLoad;
        internal static AsyncOperation _pendingAsync;

        /// <summary>Exceptions thrown by the game's scripts, logged and passed over as Unity does.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Forgets every object, scene and setting, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Scene().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            _objects.Clear(); _behaviours.Clear(); _coroutines.Clear(); _scenes.Clear(); Errors.Clear();
            _pendingLoad = null; _pendingAsync = null;
            Time.timeScale = 1; Time.realtimeSinceStartup = 0; Time.unscaledDeltaTime = 0;
            Application._quit = false; Application.loadedLevel = 0; Application.loadedLevelName = "";
            Input.EndFrame(); Input._mouseHeld = false; Input.mousePosition = Vector3.zero;
        }

        public static void RegisterScene(int buildIndex, string name, Action builder)
        {
            _scenes[buildIndex] = new KeyValuePair<string, Action>(name, builder);
        }

        /// <summary>Builds the first scene and wakes it; the first scene gets no OnLevelWasLoaded.</summary>
        public static void Start(int buildIndex) { LoadNow(buildIndex, false); }

        /// <summary>Marks a root object as a prefab: kept out of the scene, copied by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go) { go._isAsset = true; return go; }

        public static IEnumerable<GameObject> Roots() { return Scene().Where(go => go.transform.parent == null && !go._isAsset); }

        public static void RunFrame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            // Here realtimeSinceStartup counts only the simulated frame seconds, so it stands
            // still between commands. Unity's follows wall-clock time.
            Time.realtimeSinceStartup += seconds;

            for (int pass = 0; pass < 8; pass++)
            {
                List<MonoBehaviour> pending = Scripts().Where(b => !b._started && b.isActiveAndEnabled).ToList();
                if (pending.Count == 0) break;
                foreach (MonoBehaviour b in pending)
                    if (!b._started && b.isActiveAndEnabled) { b._started = true; Send(b, "Start"); }
            }

            foreach (MonoBehaviour b in Scripts().Where(b => b._started && b.isActiveAndEnabled).ToList())
                if (b.isActiveAndEnabled) Send(b, "Update");

            foreach (Coroutine c in _coroutines.ToList())
            {
                if (!_coroutines.Contains(c)) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { _coroutines.Remove(c); continue; }
                // Here a coroutine waits only on an unfinished AsyncOperation. Any other yielded
                // value resumes it on the next frame, including a yielded Coroutine, which Unity
                // would wait on until it ends.
                if (c.waitFor is AsyncOperation op && !op.isDone) continue;
                if (!Step(c)) _coroutines.Remove(c);
            }

            foreach (Animator a in _behaviours.OfType<Animator>().Where(a => a.isActiveAndEnabled).ToList())
                if (a.isActiveAndEnabled) a.Tick(seconds);

            Input.EndFrame();

            if (_pendingAsync != null)
            {
                // Load progress here rises by a fixed 0.3 per frame (0.3, 0.6, 0.9), whatever the
                // scene, rather than following real loading as in Unity. Like Unity, it holds at
                // 0.9 until scene activation is allowed, and the load then happens at the end of
                // that frame.
                if (_pendingAsync.progress < 0.9f) _pendingAsync.progress = Math.Min(0.9f, _pendingAsync.progress + 0.3f);
                else if (_pendingAsync.allowSceneActivation) _pendingLoad = _pendingAsync._scene;
            }

            if (_pendingLoad != null)
            {
                int index = _pendingLoad.Value;
                _pendingLoad = null;
                LoadNow(index, true);
                if (_pendingAsync != null && _pendingAsync._scene == index) { _pendingAsync.progress = 1; _pendingAsync.isDone = true; _pendingAsync = null; }
            }
        }

        /// <summary>Sends a message to every active script, as the device does (OnApplicationPause).</summary>
        public static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Scripts().Where(b => b.isActiveAndEnabled).ToList())
                if (b.isActiveAndEnabled) Send(b, message, args);
        }

        static IEnumerable<MonoBehaviour> Scripts() { return _behaviours.OfType<MonoBehaviour>().Where(b => !b._destroyed); }

        internal static IEnumerable<GameObject> Scene()
        {
            for (int i = 0; i < _objects.Count; i++)
                if (!_objects[i]._destroyed) yield return _objects[i];
        }

        internal static int Register(GameObject go) { _objects.Add(go); return _created++; }

        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            _behaviours.Add(b);
            if (!Building && c.gameObject.activeInHierarchy)
            {
                Wake(b);
                if (b._enabled) b.OnEngineEnable();
            }
        }

        internal static void Wake(Behaviour b)
        {
            if (b._awoken) return;
            b._awoken = true;
            if (b is MonoBehaviour) Send(b, "Awake");
        }

        /// <summary>
        /// go's activeInHierarchy turned to active: Awake and OnEnable, or OnDisable, down its tree.
        /// Pass 1 does only engine components, pass 2 only scripts, pass 0 both (engine first).
        /// </summary>
        internal static void Propagate(GameObject go, bool active, int pass = 0)
        {
            if (go.activeInHierarchy != active) return;
            List<Behaviour> all = go._components.OfType<Behaviour>().ToList();
            IEnumerable<Behaviour> order = all.Where(b => !(b is MonoBehaviour) && pass != 2).Concat(all.Where(b => b is MonoBehaviour && pass != 1));
            foreach (Behaviour b in order)
            {
                if (go.activeInHierarchy != active) return;
                if (b._destroyed) continue;
                if (active) { Wake(b); if (b._enabled && go.activeInHierarchy) b.OnEngineEnable(); }
                else if (b._awoken && b._enabled) b.OnEngineDisable();
            }
            foreach (Transform child in go.transform._children.ToList())
                if (child.gameObject._activeSelf && child.parent == go.transform) Propagate(child.gameObject, active, pass);
        }

        internal static void WakeTree(GameObject root)
        {
            if (root.activeInHierarchy) Propagate(root, true);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (Behaviour b in tree.SelectMany(g => g._components.OfType<Behaviour>()).ToList())
                    if (b._awoken && b.isActiveAndEnabled) b.OnEngineDisable();
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
                foreach (GameObject g in tree) { g._destroyed = true; foreach (Component c in g._components) c._destroyed = true; }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b._awoken && b.isActiveAndEnabled) b.OnEngineDisable();
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
        }

        static void LoadNow(int index, bool sendLoaded)
        {
            if (!_scenes.TryGetValue(index, out KeyValuePair<string, Action> scene))
            {
                Debug.LogError("Scene " + index + " is not registered");
                return;
            }

            foreach (GameObject root in Roots().Concat(Scene().Where(g => g._isAsset)).Where(g => !g._keepOnLoad).ToList())
                DestroyNow(root);
            _objects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
            _coroutines.RemoveAll(c => c.owner == null);

            int first = _objects.Count;
            Building = true;
            try { scene.Value(); }
            finally { Building = false; }
            Application.loadedLevel = index;
            Application.loadedLevelName = scene.Key;

            List<GameObject> created = _objects.Skip(first).Where(g => !g._destroyed).ToList();
            foreach (GameObject g in created) Propagate(g, true, 1);
            foreach (GameObject g in created.Where(g => g.transform.parent == null || !created.Contains(g.transform.parent.gameObject)))
                Propagate(g, true, 2);

            if (sendLoaded) Broadcast("OnLevelWasLoaded", index);
        }

        internal static bool Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) return false;
                c.waitFor = c.routine.Current;
                return true;
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
        }

        /// <summary>Calls the most derived method of that name, private ones too, as Unity's messages do.</summary>
        internal static void Send(object target, string message, params object[] args)
        {
            MethodInfo method = Find(target.GetType(), message);
            if (method == null) return;
            object[] values = method.GetParameters().Length == 0 ? null : args.Take(1).ToArray();
            try { method.Invoke(target, values); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(object); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            _methods[key] = found;
            return found;
        }

        internal static void LogException(Exception e)
        {
            string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            Errors.Add(text);
            Console.WriteLine("Exception: " + text);
        }
    }
}
