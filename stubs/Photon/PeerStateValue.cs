// Stands in for the Photon client library's ExitGames.Client.Photon.PeerStateValue: the state of a peer's
// connection to the server.
namespace ExitGames.Client.Photon
{
    public enum PeerStateValue : byte
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 3,
        Disconnecting = 4
    }
}
