// Stand-in for Steamworks.NET (Steamworks): the signed-in user comes from STEAM_ID and STEAM_NAME; friends' names,
// rich presence and the overlay live in this process, and RunCallbacks delivers what the start has queued.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool running;
        internal static readonly Queue<Action> queued = new Queue<Action>();

        public static bool Init()
        {
            string name = Environment.GetEnvironmentVariable("STEAM_NAME");
            running = ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_ID"), out SteamUser.id) && !string.IsNullOrEmpty(name);
            if (running) SteamFriends.names[SteamUser.id] = name;
            return running;
        }

        public static void RunCallbacks()
        {
            while (running && queued.Count > 0) queued.Dequeue()();
        }

        public static void Shutdown() => running = false;
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        public static explicit operator CSteamID(ulong id) => new CSteamID { m_SteamID = id };

        public static explicit operator ulong(CSteamID id) => id.m_SteamID;

        public override string ToString() => m_SteamID.ToString();
    }

    public static class SteamUser
    {
        internal static ulong id;

        public static CSteamID GetSteamID() => (CSteamID)id;
    }

    public static class SteamFriends
    {
        internal static readonly Dictionary<ulong, string> names = new Dictionary<ulong, string>();
        static readonly Dictionary<string, string> richPresence = new Dictionary<string, string>();

        public static string GetPersonaName() => GetFriendPersonaName(SteamUser.GetSteamID());

        public static string GetFriendPersonaName(CSteamID steamIDFriend) =>
            names.TryGetValue((ulong)steamIDFriend, out string name) ? name : "[unknown]";

        /// <summary>
        /// Always returns true here. Steam returns false for a key or value over its length limits,
        /// or when too many keys are set.
        /// </summary>
        public static bool SetRichPresence(string key, string value)
        {
            richPresence[key] = value;
            Console.WriteLine("Rich presence: " + key + " = " + value);
            return true;
        }

        public static void ActivateGameOverlay(string dialog) => Console.WriteLine("Steam overlay: " + dialog);

        // In the overlay the user joins a friend's game: Steam learns the friend's name and queues the request.
        public static void JoinFriendGame(string connect, string friendName)
        {
            if (friendName != null && ulong.TryParse(connect, out ulong id)) names[id] = friendName;
            Callback<GameRichPresenceJoinRequested_t>.Queue(new GameRichPresenceJoinRequested_t { m_rgchConnect = connect });
        }
    }

    public class Callback<T>
    {
        static readonly List<Action<T>> handlers = new List<Action<T>>();

        public static Callback<T> Create(Action<T> func)
        {
            handlers.Add(func);
            return new Callback<T>();
        }

        internal static void Queue(T data) => SteamAPI.queued.Enqueue(() => handlers.ForEach(h => h(data)));
    }

    public struct GameRichPresenceJoinRequested_t
    {
        public string m_rgchConnect;
    }
}
