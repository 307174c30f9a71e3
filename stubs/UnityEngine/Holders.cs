// Stand-in for the Unity engine's rendering, animation, audio and application types, written from
// what src/ calls: plain holders that keep what they are told. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = new Color(1, 1, 1);
    }

    public class Renderer : Component
    {
        [SerializeField]
        Material shared;
        bool owned;

        /// <summary>The renderer's own material: a copy of the one it was made with, on first use.</summary>
        public Material material
        {
            get
            {
                if (!owned)
                {
                    shared = new Material { name = shared?.name, color = shared?.color ?? new Color(1, 1, 1) };
                    owned = true;
                }
                return shared;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        [field: SerializeField]
        public Mesh mesh { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField]
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        /// <summary>Plays the clip on a new object named "One shot audio" at the position.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
    }

    public static class AudioListener
    {
        public static bool pause { get; set; }
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        internal static bool quitting;

        /// <summary>Ends the run: Engine.Run stops framing.</summary>
        public static void Quit()
        {
            quitting = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }
    }
}
