// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject), written from what src/ calls. Not the engine: no editor, no assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed;
            bool bGone = b is null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Copies the hierarchy of original into the active scene: each component is a new instance
        /// with its public and [SerializeField] fields copied; references inside the hierarchy point
        /// into the copy. Awake runs once the whole copy is made.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.MoveToScene(SceneManager.GetActiveScene().handle);
            copy.AwakeAll();
            return (T)map[original];
        }

        static GameObject CopyObjects(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var to = new GameObject(parent == null ? from.name + "(Clone)" : from.name, 0);
            to.tag = from.tag;
            to.activeSelf = from.activeSelf;
            to.transform.parentTransform = parent;
            parent?.children.Add(to.transform);
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.components)
            {
                if (!(c is Transform))
                {
                    map[c] = to.Attach((Component)Activator.CreateInstance(c.GetType()));
                }
            }
            foreach (Transform child in from.transform.children)
            {
                CopyObjects(child.gameObject, to.transform, map);
            }
            return to;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(from.GetType()))
            {
                object value = field.GetValue(from);
                if (value is Object o)
                {
                    field.SetValue(to, map.TryGetValue(o, out Object mapped) ? mapped : o);
                }
                else if (value is UnityEventBase e)
                {
                    field.SetValue(to, e.Copy());
                }
                else if (value is Object[] array)
                {
                    var copied = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copied[i] = array[i] != null && map.TryGetValue(array[i], out Object m) ? m : array[i];
                    }
                    field.SetValue(to, copied);
                }
                else if (value == null || value is string || value.GetType().IsValueType)
                {
                    field.SetValue(to, value);
                }
            }
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>Gone at the end of the frame, or after t seconds of scaled time.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.MoveToScene(SceneManager.dontDestroyOnLoadHandle);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal int sceneHandle;
        internal bool activeSelf = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        public GameObject(string name) : this(name, SceneManager.GetActiveScene().handle)
        {
        }

        internal GameObject(string name, int scene)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            sceneHandle = scene;
            if (scene != 0)
            {
                Engine.objects.Add(this);
            }
        }

        internal bool inScene => sceneHandle != 0 && !destroyed;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake runs here; Unity's SetActive also sends OnEnable or OnDisable.
            AwakeAll();
        }

        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T GetComponentInChildren<T>()
        {
            // The object's own components are returned even when the object is inactive; Unity's
            // GetComponentInChildren skips inactive objects, including this one.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in transform.children)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        internal T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        /// <summary>Awake runs at once when the object is active in a scene.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = (T)Attach(new T());
            AwakeAll();
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null)
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
            components.Add(c);
            return c;
        }

        internal void AwakeAll()
        {
            if (!inScene || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Engine.Send(b, "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.AwakeAll();
            }
        }

        internal void MoveToScene(int handle)
        {
            if (sceneHandle == 0 && handle != 0)
            {
                Engine.objects.Add(this);
            }
            else if (sceneHandle != 0 && handle == 0)
            {
                Engine.objects.Remove(this);
            }
            sceneHandle = handle;
            foreach (Transform child in transform.children)
            {
                child.gameObject.MoveToScene(handle);
            }
        }

        public static GameObject Find(string name)
        {
            // Only a whole name matches here; Unity also reads a name that contains slashes as a
            // path down the hierarchy.
            return Engine.objects.Find(g => g.inScene && g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            // Any tag, defined or not, gives null when nothing matches; Unity throws for a tag
            // that is not defined.
            return Engine.objects.Find(g => g.inScene && g.tag == tag && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        [field: SerializeField]
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Calls the method of that name, private or not, after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine starts even when the object is inactive; Unity refuses to start it and
            // logs an error.
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // No Awake or OnEnable is sent to the new instance here, unlike Unity.
            return new T { name = typeof(T).Name };
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float wakeTime;
        internal bool done;

        internal void Step()
        {
            frame = Engine.frameCount;
            done = owner == null || !routine.MoveNext();
            // Only WaitForSeconds moves the wake time; any other yielded value, such as a
            // Coroutine, adds no wait here, while Unity waits until that coroutine ends.
            wakeTime = !done && routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenu : Attribute
    {
    }
}

namespace UnityEngine.UIElements
{
}

namespace UnityEngine.SocialPlatforms.Impl
{
}
