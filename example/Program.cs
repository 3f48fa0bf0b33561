// The start: the engine's part. Builds the scenes Boot, Main_Menu and Lobby, loads Boot, and after each typed
// line runs a simulated second of frames; a line presses a menu button or reports what the network or Steam would.
using System;
using System.Reflection;
using Netcode.Transports;
using Steamworks;
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Scenes are loaded by their index in this list, so the order here makes Boot 0, Main_Menu 1 and
// Lobby 2, and LoadScene(0) below loads Boot. A scene's build action runs again on every load, so
// its objects are created fresh each time.
Engine.Scenes.Add(("Boot", () =>
{
    Add<SteamManager>("SteamManager");
    Add<SceneController>("SceneController");
    var network = Add<NetworkManager>("NetworkManager");
    // NetworkManager's Awake marks its GameObject as kept, so both transports added to it stay
    // alive across scene loads.
    network.NetworkConfig.NetworkTransport = network.gameObject.AddComponent<UnityTransport>();
    network.gameObject.AddComponent<SteamNetworkingSocketsTransport>();
    Add<NetworkEventManager>("NetworkEventManager");
}));
Engine.Scenes.Add(("Main_Menu", () =>
{
    var welcome = Add<TMP_Text>("Welcome");
    var connection = Add<TMP_Text>("Connection");
    // The private LANAddressField is filled in by Add before the buttons below are wired to this
    // controller.
    var menu = Add<MainMenuConnectionController>("MainMenuConnectionController", ("LANAddressField", Add<InputField>("LAN Address")));
    foreach (var name in new[] { "HostLAN", "JoinLAN", "HostSteam", "JoinSteam" })
        Add<Button>(name).onClick = (Action)Delegate.CreateDelegate(typeof(Action), menu, name);
    // Find returns the first live object with that name, which here is the button created in the
    // loop above.
    Add<MainMenuController>("MainMenuController", ("welcomeText", welcome), ("connectionText", connection),
        ("hostSteamButton", GameObject.Find("HostSteam").GetComponent<Button>()), ("joinSteamButton", GameObject.Find("JoinSteam").GetComponent<Button>()));
}));
Engine.Scenes.Add(("Lobby", () =>
{
    Add<LobbyController>("LobbyController", ("lobbyTitleText", Add<TMP_Text>("Lobby Title")));
    // NetworkObject is added first, so NetworkGameManager's Awake already finds it through
    // GetComponent.
    Add<NetworkObject>("NetworkGameManager").gameObject.AddComponent<NetworkGameManager>();
}));

SceneManager.LoadScene(0);
// Boot gets two simulated seconds (120 frames) before the first line is read.
Engine.Run(2);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    string word = words.Length > 0 ? words[0] : "";
    // The address is copied into the field before the press below, so the click reads it. With no
    // second word, the field is emptied. Outside Main_Menu, Find gives null and nothing is set.
    if (word == "JoinLAN" && GameObject.Find("LAN Address") is GameObject field)
        field.GetComponent<InputField>().text = words.Length > 1 ? words[1] : "";
    // Any first word that names an object with a Button presses it. Other words give null and fall
    // through to the checks below.
    GameObject.Find(word)?.GetComponent<Button>()?.Press();
    // ulong.Parse throws if the id is not a number, and indexing throws if no id was typed.
    if (word == "connect") NetworkManager.Singleton.ReportConnected(ulong.Parse(words[1]));
    if (word == "disconnect") NetworkManager.Singleton.ReportDisconnected(ulong.Parse(words[1]));
    if (word == "join") SteamFriends.JoinFriendGame(words[1], words.Length > 2 ? words[2] : null);
    // Each line is followed by 60 frames.
    Engine.Run(1);
}
// End of input destroys every object, so OnDestroy handlers run before the process exits.
Application.Quit();

// Sets private instance fields declared on T, by name, through reflection. An unknown name makes
// GetField return null, so SetValue throws.
static T Add<T>(string name, params (string field, object value)[] fields) where T : Component, new()
{
    var component = new GameObject(name).AddComponent<T>();
    foreach (var (field, value) in fields)
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    return component;
}
