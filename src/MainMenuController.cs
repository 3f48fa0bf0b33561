/*
 * Sets the main menu's welcome and connection status text from whether Steam started, using the
 * Steam persona name when it did and disabling both Steam buttons when it did not.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using Netcode.Transports;
using Unity.Netcode;
using UnityEngine.SceneManagement;
using Unity.Netcode.Transports.UTP;

public class MainMenuController : MonoBehaviour
{
    [SerializeField] private TMP_Text welcomeText;
    [SerializeField] private TMP_Text connectionText;

    [SerializeField] private Button hostSteamButton;
    [SerializeField] private Button joinSteamButton;


    void Start()
    {
        if (SteamManager.initialized)
        {
            SteamInitialized();
            // Returning here skips the fallback, so the Steam buttons stay enabled.
            return;
        }

        SteamNotInitialized();
    }

    private void SteamInitialized()
    {
        welcomeText.text = "Welcome " + SteamFriends.GetPersonaName();
        connectionText.text = "Steam Connected";
    }

    private void SteamNotInitialized()
    {
        welcomeText.text = "Welcome Player";
        connectionText.text = "Steam <color=#e67864>NOT</color> Connected";

        hostSteamButton.interactable = false;
        joinSteamButton.interactable = false;
    }
}
