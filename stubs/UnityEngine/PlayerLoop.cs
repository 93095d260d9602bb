// Stand-in for the engine's player loop, which the host (example/) drives: each RunFrame call is one
// frame of fixed game time that runs pending Starts, Update, then the engine's coroutines. Awake,
// Start, Update and OnDestroy are found by name, as the engine finds them; an exception in one is
// logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float deltaTime = 0.02f;

        public static readonly List<Transform> roots = new List<Transform>();

        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator enumerator;
            public Coroutine waitFor;
            public Coroutine handle = new Coroutine();
        }

        public static float time { get; private set; }

        /// <summary>
        /// Something waits on the next frame: a Start not yet run, an engine coroutine, or a Timing
        /// coroutine that is not waiting for seconds or for another.
        /// </summary>
        public static bool isBusy
        {
            get { return behaviours.Any(b => b != null && !b.started && b.gameObject.activeInHierarchy) || routines.Count > 0 || MovementEffects.Timing.isBusy; }
        }

        /// <summary>
        /// Destroys every object, then creates the first scene's objects from an array of objects in
        /// the prefab format.
        /// </summary>
        public static void LoadScene(JArray scene)
        {
            while (roots.Count > 0)
            {
                Object.Destroy(roots[0].gameObject);
            }
            foreach (var gameObject in scene)
            {
                Prefab.Build(gameObject);
            }
        }

        public static void RunFrame()
        {
            time += deltaTime;
            foreach (var behaviour in behaviours.ToArray())
            {
                if (behaviour == null)
                {
                    behaviours.Remove(behaviour);
                }
                else if (behaviour.gameObject.activeInHierarchy)
                {
                    if (!behaviour.started)
                    {
                        behaviour.started = true;
                        var routine = Call(behaviour, "Start") as IEnumerator;
                        if (routine != null)
                        {
                            behaviour.StartCoroutine(routine);
                        }
                    }
                    Call(behaviour, "Update");
                }
            }
            foreach (var routine in routines.ToArray())
            {
                Step(routine);
            }
        }

        /// <summary>
        /// Runs an action as the engine runs script code: an exception is logged, not thrown.
        /// </summary>
        public static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        internal static void Awaken(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken)
            {
                return;
            }
            behaviour.awoken = true;
            behaviours.Add(behaviour);
            Call(behaviour, "Awake");
        }

        internal static object Call(MonoBehaviour behaviour, string name)
        {
            MethodInfo method;
            if (!methods.TryGetValue((behaviour.GetType(), name), out method))
            {
                for (var type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                methods[(behaviour.GetType(), name)] = method;
            }
            object result = null;
            if (method != null)
            {
                Invoke(() => result = method.Invoke(behaviour, null));
            }
            return result;
        }

        /// <summary>
        /// Runs to the first yield at once; yielding a Coroutine waits until it ends, anything else
        /// waits one frame. The coroutine stops when its owner is destroyed or inactive.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
        {
            var routine = new Routine { owner = owner, enumerator = enumerator };
            routines.Add(routine);
            Step(routine);
            return routine.handle;
        }

        private static void Step(Routine routine)
        {
            if (routine.waitFor != null && !routine.waitFor.isDone && routine.owner != null)
            {
                return;
            }
            bool running = false;
            if (routine.owner != null && routine.owner.gameObject.activeInHierarchy)
            {
                Invoke(() => running = routine.enumerator.MoveNext());
            }
            if (running)
            {
                routine.waitFor = routine.enumerator.Current as Coroutine;
            }
            else
            {
                routine.handle.isDone = true;
                routines.Remove(routine);
            }
        }
    }
}
