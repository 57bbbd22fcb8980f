// Stands in for the Unity engine's player loop, coroutines, Time, Input, Application and Debug; it is
// not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host calls Frame once a frame with the keys held.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<Object> doomed = new HashSet<Object>();
        internal static bool loading;
        internal static int frame;
        internal static readonly HashSet<string> reported = new HashSet<string>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void Frame(params KeyCode[] held)
        {
            Input.Hold(held);
            Time.time += Time.deltaTime;
            frame++;
            Phase("Start", false);
            Phase("Update", true);
            foreach (Animator a in Live().OfType<Animator>())
                a.PlayEvents();
            foreach (Coroutine c in coroutines.ToList())
                c.Step();
            Phase("LateUpdate", true);
            foreach (CinemachineVirtualCamera v in Live().OfType<CinemachineVirtualCamera>())
                Guard(v.UpdateCamera);
            // Contacts are checked once, after LateUpdate, in this stub, whereas Unity runs its
            // physics step before Update.
            Physics2D.Contacts();
            foreach (Object o in doomed.ToList())
                Remove(o);
            doomed.Clear();
            SceneManager.LoadPending();
        }

        /// <summary>Start goes to the behaviours not yet started, the other messages to the started ones.</summary>
        static void Phase(string message, bool started)
        {
            foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>().Where(b => b.started == started))
            {
                if (!b.gameObject.activeInHierarchy)
                    continue;
                b.started = true;
                Send(b, message);
            }
        }

        internal static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        /// <summary>Awake for the components of an active object and its active children, once each.</summary>
        internal static void Wake(GameObject g)
        {
            if (loading || !g.activeInHierarchy)
                return;
            foreach (Component c in g.components.Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                if (c is MonoBehaviour b)
                    Send(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToList())
                Wake(child.gameObject);
        }

        internal static bool Message(GameObject g, string message, params object[] args)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                received |= Send(b, message, args);
            return received;
        }

        /// <summary>The method is looked up by name on the most derived type first, private ones too.</summary>
        static bool Send(MonoBehaviour target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(i => i.Name == message);
                methods[(type, message)] = m;
            }
            if (m == null)
                return false;
            if (m.GetParameters().Length != args.Length)
                Debug.Log($"Failed to call {type.Name}.{message}: it takes {m.GetParameters().Length} parameters, {args.Length} given");
            else
                Guard(() => m.Invoke(target, args));
            return true;
        }

        /// <summary>A script's exception is printed, once for each place in a scene, and the frame goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                string place = inner.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => !l.StartsWith("at System."));
                // Each distinct exception and place is printed only once here, unlike Unity, which
                // logs every throw.
                if (reported.Add(inner.GetType() + inner.Message + place))
                    Console.WriteLine($"{inner.GetType().Name}: {inner.Message}\n  {place}");
            }
        }

        internal static void Remove(Object o)
        {
            // Destroyed objects get no OnDisable or OnDestroy here, unlike in Unity.
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            var g = (GameObject)o;
            objects.Remove(g);
            g.transform.parent?.children.Remove(g.transform);
            foreach (Transform child in g.transform.children.ToList())
                Remove(child.gameObject);
        }
    }

    public class YieldInstruction { }

    /// <summary>
    /// In this stub a WaitForEndOfFrame yield resumes on the next frame's coroutine step, as any
    /// yield does, whereas Unity resumes it at the end of the same frame.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Each yield resumes on a later frame's coroutine step, WaitForSeconds once that much game time
    /// has passed; it ends with its owner's object being destroyed or deactivated.
    /// </summary>
    public class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        float resumeAt;
        int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            if (owner.destroyed || owner.gameObject.destroyed || !owner.gameObject.activeInHierarchy)
                Engine.coroutines.Remove(this);
            else if (frame < Engine.frame && Time.time >= resumeAt)
                Resume();
        }

        internal void Resume()
        {
            frame = Engine.frame;
            bool more = false;
            Engine.Guard(() => more = routine.MoveNext());
            if (!more)
                Engine.coroutines.Remove(this);
            else
                resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    /// <summary>
    /// deltaTime here is a fixed 1/60 that the host may set, unlike Unity's read-only time of the
    /// last frame.
    /// </summary>
    public static class Time
    {
        /// <summary>A fixed step that the host sets.</summary>
        public static float deltaTime { get; set; } = 1f / 60;
        public static float time { get; internal set; }
    }

    /// <summary>
    /// Only eight keys exist here; Unity's KeyCode has many more.
    /// </summary>
    public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, I, J, K, L }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

        internal static void Hold(KeyCode[] keys)
        {
            before = held;
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>True on the first frame that the key is held.</summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);

        /// <summary>The axes of the input settings: KeyboardHorizontal and KeyboardVertical.</summary>
        public static float GetAxisRaw(string axisName) => axisName switch
        {
            "KeyboardHorizontal" => Axis(KeyCode.LeftArrow, KeyCode.RightArrow),
            "KeyboardVertical" => Axis(KeyCode.DownArrow, KeyCode.UpArrow),
            _ => throw new ArgumentException($"Input axis {axisName} is not set up"),
        };

        static float Axis(KeyCode negative, KeyCode positive) => (GetKey(positive) ? 1 : 0) - (GetKey(negative) ? 1 : 0);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host reads it and ends.</summary>
        public static bool quitRequested { get; private set; }

        /// <summary>
        /// This only sets a flag for the host loop, while Unity's Quit shuts down the running
        /// player.
        /// </summary>
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
