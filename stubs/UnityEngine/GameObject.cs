// Stand-in for the Unity engine API (UnityEngine): GameObject, the holder of components in the scene.
// Plain version for running the game's scripts outside the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Membership membership = Membership.Scene;
        internal bool active = true;
        private readonly Transform t;

        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            t = new Transform();
            Engine.Attach(this, t);
        }

        public Transform transform => t;
        public GameObject gameObject => this;
        internal bool activeInHierarchy => active && (t.parentT is null || t.parentT.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Sync(this);
        }

        // The first component that is of the type (a subclass or an implementation counts).
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        // This object first, then its children depth-first; active objects only.
        public T GetComponentInChildren<T>() => (T)(object)FindInChildren(typeof(T));

        private Component FindInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component found = GetComponent(type);
            for (int i = 0; (object)found == null && i < t.children.Count; i++)
                found = t.children[i].go.FindInChildren(type);
            return found;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if ((object)GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, c);
            if (c is MonoBehaviour mb) Engine.Sync(mb);
            return c;
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method on every script of this (active) object that has it.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.IsOn(this)) return;
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Engine.Send(mb, methodName, value)) received = true;
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // The first active scene object of that name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && Engine.IsOn(go)) return go;
            return null;
        }
    }
}
