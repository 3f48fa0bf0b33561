/*
 * Shows the lobby title: in non-Steam sessions Start first fills it with the transport's
 * connection address, then every frame replaces it with the session name once one is available.
 */
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;

public class LobbyController : MonoBehaviour
{
    [SerializeField] private TMP_Text lobbyTitleText;

    void Start()
    {
        if (!NetworkGameManager.Singleton.isSteamLobby)
        {
            lobbyTitleText.text = NetworkManager.Singleton.GetComponent<UnityTransport>().ConnectionData.Address;
        }
    }

    void Update()
    {
        string session = NetworkGameManager.Singleton.GetGameSessionName();
        if (session == null) return;

        lobbyTitleText.text = session;
    }
}
