using System.Collections.Generic;
using JetBrains.Annotations;
using Netcode.Transports;
using Steamworks;
using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Persistent networked registry mapping Netcode client IDs to Steam IDs or LAN nicknames. It names
/// the session after the host.
/// </summary>
public class NetworkGameManager : NetworkBehaviour
{
    public static NetworkGameManager Singleton { get; private set; }

    /// <summary>
    /// Only one of the two tables is used per session, chosen by isSteamLobby.
    /// </summary>
    private Dictionary<ulong, ulong> steamIds = new Dictionary<ulong, ulong>();
    private Dictionary<ulong, string> lanIds = new Dictionary<ulong, string>();

    public bool isSteamLobby { get; private set; }

    void Awake()
    {
        if (Singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        Singleton = this;
        DontDestroyOnLoad(gameObject);

        // Detect if this is a steam game, and set a boolean
        if (NetworkManager.Singleton.NetworkConfig.NetworkTransport as SteamNetworkingSocketsTransport != null)
        {
            isSteamLobby = true;
        }
    }

    void Start()
    {
        // Only the host spawns it; clients get OnNetworkSpawn when the server's spawn reaches
        // them.
        if (NetworkManager.Singleton.IsHost)
        {
            NetworkObject.Spawn();
        }
    }

    public override void OnNetworkSpawn()
    {
        Debug.Log("Network spawn!");

        // Client sends it's steam ID to server
        if (isSteamLobby)
        {
            // Every peer, host included, reports itself. LAN sends 0 because the server builds the
            // nickname from the client ID.
            SendInitialConnectionDataRpc(NetworkManager.Singleton.LocalClientId, (ulong)SteamUser.GetSteamID());
        }
        else
        {
            SendInitialConnectionDataRpc(NetworkManager.Singleton.LocalClientId, 0);
        }
    }

    [Rpc(SendTo.Server)]
    private void SendInitialConnectionDataRpc(ulong clientId, ulong steamID, RpcParams rpcParams = default)
    {
        // Check if network manager is active
        if (NetworkManager == null || !NetworkManager.IsListening)
        {

            return;
        }

        // The sending connection determines which client the data belongs to
        clientId = rpcParams.Receive.SenderClientId;
        // The sender's ID replaced the passed clientId. A second report from a registered client
        // is dropped, so an entry is never changed.
        if (steamIds.ContainsKey(clientId) || lanIds.ContainsKey(clientId))
        {
            return;
        }

        if (isSteamLobby) {
            // Dictionary assigns the steam ID to the client and sends the full list back to the client
            steamIds.Add(clientId, steamID);
            Debug.Log("Data was sent by client " + clientId + " with nickname " + SteamFriends.GetFriendPersonaName((CSteamID)steamID));
            // The whole table is rebroadcast on each join so late joiners get earlier entries; the
            // third client triggers three RPCs. Clients overwrite by key, so repeats are harmless.
            foreach ( KeyValuePair<ulong, ulong> entry in steamIds ) {
                UpdateSteamDataRpc(entry.Key, entry.Value);
            }
        } else {
            // Dictionary assigns the username to the client and sends the full list back to the client
            lanIds.Add(clientId, "Player " + clientId);
            // For example, client 2 becomes "Player 2".
            foreach ( KeyValuePair<ulong, string> entry in lanIds ) {
                UpdateLANDataRpc(entry.Key, entry.Value);
            }
        }
    }

    /// <summary>
    /// The host is the server and doesn't receive this; its table is filled directly in
    /// SendInitialConnectionDataRpc.
    /// </summary>
    [Rpc(SendTo.NotServer)]
    private void UpdateSteamDataRpc(ulong clientId, ulong steamId)
    {
        // Check if network manager is active
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        // Add client established steam Id to their dictionary
        steamIds[clientId] = steamId;
    }

    [Rpc(SendTo.NotServer)]
    private void UpdateLANDataRpc(ulong clientId, string nickname)
    {
        // Check if network manager is active
        if (NetworkManager == null || !NetworkManager.IsListening)
        {
            return;
        }

        // Add client established nickname to their dictionary
        lanIds[clientId] = nickname;
    }

    [CanBeNull]
    public string GetGameSessionName()
    {
        // Null until spawned and until the host's entry exists; LobbyController polls this every
        // frame.
        if (!IsSpawned)
        {
            return null;
        }

        if (isSteamLobby)
        {
            // The host's entry is keyed by ServerClientId, so on LAN the result is "Player 0's
            // Game".
            if (!steamIds.TryGetValue(NetworkManager.ServerClientId, out ulong hostSteamId))
            {
                return null;
            }

            return SteamFriends.GetFriendPersonaName((CSteamID)hostSteamId) + "'s Game";
        }

        if (!lanIds.TryGetValue(NetworkManager.ServerClientId, out string hostName))
        {
            return null;
        }

        return hostName + "'s Game";
    }
}
