using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace EmpireForce
{
    /// <summary>
    /// The colosseum window: the top players, the player's energy (challenges left), the
    /// challenge button and the opponents it finds, a row each (FAOpponentRow) whose press fights
    /// him. One request at a time: the window locks while a colosseum request is out and every
    /// reply unlocks it.
    /// </summary>
    public class FALeaderboard : MonoBehaviour
    {
        static FALeaderboard sInstance;
        static bool sLocked = false;

        // Wired in the prefab.
        public UILabel m_List;
        public UILabel m_Energy;
        public UIGrid m_OpponentGrid;
        public FAOpponentRow m_OpponentRowPrefab;

        List<FAOpponentRow> mRows = new List<FAOpponentRow>();

        void Awake()
        {
            sInstance = this;
        }

        /// <summary>
        /// Opens the window (ok false: nothing to show, e.g. a purchase that did not go through)
        /// and asks for the current standings.
        /// </summary>
        public static void Show(bool ok)
        {
            if (!ok)
                return;
            if (sInstance == null)
                CocUIUtility.CreateUI<FALeaderboard>("FALeaderboard");
            if (sInstance == null)
                return;
            sInstance.gameObject.SetActive(true);
            sInstance.Refresh();
            if (!sLocked)
            {
                sLocked = true;
                new EvtRequireColosseoData(sInstance.Refresh);
            }
        }

        public static void Unlock()
        {
            sLocked = false;
            if (sInstance != null && sInstance.gameObject.activeSelf)
                sInstance.Refresh();
        }

        /// <summary>
        /// A colosseum battle has been answered: the energy shown follows.
        /// </summary>
        public static void OnBattleFinished()
        {
            if (sInstance != null)
                sInstance.Refresh();
        }

        /// <summary>
        /// The challenge button: the opponents the server finds near the player's rank.
        /// </summary>
        void OnChallengeClick()
        {
            if (sLocked)
                return;
            sLocked = true;
            new EvtGetColosseoOpponents(Refresh);
        }

        /// <summary>
        /// An opponent's row: the server starts the battle (one energy), then the hero fight against
        /// him begins.
        /// </summary>
        public void Challenge(int index)
        {
            if (sLocked)
                return;
            sLocked = true;
            XCPlayerManager.instance.Opponent.GUID = FAData.sOpponentsData[index].mPlayerGUID;
            new EvtColosseoChallenge(OnChallengeStarted);
        }

        void OnChallengeStarted(bool ok)
        {
            if (!ok)
                return;
            gameObject.SetActive(false);
            EFGameManager.instance.OnPvPBattleClick();
        }

        void Refresh()
        {
            m_Energy.text = FAData.sChallengeCount.ToString();
            StringBuilder sb = new StringBuilder();
            FALeaderboardData[] rows = FAData.sLeaderboardData;
            if (rows != null)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    if (sb.Length > 0)
                        sb.Append('\n');
                    sb.Append(rows[i].mRank).Append(". ").Append(rows[i].mPlayerName);
                    if (!string.IsNullOrEmpty(rows[i].mEmpireName))
                        sb.Append(" [").Append(rows[i].mEmpireName).Append(']');
                    sb.Append("  ").Append(rows[i].mScore);
                }
            }
            m_List.text = sb.ToString();
            for (int i = 0; i < mRows.Count; i++)
            {
                if (mRows[i] != null)
                    Destroy(mRows[i].gameObject);
            }
            mRows.Clear();
            if (FAData.sOpponentsData != null)
            {
                for (int i = 0; i < FAData.sOpponentsData.Length; i++)
                {
                    FAOpponentRow row = CocUIUtility.CreateInstance(m_OpponentRowPrefab, m_OpponentGrid.transform);
                    row.Init(this, i);
                    mRows.Add(row);
                }
            }
            m_OpponentGrid.Reposition();
        }

        void OnCloseClick()
        {
            gameObject.SetActive(false);
        }
    }
}
