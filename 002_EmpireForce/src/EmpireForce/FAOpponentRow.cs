using UnityEngine;

namespace EmpireForce
{
    /// <summary>
    /// An opponent's row in the colosseum window: his rank, name and score. A press fights him.
    /// </summary>
    public class FAOpponentRow : MonoBehaviour
    {
        // Wired in the prefab.
        public UILabel m_Label;

        FALeaderboard mWindow;
        int mIndex;

        public void Init(FALeaderboard window, int index)
        {
            mWindow = window;
            mIndex = index;
            FALeaderboardData data = FAData.sOpponentsData[index];
            m_Label.text = data.mRank + ". " + data.mPlayerName + "  " + data.mScore;
        }

        void OnClick()
        {
            mWindow.Challenge(mIndex);
        }
    }
}
