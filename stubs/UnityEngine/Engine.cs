// Stand-in for the Unity engine: the frame loop that a host drives, with Time, Input, Application,
// Debug and the coroutine waits. Messages are found by name, as Unity finds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What the host calls: Step runs one frame, Reset empties the world.</summary>
    public static class Engine
    {
        internal class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame, tick; public float until; }
        internal class Timer { public MonoBehaviour owner; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static int _tick;
        const float Epsilon = 1e-4f;

        /// <summary>How many levels have been loaded since the last Reset.</summary>
        public static int LevelLoads { get; internal set; }

        public static void Reset(int seed = 0)
        {
            foreach (var go in objects.ToArray()) Object.Destroy(go);
            routines.Clear();
            invokes.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Application.loadedLevel = 0;
            LevelLoads = 0;
            Random.seed = seed;
        }

        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            AwakeAndStart();
            // Here FixedUpdate runs exactly once per Step with that frame's deltaTime. Unity runs
            // it on its own fixed timestep, zero or more times per frame.
            Broadcast("FixedUpdate");
            Physics.Step();
            Resume(true);
            Broadcast("Update");
            foreach (var t in invokes.Where(t => Time.time >= t.due - Epsilon).ToArray())
            {
                invokes.Remove(t);
                if (t.owner && t.owner.gameObject.active) Call(t.owner, t.method, null, out _);
            }
            Resume(false);
            Broadcast("LateUpdate");
            Input.EndFrame();
        }

        static MonoBehaviour[] Behaviours()
        {
            return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        internal static bool Live(Behaviour b) { return b && b.gameObject.active && b.enabled && (!(b is MonoBehaviour m) || m.started); }

        // Awake waits for the frame after AddComponent, so that a host can set fields first.
        static void AwakeAndStart()
        {
            for (bool more = true; more;)
            {
                more = false;
                foreach (var b in Behaviours().Where(b => !b.awoken && b.gameObject.active))
                {
                    b.awoken = more = true;
                    Call(b, "Awake", null, out _);
                }
                foreach (var b in Behaviours().Where(b => b.awoken && !b.started && b && b.gameObject.active && b.enabled))
                {
                    b.started = more = true;
                    if (Call(b, "Start", null, out var r) && r is IEnumerator e) StartCoroutine(b, e);
                }
            }
        }

        static void Broadcast(string message)
        {
            _tick++;
            foreach (var b in Behaviours()) if (Live(b)) Call(b, message, null, out _);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Advance(new Routine { owner = owner, body = body });
        }

        static void Advance(Routine r)
        {
            routines.Remove(r);
            try
            {
                if (!r.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            r.frame = Time.frameCount;
            r.tick = _tick;
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            routines.Add(r);
        }

        // Coroutines waiting on WaitForFixedUpdate resume after the physics step; the rest (null or
        // WaitForSeconds) resume after Update, from the next frame on.
        static void Resume(bool fixedStep)
        {
            _tick++;
            foreach (var r in routines.ToArray())
            {
                if (!r.owner || !r.owner.gameObject.active) { routines.Remove(r); continue; }
                bool onFixed = r.body.Current is WaitForFixedUpdate;
                if (fixedStep ? onFixed && r.tick < _tick : !onFixed && r.frame < Time.frameCount && Time.time >= r.until - Epsilon)
                    Advance(r);
            }
        }

        /// <summary>Calls a message on a component by name, private ones too, with zero or one parameter.
        /// An exception is logged and the frame goes on, as in Unity.</summary>
        internal static bool Call(Component target, string name, object arg, out object result)
        {
            result = null;
            var type = target.GetType();
            if (!_methods.TryGetValue((type, name), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                              .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                _methods[(type, name)] = method;
            }
            if (method == null) return false;
            var ps = method.GetParameters();
            try
            {
                result = method.Invoke(target, ps.Length == 0 ? null : new[] { ps[0].ParameterType.IsInstanceOfType(arg) ? arg : null });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static void Print(string line)
        {
            Console.WriteLine("[{0,7:0.00}] {1}", Time.time, line);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForFixedUpdate { }

    public enum KeyCode { None, Escape, LeftShift, RightShift }

    /// <summary>Input is set by the host: axes, keys and buttons stay until changed; a mouse button's
    /// Down and Up last one frame.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        static readonly HashSet<string> _buttons = new HashSet<string>();
        static readonly HashSet<int> _down = new HashSet<int>(), _up = new HashSet<int>();
        public static Vector3 mousePosition;

        /// <summary>
        /// Here an axis or button that was never set reads as 0 or false. Unity throws an
        /// ArgumentException for one not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return _axes.TryGetValue(axisName, out var v) ? v : 0; }
        public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
        public static bool GetButton(string buttonName) { return _buttons.Contains(buttonName); }
        public static bool GetMouseButtonDown(int button) { return _down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return _up.Contains(button); }

        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }
        public static void SetKey(KeyCode key, bool held) { if (held) _keys.Add(key); else _keys.Remove(key); }
        public static void SetButton(string buttonName, bool held) { if (held) _buttons.Add(buttonName); else _buttons.Remove(buttonName); }
        public static void PressMouseButton(int button) { _down.Add(button); }
        public static void ReleaseMouseButton(int button) { _up.Add(button); }

        internal static void EndFrame() { _down.Clear(); _up.Clear(); }
        internal static void Reset() { _axes.Clear(); _keys.Clear(); _buttons.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>There are no scenes: a load destroys every object not kept by DontDestroyOnLoad.</summary>
        public static void LoadLevel(int index)
        {
            // Here any index is taken and counted, whereas Unity refuses to load an index missing
            // from the build settings.
            loadedLevel = index;
            Engine.LevelLoads++;
            Engine.Print("load level " + index);
            foreach (var go in Engine.objects.ToArray())
                if (!go.keepOnLoad && !go.transform.parent) Object.Destroy(go);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message?.ToString()); }
        public static void LogError(object message) { Engine.Print("error: " + message); }
    }
}
