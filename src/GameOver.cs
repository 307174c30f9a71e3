using Unity.Netcode;
using UnityEngine;

public class GameOver : NetworkBehaviour
{
    public Transform respawn;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Only the server moves whatever enters the trigger to the respawn point, with no tag check.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(IsServer)
        {
            Debug.Log("MUERTOOOO");
            other.gameObject.transform.position = respawn.position;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
