// Stand-in for the Unity engine's own part, which the console start drives: scenes registered in
// build order, the frame step with Start and Update, coroutines and tapped keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private class Routine
        {
            public IEnumerator body;
            public int frame;
            public double resumeAt;
        }

        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static int frame, pendingScene = -1;
        internal static double Now { get; private set; }
        internal static bool quit;

        public static string Scene { get; private set; }

        /// <summary>Adds a scene after those already registered; the first one gets build index 0.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        /// <summary>Takes effect at the end of the current frame.</summary>
        public static void LoadScene(int index) => pendingScene = index;

        public static void LoadScene(string name) => pendingScene = scenes.FindIndex(s => s.name == name);

        public static void Tap(KeyCode key) => tapped.Add(key);

        public static void Step(float deltaTime)
        {
            frame++;
            Now += deltaTime;
            Time.deltaTime = deltaTime;
            Input.keys.UnionWith(tapped);
            tapped.Clear();

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy && started.Add(behaviour))
                {
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy && started.Contains(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.frame < frame && routine.resumeAt <= Now)
                {
                    Resume(routine);
                }
            }

            Input.keys.Clear();
            if (pendingScene >= 0)
            {
                Build(pendingScene);
            }
        }

        internal static Coroutine StartCoroutine(IEnumerator body)
        {
            // Routines here belong to no behaviour, so deactivating the object that started one
            // does not stop it, unlike Unity, which stops the coroutines of a deactivated object.
            Resume(new Routine { body = body });
            return new Coroutine();
        }

        private static void Resume(Routine routine)
        {
            routines.Remove(routine);
            if (!routine.body.MoveNext())
            {
                return;
            }
            routine.frame = frame;
            // WaitForEndOfFrame is treated like any other yield and resumes on the next frame,
            // whereas Unity resumes it at the end of the same frame; WaitForSecondsRealtime counts
            // game time here.
            routine.resumeAt = Now + routine.body.Current switch
            {
                WaitForSeconds wait => wait.seconds,
                WaitForSecondsRealtime wait => wait.seconds,
                _ => 0,
            };
            routines.Add(routine);
        }

        private static void Call(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            method?.Invoke(behaviour, null);
        }

        private static void Build(int index)
        {
            pendingScene = -1;
            objects.Clear();
            behaviours.Clear();
            started.Clear();
            routines.Clear();
            Scene = scenes[index].name;
            scenes[index].build();
        }
    }
}
