// Stand-in for the engine's scene manager (UnityEngine.SceneManagement): scenes by build index,
// loaded additively and unloaded over frames. A scene's content is what the host (or a test) built
// for that index; an index whose content nothing built stays unloaded, and this says so once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation { }

    public class Scene
    {
        public string name;
        public int buildIndex;
        public bool isLoaded;
        public GameObject[] GetRootGameObjects() =>
            Engine.LiveObjects().Where(g => g.transform.parent == null && g.scene == this).ToArray();
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> contents = new Dictionary<int, Action>();
        static readonly List<Scene> scenes = new List<Scene>();
        static readonly List<(Scene scene, bool load)> pending = new List<(Scene, bool)>();
        static readonly HashSet<int> reported = new HashSet<int>();
        static readonly Scene dontDestroyOnLoad = new Scene { name = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        static Scene building;

        /// <summary>How many scenes the build holds: the main scene and levels 1 to 10.</summary>
        public static int sceneCountInBuildSettings = 11;

        internal static Scene SceneForNewObject => building ?? MainScene;

        static Scene MainScene
        {
            get
            {
                if (scenes.Count == 0) scenes.Add(new Scene { name = "Main", buildIndex = 0, isLoaded = true });
                return scenes[0];
            }
        }

        /// <summary>Host API: the content of a build index, built when the game loads it.</summary>
        public static void SetContent(int buildIndex, Action build) => contents[buildIndex] = build;

        /// <summary>Host API: builds and loads the main scene, as the player does at start.</summary>
        public static void LoadMainScene(Action build)
        {
            _ = MainScene;
            Engine.Build(build);
        }

        public static void LoadScene(int buildIndex, LoadSceneMode mode)
        {
            var scene = new Scene { name = "Level" + buildIndex, buildIndex = buildIndex };
            scenes.Add(scene);
            pending.Add((scene, true));
        }

        public static AsyncOperation UnloadSceneAsync(int buildIndex)
        {
            var scene = scenes.FirstOrDefault(s => s.buildIndex == buildIndex && s.isLoaded);
            if (scene != null) pending.Add((scene, false));
            return new AsyncOperation();
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Invalid scene index " + index);
            return scenes[index];
        }

        public static Scene GetSceneByBuildIndex(int buildIndex) =>
            scenes.FirstOrDefault(s => s.buildIndex == buildIndex) ?? new Scene { buildIndex = buildIndex };

        internal static void MoveToDontDestroyOnLoad(Object obj)
        {
            if (obj is GameObject go) go.transform.root.gameObject.ownScene = dontDestroyOnLoad;
        }

        internal static void ProcessPending()
        {
            foreach (var (scene, load) in pending.ToList())
            {
                pending.Remove((scene, load));
                if (!load)
                {
                    foreach (var root in scene.GetRootGameObjects()) Object.Destroy(root);
                    scene.isLoaded = false;
                    scenes.Remove(scene);
                }
                else if (contents.TryGetValue(scene.buildIndex, out var build))
                {
                    building = scene;
                    try { Engine.Build(build); }
                    finally { building = null; }
                    scene.isLoaded = true;
                }
                else if (reported.Add(scene.buildIndex))
                    Console.WriteLine($"Scene {scene.buildIndex} has no content in this build: it stays unloaded.");
            }
        }

        internal static void Reset()
        {
            scenes.Clear(); pending.Clear(); contents.Clear(); reported.Clear();
            building = null;
        }
    }
}
