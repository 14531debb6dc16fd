// Stand-in for the Unity player loop, for the host's part: it keeps every GameObject made, and Step moves
// the simulated clock one frame: Start once before a behaviour's first frame, then Update, then the
// coroutines that are due, each only while its object is active with its parents.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        /// <summary>Seconds since the last Reset.</summary>
        public static double time { get; private set; }

        public static IReadOnlyList<GameObject> allObjects => objects;

        /// <summary>A fresh run: no objects, the clock at zero, nothing saved in PlayerPrefs.</summary>
        public static void Reset()
        {
            objects.Clear();
            time = 0;
            PlayerPrefs.prefs.Clear();
        }

        public static void Step(float deltaTime)
        {
            time += deltaTime;
            List<MonoBehaviour> behaviours = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.allComponents.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy)) behaviour.StartOnce();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy)) behaviour.CallUpdate();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy)) behaviour.ResumeCoroutines();
        }
    }
}
