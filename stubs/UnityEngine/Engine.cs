// Stand-in for the Unity player loop: keeps the live objects, calls the life-cycle messages,
// runs coroutines, Invoke, the engine components and DOTween each frame, and loads scenes by
// running the builder the host registered for each one. The host drives it with Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal interface IEngineComponent
    {
        void Tick(float dt);
        void OnLive(bool live);
    }

    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> Live = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> engineComponents = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        internal static AsyncOperation pendingOperation;
        internal static bool Building { get; set; }
        public static string ActiveScene { get; private set; } = "";

        public static IEnumerable<GameObject> Objects => Live.Where(g => g.activeInHierarchy);
        public static IEnumerable<GameObject> AllObjects => Live.Where(g => !g.transform.root.gameObject.isPrefab);

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        internal static string SceneName(int index) => scenes[index].name;
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);
        internal static void RequestScene(string name) => pendingScene = name;

        /// <summary>Clears every object, timer and scene: a fresh engine, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (var go in Live.ToList())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            Live.Clear(); behaviours.Clear(); engineComponents.Clear(); coroutines.Clear(); invokes.Clear();
            pendingDestroys.Clear(); scenes.Clear(); pendingScene = null; pendingOperation = null; ActiveScene = "";
            Time.time = 0; Time.frameCount = 0; Time.timeScale = 1;
            Input.pressed.Clear();
            AudioSource.Played.Clear();
            IronSourceEvents.Clear();
            DG.Tweening.DOTween.KillAllInternal();
        }

        /// <summary>Runs code as the scene loader does: objects made in it wake only when it ends.</summary>
        internal static void Build(Action build)
        {
            bool outer = Building;
            Building = true;
            try { build(); }
            finally { Building = outer; }
            if (!outer)
                foreach (var go in Live.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                    Activate(go);
        }

        public static void MakePrefab(GameObject go)
        {
            go.isPrefab = true;
            go.transform.SetScene(true);
        }

        public static void LoadFirstScene(string name = null)
        {
            pendingScene = name ?? scenes[0].name;
            LoadPending();
        }

        public static void Step()
        {
            Time.frameCount++;
            // Every frame advances by a fixed 1/60 s times timeScale. Unity measures deltaTime
            // from the real frame time, so timing in this stub is the same on every run.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.started || !b.live) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
            }
            foreach (var b in behaviours.ToList())
                if (b.started && b.live && !b.destroyed) Call(b, "Update");
            foreach (var c in coroutines.ToList()) c.Step();
            coroutines.RemoveAll(c => c.done);
            RunInvokes();
            foreach (var e in engineComponents.ToList())
                if (!e.destroyed && e.isActiveAndEnabled) ((IEngineComponent)e).Tick(Time.deltaTime);
            DG.Tweening.DOTween.Step(Time.deltaTime);
            foreach (var b in behaviours.ToList())
                if (b.started && b.live && !b.destroyed) Call(b, "LateUpdate");
            Input.pressed.Clear();

            foreach (var d in pendingDestroys.Where(d => d.time <= Time.time).ToList())
            {
                pendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            pendingOperation?.Advance();
            LoadPending();
        }

        /// <summary>A load asked for while a scene is built (in Awake) happens before the next frame's scripts run.</summary>
        static void LoadPending()
        {
            while (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        static void LoadNow(string name)
        {
            int index = SceneIndex(name);
            if (index < 0) { Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var go in Live.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            ActiveScene = name;
            // Unity writes no console line when a scene loads; this stub logs one on every load.
            Debug.Log($"[Scene] {name} loaded");
            Build(scenes[index].build);
        }

        internal static void Register(GameObject go) => Live.Add(go);

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            else if (c is IEngineComponent) engineComponents.Add((Behaviour)c);
            if (!Building && c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable"); }
            }
            else if (c is IEngineComponent ec && ((Behaviour)c).enabled && !((Behaviour)c).live) { ((Behaviour)c).live = true; ec.OnLive(true); }
        }

        static void Sleep(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            }
            else if (c is IEngineComponent ec && ((Behaviour)c).live) { ((Behaviour)c).live = false; ec.OnLive(false); }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (go.activeInHierarchy) Wake(c);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToList()) Sleep(c);
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (Building || wasActive == go.activeInHierarchy) return;
            if (wasActive) Deactivate(go); else Activate(go);
        }

        internal static void ParentChanged(GameObject go, bool wasActive) => ActivationChanged(go, wasActive);

        internal static void EnabledChanged(Behaviour b)
        {
            if (Building || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is null) return;
            pendingDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    foreach (var c in t.gameObject.components)
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                        c.destroyed = true;
                    }
                    t.gameObject.destroyed = true;
                    Live.Remove(t.gameObject);
                }
                behaviours.RemoveAll(b => b.destroyed);
                engineComponents.RemoveAll(b => b.destroyed);
                go.transform.Detach();
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy) Sleep(c);
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
                engineComponents.Remove(c as Behaviour);
            }
            else obj.destroyed = true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[(type, name)] = m;
        }


        internal static object Call(Component target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            c.Step();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time) => invokes.Add((target, method, Time.time + time));
        internal static void CancelInvokes(MonoBehaviour target) => invokes.RemoveAll(i => i.target == target);

        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(i);
                if (i.target.destroyed) continue;
                // If no parameterless method with that name exists, Call returns null and the
                // Invoke passes silently. Unity logs an error when an Invoke can't find its
                // method.
                Call(i.target, i.method);
            }
        }
    }
}
