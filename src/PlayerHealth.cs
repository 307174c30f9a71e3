/*
 * Keeps a networked player's health on the server: the owner requests damage by RPC and the server
 * subtracts it. When health reaches zero, the server tells the owning client to move to the
 * respawn point and refills health to 100.
 */
using Unity.Netcode;
using UnityEngine;

public class PlayerHealth : NetworkBehaviour
{
    /// <summary>
    /// Only the server can write the value and only the owner can read it; it stays at 0 until the
    /// server sets it to 100 on spawn.
    /// </summary>
    public NetworkVariable<int> health = new NetworkVariable<int>(0,
        NetworkVariableReadPermission.Owner,
        NetworkVariableWritePermission.Server);

    private Transform respawn;

    public override void OnNetworkSpawn()
    {
        health.OnValueChanged += OnHealthChanged;
        if (IsServer) health.Value = 100;
        respawn = GameObject.Find("ReSpawnPoint").transform;
        Debug.Log("POS INIT: " + transform.position.ToString() + "CLIENT ID: " + NetworkManager.LocalClientId.ToString());
    }

    public void TakeDamage(int damage)
    {
        if(IsOwner) damageServerRpc(NetworkManager.LocalClientId, damage);
    }

    [ServerRpc]
    public void damageServerRpc(ulong id,int damage)
    {
         Debug.Log("Health: " + health.Value);

        health.Value -= damage;

        if (health.Value <= 0)
        {
            health.Value = 0; 
            if (IsServer)
            {
                Debug.Log("SOY SERVERRR");
                RespawnClientRpc(OwnerClientId);
                health.Value = 100;
            }
            else
            {
                Debug.Log("NO SOY SERVERRR");

            }
        }
    }

    [ClientRpc]
    void RespawnClientRpc(ulong id)
    {
        // The RPC reaches every client, so only the client whose local id matches the owner's id
        // moves this object.
        if (NetworkManager.LocalClientId == id) {
            transform.position = respawn.position;

           

        } 
    }

    void Update()
    {
       
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The Space key applies 10 damage through the same owner-only path.
            TakeDamage(10);
        }
    }

    void OnHealthChanged(int oldValue, int newValue)
    {
        Debug.Log("Vida del jugador ha cambiado: " + newValue);
    }

    
}
