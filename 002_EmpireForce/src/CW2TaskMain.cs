/*
 * Builds a panel of task cards and rank cards once the request made in Start reports back. The
 * content root stays hidden until AfterInit receives true, and on false nothing changes. Each
 * successful callback destroys the cards from the previous fill. It then makes one task card per
 * entry in CityWar2Data.Instance.Tasks and three rank cards, and asks both grids to reposition.
 * The two lists keep the spawned cards so that the next refresh can destroy them.
 */
using UnityEngine;

using System.Collections.Generic;

public class CW2TaskMain : MonoBehaviour
{
    public GameObject prefabForceTask;

    public GameObject prefabForceRank;

    public UICenterGrid taskGrid;

    public UIGrid rankGrid;

    public GameObject contextPart;

    public GameObject taskPart;

    public GameObject emptyTaskPart;

    private List<CW2ForceTaskCard> mTaskCardList = new List<CW2ForceTaskCard>();

    private List<ForceRankCard> mRankCardList = new List<ForceRankCard>();

    void Start()
    {
        contextPart.SetActive(false);
        // The event object is not stored. AfterInit is its completion callback and is the only
        // place that makes the content root visible.
        new EmpireForce.EvtGetPowerTask(AfterInit);
    }

    public void AfterInit(bool ret)
    {
        if (ret)
        {
            contextPart.SetActive(true);

            // Clear the old datas
            foreach (CW2ForceTaskCard tmp in mTaskCardList)
            {
                Destroy(tmp.gameObject);
            }
            mTaskCardList.Clear();

            List<ForceTaskData> tasks = CityWar2Data.Instance.Tasks;
            if (tasks.Count > 0)
            {
                foreach (ForceTaskData data in tasks)
                {
                    GameObject go = GameObject.Instantiate(prefabForceTask) as GameObject;
                    CW2ForceTaskCard card = go.GetComponent<CW2ForceTaskCard>();
                    // The card is parented and then reset to unit scale and zero local position,
                    // so every card starts alike before repositionNow lays it out.
                    card.transform.parent = taskGrid.transform;
                    card.transform.localScale = Vector3.one;
                    card.transform.localPosition = Vector3.zero;
                    card.Init(data);
                    mTaskCardList.Add(card);
                }
                taskGrid.repositionNow = true;

                taskPart.SetActive(true);
                emptyTaskPart.SetActive(false);
            }
            else
            {
                // With zero tasks, the list part is hidden and the empty-state part is shown. The
                // rank cards below are still rebuilt.
                taskPart.SetActive(false);
                emptyTaskPart.SetActive(true);
            }

            // Clear the ranks
            foreach (ForceRankCard tmp in mRankCardList)
            {
                Destroy(tmp.gameObject);
            }
            mRankCardList.Clear();
            // Rank IDs are consecutive enum values: i = 0, 1 and 2 give FCID_ONE, FCID_ONE + 1 and
            // FCID_ONE + 2 by integer offset.
            for (int i = 0; i < 3; ++i)
            {
                GameObject go = GameObject.Instantiate(prefabForceRank) as GameObject;
                ForceRankCard card = go.GetComponent<ForceRankCard>();
                card.transform.parent = rankGrid.transform;
                card.transform.localScale = Vector3.one;
                card.transform.localPosition = Vector3.zero;
                card.Init((EFObjectID)((int)EFObjectID.FCID_ONE + i));
                mRankCardList.Add(card);
            }
            rankGrid.repositionNow = true;
        }

        return;
    }
}
