// Stand-in for Netcode for GameObjects (Unity.Netcode, and Unity Transport's Unity.Netcode.Transports.UTP): no
// peers are reached; the start reports what the network would, and an [Rpc] method runs where it is called.
using System;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Unity.Netcode
{
    public abstract class NetworkTransport : MonoBehaviour
    {
        public abstract bool StartServer();

        public abstract bool StartClient();
    }

    public class NetworkConfig
    {
        public NetworkTransport NetworkTransport;
    }

    public class NetworkSceneManager
    {
        /// <summary>
        /// The load mode is ignored and the scene loads only in this process. Netcode's scene
        /// manager honours Additive and synchronises the load to clients.
        /// </summary>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode) => SceneManager.LoadScene(sceneName);
    }

    public class NetworkManager : MonoBehaviour
    {
        public const ulong ServerClientId = 0;

        public static NetworkManager Singleton { get; private set; }

        public NetworkConfig NetworkConfig = new NetworkConfig();
        public NetworkSceneManager SceneManager = new NetworkSceneManager();
        public event Action<ulong> OnClientConnectedCallback;
        public event Action<ulong> OnClientDisconnectCallback;

        public bool IsHost { get; private set; }
        public bool IsListening { get; private set; }
        public ulong LocalClientId { get; private set; }

        void Awake()
        {
            Singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public bool StartHost()
        {
            if (IsListening || !NetworkConfig.NetworkTransport.StartServer()) return false;

            IsHost = IsListening = true;
            LocalClientId = ServerClientId;
            OnClientConnectedCallback?.Invoke(ServerClientId);
            return true;
        }

        public bool StartClient() => !IsListening && (IsListening = NetworkConfig.NetworkTransport.StartClient());

        /// <summary>
        /// This stub only clears the flags. Netcode's Shutdown also stops the transport and
        /// disconnects clients.
        /// </summary>
        public void Shutdown() => IsHost = IsListening = false;

        // The network reports a peer accepted: on a client, the host's answer that names this client.
        public void ReportConnected(ulong clientId)
        {
            if (!IsListening) return;
            if (!IsHost) LocalClientId = clientId;
            OnClientConnectedCallback?.Invoke(clientId);
        }

        public void ReportDisconnected(ulong clientId)
        {
            if (IsListening) OnClientDisconnectCallback?.Invoke(clientId);
        }
    }

    public class NetworkObject : MonoBehaviour
    {
        public bool IsSpawned { get; private set; }

        /// <summary>
        /// There is no check that this side is the server. Netcode's Spawn throws when called on a
        /// client.
        /// </summary>
        public void Spawn()
        {
            IsSpawned = true;
            foreach (var behaviour in gameObject.components.OfType<NetworkBehaviour>()) behaviour.OnNetworkSpawn();
        }
    }

    public abstract class NetworkBehaviour : MonoBehaviour
    {
        public NetworkManager NetworkManager => NetworkManager.Singleton;
        public NetworkObject NetworkObject => GetComponent<NetworkObject>();
        public bool IsSpawned => NetworkObject.IsSpawned;

        public virtual void OnNetworkSpawn() { }
    }

    public enum SendTo { Server, NotServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class RpcAttribute : Attribute
    {
        public RpcAttribute(SendTo target) { }
    }

    public struct RpcParams
    {
        public RpcReceiveParams Receive;
    }

    public struct RpcReceiveParams
    {
        public ulong SenderClientId;
    }
}

namespace Unity.Netcode.Transports.UTP
{
    public struct ConnectionAddressData
    {
        public string Address;
    }

    // Starts, as host or client, only on an IP address.
    public class UnityTransport : NetworkTransport
    {
        public ConnectionAddressData ConnectionData;

        /// <summary>
        /// The port and listen address are ignored here, while Unity Transport uses them to bind
        /// and connect.
        /// </summary>
        public void SetConnectionData(string ipv4Address, ushort port, string listenAddress) => ConnectionData.Address = ipv4Address;

        public override bool StartServer() => IPAddress.TryParse(ConnectionData.Address, out _);

        public override bool StartClient() => StartServer();
    }
}
