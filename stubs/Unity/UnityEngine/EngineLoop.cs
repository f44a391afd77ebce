// Stand-in for the Unity player loop: the start program and the tests drive it. Each Step is one frame:
// input, UniTask continuations (at the start of the Update phase, as UniTask's default timing resumes them),
// Start (before a behaviour's first Update), Update, LateUpdate, FixedUpdate and OnGUI on active objects,
// the particle systems' time, then DOTween tweens, then the destroys of the frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Fixed frame time, so that runs repeat.</summary>
        public const float DeltaTime = 1f / 60f;

        private static readonly List<GameObject> _scene = new List<GameObject>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by scripts and unobserved tasks, also written to standard error.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Set by Application.Quit: the run is over.</summary>
        public static bool quitRequested => Application._quit;

        /// <summary>
        /// A scene object whose scripts come with their serialized references filled with blank objects of the
        /// declared types, since the scene's own wiring isn't in the repository (see BlankPrefab).
        /// </summary>
        public static GameObject CreateSceneObject(string name) => new GameObject(name) { _blank = true };

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Cysharp.Threading.Tasks.PlayerLoopRunner.Install();
            Time.Advance();
            UnityEngine.InputSystem.InputState.BeginFrame();
            Cysharp.Threading.Tasks.PlayerLoopRunner.RunFrame();
            var behaviours = ActiveBehaviours();
            foreach (var b in behaviours)
            {
                if (!b._started && b.isActiveAndEnabled)
                {
                    b._started = true;
                    Send(b, "Start");
                }
            }
            foreach (var message in new[] { "Update", "LateUpdate", "FixedUpdate", "OnGUI" })
            {
                foreach (var b in behaviours)
                {
                    if (b._started && b.isActiveAndEnabled) Send(b, message);
                }
            }
            foreach (var particle in ActiveParticleSystems()) particle.Advance(Time.deltaTime);
            DG.Tweening.TweenManager.Update(Time.deltaTime);
            FlushDestroys();
        }

        /// <summary>Empties the scene and the loop's queues for a new run.</summary>
        public static void Reset()
        {
            foreach (var go in _scene.ToArray()) MarkDestroyed(go);
            _scene.Clear();
            _toDestroy.Clear();
            exceptions.Clear();
            Time.Reset();
            Random.InitState(0);
            Application._quit = false;
            Cysharp.Threading.Tasks.PlayerLoopRunner.Reset();
            DG.Tweening.TweenManager.Reset();
            UnityEngine.InputSystem.InputState.Reset();
            UnityEngine.Localization.Settings.LocalizationSettings.Reset();
        }

        /// <summary>Calls the static methods marked [RuntimeInitializeOnLoadMethod], as the engine does at start.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            foreach (var type in assembly.GetTypes())
            {
                foreach (var method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null) method.Invoke(null, null);
                }
            }
        }

        public static void ReportException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        internal static IEnumerable<GameObject> SceneObjects() => _scene.Where(g => !g._destroyed);

        internal static void Register(GameObject go)
        {
            // Scripts may await before the first frame: their continuations belong on the loop too.
            Cysharp.Threading.Tasks.PlayerLoopRunner.Install();
            _scene.Add(go);
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return _scene.Where(g => !g._destroyed && g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<MonoBehaviour>())
                .Where(b => !b._destroyed)
                .ToList();
        }

        private static List<ParticleSystem> ActiveParticleSystems()
        {
            return _scene.Where(g => !g._destroyed && g.activeInHierarchy)
                .SelectMany(g => g._components.OfType<ParticleSystem>())
                .Where(p => !p._destroyed)
                .ToList();
        }

        internal static void Send(Component target, string message)
        {
            var type = target.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                _messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException);
            }
        }

        /// <summary>A component was added: an active scene object wakes it at once.</summary>
        internal static void Added(Component component)
        {
            var go = component.gameObject;
            if (go._isAsset || PrefabCopier._copying || !go.activeInHierarchy || component is not MonoBehaviour b) return;
            Wake(b);
        }

        private static void Wake(MonoBehaviour b)
        {
            if (!b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            if (b._enabled) Send(b, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            if (go._isAsset || PrefabCopier._copying) return;
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(false)) Wake(b);
        }

        internal static void Deactivated(GameObject go)
        {
            if (go._isAsset || PrefabCopier._copying) return;
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (b._awoken && b._enabled) Send(b, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is not MonoBehaviour b || behaviour.gameObject._isAsset) return;
            if (b._enabled) Wake(b);
            else Send(b, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj) => _toDestroy.Add(obj);

        private static void FlushDestroys()
        {
            var list = _toDestroy.ToArray();
            _toDestroy.Clear();
            foreach (var obj in list)
            {
                if (obj._destroyed) continue;
                if (obj is GameObject go)
                {
                    if (go.activeInHierarchy) Deactivated(go);
                    foreach (var b in go.GetComponentsInChildren<MonoBehaviour>(true)) if (b._awoken) Send(b, "OnDestroy");
                    go.transform.SetParent(null);
                    MarkDestroyed(go);
                }
                else if (obj is Component c && c.gameObject != null)
                {
                    if (c is MonoBehaviour b && b._awoken)
                    {
                        if (b.isActiveAndEnabled) Send(b, "OnDisable");
                        Send(b, "OnDestroy");
                    }
                    c.gameObject._components.Remove(c);
                    c._destroyed = true;
                }
                else
                {
                    obj._destroyed = true;
                }
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (var child in go.transform.Children()) MarkDestroyed(child.gameObject);
            foreach (var c in go._components) c._destroyed = true;
            go._destroyed = true;
            _scene.Remove(go);
        }
    }
}
