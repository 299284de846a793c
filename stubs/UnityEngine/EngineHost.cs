// Stand-in for the Unity engine's player loop, driven by a host program (the example and the tests): screen, save folder,
// scenes, prefabs, frames, input and what each frame drew. Plain version for running the game's scripts outside the engine.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // One label, button or texture drawn by OnGUI: rect in screen pixels from the top-left.
    public class GuiDraw
    {
        public string kind;      // "label", "button" or "texture"
        public Rect rect;
        public string text;
        public string texture;   // name of the texture (or of the style's background), or null
        public float alpha;      // GUI.color.a
    }

    public static class EngineHost
    {
        public static Action<string> Log = Console.WriteLine;
        public static bool QuitRequested { get; internal set; }
        internal static int FrameCount { get; private set; }
        public static List<GuiDraw> LastFrameDraws => GUI.draws;

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPersistentDataPath(string path)
        {
            Application.persistentDataPath = path;
            Application.dataPath = path;
        }

        public static void RegisterScene(int buildIndex, string name, Action build) => SceneManager.Register(buildIndex, name, build);

        // Runs build with Awake/OnEnable held back until it returns (then in creation order), as the engine loads a scene.
        public static void Build(Action build) => Engine.Build(build);

        // Takes the hierarchy out of the scene: a prefab gets no messages and is not found.
        public static void MakePrefab(GameObject root)
        {
            Engine.SetMembership(root, Membership.Prefab);
            Engine.Sync(root);
        }

        // Script execution order of the project settings: scripts of this type get each message before those of a higher order.
        public static void SetExecutionOrder(Type type, int order) => Engine.executionOrder[type] = order;

        // Every active scene object with that name, in creation order.
        public static List<GameObject> FindAll(string name) => Engine.objects.FindAll(go => go.name == name && Engine.IsOn(go));

        // Loads scene 0 at once (no OnLevelWasLoaded).
        public static void LoadFirstScene() => SceneManager.Load(0);

        // One frame of 1/30 s.
        public static void Frame()
        {
            FrameCount++;
            Time.now += Time.deltaTime;
            Input.NextFrame();
            Engine.RunStarts();
            Engine.Phase("FixedUpdate");
            Engine.RunStarts();
            Engine.Phase("Update");
            Engine.ResumeRoutines();
            Engine.Tick<Animation>(a => a.Advance(Time.deltaTime));
            Engine.Tick<ParticleSystem>(p => p.Tick(Time.deltaTime));
            Engine.Phase("LateUpdate");
            Engine.ProcessDestroys();
            GUI.BeginFrame();
            Engine.Phase("OnGUI");
            Engine.EndOfFrame();
        }

        // One finger; each takes effect at the start of the next frame (points in pixels, origin bottom-left).
        public static void TouchDown(Vector2 position) => Input.Queue(Input.Kind.Down, position);
        public static void TouchMove(Vector2 position) => Input.Queue(Input.Kind.Move, position);
        public static void TouchUp() => Input.Queue(Input.Kind.Up, Vector2.zero);

        // The key is down (and pressed) during the next frame only.
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        public static void SetAcceleration(Vector3 acceleration) => Input.acceleration = acceleration;

        // Quit as a phone does it: pause, focus loss and quit sent at once to every live script.
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }
    }
}
