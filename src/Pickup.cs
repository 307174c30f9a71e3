/*
 * A rotating pickup that hands its PickupType to a player's ShootProjectile on contact. It is then
 * hidden on the server and on the clients, and shown again ten seconds later.
 */
using UnityEngine;
using Unity.Netcode;

public class Pickup : NetworkBehaviour
{
    [SerializeField]
    private PickupType type;

    [SerializeField]
    private MeshFilter meshFilter;

    [SerializeField]
    private AudioClip pickupSound;

    void Start()
    {
        meshFilter.mesh = type.pickupMesh;
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, 0.1f);
    }

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "Player")
        {
            ShootProjectile shootProjectile = other.gameObject.GetComponent<ShootProjectile>();
            // Touching a pickup whose type is already loaded does nothing, so the pickup stays
            // visible; the check compares type names, not asset references.
            if (shootProjectile.GetProjectileType() != type.pickupName)
            {
                shootProjectile.SetProjectileType(type);

                AudioSource.PlayClipAtPoint(pickupSound, transform.position);

            
                
                // Trigger events fire on every instance, but only the server starts the hide,
                // which then reaches the clients through HideObjectClientRpc.
                if (IsServer)
                {
                    HideObjectServerRpc();
                }
            }
           
            
               
        }
            
    }
    [ServerRpc]
    private void HideObjectServerRpc()
    {
        Debug.Log("Hide pickup server");
        gameObject.SetActive(false);
        HideObjectClientRpc();
        // Invoke looks the method up by its name string, so the string must match
        // ShowObjectServerRpc for the pickup to reappear after 10 seconds.
        Invoke("ShowObjectServerRpc", 10);
    }

    [ClientRpc]
    private void HideObjectClientRpc()
    {
        Debug.Log("Hide pickup client");
        gameObject.SetActive(false);
    }

    [ServerRpc]
    private void ShowObjectServerRpc()
    {
        gameObject.SetActive(true);
        ShowObjectClientRpc();
    }

    [ClientRpc]
    private void ShowObjectClientRpc()
    {
        gameObject.SetActive(true);
    }
}
