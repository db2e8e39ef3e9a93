// Stand-in for the Unity engine (UnityEngine): the player loop. Host is not Unity API; it is
// what the Unity player does, for the host program (example/) and tests: load a scene, run
// frames, deliver touches and keys, clear everything. Coroutines and messages live here too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int resumeFrame;
        internal double resumeTime;
        internal bool done;
    }

    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now; } }
    }

    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static bool loading;
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static int frame;

        /// <summary>Seconds of game time per frame.</summary>
        public static float frameTime = 0.02f;

        /// <summary>The root objects of the scene, in creation order.</summary>
        public static IList<GameObject> Roots { get { return roots.AsReadOnly(); } }

        /// <summary>Objects made from now on stay asleep until EndLoad wakes them, as a scene load.</summary>
        public static void BeginLoad() { loading = true; }

        /// <summary>Wakes the loaded scene: Awake and OnEnable, root by root, parents first.</summary>
        public static void EndLoad()
        {
            loading = false;
            foreach (GameObject root in roots.ToArray()) { Refresh(root); }
        }

        /// <summary>Takes the object out of the scene: an asset (a prefab) that Instantiate copies.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.transform.parent = null;
            roots.Remove(go);
            assets.Add(go);
            go.inScene = false;
            Refresh(go);
            return go;
        }

        /// <summary>Queues a touch (phase Began) at a screen point for the next frame.</summary>
        public static void Touch(float x, float y) { Input.queuedTouches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began }); }

        /// <summary>Queues a key press for the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.queuedKeys.Add(key); }

        /// <summary>Runs one frame: Start where due, FixedUpdate, Update, then the coroutines.</summary>
        public static void Frame()
        {
            frame++;
            Time.deltaTime = frameTime;
            Time.now += frameTime;
            Input.BeginFrame();
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) { live.AddRange(root.GetComponentsInChildren<MonoBehaviour>(false)); }
            foreach (MonoBehaviour b in live) { if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); } }
            foreach (MonoBehaviour b in live) { if (b.started && Live(b)) { Send(b, "FixedUpdate"); } }
            foreach (MonoBehaviour b in live) { if (b.started && Live(b)) { Send(b, "Update"); } }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && frame >= co.resumeFrame && Time.now + 1e-6 >= co.resumeTime) { Step(co); }
            }
            coroutines.RemoveAll(co => co.done);
            Input.EndFrame();
        }

        /// <summary>Runs as many frames as the seconds of game time take.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < frames; i++) { Frame(); }
        }

        /// <summary>Destroys every object, so the next scene starts anew with new singletons.</summary>
        public static void Clear()
        {
            loading = false;
            foreach (GameObject go in roots.ToArray()) { go.DestroyObject(); }
            foreach (GameObject go in assets.ToArray()) { go.DestroyObject(); }
            coroutines.Clear();
            Resources.assets.Clear();
            Input.queuedTouches.Clear();
            Input.queuedKeys.Clear();
            Input.EndFrame();
            Application.quitRequested = false;
            Time.now = 0;
            Time.deltaTime = 0f;
        }

        private static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        // Tells the scripts of go and its children whether they became active or inactive.
        internal static void Refresh(GameObject go)
        {
            if (loading || go.destroyed) { return; }
            bool now = go.activeInHierarchy;
            if (now != go.wasActive)
            {
                go.wasActive = now;
                foreach (Component c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) { continue; }
                    if (now) { Wake(mb); }
                    else if (mb.awoken) { Retire(mb, true, false); }
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) { Refresh(child.gameObject); }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) { Send(mb, "OnEnable"); }
        }

        // Disabling ends the script's coroutines, as in Unity; destroying also sends OnDestroy.
        internal static void Retire(MonoBehaviour mb, bool wasActive, bool destroying = true)
        {
            if (wasActive && mb.awoken && mb.enabled) { Send(mb, "OnDisable"); }
            foreach (Coroutine co in coroutines) { if (co.owner == mb) { co.done = true; } }
            if (destroying && mb.awoken) { Send(mb, "OnDestroy"); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch { co.done = true; throw; }
            if (!more) { co.done = true; return; }
            co.resumeFrame = frame + 1;
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            co.resumeTime = wait == null ? 0 : Time.now + wait.seconds;
        }

        // Calls a message method (Awake, Start, Update...) of the script, private ones too.
        internal static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue(type, out Dictionary<string, MethodInfo> table))
            {
                table = new Dictionary<string, MethodInfo>();
                messages[type] = table;
            }
            if (!table.TryGetValue(message, out MethodInfo mi))
            {
                for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    mi = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                table[message] = mi;
            }
            if (mi == null) { return; }
            try { mi.Invoke(mb, null); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
