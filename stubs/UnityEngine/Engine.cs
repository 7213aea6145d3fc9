// Stand-in for the Unity player loop (namespace UnityEngine.StandIn, not Unity API): the
// driving interface for the host, the tests and the other stand-ins (Step, Click, Key, Focus,
// Quit, RegisterAsset, AssetScope, Tick, LiveObjects, Frame) and the life cycle
// bookkeeping behind GameObject, Behaviour and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        // Where Resources.Load looks for <path>.json / .txt files.
        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Length in seconds of an Animator state that nobody added (made on its first Play).
        public const float DefaultStateLength = 0.25f;

        // Number of frames stepped since the start (or the last Reset).
        public static int Frame { get; private set; }

        // Raised once per frame after Update, coroutines and animations, before LateUpdate; an
        // exception in a handler is logged, as Unity logs a script's exceptions.
        public static event Action Tick;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static int assetScopeDepth;
        internal static int suspend;
        static Vector2? pendingClick;
        static readonly List<KeyCode> pendingKeys = new List<KeyCode>();

        // Runs one frame: input, Start, Update, coroutines, animations, Tick, LateUpdate, then the
        // end of the frame (Destroy, scene activation).
        public static void Step(float dt)
        {
            Frame++;
            Time.deltaTime = dt;
            Time.time64 += dt;
            if (pendingClick.HasValue)
            {
                Input.mousePosition = pendingClick.Value;
                Input.mouseDown = true;
                pendingClick = null;
            }
            Input.keysDown.UnionWith(pendingKeys);
            pendingKeys.Clear();

            for (bool any = true; any;)
            {
                any = false;
                foreach (Behaviour b in behaviours.ToArray())
                {
                    if (!(b is MonoBehaviour mb) || mb.started || !mb.enableCalled || mb.destroyed) continue;
                    mb.started = any = true;
                    if (Messages.Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            }
            CallAll("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (c.Ready) c.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (!b.enableCalled || b.destroyed) continue;
                if (b is Animator animator) animator.Advance(dt);
                else if (b is Animation animation) animation.Advance(dt);
            }
            foreach (Action handler in Tick?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            CallAll("LateUpdate");

            for (int i = 0; i < pendingDestroy.Count; i++)
                DestroyNow(pendingDestroy[i]);
            pendingDestroy.Clear();
            SceneManager.ActivatePending();
            Input.mouseDown = false;
            Input.keysDown.Clear();
        }

        static void CallAll(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour mb && mb.started && mb.enableCalled && !mb.destroyed)
                    Messages.Call(mb, message);
        }

        // The next Step sees a left click at this screen pixel (origin bottom left).
        public static void Click(Vector2 screen) => pendingClick = screen;

        // The next Step sees this key pressed.
        public static void Key(KeyCode key) => pendingKeys.Add(key);

        // OnApplicationFocus(focus) on every active and enabled MonoBehaviour, now.
        public static void Focus(bool focus)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && b.enableCalled && !b.destroyed)
                    Messages.Call(b, "OnApplicationFocus", focus);
        }

        // The application quits: PlayerPrefs are written.
        public static void Quit() => PlayerPrefs.Save();

        // Resources.Load(path) answers this object before looking at files.
        public static void RegisterAsset(string path, Object asset) => assets[path] = asset;

        // GameObjects created (or instantiated) until the scope is disposed are prefab assets:
        // never awoken, updated, found or destroyed by scene loads.
        public static IDisposable AssetScope()
        {
            assetScopeDepth++;
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            bool disposed;

            public void Dispose()
            {
                if (disposed) return;
                disposed = true;
                assetScopeDepth--;
            }
        }

        // Every live GameObject (not an asset, not destroyed, active or not): each root in creation
        // order followed by its children, depth first.
        public static IEnumerable<GameObject> LiveObjects
        {
            get
            {
                var list = new List<GameObject>();
                foreach (GameObject go in objects)
                    if (go.transform.m_Parent == null && IsLive(go)) AddTree(go, list);
                return list;
            }
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.children) AddTree(t.m_GameObject, list);
        }

        internal static bool IsLive(GameObject go)
        {
            if (go.destroyed) return false;
            for (Transform t = go.transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.isAsset) return false;
            return true;
        }

        internal static void Enable(Behaviour b)
        {
            if (suspend > 0 || b.destroyed) return;
            GameObject go = b.m_GameObject;
            if (!go.activeInHierarchy || !IsLive(go)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Messages.Call(b, "Awake");
                if (b.destroyed || !go.activeInHierarchy) return;
            }
            if (b.enabled && !b.enableCalled)
            {
                b.enableCalled = true;
                Messages.Call(b, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableCalled) return;
            b.enableCalled = false;
            Messages.Call(b, "OnDisable");
        }

        // go has just become active in the hierarchy.
        internal static void Activate(GameObject go)
        {
            if (suspend > 0 || !go.activeInHierarchy || !IsLive(go)) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) Enable(b);
                if (!go.activeInHierarchy) return;
            }
            foreach (Transform t in go.transform.children.ToArray())
                Activate(t.m_GameObject);
        }

        // go has just left the active hierarchy: OnDisable, and its behaviours' coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b)) continue;
                Disable(b);
                if (b is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.m_GameObject.m_Active) Deactivate(t.m_GameObject);
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == mb) c.done = true;
        }

        // Behaviours created while scene handlers ran get Awake/OnEnable now, in creation order.
        internal static void RunDeferred()
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (!b.destroyed && (!b.awoken || (b.enabled && !b.enableCalled))) Enable(b);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            switch (o)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.transform.m_Parent?.children.Remove(go.transform);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.m_GameObject.components.Remove(c);
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.m_GameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) Messages.Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) StopCoroutines(mb);
                behaviours.Remove(b);
            }
            c.destroyed = true;
        }

        internal static List<Component> FindObjectsOfType(Type type, bool includeInactive, bool firstOnly)
        {
            var found = new List<Component>();
            foreach (GameObject go in LiveObjects)
                if (includeInactive || go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c))
                        {
                            found.Add(c);
                            if (firstOnly) return found;
                        }
            return found;
        }
    }

    // Unity's messages: methods found by name on the component's class or its bases, any access.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Object) && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
            return cache[(type, name)] = found;
        }

        internal static object Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null || m.GetParameters().Length != args.Length) return null;
            return Invoke(m, target, args.Length == 0 ? null : args);
        }

        // Exceptions are logged and swallowed, as Unity does for its messages.
        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }
}
