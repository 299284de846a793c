// Stand-in for the Unity engine API (UnityEngine): Component, MonoBehaviour (scripts), coroutines.
// Plain version for running the game's scripts outside the engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal long serial;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);

        // Copy of a built-in component for Instantiate, with its own state, not yet attached.
        internal Component CloneBuiltIn()
        {
            Component c = (Component)MemberwiseClone();
            c.go = null;
            c.OnCloned();
            return c;
        }

        internal virtual void OnCloned() { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledSent, started;

        // Runs the routine up to its first yield now; the engine resumes it every frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
            return new Coroutine();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public sealed class Coroutine
    {
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
