/*
 * A trigger volume that removes whatever falls into it, except players. It finds the SpawnPoints
 * object by name when spawned on the network. A player entering it is sent back to a random spawn
 * point by the instance that owns it.
 */
using Unity.Netcode;
using UnityEngine;

public class FallToDeath : NetworkBehaviour
{
    BoxCollider collision;
    private SpawnPoints spawnPoints;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public override void OnNetworkSpawn()
    {
        spawnPoints = GameObject.Find("SpawnPoints").GetComponent<SpawnPoints>();
        collision = GetComponent<BoxCollider>();
        base.OnNetworkSpawn();
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag != "Player")
        {
            Destroy(other.gameObject);
        }
        else
        {
            // Only the owning instance moves the player, and velocity is zeroed first so the fall
            // does not carry on after the teleport.
            if(other.GetComponent<PlayerController>().IsOwner)
            {
                other.GetComponent<Rigidbody>().velocity = Vector3.zero;
                other.gameObject.transform.position = spawnPoints.getRandomSpawn();
            }
        }
    }
}
