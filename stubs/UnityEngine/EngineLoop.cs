// Stands in for the Unity player loop: the simulated clock, object registry, messages, coroutines, invokes and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        static string s_AssetsPath;
        public static string AssetsPath
        {
            get { return s_AssetsPath ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Assets"); }
            set { s_AssetsPath = value; }
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> s_ToDestroy = new List<(Object, float)>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedAccumulator;
        // True once Quit ran (and while Reset tears everything down): Application.isPlaying is then false.
        public static bool HasQuit { get; private set; }
        static bool s_QuitRequested;

        class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

        #region registry
        internal static void Register(GameObject go) { s_Objects.Add(go); }
        internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }
        internal static List<GameObject> Roots() { return s_Objects.Where(g => !g.m_Destroyed && !g.m_Template && g.transform.parent is null).ToList(); }
        internal static void MoveRoot(GameObject go, int index)
        {
            var roots = Roots();
            index = Math.Max(0, Math.Min(index, roots.Count - 1));
            s_Objects.Remove(go);
            roots.Remove(go);
            s_Objects.Insert(index < roots.Count ? s_Objects.IndexOf(roots[index]) : s_Objects.Count, go);
        }
        #endregion

        #region messages
        internal static MethodInfo FindMessage(Type type, string name, int argc)
        {
            lock (s_Messages)
            {
                if (s_Messages.TryGetValue((type, name, argc), out var found)) return found;
                for (var k = type; found == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                    found = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc
                                             && (argc == 0 || m.GetParameters()[0].ParameterType == typeof(bool)));
                return s_Messages[(type, name, argc)] = found;
            }
        }

        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = FindMessage(b.GetType(), message, args.Length);
            // The message's return value is dropped, so a Start declared as an IEnumerator never
            // runs its body here, whereas the engine runs it as a coroutine.
            if (m != null) Call(b, m, args.Length == 0 ? null : args);
        }

        internal static object Call(object target, MethodBase m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Running && !b.m_Destroyed) Send(b, message, args);
        }
        #endregion

        #region frame
        internal static void QueueStart(MonoBehaviour b) { s_PendingStarts.Add(b); }

        static void RunStarts()
        {
            while (s_PendingStarts.Count > 0)
            {
                var batch = s_PendingStarts.ToArray();
                s_PendingStarts.Clear();
                foreach (var b in batch)
                    if (!b.m_Started && b.m_Running && !b.m_Destroyed) { b.m_Started = true; Send(b, "Start"); }
            }
        }

        static void RunUpdate(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.m_Running && !b.m_Destroyed) Send(b, message);
        }

        public static void Step()
        {
            // Each frame here lasts a fixed 1/targetFrameRate seconds, or 1/30 when no rate is set
            // (60 gives about 0.0167), however much real time passes, whereas the engine measures
            // the real time between frames.
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
            Time.Advance(dt);
            RunStarts();
            s_FixedAccumulator += Time.deltaTime;
            while (s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                s_FixedAccumulator -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try { RunUpdate("FixedUpdate"); } finally { Time.s_InFixed = false; }
            }
            RunUpdate("Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var op in s_Operations.ToArray()) op.Tick();
            RunUpdate("LateUpdate");
            RunCoroutines(true);
            RunDestroys();
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
            if (s_QuitRequested) Quit();
        }

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - 1e-4f;
            while (Time.unscaledTime < end) Step();
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            float end = Time.unscaledTime + maxSeconds - 1e-4f;
            while (!done())
            {
                if (Time.unscaledTime >= end) return false;
                Step();
            }
            return true;
        }

        public static void Pause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
            Broadcast("OnApplicationFocus", !paused);
        }

        internal static void RequestQuit() { s_QuitRequested = true; }

        public static void Quit()
        {
            s_QuitRequested = false;
            if (HasQuit) return;
            HasQuit = true;
            Broadcast("OnApplicationQuit");
            DestroyAll();
        }

        public static void Reset()
        {
            s_QuitRequested = false;
            // Every object goes, each with its OnDisable/OnDestroy so the game's own code lets go of
            // what it registered: first the scene's roots, as a scene change does while the game still
            // plays (the kept managers those handlers call are still there), then the kept ones, the
            // latest made first, templates, and whatever an OnDestroy makes on the way; the last pass
            // runs as after a quit, when the game's singletons answer null instead of being made again.
            bool quit = HasQuit;
            HasQuit = false;
            if (!quit)
                foreach (var g in Roots().Where(r => !r.m_Kept)) DestroyNow(g);
            for (int pass = 0; pass < 6; pass++)
            {
                HasQuit = quit || pass >= 4;
                var left = s_Objects.Where(g => !g.m_Destroyed && (g.transform.parent is null || g.transform.parent.gameObject.m_Destroyed)).Reverse().ToList();
                if (left.Count == 0) break;
                foreach (var g in left) DestroyNow(g);
            }
            HasQuit = true;
            foreach (var g in s_Objects) { g.m_Destroyed = true; foreach (var c in g.m_Components) c.m_Destroyed = true; }
            foreach (var b in s_Behaviours) b.m_Destroyed = true;
            // Coroutines end for good: their routines are disposed (a worker-thread routine's host
            // then stops it), invokes, pending destroys and scene loads are dropped.
            Coroutine[] running;
            lock (s_Coroutines) { running = s_Coroutines.ToArray(); s_Coroutines.Clear(); }
            foreach (var c in running) c.Dispose();
            s_Pointer = null; s_Pressed = null;
            s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStarts.Clear(); s_Coroutines.Clear();
            s_ToDestroy.Clear(); s_Invokes.Clear(); s_Operations.Clear();
            s_FixedAccumulator = 0f;
            HasQuit = s_QuitRequested = false;
            Time.ResetClock();
            Application.targetFrameRate = -1;
            SceneManagement.SceneManager.Forget();
            Resources.Forget();
            PlayerPrefs.Forget();
        }

        // As the player at quit: the scene's roots first, then the kept ones (latest made first), then templates.
        static void DestroyAll()
        {
            var roots = Roots();
            foreach (var g in roots.Where(r => !r.m_Kept).Concat(roots.Where(r => r.m_Kept).Reverse()).Concat(s_Objects.Where(g => g.m_Template && g.transform.parent is null)).ToList()) DestroyNow(g);
        }
        #endregion

        #region destruction
        internal static void QueueDestroy(Object obj, float t) { s_ToDestroy.Add((obj, Time.time + t)); }

        static void RunDestroys()
        {
            while (true)
            {
                var due = s_ToDestroy.Where(d => d.time <= Time.time + 1e-5f).ToList();
                if (due.Count == 0) return;
                s_ToDestroy.RemoveAll(d => due.Contains(d));
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            var go = obj as GameObject;
            // The hierarchy as it stands now: a child moved out in an OnDestroy (to a pool) goes with it.
            var all = go != null ? go.Descendants(true).ToList() : null;
            var comps = go != null ? all.SelectMany(g => g.m_Components).ToList() : new List<Component> { obj as Component };
            if (comps[0] == null) { obj.m_Destroyed = true; return; }
            foreach (var b in comps.OfType<MonoBehaviour>())
                if (b.m_Running && !b.m_Destroyed) { b.m_Running = false; Send(b, "OnDisable"); }
            foreach (var b in comps.OfType<MonoBehaviour>())
                if (b.m_Awoken && !b.m_Destroyed) Send(b, "OnDestroy");
            foreach (var c in comps)
            {
                c.m_Destroyed = true;
                if (go == null) c.gameObject.m_Components.Remove(c);
                if (c is MonoBehaviour b) { StopCoroutines(r => r.m_Owner == b); CancelInvokes(b, null); }
            }
            if (go == null) return;
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                var parent = g.transform.m_Parent;
                if (parent != null && !parent.gameObject.m_Destroyed) parent.m_Children.Remove(g.transform);
            }
        }
        #endregion

        #region coroutines and invokes
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            lock (s_Coroutines) s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            lock (s_Coroutines)
            {
                foreach (var c in s_Coroutines.Where(c => match(c))) c.m_Stopped = true;
                s_Coroutines.RemoveAll(match);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            Coroutine[] list;
            lock (s_Coroutines) list = s_Coroutines.ToArray();
            foreach (var c in list)
                if (!c.m_Stopped && !c.m_Done && c.Ready(endOfFrame)) c.Advance();
            lock (s_Coroutines) s_Coroutines.RemoveAll(c => c.m_Done || c.m_Stopped);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method) { s_Invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method)); }
        internal static bool IsInvoking(MonoBehaviour owner, string method) { return s_Invokes.Any(i => i.owner == owner && (method == null || i.method == method)); }

        static void RunInvokes()
        {
            foreach (var i in s_Invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                if (i.repeat > 0) i.time += i.repeat; else s_Invokes.Remove(i);
                if (i.owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
                var m = i.owner.GetType().GetMethod(i.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) Call(i.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }
        #endregion
    }

    public static class Time
    {
        static double s_Time, s_UnscaledTime;
        static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static bool s_InFixed;

        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        /// <summary>
        /// Inside FixedUpdate this still returns the frame's time, whereas the engine returns
        /// fixedTime there; here only deltaTime switches to the fixed step.
        /// </summary>
        public static float time { get { return (float)s_Time; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        /// <summary>
        /// This counts simulated unscaled seconds rather than wall-clock time, so it stands still
        /// between Steps and restarts at 0 on Reset.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            s_UnscaledDeltaTime = dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += dt;
        }
        internal static void ResetClock()
        {
            s_Time = s_UnscaledTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
