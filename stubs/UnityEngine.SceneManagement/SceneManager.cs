// Stand-in for the Unity engine API (UnityEngine.SceneManagement): scenes, registered by the host by build index.
// Plain version for running the game's scripts outside the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        private static int active = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = active >= 0 ? scenes[active].name : "" };

        // Done at the end of the frame: the scene's objects go (not those kept by DontDestroyOnLoad), the new scene is
        // built, and OnLevelWasLoaded(index) is sent.
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;

        internal static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

        internal static void Load(int index)
        {
            active = index;
            Engine.Build(scenes[index].build);
        }
    }
}
