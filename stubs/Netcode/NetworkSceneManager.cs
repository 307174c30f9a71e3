// Stand-in for Netcode for GameObjects' NetworkSceneManager and scene events (Unity.Netcode), written
// from what src/ calls. Loads through the engine stand-in's SceneManager at once.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public enum SceneEventType
    {
        LoadComplete,
        UnloadComplete,
        LoadEventCompleted,
        UnloadEventCompleted
    }

    public enum SceneEventProgressStatus
    {
        Started,
        ServerOnlyAction
    }

    public class SceneEvent
    {
        public SceneEventType SceneEventType;
        public ulong ClientId;
        public Scene Scene;
        public string SceneName;
        public List<ulong> ClientsThatCompleted;
        public List<ulong> ClientsThatTimedOut;
    }

    public class NetworkSceneManager
    {
        public delegate void SceneEventDelegate(SceneEvent sceneEvent);

        public event SceneEventDelegate OnSceneEvent;

        readonly NetworkManager manager;

        internal NetworkSceneManager(NetworkManager manager)
        {
            this.manager = manager;
        }

        /// <summary>On a server: loads, spawns the scene's NetworkObjects, raises LoadComplete for each client, then LoadEventCompleted.</summary>
        public SceneEventProgressStatus LoadScene(string sceneName, LoadSceneMode loadSceneMode)
        {
            if (!manager.IsServer)
            {
                return SceneEventProgressStatus.ServerOnlyAction;
            }
            Scene scene = UnityEngine.SceneManagement.SceneManager.Load(sceneName, loadSceneMode);
            manager.SpawnSceneObjects(scene);
            Raise(scene, SceneEventType.LoadComplete, SceneEventType.LoadEventCompleted);
            return SceneEventProgressStatus.Started;
        }

        /// <summary>On a server: unloads, raises UnloadComplete for each client, then UnloadEventCompleted.</summary>
        public SceneEventProgressStatus UnloadScene(Scene scene)
        {
            if (!manager.IsServer)
            {
                return SceneEventProgressStatus.ServerOnlyAction;
            }
            UnityEngine.SceneManagement.SceneManager.Unload(scene);
            Raise(scene, SceneEventType.UnloadComplete, SceneEventType.UnloadEventCompleted);
            return SceneEventProgressStatus.Started;
        }

        void Raise(Scene scene, SceneEventType each, SceneEventType completed)
        {
            var ids = new List<ulong>();
            foreach (NetworkClient client in new List<NetworkClient>(manager.ConnectedClientsList))
            {
                ids.Add(client.ClientId);
                OnSceneEvent?.Invoke(new SceneEvent { SceneEventType = each, ClientId = client.ClientId, Scene = scene, SceneName = scene.name });
            }
            OnSceneEvent?.Invoke(new SceneEvent { SceneEventType = completed, Scene = scene, SceneName = scene.name, ClientsThatCompleted = ids, ClientsThatTimedOut = new List<ulong>() });
        }
    }
}
