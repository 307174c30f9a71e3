// Stand-in for Netcode for GameObjects' NetworkObject, NetworkObjectReference and NetworkBehaviour
// (Unity.Netcode), written from what src/ calls.
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkObject : MonoBehaviour
    {
        internal bool inScenePlaced;

        public bool IsSpawned { get; private set; }
        public ulong OwnerClientId { get; private set; } = NetworkManager.ServerClientId;

        /// <summary>Spawns the object owned by the server.</summary>
        public void Spawn()
        {
            SpawnWithOwner(NetworkManager.ServerClientId, false);
        }

        internal void SpawnWithOwner(ulong owner, bool sceneObject)
        {
            IsSpawned = true;
            OwnerClientId = owner;
            inScenePlaced = sceneObject;
            NetworkManager.Singleton.spawned.Add(this);
            SpawnBehaviours(gameObject);
        }

        static void SpawnBehaviours(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is NetworkBehaviour b)
                {
                    b.OnNetworkSpawn();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SpawnBehaviours(child.gameObject);
            }
        }

        public void Despawn(bool destroy = true)
        {
            IsSpawned = false;
            NetworkManager.Singleton.spawned.Remove(this);
            if (destroy)
            {
                Destroy(gameObject);
            }
        }
    }

    public struct NetworkObjectReference
    {
        readonly NetworkObject networkObject;

        public NetworkObjectReference(NetworkObject networkObject)
        {
            this.networkObject = networkObject;
        }

        public static implicit operator NetworkObjectReference(NetworkObject networkObject) => new NetworkObjectReference(networkObject);
        public static implicit operator NetworkObjectReference(GameObject gameObject) => new NetworkObjectReference(gameObject.GetComponent<NetworkObject>());
        public static implicit operator NetworkObject(NetworkObjectReference reference) => reference.networkObject;
        public static implicit operator GameObject(NetworkObjectReference reference) => reference.networkObject.gameObject;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => gameObject.GetComponentInParent<NetworkObject>();

        public bool IsServer => NetworkManager != null && NetworkManager.IsServer;
        public bool IsSpawned => NetworkObject != null && NetworkObject.IsSpawned;

        public ulong OwnerClientId => NetworkObject.OwnerClientId;

        /// <summary>A spawned object's owner is this instance's client (Shutdown despawns all).</summary>
        public bool IsOwner => IsSpawned && OwnerClientId == NetworkManager.LocalClientId;

        public virtual void OnNetworkSpawn()
        {
        }
    }
}
