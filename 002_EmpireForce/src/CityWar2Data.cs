using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's view of the city war as the server last told it: the war's phase and times, the
/// factions, the world of cities, the player's own state in it and the faction tasks.
/// </summary>
public class CityWar2Data
{
    public enum Status
    {
        Disabled,
        Require,
        Ready,
        War
    }

    /// <summary>
    /// Which part of the city war screen was last open: 2 after returning from it, 100 + world
    /// while a world's map is shown.
    /// </summary>
    public static int CityWarUIOpenState;

    private static CityWar2Data _instance;
    public static CityWar2Data Instance
    {
        get
        {
            if (_instance == null)
                _instance = new CityWar2Data();
            return _instance;
        }
    }

    public Status mWarStatus = Status.Require;
    public long mBattleEndTime;
    public long mWarEndTime;

    /// <summary>
    /// The factions (cw2.getPowers): power id (int) → Hashtable {score, cities, members}; null until
    /// the server has answered.
    /// </summary>
    public Hashtable forceData;
    public EFObjectID mUnionForce = EFObjectID.FCID_NONE;

    public CW2WorldData[] mWorlds = new CW2WorldData[] { new CW2WorldData() };
    public CW2WorldData mCurrentWorld;

    /// <summary>
    /// True until the cities and the player's place among them have come from the server.
    /// </summary>
    public bool NeedServerData = true;

    /// <summary>
    /// The player's own state; also read by the war battle (ReCall) for the health of both sides.
    /// </summary>
    public CW2PlayerData mPlayerData = new CW2PlayerData();

    public List<ForceTaskData> Tasks = new List<ForceTaskData>();
}
