// Stand-in for the game server's city-war store: one record per city of the war's world (holder,
// defence, links); the players' part of the war is in GameServerPlayer.CityWar.cs.
public class GameServerCity
{
    public int Id;
    public int Tier;
    /// <summary>Holding faction, 1..3; 0 for a neutral city.</summary>
    public int Power;
    public int Defense;
    public int[] Links;
}
