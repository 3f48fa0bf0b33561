/*
 * Initializes the Steam API once in a persistent singleton, exposes whether that succeeded, pumps
 * Steam callbacks every frame, and shuts the API down when the owning instance is destroyed.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SteamManager : MonoBehaviour
{
    // Singleton
    public static SteamManager Singleton { get; private set; }
    public static bool initialized { get; private set; }

    void Awake()
    {
        if (Singleton != null)
        {
            Destroy(gameObject);
            return;
        }

        Singleton = this;
        DontDestroyOnLoad(gameObject);

        initialized = SteamAPI.Init();
        if (!initialized) {
            Debug.LogError("Steamworks.NET initialization failed!");
        }
    }

    void OnDestroy()
    {
        // Duplicates must not shut down the API that the first instance owns.
        if (Singleton != this) return;

        Singleton = null;
        SteamAPI.Shutdown();
    }

    void Update()
    {
        if (Singleton != this) return;

        SteamAPI.RunCallbacks();
    }
}
