/*
 * STAND-IN for the game engine's player loop (not the engine itself). The host (example/ or a
 * test) builds objects, then calls Engine.Step(seconds) once a frame: Time is set, Start runs for
 * new behaviours, then Update, agents, due Invoke calls, coroutines, LateUpdate, the trigger check,
 * visibility, OnGUI and end-of-frame destroys; one-frame input is cleared last. Messages are called
 * by name, private or public, as the engine does. Engine.Reset empties the scene for the next test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly HashSet<(Collider trigger, Collider mover)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<Renderer> visible = new HashSet<Renderer>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int suspended;

        /// <summary>Runs one frame of the given real length.</summary>
        public static void Step(float seconds = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            // fixedDeltaTime is overwritten with this frame's scaled delta, and no FixedUpdate
            // message is ever sent, while in Unity it is a fixed interval set by the game and
            // FixedUpdate runs on it.
            Time.fixedDeltaTime = Time.deltaTime;
            Time.now += Time.deltaTime;
            Time.unscaledNow += seconds;

            foreach (var mb in behaviours.ToList())
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
            Each("Update");
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>()) if (agent.live) agent.Move(Time.deltaTime);
            foreach (var call in invokes.ToList())
                if (call.at <= Time.now + 1e-5)
                {
                    invokes.Remove(call);
                    if (call.target) Send(call.target, call.method);
                }
            foreach (var c in coroutines.ToList())
                if (!c.done && c.frame < Time.frameCount && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            Each("LateUpdate");
            Triggers();
            Visibility();
            GUI.labels.Clear();
            Each("OnGUI");
            foreach (var d in destroys.ToList())
                if (d.at <= Time.now + 1e-5) { destroys.Remove(d); DestroyNow(d.target); }
            Input.EndFrame();
        }

        /// <summary>Steps frames of frameSeconds until the given real time has passed.</summary>
        public static void Run(float seconds, float frameSeconds = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += frameSeconds) Step(frameSeconds);
        }

        /// <summary>Presses a key for the next frame only.</summary>
        public static void Press(KeyCode key) { Input.down.Add(key); Input.held.Add(key); Input.tapped.Add(key); }
        public static void Hold(KeyCode key) { if (Input.held.Add(key)) Input.down.Add(key); }
        public static void Release(KeyCode key) => Input.held.Remove(key);
        public static void MoveMouse(float x, float y) { Input.mouse = new Vector2(x, y); }

        /// <summary>Empties the scene (with OnDisable, so static events lose their listeners) and clears time and input.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) if (g.transform.parent is null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            touching.Clear(); visible.Clear();
            Time.Reset();
            Input.down.Clear(); Input.held.Clear(); Input.tapped.Clear(); Input.mouse = Vector2.zero;
            Cursor.lockState = CursorLockMode.None; Cursor.visible = true;
            Application.quitRequested = false;
            AudioListener.volume = 1f;
            Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
            QualitySettings.vSyncCount = 0;
            SceneManagement.SceneManager.Reset();
        }

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToList()) if (mb.live && mb.started) Send(mb, message);
        }

        internal static object Send(MonoBehaviour mb, string name, object arg = null)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (Type t = mb.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Sync(GameObject root)
        {
            if (suspended > 0) return;
            foreach (var g in root.Tree().ToList())
                foreach (var c in g.components.ToList()) Refresh(c);
        }

        /// <summary>Sends Awake, OnEnable or OnDisable as the component's object and enabled flag now ask.</summary>
        internal static void Refresh(Component c)
        {
            if (suspended > 0 || c.destroyed) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour awake) Send(awake, "Awake");
            }
            if (c is not Behaviour b) return;
            bool want = active && b.isEnabled && !b.destroyed;
            if (want == b.live) return;
            b.live = want;
            if (b is MonoBehaviour mb)
            {
                if (!active) StopCoroutines(mb);
                Send(mb, want ? "OnEnable" : "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static bool Ready(Coroutine c) => c.waitFor switch
        {
            WaitForSeconds _ => Time.now >= c.resumeAt - 1e-5,
            WaitForSecondsRealtime _ => Time.unscaledNow >= c.resumeAt - 1e-5,
            WaitUntil w => Holds(c, w),
            Coroutine other => other.done,
            _ => true,
        };

        /// <summary>An exception in the predicate is logged and stops the coroutine, as one in its body does.</summary>
        static bool Holds(Coroutine c, WaitUntil w)
        {
            try { return w.predicate(); }
            catch (Exception e) { Debug.LogException(e); c.done = true; return false; }
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.waitFor = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds s) c.resumeAt = Time.now + s.seconds;
                if (y is WaitForSecondsRealtime r) c.resumeAt = Time.unscaledNow + r.seconds;
                if (y is WaitUntil u && Holds(c, u)) continue;
                return;
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj) destroys.Add((obj, Time.now + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                g.active = false;
                Sync(g);
                g.transform.SetParent(null);
                foreach (var child in g.Tree().ToList())
                {
                    child.destroyed = true;
                    objects.Remove(child);
                    foreach (var c in child.components) Kill(c);
                }
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                if (c is Behaviour b && b.live) { b.live = false; if (b is MonoBehaviour mb) { StopCoroutines(mb); Send(mb, "OnDisable"); } }
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>
        /// No behaviour gets OnDestroy when it or its object is destroyed here, unlike Unity, which
        /// calls OnDestroy on destroyed behaviours.
        /// </summary>
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb); }
        }

        /// <summary>Trigger colliders and movers (objects with a CharacterController or NavMeshAgent) that start or stop overlapping.</summary>
        static void Triggers()
        {
            // OnTriggerStay is never sent, unlike Unity, which sends it to both objects on each
            // physics step while they overlap.
            var colliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            var movers = colliders.Where(c => c is CharacterController || c.GetComponent<NavMeshAgent>() is NavMeshAgent a && a.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in colliders.Where(c => c.isTrigger))
                foreach (var m in movers)
                    if (m.gameObject != t.gameObject && t.bounds.Intersects(m.bounds)) now.Add((t, m));
            foreach (var pair in now.Except(touching).ToList())
            {
                pair.Item1.gameObject.SendMessage("OnTriggerEnter", pair.Item2);
                pair.Item2.gameObject.SendMessage("OnTriggerEnter", pair.Item1);
            }
            foreach (var (trigger, mover) in touching.Except(now).ToList())
                if (trigger && mover && trigger.gameObject.activeInHierarchy && mover.gameObject.activeInHierarchy)
                {
                    trigger.gameObject.SendMessage("OnTriggerExit", mover);
                    mover.gameObject.SendMessage("OnTriggerExit", trigger);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        /// <summary>A renderer that comes into the main camera's frustum gets OnBecameVisible.</summary>
        static void Visibility()
        {
            Camera cam = Camera.main;
            if (!cam) return;
            Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                // A renderer that leaves the frustum only drops out of the set and gets no
                // OnBecameInvisible, which Unity sends. Only the main camera counts here, while
                // Unity counts a renderer as seen by any camera.
                bool seen = r.enabled && GeometryUtility.TestPlanesAABB(planes, r.bounds);
                if (seen && visible.Add(r)) r.gameObject.SendMessage("OnBecameVisible");
                else if (!seen) visible.Remove(r);
            }
        }
    }

    public static class Time
    {
        internal static double now, unscaledNow;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time => (float)now;
        public static int frameCount { get; internal set; }
        internal static void Reset() { now = unscaledNow = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1f; frameCount = 0; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, LeftAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        internal static Vector2 mouse;

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>Horizontal and Vertical from W/A/S/D and the arrows; Mouse X and Mouse Y from the host's mouse movement this frame.</summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow),
            "Mouse X" => mouse.x,
            "Mouse Y" => mouse.y,
            _ => throw new ArgumentException("Input Axis " + axisName + " is not setup."),
        };

        /// <summary>
        /// Keys give 0 or 1 at once, with no ramp, while Unity smooths Horizontal and Vertical by
        /// their sensitivity and gravity settings, so they move gradually toward -1 or 1.
        /// </summary>
        static float Axis(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1f : 0f;

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(tapped);
            tapped.Clear();
            mouse = Vector2.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>Set by Quit, so the host can see that the game asked to close.</summary>
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only the flag is set, and frames keep running, while Unity's Quit closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
    public static class Screen { public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow; }
    public static class QualitySettings { public static int vSyncCount { get; set; } }

    public static class GUI
    {
        /// <summary>The labels drawn in this frame's OnGUI.</summary>
        public static readonly List<string> labels = new List<string>();
        public static int depth { get; set; }
        /// <summary>
        /// The position is ignored and only the text is kept, while Unity draws the label inside
        /// that rectangle.
        /// </summary>
        public static void Label(Rect position, string text) => labels.Add(text);
    }
}
