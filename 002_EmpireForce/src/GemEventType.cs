/// <summary>
/// What a scene was doing when it asked the gem prompt to exchange gems for a missing resource;
/// it goes on with that once the exchange is confirmed.
/// </summary>
public enum GemEventType
{
    None,
    FindOpponent
}
