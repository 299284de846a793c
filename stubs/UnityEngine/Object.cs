// Stand-in for the Unity engine API (UnityEngine): the base Object (engine null, Destroy, Instantiate, DontDestroyOnLoad,
// FindObjectOfType), message options and the script attributes. Plain version for running the game's scripts outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped in this stub, while Unity keeps it in the attribute for the
        /// Inspector; AddComponentMenu below likewise ignores its menu name.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        // A destroyed object compares equal to null, as in the engine.
        private static bool IsNull(Object o) => (object)o == null || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Takes effect after the frame's updates, before drawing (or at the end of the frame when asked in OnGUI).
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj)) Engine.toDestroy.Add(obj);
        }

        // Keeps the object's whole hierarchy (from its root) across scene loads.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            // Unity keeps only root objects this way and warns when given a child, while this stub
            // goes up to the root and keeps the whole hierarchy.
            Engine.SetMembership(go.transform.root.gameObject, Membership.DontDestroy);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Engine.components)
                if (type.IsInstanceOfType(c) && !c.destroyed && Engine.IsOn(c.go)) return c;
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static Object Instantiate(Object original)
        {
            Transform t = (original as GameObject)?.transform ?? ((Component)original).transform;
            return Instantiate(original, t.position, t.rotation);
        }

        // Clones the hierarchy of the original (or of its component's GameObject) into the scene and runs
        // Awake/OnEnable for the clone's active scripts.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> scripts = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, scripts);
            foreach ((Component from, Component to) in scripts) CopyFields(from, to, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            Engine.Sync(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> scripts)
        {
            GameObject go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.active = src.active;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = c is MonoBehaviour ? (Component)Activator.CreateInstance(c.GetType(), true) : c.CloneBuiltIn();
                Engine.Attach(go, copy);
                map[c] = copy;
                if (c is MonoBehaviour) scripts.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                Transform t = CloneTree(child.gameObject, map, scripts).transform;
                t.parentT = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        // Serialized fields as the engine copies them: public fields of the script's classes (up to MonoBehaviour).
        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Private fields marked with SerializeField, which Unity also copies into a clone, are
            // skipped here, so in the clone they keep whatever the constructor and field
            // initializers give them.
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        private static bool Copyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
                case IList list:
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(CopyValue(e, map));
                    return copy;
            }
            if (v.GetType().IsValueType) return v;
            Type type = v.GetType();
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
