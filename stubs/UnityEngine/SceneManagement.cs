// Stand-in for UnityEngine.SceneManagement (Unity engine): the build list and the active scene. LoadScene unloads
// the current scene's objects and runs the builder that the host registered for that scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene : IEquatable<Scene>
    {
        internal int Handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        internal bool IsValidInternal => Handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int handle = Handle;
            return Object.All.OfType<GameObject>().Where(g => !g.IsAsset && g.SceneInternal.Handle == handle && g.transform.parent == null).ToArray();
        }
        public bool Equals(Scene other) => Handle == other.Handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => Handle;
        public static bool operator ==(Scene a, Scene b) => a.Handle == b.Handle;
        public static bool operator !=(Scene a, Scene b) => a.Handle != b.Handle;
    }

    public static class SceneManager
    {
        private static readonly List<string> BuildList = new List<string>();
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static int _nextHandle = 1;
        internal static Scene ActiveSceneInternal = NewScene("Main", 0);


        private static Scene NewScene(string name, int index) => new Scene { Handle = _nextHandle++, name = name, buildIndex = index };

        internal static void Register(string name, Action build)
        {
            if (!BuildList.Contains(name)) BuildList.Add(name);
            Builders[name] = build;
            if (ActiveSceneInternal.name == name) ActiveSceneInternal.buildIndex = BuildList.IndexOf(name);
        }

        // Forgets the build list and makes a fresh, empty active scene (the host's first scene).
        internal static void ResetScenes()
        {
            BuildList.Clear();
            Builders.Clear();
            ActiveSceneInternal = NewScene("Main", 0);
        }

        public static Scene GetActiveScene() => ActiveSceneInternal;
        public static Scene GetSceneByName(string name) => ActiveSceneInternal.name == name ? ActiveSceneInternal : default;

        public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildList[sceneBuildIndex]);
        /// <summary>
        /// Unloads the current scene's roots and builds the new scene at once, even for a name
        /// missing from the build list. Unity logs an error for such a name and loads nothing, and
        /// it finishes a load only in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject root in ActiveSceneInternal.GetRootGameObjects()) root.DestroyNow();
            ActiveSceneInternal = NewScene(sceneName, BuildList.IndexOf(sceneName));
            if (Builders.TryGetValue(sceneName, out Action build)) EngineLoop.Load(build);
        }
        /// <summary>
        /// The load finishes before this returns, while in Unity an async load runs over later
        /// frames.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            return new AsyncOperation();
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex);
            return new AsyncOperation();
        }
    }
}
