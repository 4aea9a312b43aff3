/// <summary>
/// Where the player stands in a welfare event (the server's "status").
/// </summary>
public enum WelFareStatus
{
    NotJoined = 0,
    Joined = 1,
    Finished = 2
}
