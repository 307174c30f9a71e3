// Stand-in for Netcode for GameObjects' network variables and RPC types (Unity.Netcode), written from
// what src/ calls. An RPC method simply runs its body where it is called: this process is the host.
using System;
using System.Collections.Generic;

namespace Unity.Netcode
{
    public enum NetworkVariableReadPermission
    {
        Everyone,
        Owner
    }

    public enum NetworkVariableWritePermission
    {
        Server,
        Owner
    }

    public class NetworkVariable<T>
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);

        /// <summary>Raised with the previous and the current value when a new value differs.</summary>
        public OnValueChangedDelegate OnValueChanged;

        T value;

        public NetworkVariable(T value = default, NetworkVariableReadPermission readPerm = NetworkVariableReadPermission.Everyone, NetworkVariableWritePermission writePerm = NetworkVariableWritePermission.Server)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
            set
            {
                T previous = this.value;
                if (!EqualityComparer<T>.Default.Equals(previous, value))
                {
                    this.value = value;
                    OnValueChanged?.Invoke(previous, value);
                }
            }
        }
    }

    public interface INetworkSerializeByMemcpy
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
    }

    public struct ServerRpcReceiveParams
    {
        /// <summary>The sender: this instance's client, the host's 0.</summary>
        public ulong SenderClientId;
    }

    public struct ServerRpcParams
    {
        public ServerRpcReceiveParams Receive;
    }

    public struct ClientRpcSendParams
    {
        public IReadOnlyList<ulong> TargetClientIds;
    }

    public struct ClientRpcParams
    {
        public ClientRpcSendParams Send;
    }
}
