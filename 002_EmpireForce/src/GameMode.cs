/// <summary>
/// The game's modes. MODE_Build (the home city) comes first: it is the mode the game starts in.
/// </summary>
public enum GameMode
{
    MODE_Build,
    MODE_Battle,
    MODE_Replay,
    MODE_Friend,
    MODE_PVP,
    MODE_FORMEDIT,
    MODE_WAR,
    MODE_CITY_Battle
}
