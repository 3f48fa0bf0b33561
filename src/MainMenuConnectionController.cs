/*
 * Starts Steam or LAN networking from menu buttons by picking the transport the NetworkManager
 * uses, configuring it, then starting as host or client. Hosting publishes how to reach this
 * machine (a Steam rich presence connect value or the local IPv4 address) and on success loads
 * Lobby through networked scene management. Steam joins go through the friends overlay: choosing a
 * friend's game raises a join request whose connect string holds the host's Steam ID, and the
 * callback here starts the client.
 */
using System.Net.Sockets;
using Netcode.Transports;
using Steamworks;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuConnectionController : MonoBehaviour
{
    [SerializeField] private InputField LANAddressField;

    /// <summary>
    /// Kept in a field so the Steam callback registration stays alive for this component's
    /// lifetime.
    /// </summary>
    private Callback<GameRichPresenceJoinRequested_t> _joinRequestCallback;

    void Start()
    {
        if (SteamManager.initialized)
        {
            // Registered only when Steam started, so without Steam no overlay join request is ever
            // handled.
            _joinRequestCallback = Callback<GameRichPresenceJoinRequested_t>.Create(OnRichPresenceJoinRequested);
        }
    }

    public void HostSteam()
    {
        if (!SteamManager.initialized)
        {
            return;
        }

        // Prepare for steam connection
        SteamNetworkingSocketsTransport steamTransport = NetworkManager.Singleton.GetComponent<SteamNetworkingSocketsTransport>();
        // The transport is assigned before StartHost, since NetworkManager uses the configured
        // transport when it starts.
        NetworkManager.Singleton.NetworkConfig.NetworkTransport = steamTransport;

        // Set rich presence connection address
        SteamFriends.SetRichPresence("connect", SteamUser.GetSteamID().ToString());

        // Host steam game, and handle potential failure
        bool started = NetworkManager.Singleton.StartHost();
        Debug.Log("Starting Steam host! Success: " + started.ToString());
        if (started)
        {
            SceneController.Singleton.LoadSceneNetworked("Lobby");
        }
    }

    public void JoinSteam()
    {
        if (!SteamManager.initialized)
        {
            return;
        }

        SteamFriends.ActivateGameOverlay("Friends");
    }

    private void OnRichPresenceJoinRequested(GameRichPresenceJoinRequested_t callback)
    {
        Debug.Log("Attempting to join game!");
        // The connect string is the Steam ID that HostSteam stored as rich presence; text that is
        // not a valid ulong is ignored and no client starts.
        if (ulong.TryParse(callback.m_rgchConnect, out ulong hostId))
        {
            // Prepare for steam connection
            SteamNetworkingSocketsTransport steamTransport = NetworkManager.Singleton.GetComponent<SteamNetworkingSocketsTransport>();
            NetworkManager.Singleton.NetworkConfig.NetworkTransport = steamTransport;
            steamTransport.ConnectToSteamID = hostId;

            Debug.Log("Joining Steam user: " + SteamFriends.GetFriendPersonaName((CSteamID)hostId));

            // Join steam game, and handle potential failure
            bool started = NetworkManager.Singleton.StartClient();
            Debug.Log("Starting Steam client! Success: " + started.ToString());
        }
    }

    public void HostLAN()
    {
        UnityTransport utpTransport = NetworkManager.Singleton.GetComponent<UnityTransport>();

        string host = IPAddressUtility.GetLocalIPAddress();
        utpTransport.SetConnectionData(host, 12345, "0.0.0.0");
        NetworkManager.Singleton.NetworkConfig.NetworkTransport = utpTransport;

        // Host LAN game, and handle potential failure
        bool started = NetworkManager.Singleton.StartHost();
        Debug.Log("Starting LAN host! Success: " + started.ToString());
        if (started)
        {
            SceneController.Singleton.LoadSceneNetworked("Lobby");
        }
    }

    public void JoinLAN()
    {
        UnityTransport utpTransport = NetworkManager.Singleton.GetComponent<UnityTransport>();

        string host = LANAddressField.text;
        utpTransport.SetConnectionData(host, 12345, "0.0.0.0");
        NetworkManager.Singleton.NetworkConfig.NetworkTransport = utpTransport;

        // Join LAN game, and handle potential failure
        bool started = NetworkManager.Singleton.StartClient();
        Debug.Log("Starting LAN client! Success: " + started.ToString());
        if (started)
        {
            // Clients load Lobby with the plain Unity scene manager, not the networked load the
            // host uses.
            SceneManager.LoadScene("Lobby");
        }
    }
}
