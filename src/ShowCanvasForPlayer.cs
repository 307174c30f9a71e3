/*
 * Declares a network behaviour whose Awake does nothing.
 */
using Unity.Netcode;
using UnityEngine;

public class ShowCanvasForPlayer : NetworkBehaviour
{
    void Awake()
    {
        
    }
}
