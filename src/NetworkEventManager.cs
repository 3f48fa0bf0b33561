/*
 * Keeps one persistent instance that logs client connects and disconnects. When the disconnected
 * id is the server's client id, it shuts networking down, destroys the NetworkGameManager object
 * if present, and returns to Main_Menu.
 */
using Unity.Netcode;
using UnityEngine;

public class NetworkEventManager : MonoBehaviour
{
    public static NetworkEventManager Singleton { get; private set; }


    void Awake()
    {
        if (Singleton != null)
        {
            // A second instance removes itself so only the first survives scene loads.
            Destroy(gameObject);
            return;
        }

        Singleton = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        NetworkManager.Singleton.OnClientConnectedCallback += ClientConnect;
        NetworkManager.Singleton.OnClientDisconnectCallback += ClientDisconnect;
    }

    void OnDestroy()
    {
        NetworkManager.Singleton.OnClientConnectedCallback -= ClientConnect;
        NetworkManager.Singleton.OnClientDisconnectCallback -= ClientDisconnect;
    }

    private void ClientConnect(ulong clientId)
    {
        Debug.Log("Client connected with Id: " + clientId.ToString());
    }

    private void ClientDisconnect(ulong clientId)
    {
        Debug.Log("Client disconnected with Id: " + clientId.ToString());

        if (clientId == NetworkManager.ServerClientId)
        {
            Debug.Log("Host abandoned session!");

            NetworkManager.Singleton.Shutdown();
            if (NetworkGameManager.Singleton != null)
            {
                // That object persists across loads, so without this the old session's manager
                // would remain in the main menu.
                Destroy(NetworkGameManager.Singleton.gameObject);
            }
            SceneController.Singleton.LoadScene("Main_Menu");
        }
    }
}
