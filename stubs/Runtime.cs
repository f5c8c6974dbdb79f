// Stand-in for the Unity engine's API: time, input, screen, settings, scene loading and the frame loop that the host drives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public static class Time {
        /// <summary>The frame's time × timeScale: at timeScale 0 game time stands still.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        /// <summary>Game time since the program started.</summary>
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape, Return, LeftArrow, RightArrow }

    public struct Touch {
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    /// <summary>What the host set for this frame.</summary>
    public static class Input {
        public static Touch[] touches = new Touch[0];
        public static KeyCode[] keysDown = new KeyCode[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
    }

    public static class Screen {
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Application {
        /// <summary>Raised by Quit; the host stops when it reads it.</summary>
        public static bool quitRequested { get; private set; }
        public static int loadedLevel => SceneManagement.SceneManager.loadedIndex;
        public static string loadedLevelName => SceneManagement.SceneManager.SceneName(loadedLevel);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Values are read from one file on first use and written back by Save. The environment
    /// variable PLAYERPREFS_FILE names another file.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, int> values;
        static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, int> Values => values ??= System.IO.File.Exists(File)
            ? System.IO.File.ReadAllLines(File).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(pair => pair.Key + "=" + pair.Value));
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>Keeps the scenes that the host registers, the objects of the current one, and runs the frames.</summary>
    public static class SceneManager {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyed = new List<Object>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static int? sceneToLoad;
        internal static int loadedIndex = -1;

        /// <summary>The active objects of the scene.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Registers a scene's builder; scenes are numbered in the order they are added.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static string SceneName(int index) => index < 0 ? "" : scenes[index].name;

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string name) => LoadScene(scenes.FindIndex(scene => scene.name == name));
        public static void LoadScene(int index) => sceneToLoad = index;

        /// <summary>Takes the object and its children out of the scene, to serve as a prefab.</summary>
        public static void MakePrefab(GameObject prefab) => TakeOutOfScene(prefab);

        static void TakeOutOfScene(GameObject gameObject) => objects.RemoveAll(gameObject.SelfAndDescendants().ToList().Contains);

        /// <summary>One frame of seconds real time: Start, physics, Update, due Invokes, Destroys, then a scene load.</summary>
        public static void Frame(float seconds) {
            Time.frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            StartBehaviours();
            touching = Physics2D.Step(Components<Rigidbody2D>(), Components<CircleCollider2D>().Where(c => c.enabled).ToList(), touching);
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started && b.enabled).ToList()) {
                Send(behaviour, "Update");
            }
            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToList()) {
                invokes.Remove(invoke);
                if (objects.Contains(invoke.target.gameObject) && invoke.target.gameObject.components.Contains(invoke.target)) {
                    Send(invoke.target, invoke.method);
                }
            }
            foreach (Object obj in destroyed.ToList()) {
                if (obj is GameObject gameObject) {
                    TakeOutOfScene(gameObject);
                    gameObject.transform.parent?.children.Remove(gameObject.transform);
                } else if (obj is Component component) {
                    component.gameObject.components.Remove(component);
                }
            }
            destroyed.Clear();
            if (sceneToLoad is int index) {
                sceneToLoad = null;
                List<GameObject> kept = objects.Where(o => o.keptOnLoad).SelectMany(o => o.SelfAndDescendants()).ToList();
                objects.Clear();
                objects.AddRange(kept);
                touching.Clear();
                loadedIndex = index;
                scenes[index].build();
                StartBehaviours();
            }
        }

        /// <summary>Calls Start on the enabled behaviours not yet started, and on those that their Starts make.
        /// A new scene's are called as it loads, so no input reaches it before they are.</summary>
        static void StartBehaviours() {
            List<MonoBehaviour> toStart;
            while ((toStart = Behaviours().Where(b => !b.started && b.enabled).ToList()).Count > 0) {
                foreach (MonoBehaviour behaviour in toStart) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        internal static IEnumerable<T> Components<T>() where T : Component => objects.SelectMany(o => o.components.OfType<T>());
        static IEnumerable<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();

        internal static void SendToScripts(GameObject target, string method, object arg) {
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList()) {
                Send(behaviour, method, arg);
            }
        }

        /// <summary>Calls the component's method of that name, if it has one, as the engine does; an
        /// exception is written out and the frame goes on.</summary>
        internal static void Send(Component target, string method, params object[] args) {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try {
                info?.Invoke(target, args.Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
