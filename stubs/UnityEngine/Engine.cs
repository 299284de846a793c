// Stand-in for the Unity engine's runtime (no public API of its own): the world of objects, the life cycle
// messages, coroutines, destroy and scene passes. Plain version for running the game's scripts outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Where a GameObject lives: in the loaded scene, kept across scene loads, or outside the scene as a prefab.
    internal enum Membership { Scene, DontDestroy, Prefab }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();    // creation order
        internal static readonly List<Component> components = new List<Component>();  // creation order
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static int deferDepth;
        internal static int sceneToLoad = -1;
        internal static bool quitQueued;

        private static long serial;
        private static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        private sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator e;
            internal int frame;
            internal double at;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            c.serial = ++serial;
            go.components.Add(c);
            components.Add(c);
        }

        internal static bool IsOn(GameObject go) => !go.destroyed && go.membership != Membership.Prefab && go.activeInHierarchy;

        internal static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && IsOn(mb.go);

        // Brings the scripts of a hierarchy in line with its state: Awake/OnEnable for those that became
        // active (deferred during a build), OnDisable for those that stopped being active.
        internal static void Sync(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Sync(mb);
            foreach (Transform child in go.transform.children.ToArray())
                Sync(child.gameObject);
        }

        internal static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            bool on = IsOn(mb.go);
            if (on && !mb.enabledSent)
            {
                if (deferDepth == 0) Wake(mb);
                else if (!pending.Contains(mb)) pending.Add(mb);
            }
            else if (!on && mb.enabledSent)
            {
                mb.enabledSent = false;
                routines.RemoveAll(r => r.owner == mb);
                Send(mb, "OnDisable");
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.enabledSent && !mb.destroyed && IsOn(mb.go))
            {
                mb.enabledSent = true;
                Send(mb, "OnEnable");
            }
        }

        // Runs build with Awake/OnEnable held back, then sends them in creation order.
        internal static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            List<MonoBehaviour> list = pending.OrderBy(Order).ThenBy(mb => mb.serial).ToList();
            pending.Clear();
            foreach (MonoBehaviour mb in list)
                if (!mb.destroyed && !mb.enabledSent && IsOn(mb.go)) Wake(mb);
        }

        // ---- messages

        private static MethodInfo Method(Type t, string name)
        {
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                for (Type k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[(t, name)] = m;
            }
            return m;
        }

        // Calls the script's method of that name, if it has one (with arg if it takes a parameter).
        internal static bool Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            StackFrame f = new StackTrace(e, true).GetFrame(0);
            MethodBase m = f?.GetMethod();
            string at = m == null ? "" : " at " + m.DeclaringType?.Name + "." + m.Name
                + (f.GetFileLineNumber() > 0 ? " (" + Path.GetFileName(f.GetFileName()) + ":" + f.GetFileLineNumber() + ")" : "");
            Debug.LogError(e.GetType().Name + ": " + e.Message + at);
        }

        // Script execution order set by the host (project settings); lower runs first, then creation order.
        internal static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        private static int Order(MonoBehaviour mb) => executionOrder.TryGetValue(mb.GetType(), out int order) ? order : 0;

        /// <summary>
        /// OrderBy is a stable sort, so scripts of the same order keep creation order here; Unity
        /// sets no order among scripts of equal execution order.
        /// </summary>
        internal static IEnumerable<MonoBehaviour> Behaviours() => components.ToArray().OfType<MonoBehaviour>().OrderBy(Order);

        // One frame phase (Update, LateUpdate, ...) for every started, active script, in creation order.
        internal static void Phase(string name)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && Live(mb)) Send(mb, name);
        }

        internal static void Broadcast(string name, object arg = null)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (Live(mb)) Send(mb, name, arg);
        }

        internal static void RunStarts()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in Behaviours())
                    if (!mb.started && Live(mb))
                    {
                        mb.started = true;
                        any = true;
                        Send(mb, "Start");
                    }
            }
        }

        internal static void Tick<T>(Action<T> tick) where T : Component
        {
            foreach (Component c in components.ToArray())
                if (c is T t && !t.destroyed && IsOn(t.go)) tick(t);
        }

        // ---- coroutines

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            // The first step runs even when the owner is inactive or destroyed, and the routine is
            // dropped only at the next resume; Unity logs an error and starts no coroutine on an
            // inactive object.
            Routine r = new Routine { owner = owner, e = e };
            if (Step(r)) routines.Add(r);
        }

        private static bool Step(Routine r)
        {
            try
            {
                if (!r.e.MoveNext()) return false;
            }
            catch (Exception e)
            {
                LogException(e);
                return false;
            }
            r.frame = EngineHost.FrameCount + 1;
            // Any yielded value other than WaitForSeconds, a nested coroutine included, resumes on
            // the next frame here; Unity waits until a yielded coroutine has finished.
            r.at = r.e.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
            return true;
        }

        internal static void ResumeRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                if (!Live(r.owner)) routines.Remove(r);
                else if (EngineHost.FrameCount >= r.frame && Time.now >= r.at - 1e-6 && !Step(r)) routines.Remove(r);
            }
        }

        // ---- destroy, scene load, quit (end of frame)

        internal static void ProcessDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object obj = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform is skipped silently here; Unity logs an error and keeps the
            // component.
            if (obj is Transform) return; // a Transform goes only with its GameObject
            List<GameObject> gos = new List<GameObject>();
            List<Component> comps = new List<Component>();
            if (obj is GameObject root)
            {
                Collect(root, gos);
                foreach (GameObject g in gos) comps.AddRange(g.components);
            }
            else if (obj is Component comp) comps.Add(comp);

            foreach (Component c in comps)
                if (c is MonoBehaviour mb && mb.enabledSent)
                {
                    mb.enabledSent = false;
                    Send(mb, "OnDisable");
                }
            foreach (Component c in comps)
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");

            obj.destroyed = true;
            foreach (Component c in comps)
            {
                c.destroyed = true;
                c.go.components.Remove(c);
                components.Remove(c);
            }
            foreach (GameObject g in gos)
            {
                g.destroyed = true;
                objects.Remove(g);
            }
            if (obj is GameObject top) top.transform.parentT?.children.Remove(top.transform);
            routines.RemoveAll(r => r.owner.destroyed);
        }

        internal static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
        }

        internal static void SetMembership(GameObject go, Membership m)
        {
            List<GameObject> gos = new List<GameObject>();
            Collect(go, gos);
            foreach (GameObject g in gos) g.membership = m;
        }

        internal static void EndOfFrame()
        {
            ProcessDestroys();
            if (sceneToLoad >= 0)
            {
                int index = sceneToLoad;
                sceneToLoad = -1;
                foreach (GameObject root in objects.ToArray())
                    if (root.transform.parent == null && root.membership == Membership.Scene) DestroyNow(root);
                ProcessDestroys();
                SceneManagement.SceneManager.Load(index);
                Broadcast("OnLevelWasLoaded", index);
            }
            if (quitQueued)
            {
                quitQueued = false;
                Broadcast("OnApplicationQuit");
                EngineHost.QuitRequested = true;
            }
        }
    }
}
