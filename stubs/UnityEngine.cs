// Stand-in for the Unity engine: a plain replacement of the few engine members that the chip mixes
// and the example call. Coroutines run in Unity's order, one step a frame, when the host calls Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public struct Vector3 {
        public float x, y, z;
    }

    public class Transform {
        public Vector3 position;
    }

    public class MonoBehaviour {
        private static List<IEnumerator> running = new List<IEnumerator>();

        public string name;
        public Transform transform = new Transform();

        /// <summary>
        /// Runs the routine to its first yield at once; Step takes it on from there.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) running.Add(routine);
        }

        /// <summary>
        /// One frame: every running coroutine goes one step on. Says whether any is left.
        /// </summary>
        public static bool Step() {
            foreach (IEnumerator routine in running.ToArray())
                if (!routine.MoveNext()) running.Remove(routine);
            return running.Count > 0;
        }

        public static T Instantiate<T>(T original) where T : MonoBehaviour {
            T copy = (T) original.MemberwiseClone();
            copy.transform = new Transform { position = original.transform.position };
            return copy;
        }
    }
}
