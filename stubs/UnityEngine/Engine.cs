// Stand-in for the Unity engine's player loop (internal): the objects of the running scenes, the
// life-cycle and message calls by name, the frame order, coroutines and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Action> NextFrameActions = new List<Action>();
        internal static readonly List<KeyValuePair<int, bool>> PendingLoads = new List<KeyValuePair<int, bool>>();
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> Scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        internal static int FrameCount;

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> _methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        /// <summary>
        /// Brings the behaviours of an object and its descendants in line with their active state.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            foreach (var component in go._components.ToArray())
            {
                var behaviour = component as MonoBehaviour;
                if ((object)behaviour != null)
                {
                    Sync(behaviour);
                }
            }
            foreach (var child in go.transform._children.ToArray())
            {
                Sync(child.gameObject);
            }
        }

        /// <summary>
        /// Awake on the first activation, then OnEnable or OnDisable when the behaviour starts or
        /// stops being enabled on an active, living object; leaving an active object or being
        /// destroyed stops its coroutines.
        /// </summary>
        internal static void Sync(MonoBehaviour behaviour)
        {
            var go = behaviour.gameObject;
            if ((object)go == null)
            {
                return;
            }
            if (!behaviour._awoken)
            {
                if (behaviour._destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                behaviour._awoken = true;
                Call(behaviour, "Awake", null);
            }
            bool live = behaviour._IsLive;
            if (live == behaviour._live)
            {
                return;
            }
            behaviour._live = live;
            if (behaviour._destroyed || !go.activeInHierarchy)
            {
                foreach (var coroutine in Coroutines)
                {
                    if (ReferenceEquals(coroutine._owner, behaviour))
                    {
                        coroutine._done = true;
                    }
                }
            }
            Call(behaviour, live ? "OnEnable" : "OnDisable", null);
        }

        /// <summary>
        /// Calls a script's method by name, public or not, with the argument when it takes one. An
        /// IEnumerator result runs as a coroutine; an exception is logged, as the engine does.
        /// </summary>
        internal static void Call(Component component, string methodName, object arg)
        {
            var behaviour = component as MonoBehaviour;
            if ((object)behaviour == null)
            {
                return;
            }
            var method = _FindMethod(behaviour.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                var result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { arg });
                var routine = result as IEnumerator;
                if (routine != null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Broadcast(string methodName, object arg)
        {
            foreach (var go in Objects.ToArray())
            {
                foreach (var component in go._components.ToArray())
                {
                    Call(component, methodName, arg);
                }
            }
        }

        private static MethodInfo _FindMethod(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (var t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            _methods[key] = found;
            return found;
        }

        private static List<MonoBehaviour> _Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in Objects)
            {
                foreach (var component in go._components)
                {
                    var behaviour = component as MonoBehaviour;
                    if ((object)behaviour != null)
                    {
                        list.Add(behaviour);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Runs only Start, Update, coroutines and LateUpdate. There is no FixedUpdate, physics,
        /// rendering or OnGUI step as in Unity's player loop.
        /// </summary>
        internal static void RunFrame(float seconds)
        {
            ++FrameCount;
            Time._Advance(seconds);
            Input._BeginFrame();
            LoadScenes();

            var actions = NextFrameActions.ToArray();
            NextFrameActions.Clear();
            foreach (var action in actions)
            {
                action();
            }

            foreach (var behaviour in _Behaviours())
            {
                if (behaviour._live && !behaviour._started)
                {
                    behaviour._started = true;
                    Call(behaviour, "Start", null);
                }
            }
            foreach (var behaviour in _Behaviours())
            {
                if (behaviour._live && behaviour._started)
                {
                    Call(behaviour, "Update", null);
                }
            }
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine._done && coroutine._IsReady)
                {
                    coroutine._Step();
                }
            }
            Coroutines.RemoveAll(c => c._done);
            foreach (var behaviour in _Behaviours())
            {
                if (behaviour._live && behaviour._started)
                {
                    Call(behaviour, "LateUpdate", null);
                }
            }

            LoadScenes();
            Input._EndFrame();
        }

        internal static void RequestLoad(int index, bool additive)
        {
            if (!Scenes.ContainsKey(index))
            {
                Debug.LogError("Level " + index + " is not registered");
                return;
            }
            PendingLoads.Add(new KeyValuePair<int, bool>(index, additive));
        }

        /// <summary>
        /// A full load destroys every root object not kept by DontDestroyOnLoad; both kinds then
        /// build the scene and send OnLevelWasLoaded.
        /// </summary>
        private static void LoadScenes()
        {
            var loads = PendingLoads.ToArray();
            PendingLoads.Clear();
            foreach (var load in loads)
            {
                if (!load.Value)
                {
                    foreach (var go in Objects.ToArray())
                    {
                        if ((object)go.transform._parent == null && !go._dontDestroyOnLoad)
                        {
                            go._Destroy();
                        }
                    }
                }
                var scene = Scenes[load.Key];
                Application.loadedLevelName = scene.Key;
                scene.Value();
                Broadcast("OnLevelWasLoaded", load.Key);
                if (EngineHost.SceneLoaded != null)
                {
                    EngineHost.SceneLoaded(load.Key, scene.Key);
                }
            }
        }

        internal static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if ((object)go.transform._parent == null)
                {
                    go._Destroy();
                }
            }
            Objects.Clear();
            Coroutines.Clear();
            NextFrameActions.Clear();
            PendingLoads.Clear();
            Scenes.Clear();
            FrameCount = 0;
            Time._Reset();
            Input._Reset();
            Application._Reset();
            PlayerPrefs._Reset();
        }
    }
}
