/// <summary>
/// The player's state in the city war (only what the battles read): the health left to the
/// player's side and to the enemy's.
/// </summary>
public class CityWar2Data
{
    public class PlayerInfo
    {
        public int hp;
        public int maxHp;
        public int enemyHp;
        public int enemyMaxHp;

        public float GetHPPercent()
        {
            return maxHp > 0 ? (float)hp / maxHp : 1f;
        }

        public float GetEnemyHPPercent()
        {
            return enemyMaxHp > 0 ? (float)enemyHp / enemyMaxHp : 1f;
        }
    }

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

    public PlayerInfo mPlayerData = new PlayerInfo();
}
