// Stand-in for the asset-store coroutine library MovementEffects.Timing: coroutines of floats that
// its runner behaviour steps once a frame. A coroutine runs to its first yield at once, then waits
// one frame (WaitForOneFrame), until a game time (WaitForSeconds), or until another coroutine ends
// (WaitUntilDone).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    public struct CoroutineHandle
    {
        internal Timing.Routine routine;
    }

    public class Timing : MonoBehaviour
    {
        public const float WaitForOneFrame = float.NegativeInfinity;

        private static Timing m_instance;
        private static Routine current;
        private List<Routine> routines = new List<Routine>();

        internal class Routine
        {
            public IEnumerator<float> enumerator;
            public float resumeTime;
            public Routine waitFor;
            public bool isDone;
        }

        private static Timing instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new GameObject("Timing").AddComponent<Timing>();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// isBusy belongs only to this stub and is not part of the library. It is true while some
        /// coroutine could step now: one that is not done, is not waiting on an unfinished
        /// coroutine, and has reached its resume time.
        /// </summary>
        internal static bool isBusy
        {
            get { return m_instance != null && m_instance.routines.Any(IsReady); }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            var routine = new Routine { enumerator = coroutine, resumeTime = WaitForOneFrame };
            instance.routines.Add(routine);
            Step(routine);
            return new CoroutineHandle { routine = routine };
        }

        public static float WaitForSeconds(float seconds)
        {
            return PlayerLoop.time + seconds;
        }

        public static float WaitUntilDone(CoroutineHandle handle)
        {
            current.waitFor = handle.routine;
            return float.NaN;
        }

        public static void KillCoroutines(CoroutineHandle handle)
        {
            if (handle.routine != null)
            {
                handle.routine.isDone = true;
            }
        }

        private static bool IsReady(Routine routine)
        {
            return !routine.isDone && (routine.waitFor == null || routine.waitFor.isDone) && !(PlayerLoop.time < routine.resumeTime);
        }

        private static void Step(Routine routine)
        {
            if (!IsReady(routine))
            {
                return;
            }
            var caller = current;
            current = routine;
            routine.waitFor = null;
            bool running = false;
            PlayerLoop.Invoke(() => running = routine.enumerator.MoveNext());
            current = caller;
            routine.isDone = !running;
            routine.resumeTime = running ? routine.enumerator.Current : 0;
        }

        private void Update()
        {
            foreach (var routine in routines.ToArray())
            {
                Step(routine);
            }
            routines.RemoveAll(r => r.isDone);
        }
    }
}
