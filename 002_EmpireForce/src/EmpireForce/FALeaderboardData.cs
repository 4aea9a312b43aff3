/*
 * Holds the arena leaderboard state that the leaderboard request events share. Two row classes
 * describe ranked players and recent battles. A struct of static fields caches the latest lists,
 * the challenge count and its refresh time, and the id of the battle in progress, which the events
 * write and read.
 */
namespace EmpireForce
{
    public class FALeaderboardData
    {
        public int mRank;
        public string mPlayerGUID;
        public string mPlayerName;
        public string mEmpireName;
        public int mEmpireBanner;
        public int mScore;
        public int mSRank;
    }

    public class FARecentBattleData
    {
        /// <summary>
        /// True when the row's first element is -1.
        /// </summary>
        public bool mIsDefender;
        public string mPlayerGUID;
        public string mPlayerName;
        public string mEmpireName;
        public int mEmpireBanner;
        public int mScore;
        /// <summary>
        /// Fifth element of a recent-battle row, read as a long.
        /// </summary>
        public long mTime;
    }

    [AutoRecycle]
    public struct FAData
    {
        public static FALeaderboardData[] sLeaderboardData = null;
        public static FARecentBattleData[] sRecentBattleData = null;

        public static FALeaderboardData[] sOpponentsData = null;

        public static int sChallengeCount = 0;
        public static long sChallengeCountRefreshTime;

        public static string sCurrentBattleId = null;

        public static long sAwardTime;

        static void Clear()
        {
            sLeaderboardData = null;
            sRecentBattleData = null;
            sChallengeCount = 0;
            sChallengeCountRefreshTime = long.MaxValue;
            sCurrentBattleId = null;
        }
    }
}
