// Stand-in for the Unity engine's player loop: the scene's objects, scene loading, the frame loop
// and the main-thread queue. The start program (example/Program.cs) and the tests drive it; there
// is no renderer: what IMGUI draws is recorded in GUI.Labels and GUI.Buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly Queue<Action> mainThreadQueue = new Queue<Action>();
        static string pendingScene;

        // Scene builders by name, as the build settings list them.
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        // The scene's own buttons (not IMGUI), which call a script method when clicked.
        public static readonly Dictionary<string, Action> SceneButtons = new Dictionary<string, Action>();
        public static string LoadedScene;
        public static bool QuitRequested;
        public static Exception LastException;

        internal static void Add(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static void Destroy(GameObject gameObject)
        {
            gameObject.destroyed = true;
        }

        internal static GameObject Find(string name)
        {
            return objects.FirstOrDefault(o => !o.destroyed && o.name == name);
        }

        public static IEnumerable<T> FindAll<T>() where T : Component
        {
            return objects.Where(o => !o.destroyed).Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        // Destroys the scene's objects and builds the named scene.
        public static void LoadScene(string name)
        {
            foreach (var gameObject in objects)
            {
                gameObject.destroyed = true;
            }
            objects.Clear();
            SceneButtons.Clear();
            LoadedScene = name;
            Scenes[name]();
        }

        // Queues an action for the main thread; it runs from the frame loop.
        public static void Post(Action action)
        {
            lock (mainThreadQueue)
            {
                mainThreadQueue.Enqueue(action);
            }
        }

        // One frame: Start on new behaviours, queued main-thread actions, Update, coroutines, OnGUI,
        // then the destroyed objects go and a requested scene is loaded.
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            GUI.BeginFrame();

            Action sceneButton;
            if (GUI.PendingClick != null && SceneButtons.TryGetValue(GUI.PendingClick, out sceneButton))
            {
                GUI.PendingClick = null;
                Run(sceneButton);
            }

            var behaviours = objects.Where(o => !o.destroyed).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            RunMainThreadQueue();
            foreach (var behaviour in behaviours)
            {
                Send(behaviour, "Update");
            }
            foreach (var behaviour in behaviours)
            {
                foreach (var coroutine in behaviour.coroutines.ToList())
                {
                    if (!behaviour.gameObject.destroyed && Time.time >= coroutine.resumeTime && !Step(coroutine))
                    {
                        behaviour.coroutines.Remove(coroutine);
                    }
                }
            }
            foreach (var behaviour in behaviours)
            {
                Send(behaviour, "OnGUI");
            }

            GUI.EndFrame();
            Input.keysDown.Clear();
            Input.touches = new Touch[0];
            Input.mouseButtonDown = Input.mouseButtonUp = false;
            objects.RemoveAll(o => o.destroyed);
            if (pendingScene != null)
            {
                var scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        // Queued actions wait while a scene load is pending, so they reach the scene that follows.
        static void RunMainThreadQueue()
        {
            while (pendingScene == null)
            {
                Action action;
                lock (mainThreadQueue)
                {
                    if (mainThreadQueue.Count == 0)
                    {
                        return;
                    }
                    action = mainThreadQueue.Dequeue();
                }
                Run(action);
            }
        }

        // Resumes a coroutine; false once it has ended.
        internal static bool Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    return false;
                }
                var wait = coroutine.routine.Current as WaitForSeconds;
                coroutine.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
                return true;
            }
            catch (Exception e)
            {
                Report(e);
                return false;
            }
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            if (behaviour.gameObject.destroyed)
            {
                return;
            }
            var method = FindMessage(behaviour.GetType(), message);
            if (method != null)
            {
                Run(() => method.Invoke(behaviour, null));
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo method;
            string key = type.FullName + "." + message;
            if (!messages.TryGetValue(key, out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            return method;
        }

        // A script's exception goes to the log, and the frame goes on.
        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        static void Report(Exception e)
        {
            LastException = e;
            Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }

        // The screen output: what the game shows or plays.
        public static void Say(string text)
        {
            Console.WriteLine(text);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
