using System;
using UnityEngine;
using EZProtocol;

/// <summary>
/// A card of the training queue: what is being trained and how many; pressing it takes one
/// back, holding it keeps taking.
/// </summary>
public class TrainingSoldierCard : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Count;

    public EFObjectID mId;
    // The queue slot the card shows.
    public Guid mSlotID;

    private TrainingUI mOwner;

    public void Init(TrainingUI owner, EFObjectID id, Guid slotID, int count, string spriteName)
    {
        mOwner = owner;
        mId = id;
        mSlotID = slotID;
        m_Icon.spriteName = spriteName;
        UpdateCount(count);
    }

    public void UpdateCount(int count)
    {
        m_Count.text = "x" + count;
    }

    public EFObjectID GetItemId()
    {
        return mId;
    }

    void OnPress(bool pressed)
    {
        if (mOwner == null)
            return;
        if (pressed)
        {
            mOwner.OnCancelTrain(this);
            mOwner.OnBeginCancelTrain(this);
        }
        else
        {
            mOwner.OnEndCancelTrain(mId);
        }
    }
}
