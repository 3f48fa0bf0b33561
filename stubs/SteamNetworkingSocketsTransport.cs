// Stand-in for the Steam networking transport (Netcode.Transports): it starts only while Steam runs and, as a
// client, only with a Steam ID to connect to.
using Steamworks;
using Unity.Netcode;

namespace Netcode.Transports
{
    public class SteamNetworkingSocketsTransport : NetworkTransport
    {
        public ulong ConnectToSteamID;

        public override bool StartServer() => SteamAPI.running;

        public override bool StartClient() => SteamAPI.running && ConnectToSteamID != 0;
    }
}
