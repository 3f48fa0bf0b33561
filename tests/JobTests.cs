/*
 * Each test launches the built start as a child process, sets or omits the Steam variables, writes
 * typed lines, and collects everything printed. Run also requires exit code 0, and InOrder checks
 * that expected lines appear in sequence. The tests cover booting with and without Steam, LAN host
 * and client, and Steam host and join.
 */
using System;
using System.Diagnostics;
using Xunit;

// Each test runs the built start as its own process, with typed lines and Steam's variables, and reads its lines.
public class JobTests
{
    static string Run(string input, string steamName = null)
    {
        var start = new ProcessStartInfo("dotnet", "Example.dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // Without a name, neither variable gets a value, so the stub's SteamAPI.Init fails. The ID
        // set here is what the Steam host test expects as the connect rich presence value.
        start.Environment["STEAM_ID"] = steamName == null ? null : "76561198000000001";
        start.Environment["STEAM_NAME"] = steamName;
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        // Closing input makes ReadLine return null, which ends the start's loop so it quits and
        // exits.
        process.StandardInput.Close();
        // Output is read to the end before waiting, so a full pipe cannot block the child before
        // it exits.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    static void InOrder(string output, params string[] lines)
    {
        // The search resumes at the start of the previous match, not after it. Two identical
        // expected lines in a row therefore match the same occurrence, which is why the join test
        // puts another line between them.
        int at = 0;
        foreach (string line in lines)
        {
            // Appending "\n" makes each expected text match only as the end of a printed line.
            at = output.IndexOf(line + "\n", at, StringComparison.Ordinal);
            Assert.True(at >= 0, "not in order: " + line + "\n" + output);
        }
    }

    [Fact]
    public void WithoutSteamBootGreetsPlayerAndSteamButtonsIgnorePresses()
    {
        string output = Run("HostSteam\nJoinSteam\n");
        InOrder(output, "Scene: Boot", "Error: Steamworks.NET initialization failed!", "Scene: Main_Menu",
            "Welcome: Welcome Player", "Connection: Steam <color=#e67864>NOT</color> Connected");
        // Without Steam, presses on the Steam buttons must start no host and open no overlay.
        Assert.DoesNotContain("Steam host", output);
        Assert.DoesNotContain("Steam overlay", output);
    }

    [Fact]
    public void WithSteamBootGreetsPersona()
    {
        string output = Run("", "Alice");
        InOrder(output, "Scene: Boot", "Scene: Main_Menu", "Welcome: Welcome Alice", "Connection: Steam Connected");
        Assert.DoesNotContain("Error", output);
    }

    [Fact]
    public void HostLANTitlesLobbyWithAddressThenGameAndLogsClients()
    {
        string output = Run("HostLAN\nconnect 1\ndisconnect 1\n");
        InOrder(output, "Client connected with Id: 0", "Starting LAN host! Success: True", "Scene: Lobby",
            "Lobby Title: " + IPAddressUtility.GetLocalIPAddress(), "Network spawn!", "Lobby Title: Player 0's Game",
            "Client connected with Id: 1", "Client disconnected with Id: 1");
        // Once the Lobby has loaded, hosting must not fall back to the menu.
        Assert.DoesNotContain("Scene: Main_Menu", output.Substring(output.IndexOf("Scene: Lobby")));
    }

    [Fact]
    public void JoinLANEntersLobbyAndReturnsToMenuWhenHostLeaves()
    {
        // Client id 0 is the host's (ServerClientId), so its disconnect ends the session. The
        // HostLAN after it shows that hosting works again after returning to the menu.
        string output = Run("JoinLAN 127.0.0.1\nconnect 1\ndisconnect 0\nHostLAN\n");
        InOrder(output, "Starting LAN client! Success: True", "Scene: Lobby", "Lobby Title: 127.0.0.1",
            "Client connected with Id: 1", "Client disconnected with Id: 0", "Host abandoned session!",
            "Scene: Main_Menu", "Welcome: Welcome Player", "Starting LAN host! Success: True", "Lobby Title: Player 0's Game");
    }

    [Fact]
    public void JoinLANWithoutAddressFailsToStart()
    {
        string output = Run("JoinLAN\n");
        // An empty address fails UnityTransport's IP parse, so the client reports failure and
        // stays in the menu.
        Assert.Contains("Starting LAN client! Success: False\n", output);
        Assert.DoesNotContain("Scene: Lobby", output);
    }

    [Fact]
    public void HostSteamSetsRichPresenceAndTitlesLobbyWithPersona()
    {
        string output = Run("HostSteam\n", "Alice");
        InOrder(output, "Rich presence: connect = 76561198000000001", "Starting Steam host! Success: True", "Scene: Lobby",
            "Network spawn!", "Data was sent by client 0 with nickname Alice", "Lobby Title: Alice's Game");
        // Split gives one more part than there are matches, so 2 means exactly one lobby title was
        // printed.
        Assert.Equal(2, output.Split("Lobby Title:").Length);
    }

    [Fact]
    public void JoinSteamStartsClientOnlyForSteamIdConnectString()
    {
        // The first join names its Steam ID's persona Bob and carries a numeric connect string.
        // The second, "xyz", is not a Steam ID, so the test's final check requires that no client
        // start follows its attempt.
        string output = Run("JoinSteam\njoin 76561198000000002 Bob\njoin xyz\n", "Alice");
        InOrder(output, "Steam overlay: Friends", "Attempting to join game!", "Joining Steam user: Bob",
            "Starting Steam client! Success: True", "Attempting to join game!");
        Assert.EndsWith("Success: True\nAttempting to join game!\n", output);
    }
}
