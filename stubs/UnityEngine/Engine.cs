// Stand-in for the Unity engine's player loop, Time and Input, written from what src/ calls. The
// engine runs these itself; here the example and the tests tick frames with Engine.Frame and set
// the keyboard and mouse state with Input.SetAxis, PressButton and PressKey.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal struct Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int frameCount;
        static float fixedTime;
        const float Tolerance = 1e-4f;

        /// <summary>Empties the scenes and puts time, input and physics back to their start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                MarkDestroyed(go, new List<MonoBehaviour>());
            }
            invokes.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            fixedTime = 0;
            Input.Clear();
            Physics.Reset();
            SceneManager.Reset();
            Application.quitting = false;
            AudioListener.pause = false;
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>True once Application.Quit was called.</summary>
        public static bool HasQuit => Application.quitting;

        /// <summary>
        /// One frame of deltaTime real seconds: Start for new behaviours, the fixed steps of 0.02 s
        /// of scaled time (FixedUpdate, then physics), Update, due Invokes and coroutines, then
        /// the destruction of what is due.
        /// </summary>
        public static void Frame(float deltaTime = 0.02f)
        {
            frameCount++;
            Input.BeginFrame();
            float scaled = deltaTime * Time.timeScale;
            Time.deltaTime = scaled;
            ForEachBehaviour(b => { });
            fixedTime += scaled;
            while (fixedTime >= Time.fixedDeltaTime - Tolerance)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.time += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                ForEachBehaviour(b => Send(b, "FixedUpdate"));
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = scaled;
            ForEachBehaviour(b => Send(b, "Update"));
            RunInvokes();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.frame < frameCount && c.wakeTime <= Time.time + Tolerance)
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done || c.owner == null);
            foreach (var entry in doomed.ToArray())
            {
                if (entry.due <= Time.time + Tolerance)
                {
                    doomed.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        /// <summary>Frames for that many real seconds, or until Application.Quit.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds - Tolerance && !HasQuit; t += deltaTime)
            {
                Frame(deltaTime);
            }
        }

        static void RunInvokes()
        {
            invokes.RemoveAll(i => i.target == null);
            var due = invokes.FindAll(i => i.due <= Time.time + Tolerance);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation i in due)
            {
                invokes.Remove(i);
                if (i.target != null)
                {
                    Send(i.target, i.method);
                }
            }
        }

        static void ForEachBehaviour(Action<MonoBehaviour> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.inScene || !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour b && b.enabled && !b.destroyed && go.activeInHierarchy)
                    {
                        if (!b.started)
                        {
                            b.started = true;
                            Send(b, "Start");
                        }
                        if (!b.destroyed)
                        {
                            action(b);
                        }
                    }
                }
            }
        }

        /// <summary>Calls the message of that name on the behaviour, private or not, if it has one.</summary>
        internal static void Send(MonoBehaviour target, string name, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                messages[(type, name)] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add((obj, Time.time + delay));
        }

        /// <summary>Destroys at once: the object with its children, OnDestroy on each awoken behaviour.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            var behaviours = new List<MonoBehaviour>();
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                MarkDestroyed(go, behaviours);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour b && b.awoken)
                {
                    behaviours.Add(b);
                }
            }
            obj.destroyed = true;
            foreach (MonoBehaviour b in behaviours)
            {
                Send(b, "OnDestroy");
            }
        }

        static void MarkDestroyed(GameObject go, List<MonoBehaviour> behaviours)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b && b.awoken)
                {
                    behaviours.Add(b);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject, behaviours);
            }
        }

        /// <summary>A template that is not in any scene: no messages, not found, no physics.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, 0);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime => 0.02f;
    }

    public enum KeyCode
    {
        Space = 32
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<object> pressed = new HashSet<object>();
        static readonly HashSet<object> down = new HashSet<object>();

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>The button is down in the next frame only.</summary>
        public static void PressButton(string buttonName)
        {
            pressed.Add(buttonName);
        }

        /// <summary>The key is down in the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            pressed.Clear();
            down.Clear();
        }
    }
}
