/*
 * Builds a list of discount event cards: current events first under their title, then upcoming
 * ones under a second title. Each card is instantiated from a prefab under contextRoot and stacked
 * downward by fixed offsets. Init rebuilds the whole list from XCPlayerManager's eventDataList,
 * destroying the cards from the previous call.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyEventCard : MonoBehaviour
{

    public GameObject PrefabCurrent;
    public GameObject PrefabNext;
    public UILabelEx lblTitleCurrent;
    public UILabelEx lblTitleNext;
    public GameObject contextRoot;
    List<DailyEventSubCard> curEventList = new List<DailyEventSubCard>();
    List<DailyEventSubCardS> nextEventList = new List<DailyEventSubCardS>();

    public void Init()
    {
        RefreshPosition();
    }

    void RefreshPosition()
    {
        for (int i = curEventList.Count - 1; i >= 0; i--)
        {
            Destroy(curEventList[i].gameObject);
        }
        curEventList.Clear();

        for (int i = nextEventList.Count - 1; i >= 0; i--)
        {
            Destroy(nextEventList[i].gameObject);
        }
        nextEventList.Clear();

        List<DiscntEventData> eventDataList = XCPlayerManager.instance.eventDataList;

        bool bHasCurrentEvent = false;
        bool bHasNextEvent = false;

        // This first pass only decides which titles to show; an event that is current is not also
        // checked as next here.
        foreach (var eventData in eventDataList)
        {
            if (eventData.isCurEvent())
                bHasCurrentEvent = true;
            else if (eventData.isNextEvent())
            {
                bHasNextEvent = true;
            }
        }

        // Layout example with the current title at y 0 and two current events: cards at -90 and
        // -252, the next title at -354, and next cards at -434, -559 and so on. With no current
        // events, the next title sits 60 above the current title's y.
        float posY = lblTitleCurrent.transform.localPosition.y;
        if (bHasCurrentEvent)
        {
            lblTitleCurrent.gameObject.SetActive(true);
            posY -= 90;
            foreach (var eventData in eventDataList)
            {
                if (eventData.isCurEvent())
                {
                    DailyEventSubCard subEventCard = (GameObject.Instantiate(PrefabCurrent, contextRoot.transform) as GameObject).GetComponent<DailyEventSubCard>();
                    subEventCard.Init(eventData, this);
                    curEventList.Add(subEventCard);
                    subEventCard.transform.localScale = Vector3.one;
                    subEventCard.transform.localPosition = new Vector3(0, posY, 0);
                    posY -= 162;
                }
            }
        }
        else
        {
            lblTitleCurrent.gameObject.SetActive(false);
        }

        if (bHasNextEvent)
        {
            lblTitleNext.gameObject.SetActive(true);

            // Moving back up 60 places the next title 102 below the last current card, since each
            // current card already lowered posY by 162.
            posY += 60;
            lblTitleNext.transform.localPosition = new Vector3(-330, posY, -1);
            posY -= 80;

            foreach (var eventData in eventDataList)
            {
                if (eventData.isNextEvent())
                {
                    DailyEventSubCardS subEventCard = (GameObject.Instantiate(PrefabNext, contextRoot.transform) as GameObject).GetComponent<DailyEventSubCardS>();
                    subEventCard.Init(eventData, this);
                    
                    nextEventList.Add(subEventCard);
                    subEventCard.transform.localScale = Vector3.one;
                    subEventCard.transform.localPosition = new Vector3(-142, posY, 0);
                    posY -= 125;
                }
            }
        }
        else
        {
            lblTitleNext.gameObject.SetActive(false);
        }

    }
}
