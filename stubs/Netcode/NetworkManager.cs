// Stand-in for Netcode for GameObjects' NetworkManager and NetworkClient (Unity.Netcode), written
// from what src/ calls. This one process is the host's view of the game: no real network.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public class NetworkClient
    {
        public ulong ClientId { get; internal set; }
        public NetworkObject PlayerObject { get; internal set; }
    }

    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;

        /// <summary>Stands for Netcode's player prefab setting: instantiated for each client that connects.</summary>
        public GameObject playerPrefab;

        readonly List<NetworkClient> clients = new List<NetworkClient>();
        internal readonly List<NetworkObject> spawned = new List<NetworkObject>();
        ulong nextClientId;

        public static NetworkManager Singleton { get; private set; }

        public bool IsServer { get; private set; }
        public bool IsClient { get; private set; }
        public bool IsHost => IsServer && IsClient;
        public ulong LocalClientId { get; private set; }
        public IReadOnlyList<NetworkClient> ConnectedClientsList => clients;
        public NetworkSceneManager SceneManager { get; private set; }

        void Awake()
        {
            Singleton = this;
            SceneManager = new NetworkSceneManager(this);
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Server and client 0: spawns the loaded scenes' NetworkObjects, then connects client 0.</summary>
        public bool StartHost()
        {
            if (IsServer || IsClient)
            {
                return false;
            }
            IsServer = true;
            IsClient = true;
            LocalClientId = ServerClientId;
            nextClientId = ServerClientId;
            SpawnSceneObjects(null);
            Connect();
            return true;
        }

        /// <summary>A client only: with no server on this machine, nothing is spawned.</summary>
        public bool StartClient()
        {
            if (IsServer || IsClient)
            {
                return false;
            }
            IsClient = true;
            return true;
        }

        /// <summary>
        /// The stand-in's own call, for a second machine joining the running host: connects the
        /// next client id, its player spawned and owned by it. Returns that id.
        /// </summary>
        public ulong ConnectRemoteClient()
        {
            return Connect();
        }

        ulong Connect()
        {
            ulong id = nextClientId++;
            GameObject player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            var client = new NetworkClient { ClientId = id, PlayerObject = player.GetComponent<NetworkObject>() };
            clients.Add(client);
            client.PlayerObject.SpawnWithOwner(id, false);
            return id;
        }

        /// <summary>Despawns all, destroys what was spawned at run time; neither server nor client after.</summary>
        public void Shutdown(bool discardMessageQueue = false)
        {
            foreach (NetworkObject o in spawned.ToArray())
            {
                o.Despawn(!o.inScenePlaced);
            }
            clients.Clear();
            IsServer = false;
            IsClient = false;
            LocalClientId = ServerClientId;
        }

        internal void SpawnSceneObjects(Scene? scene)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                NetworkObject o = go.GetComponent<NetworkObject>();
                if (o != null && !o.IsSpawned && go.sceneHandle > 0 && (scene == null || go.sceneHandle == scene.Value.handle))
                {
                    o.SpawnWithOwner(ServerClientId, true);
                }
            }
        }
    }
}
