// Stand-in for the Unity engine: the frame loop, coroutines, 2D physics, input, time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's side: scenes registered by name, the objects of the active scene, and the loop that runs them.
    public static class Engine
    {
        internal const float Step = 0.02f;

        public static readonly List<GameObject> Objects = new List<GameObject>();

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static readonly HashSet<(Collider2D, Collider2D)> overlapping = new HashSet<(Collider2D, Collider2D)>();
        static readonly List<(IEnumerator routine, double resumeAt)> routines = new List<(IEnumerator, double)>();
        static string sceneToLoad;
        static long frames;

        internal static string Scene { get; private set; }

        // Game time at the start of the current frame, in seconds.
        public static double Seconds => frames * 0.02;

        public static void Register(string scene, Action build) => builders[scene] = build;

        // Drops the active scene's objects and coroutines and builds the named scene afresh.
        public static void Open(string scene)
        {
            Action build = Builder(scene);
            Objects.Clear();
            started.Clear();
            overlapping.Clear();
            routines.Clear();
            Scene = scene;
            build();
        }

        internal static void LoadAtEndOfFrame(string scene)
        {
            Builder(scene);
            sceneToLoad = scene;
        }

        static Action Builder(string scene) =>
            builders.TryGetValue(scene, out Action build) ? build : throw new ArgumentException($"No scene is registered as \"{scene}\".");

        public static void Run(float seconds)
        {
            for (long n = (long)Math.Round(seconds / Step); n > 0; n--) Frame();
        }

        static void Frame()
        {
            List<MonoBehaviour> behaviours = Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled && started.Add(behaviour)) Send(behaviour, "Start");
            Send(behaviours, "FixedUpdate");
            Physics();
            Send(behaviours, "Update");
            foreach (var entry in routines.ToList())
            {
                if (Seconds < entry.resumeAt - 1e-9) continue;
                routines.Remove(entry);
                Resume(entry.routine);
            }
            Send(behaviours, "LateUpdate");
            Input.EndFrame();
            frames++;
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Open(scene);
            }
        }

        static void Send(IEnumerable<MonoBehaviour> behaviours, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.enabled) Send(behaviour, message, args);
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] args) =>
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void StartCoroutine(IEnumerator routine) => Resume(routine);

        // Runs the routine to its next yield: WaitForSeconds resumes it once that much game time has passed,
        // anything else on the next frame.
        static void Resume(IEnumerator routine)
        {
            if (!routine.MoveNext()) return;
            double wait = routine.Current is WaitForSeconds pause ? pause.seconds : Step;
            routines.Add((routine, Seconds + wait));
        }

        // Moves each body that is not frozen, then tells each trigger's scripts about the colliders that begin
        // to overlap it.
        static void Physics()
        {
            foreach (Rigidbody2D body in Objects.SelectMany(o => o.GetComponents<Rigidbody2D>()))
                if (body.constraints != RigidbodyConstraints2D.FreezeAll)
                    body.transform.position += (Vector3)(body.velocity * Step);

            List<CircleCollider2D> colliders = Objects.SelectMany(o => o.GetComponents<CircleCollider2D>()).ToList();
            foreach (CircleCollider2D trigger in colliders.Where(c => c.isTrigger))
                foreach (CircleCollider2D other in colliders.Where(c => c.gameObject != trigger.gameObject))
                {
                    bool overlaps = Vector2.Distance(trigger.transform.position, other.transform.position) < trigger.radius + other.radius;
                    if (!overlaps) overlapping.Remove((trigger, other));
                    else if (overlapping.Add((trigger, other)))
                        Send(trigger.gameObject.GetComponents<MonoBehaviour>(), "OnTriggerEnter2D", other);
                }
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.Step;
    }

    public static class Screen
    {
        public const int width = 800, height = 600;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Input
    {
        static bool pressed, released;

        // Screen pixels, from the bottom left.
        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && pressed;

        public static bool GetMouseButtonUp(int button) => button == 0 && released;

        // The host's side: what the player does between frames.
        public static void MoveMouse(float x, float y) => mousePosition = new Vector3(x, y, 0);

        public static void PressMouse() => pressed = true;

        public static void ReleaseMouse() => released = true;

        internal static void EndFrame() => pressed = released = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.Scene };

        // As in Unity, the scene changes at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.LoadAtEndOfFrame(sceneName);
    }
}
