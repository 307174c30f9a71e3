/*
 * When this object spawns on the network, any peer asks the server to label and tint every
 * connected player's object. The server walks its connected-client list and broadcasts one name
 * RPC and one color RPC per client. Each peer then renames that object to "Player <id>" and
 * derives its hue from the client id.
 */
using Unity.Netcode;
using UnityEngine;

public class SpawnInfo : NetworkBehaviour
{

   public float startHue;
   public float saturation = 1f;
   public float lightness = 0.5f;

   public override void OnNetworkSpawn()
   {
       SetAllNamesServerRpc();
   }

   /// <summary>
   /// RequireOwnership false lets a client that does not own this object start the broadcast.
   /// </summary>
   [ServerRpc(RequireOwnership = false)]
   void SetAllNamesServerRpc()
   {

       int numberOfPlayers = 0;

       if(NetworkManager.Singleton.IsServer)
       {
           foreach(var client in NetworkManager.Singleton.ConnectedClientsList)
           {
               numberOfPlayers++;

               SetNameClientRpc(client.PlayerObject, "Player " + client.ClientId);

               SetColorClientRpc(client.PlayerObject, client.ClientId);
           }
       }

   }

   [ClientRpc]
   void SetNameClientRpc(NetworkObjectReference player, string newName)
   {
       Debug.Log("Spawner SetNameClientRpc: " + newName);
       GameObject p = player;
       p.name = newName;

   }

   [ClientRpc]
   void SetColorClientRpc(NetworkObjectReference player, ulong id)
   {
       // Hue steps by 0.437 per id and wraps in ChangeColor; with startHue 0, id 3 gives 1.311 % 1
       // = 0.311.
       ChangeColor(0.437f, player, (int)id);
   }

   void GenerateColor(NetworkObjectReference player, float hue)
   {
       Color newColor = Color.HSVToRGB(hue, saturation, lightness);
       ((GameObject)player).GetComponentInChildren<Renderer>().material.color = newColor;
   }

   public void ChangeColor(float deltaHue, NetworkObjectReference player, int id)
   {
       GenerateColor(player, (startHue + (deltaHue * id)) % 1);
   }
}
