// Stands in for Unity's player: the player loop (lifecycle messages, coroutines, end-of-frame
// destroys, scene loads), Time, Input, Screen, Camera, Debug and SceneManager, driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    // The host's entry point: builds scenes, feeds input and runs frames.
    public static class EngineHost
    {
        /// <summary>
        /// Each Frame call runs one tick in this order: Start for newly enabled behaviours, then UI
        /// and 2D mouse input, Update, per-frame coroutines, LateUpdate, queued destroys, canvas
        /// layout, end-of-frame coroutines and destroys again. After that it runs a scene load
        /// requested through SceneManager and clears that frame's input. The host sets mouse and
        /// key state through EngineHost before calling Frame. Awake, OnEnable and OnDisable come
        /// from Refresh whenever an object's enabled or active state changes. Messages are found by
        /// reflection and cached per type and name, and a message that returns an IEnumerator
        /// becomes a coroutine.
        /// </summary>
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;
        public static void LoadScene(string name) => Engine.LoadNow(name);
        public static void Frame() => Engine.Frame();
        public static void Reset() => Engine.Reset();
        public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static IReadOnlyList<GameObject> Roots => Engine.roots.Select(t => t.gameObject).ToList();
        public static Vector2 ScreenCenter(GameObject go)
        {
            var r = ScreenRect(go);
            return new Vector2(r.x + r.width / 2, r.y + r.height / 2);
        }
        public static Rect ScreenRect(GameObject go)
        {
            if (go.transform is RectTransform rt) return rt.ScreenRect;
            var p = Camera.main.WorldToScreenPoint(go.transform.position);
            return new Rect(p.x, p.y, 0, 0);
        }
        public static void MoveMouse(Vector2 screen) => Input.mouse = screen;
        public static void PressMouse(int button = 0) => Input.down[button] = true;
        public static void ReleaseMouse(int button = 0) => Input.up[button] = true;
        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); Input.keysUp.Add(key); }
        public static void Scroll(float delta) => Input.scroll = new Vector2(0, delta);
    }

    internal static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string pendingScene, activeScene = "";
        internal static int frame;
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Frame()
        {
            frame++;
            Time.time = frame * Time.deltaTime;
            foreach (var mb in Behaviours())
                if (mb.onEnabled && !mb.started) { mb.started = true; Send(mb, "Start"); }
            // Input events come first in the update phase; a behaviour they enable starts next frame.
            var updating = Behaviours();
            UIInput.Dispatch();
            Physics2D.DispatchMouse();
            foreach (var mb in updating) if (mb.onEnabled && mb.started) Send(mb, "Update");
            RunCoroutines(false);
            foreach (var mb in Behaviours()) if (mb.onEnabled && mb.started) Send(mb, "LateUpdate");
            FlushDestroys(); // objects destroyed this frame are gone before the canvases are laid out
            Canvas.ForceUpdateCanvases();
            RunCoroutines(true);
            FlushDestroys();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
            Input.ClearFrame();
        }

        internal static void LoadNow(string name)
        {
            if (!builders.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder is registered for it."); return; }
            foreach (var r in roots.ToArray()) if (!r.gameObject.kept) DestroyNow(r.gameObject);
            activeScene = name.Substring(name.LastIndexOf('/') + 1);
            build();
        }

        internal static void Reset()
        {
            foreach (var r in roots.ToArray()) DestroyNow(r.gameObject);
            FlushDestroys();
            coroutines.Clear();
            pendingScene = null;
            activeScene = "";
            frame = 0;
            Time.time = 0;
            Input.ClearFrame();
            Input.mouse = Vector3.zero;
            UIInput.Reset();
            Physics2D.mouseDownObject = null;
            Resources.ClearCache();
        }

        internal static List<GameObject> All(bool includeInactive)
        {
            var list = new List<GameObject>();
            foreach (var r in roots.ToArray()) r.gameObject.Collect(list, includeInactive);
            return list;
        }
        static List<MonoBehaviour> Behaviours() => All(false).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        // Lifecycle: Awake once the object is active in the scene, then OnEnable/OnDisable as it turns on or off.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || !c.gameObject.inScene || c.destroyed) return;
            if (!mb.awoken && c.gameObject.activeInHierarchy) { mb.awoken = true; Send(mb, "Awake"); }
            bool on = mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
            if (on != mb.onEnabled) { mb.onEnabled = on; Send(mb, on ? "OnEnable" : "OnDisable"); }
        }
        internal static void RefreshTree(GameObject go)
        {
            foreach (var c in go.Tree(true).SelectMany(g => g.components).ToList()) Refresh(c);
        }

        // Calls a message (public or private, declared on the class or a base class), if it has one.
        internal static void Send(MonoBehaviour mb, string message)
        {
            var key = (mb.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { if (m.Invoke(mb, null) is IEnumerator routine) StartCoroutine(mb, routine); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e) => Console.Error.WriteLine(e);

        internal static void QueueDestroy(Object o)
        {
            if (o == null || o.destroyQueued) return;
            o.destroyQueued = true;
            destroyQueue.Add(o);
        }
        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = go.Tree(true);
                var behaviours = tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                foreach (var mb in behaviours) if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                foreach (var mb in behaviours) if (mb.awoken) Send(mb, "OnDestroy");
                go.transform.Siblings?.Remove(go.transform);
                foreach (var g in tree) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        /// <summary>
        /// The coroutine starts even when the owner's object is inactive, whereas Unity logs an
        /// error and does not start it.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        // Runs the coroutine up to its next wait; a yielded IEnumerator runs nested at once.
        static void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                try { if (!top.MoveNext()) { co.stack.Pop(); continue; } }
                catch (Exception e) { LogException(e); break; }
                if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = top.Current;
                co.waitFrame = frame;
                return;
            }
            co.done = true;
        }
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                // Only a destroyed owner ends a coroutine here, whereas Unity also stops a
                // behaviour's coroutines when its GameObject is deactivated.
                if (co.owner == null) { co.done = true; continue; }
                bool ready = co.wait switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WWW w => !endOfFrame && w.isDone,
                    Coroutine c => !endOfFrame && c.done,
                    _ => !endOfFrame && co.waitFrame < frame,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForEndOfFrame { }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Every frame lasts a fixed sixtieth of a second, so Time.time is the frame count times
        /// that, unlike Unity, which measures real time between frames.
        /// </summary>
        public static float deltaTime => 1f / 60;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 by 720, whereas Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum KeyCode { Backspace = 8, Tab = 9, Return = 13, Escape = 27, Minus = 45, Equals = 61, Delete = 127 }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static Vector2 scroll;
        internal static readonly bool[] down = new bool[3], up = new bool[3];
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        public static Vector2 mouseScrollDelta => scroll;
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void ClearFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
            keysDown.Clear();
            keysUp.Clear();
            scroll = Vector2.zero;
        }
    }

    // One orthographic camera at (0,0,-10), orthographicSize 5, over the fixed screen.
    public sealed class Camera : Object
    {
        /// <summary>
        /// This always returns the same instance, which belongs to no scene, whereas Unity's main
        /// camera is the enabled one tagged MainCamera, or null when there is none.
        /// </summary>
        public static Camera main { get; } = new Camera { name = "Main Camera" };
        static readonly Vector3 pos = new Vector3(0, 0, -10);
        static float PixelsPerUnit => Screen.height / (2 * 5f);

        public Vector3 ScreenToWorldPoint(Vector3 s) => new Vector3(
            (s.x - Screen.width / 2f) / PixelsPerUnit + pos.x, (s.y - Screen.height / 2f) / PixelsPerUnit + pos.y, pos.z + s.z);
        public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3(
            (w.x - pos.x) * PixelsPerUnit + Screen.width / 2f, (w.y - pos.y) * PixelsPerUnit + Screen.height / 2f, w.z - pos.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var s = WorldToScreenPoint(w);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
    }

    // Unity's console: everything goes to standard error, so standard output stays the host's screen.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
