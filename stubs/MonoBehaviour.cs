// Stand-in for Unity's MonoBehaviour: Start, Update and OnEnable are found by name, private or not,
// and called by the Engine stand-in; coroutines run up to their first yield at once and resume on its clock.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        private bool started;
        private readonly List<(IEnumerator routine, double resumeAt)> coroutines = new List<(IEnumerator, double)>();

        public static void print(object message) => Debug.Log(message);

        public void StartCoroutine(IEnumerator routine) => Advance(routine);

        private void Advance(IEnumerator routine)
        {
            if (!routine.MoveNext() || !gameObject.activeInHierarchy) return;
            double wait = routine.Current is YieldInstruction instruction ? instruction.seconds : 0;
            coroutines.Add((routine, Engine.time + wait));
        }

        internal void Enable() => Call("OnEnable");

        /// <summary>Deactivating the object stops every coroutine of its behaviours.</summary>
        internal void Disable() => coroutines.Clear();

        internal void StartOnce()
        {
            if (started) return;
            started = true;
            Call("Start");
        }

        internal void CallUpdate() => Call("Update");

        internal void ResumeCoroutines()
        {
            foreach (var coroutine in coroutines.ToArray())
            {
                // A small tolerance, so that sixty frames of 1/60 s make one whole second.
                if (!coroutines.Contains(coroutine) || Engine.time < coroutine.resumeAt - 1e-6) continue;
                coroutines.Remove(coroutine);
                Advance(coroutine.routine);
            }
        }

        private void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class YieldInstruction
    {
        internal readonly float seconds;

        protected YieldInstruction(float seconds) => this.seconds = seconds;
    }

    /// <summary>Scaled time in Unity; the stand-in has one clock, so both waits read it.</summary>
    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) : base(seconds) { }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }
}
