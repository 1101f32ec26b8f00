// Stand-in for the Unity engine: the frame loop (driven by the host through EngineHost), Time,
// coroutines and what they wait on, Application and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's handle on the engine (not a Unity type): runs frames and loads scenes.
    public static class EngineHost
    {
        // Set when the plug-in calls Application.Quit().
        public static bool QuitRequested { get; internal set; }

        // One frame as Unity runs it: Start of new scripts, Update, coroutines, LateUpdate, rendering
        // callbacks, end-of-frame coroutines, then the Destroy calls that are due.
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            AudioSource.Advance(Time.unscaledDeltaTime);
            var scripts = MonoBehaviour.all.ToArray().OrderBy(b => Order(b.GetType())).ToArray();
            foreach (var b in scripts)
                if (b.awoken && !b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; Messages.Call(b, "Start"); }
            Each(scripts, "Update");
            Coroutine.StepAll(false);
            Each(scripts, "LateUpdate");
            try { Application.BeforeRender(); } catch (Exception e) { EngineLog.Exception(e); }
            Coroutine.StepAll(true);
            Object.ProcessDestroys();
        }

        static void Each(MonoBehaviour[] scripts, string message)
        {
            foreach (var b in scripts)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Call(b, message);
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static int Order(Type t) => orders.TryGetValue(t, out int o) ? o
            : orders[t] = t.GetCustomAttribute<DefaultExecutionOrderAttribute>()?.order ?? 0;

        // Loads a scene as Unity does. Single: the objects of the scene that was active go (not those
        // kept with DontDestroyOnLoad) and the named scene becomes active; Additive: it is loaded beside
        // the others. Then sceneLoaded is raised.
        public static void LoadScene(string name, SceneManagement.LoadSceneMode mode = SceneManagement.LoadSceneMode.Single)
        {
            if (mode == SceneManagement.LoadSceneMode.Single)
                foreach (var root in SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects()) Object.DestroyImmediate(root);
            var scene = SceneManagement.SceneManager.Load(name, mode);
            SceneManagement.SceneManager.Loaded(scene, mode);
        }

        // Unloads the scene of that name loaded last: its objects go.
        public static void UnloadScene(string name)
        {
            var scene = SceneManagement.SceneManager.GetSceneByName(name);
            if (!scene.isLoaded) return;
            foreach (var root in scene.GetRootGameObjects()) Object.DestroyImmediate(root);
            SceneManagement.SceneManager.unloaded.Add(scene.handle);
        }
    }

    public class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A wait that the coroutine runner polls as a nested routine until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0f) until = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < until;
                if (!wait) Reset();
                return wait;
            }
        }
        public override void Reset() { until = -1f; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        int frame;
        float until;
        internal bool done;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            running.Add(c);
            c.Step();
            return c;
        }

        // Runs the routine to its next wait; a yielded IEnumerator runs nested, and the routine
        // goes on in the same step when it ends. An exception is logged and ends the coroutine.
        void Step()
        {
            while (!done)
            {
                if (stack.Count == 0) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLog.Exception(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = top.Current;
                frame = Time.frameCount;
                if (waitingOn is WaitForSeconds w) until = Time.time + w.seconds;
                return;
            }
        }

        bool Ready(bool endOfFrame)
        {
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Time.frameCount <= frame) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= until;
            if (waitingOn is AsyncOperation op) return op.isDone;
            if (waitingOn is Coroutine other) return other.done;
            return true;
        }

        // Resumes every coroutine whose wait is over (after Update, or at the end of the frame).
        internal static void StepAll(bool endOfFrame)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready(endOfFrame)) c.Step();
            }
            running.RemoveAll(c => c.done);
        }
    }

    public class Application
    {
        public static bool isFocused { get; set; } = true;
        public static event Events.UnityAction onBeforeRender;
        public static void Quit() { EngineHost.QuitRequested = true; }
        internal static void BeforeRender() => onBeforeRender?.Invoke();
    }

    public class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
