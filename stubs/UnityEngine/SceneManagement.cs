// Stand-in for the Unity engine's UnityEngine.SceneManagement, written from what src/ calls. A scene's
// content is code registered under its name with SceneManager.Register (the engine reads it from a
// scene file instead); loading runs that code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal int handle;

        public string name { get; internal set; }
        public bool isLoaded => SceneManager.loaded.Contains(handle);

        public bool IsValid()
        {
            return handle != 0;
        }
    }

    public static class SceneManager
    {
        internal const int dontDestroyOnLoadHandle = -1;
        static readonly Dictionary<string, Action> contents = new Dictionary<string, Action>();
        internal static readonly List<int> loaded = new List<int>();
        static int lastHandle;
        static Scene active = Open("Untitled");

        /// <summary>Registers the code that builds a scene's content under the scene's name.</summary>
        public static void Register(string sceneName, Action buildContent)
        {
            contents[sceneName] = buildContent;
        }

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Load(sceneName, mode);
        }

        /// <summary>
        /// Single destroys the loaded scenes' objects, but those kept by DontDestroyOnLoad, and makes
        /// the new scene the active one; Additive adds it beside them.
        /// </summary>
        internal static Scene Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (go.sceneHandle != dontDestroyOnLoadHandle && go.transform.parent == null)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                loaded.Clear();
            }
            Scene scene = Open(sceneName);
            Scene previous = active;
            active = scene;
            contents[sceneName]();
            if (mode == LoadSceneMode.Additive)
            {
                active = previous;
            }
            return scene;
        }

        internal static void Unload(Scene scene)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.sceneHandle == scene.handle && go.transform.parent == null)
                {
                    Engine.DestroyNow(go);
                }
            }
            loaded.Remove(scene.handle);
        }

        static Scene Open(string sceneName)
        {
            var scene = new Scene { handle = ++lastHandle, name = sceneName };
            loaded.Add(scene.handle);
            return scene;
        }

        internal static void Reset()
        {
            contents.Clear();
            loaded.Clear();
            active = Open("Untitled");
        }
    }
}
