/*
 * In Awake, wires one button to start NetworkManager as host and the other to start it as a
 * client.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class ConnectionButtons : MonoBehaviour
{
    [SerializeField] Button clientBtn;
    [SerializeField] Button hostBtn;

    private void Awake()
    {
        hostBtn.onClick.AddListener(() => NetworkManager.Singleton.StartHost());
        clientBtn.onClick.AddListener(() => NetworkManager.Singleton.StartClient());
    }
}
