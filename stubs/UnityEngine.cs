// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): GameObjects whose components get
// Awake, Start, Update and OnDestroy by name, coroutines on simulated time, scenes built by the start, and
// Debug's lines on the console. Engine is not Unity's: it is the host's own part, which the start drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj)
        {
            // Removal and OnDestroy happen at once. Unity defers destruction to the end of the
            // current frame.
            if (GameObject.all.Remove(obj)) obj.components.ForEach(c => c.Send("OnDestroy"));
        }

        public static void DontDestroyOnLoad(GameObject target) => target.kept = true;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object x, Object y) => ReferenceEquals(Alive(x) ? x : null, Alive(y) ? y : null);

        public static bool operator !=(Object x, Object y) => !(x == y);

        internal static bool Alive(Object o) => o is GameObject g ? GameObject.all.Contains(g) : o is Component c ? Alive(c.gameObject) : o is not null;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public static GameObject Find(string name) => all.Find(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            component.Send("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            if (Engine.Resume(routine)) Engine.routines.Add(routine);
        }
    }

    public class WaitForSeconds
    {
        internal readonly int frame;

        public WaitForSeconds(float seconds) => frame = Engine.frame + (int)Math.Round(seconds * Engine.FramesPerSecond);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Quit here only destroys every object so that OnDestroy runs. The process ends when the
        /// start returns, whereas Unity's Quit stops the player.
        /// </summary>
        public static void Quit() => GameObject.all.ToList().ForEach(Object.Destroy);
    }

    public static class Engine
    {
        public const int FramesPerSecond = 60;
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        internal static readonly List<IEnumerator> routines = new List<IEnumerator>();
        internal static int frame;

        public static void Run(int seconds)
        {
            for (int i = 0; i < seconds * FramesPerSecond; i++)
            {
                frame++;
                foreach (var component in Live().Where(c => !c.started))
                {
                    component.started = true;
                    component.Send("Start");
                }
                foreach (var component in Live()) component.Send("Update");
                foreach (var routine in routines.ToList()) if (!Resume(routine)) routines.Remove(routine);
            }
        }

        // Steps a routine to its next yield, unless it waits for a later frame; false once it has ended.
        internal static bool Resume(IEnumerator routine) =>
            routine.Current is WaitForSeconds wait && frame < wait.frame || routine.MoveNext();

        static IEnumerable<Component> Live() =>
            GameObject.all.SelectMany(o => o.components).ToList().Where(Object.Alive);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static Scene active;

        public static int sceneCountInBuildSettings => Engine.Scenes.Count;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(Engine.Scenes.FindIndex(s => s.name == sceneName));

        /// <summary>
        /// The old scene is destroyed and the new one built within this call. Unity completes
        /// LoadScene only in the next frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            GameObject.all.Where(o => !o.kept).ToList().ForEach(Object.Destroy);
            active = new Scene { buildIndex = sceneBuildIndex };
            Console.WriteLine("Scene: " + Engine.Scenes[sceneBuildIndex].name);
            Engine.Scenes[sceneBuildIndex].build();
        }
    }
}
