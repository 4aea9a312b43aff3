using UnityEngine;

/// <summary>
/// The laboratory: it researches one troop or spell at a time (researchID) up by one level; the
/// research ends at a server time (the research bar over it counts down and calls
/// CompleteResearch). The research is kept in the laboratory's data, which the saves send.
/// </summary>
public class Laboratory : EFBuilding
{
    protected EFObjectID mResearchID = EFObjectID.ID_None;
    protected long mResearchEndTime;
    protected int mResearchTime;

    public bool isResearch
    {
        get { return mResearchID != EFObjectID.ID_None; }
    }

    public EFObjectID researchID
    {
        get { return mResearchID; }
    }

    public int researchLeftTime
    {
        get
        {
            long left = mResearchEndTime - EFGlobal.ServerTimeStamp;
            return left < 0 ? 0 : (int)left;
        }
    }

    public string researchLeftTimeText
    {
        get { return EFUtility.ConvertToString(researchLeftTime); }
    }

    /// <summary>
    /// A research the saved data holds (from before a restart) goes on to its end time.
    /// </summary>
    public override void Init(ObjectData data)
    {
        base.Init(data);
        BuildingData saved = data as BuildingData;
        if (saved != null && saved.researchID != 0)
        {
            mResearchID = (EFObjectID)saved.researchID;
            mResearchEndTime = saved.researchEndTime;
            mResearchTime = saved.researchTime;
            ShowResearchBar();
        }
    }

    /// <summary>
    /// Starts researching a troop or spell for researchTime seconds.
    /// </summary>
    public void StartResearch(EFObjectID id, int researchTime)
    {
        mResearchID = id;
        mResearchTime = researchTime;
        mResearchEndTime = EFGlobal.ServerTimeStamp + researchTime;
        SaveResearch();
        ShowResearchBar();
    }

    void SaveResearch()
    {
        BuildingData saved = mData as BuildingData;
        if (saved != null)
        {
            saved.researchID = (int)mResearchID;
            saved.researchEndTime = mResearchEndTime;
            saved.researchTime = mResearchTime;
        }
    }

    void ShowResearchBar()
    {
        ResearchBar bar = GetComponent<ResearchBar>();
        if (bar == null)
        {
            bar = gameObject.AddComponent<ResearchBar>();
        }
        bar.Init(mUIYOffset, mResearchEndTime, mResearchTime, mResearchID);
    }

    /// <summary>
    /// The research is done: the troop or spell is one level higher.
    /// </summary>
    public void CompleteResearch()
    {
        if (!isResearch)
        {
            return;
        }

        PlayerData player = XCPlayerManager.instance.Player;
        if ((int)mResearchID > (int)EFObjectID.BID_Temple_Barbarian && (int)mResearchID < (int)EFObjectID.BID_Temple_Count)
        {
            player.AddMagicLevel(mResearchID, 1);
        }
        else
        {
            player.AddSoldierLevel(mResearchID, 1);
        }
        mResearchID = EFObjectID.ID_None;
        mResearchEndTime = 0;
        SaveResearch();

        ResearchBar bar = GetComponent<ResearchBar>();
        if (bar != null)
        {
            bar.Clear();
        }
    }

    /// <summary>
    /// Ends the research now (paid with gems by the scene).
    /// </summary>
    public void FinishNow()
    {
        mResearchEndTime = EFGlobal.ServerTimeStamp;
        CompleteResearch();
    }
}
