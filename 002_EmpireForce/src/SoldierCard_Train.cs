using UnityEngine;
using EZProtocol;

/// <summary>
/// A troop or spell card of the training window: pressing it queues one, holding it keeps
/// queueing; it greys out when the next one no longer fits the training capacity.
/// </summary>
public class SoldierCard_Train : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Cost;
    public GameObject m_Disabled;

    private EFObjectID mId;
    private int mSpace = 1;
    private TrainingUI mOwner;

    /// <summary>
    /// The card for id, taking space places of the training capacity each.
    /// </summary>
    public void Init(TrainingUI owner, EFObjectID id, int space, int cost, string spriteName)
    {
        mOwner = owner;
        mId = id;
        mSpace = space;
        m_Icon.spriteName = spriteName;
        m_Cost.text = cost.ToString();
    }

    public EFObjectID GetItemId()
    {
        return mId;
    }

    /// <summary>
    /// leftCapacity: places still free in the training queue.
    /// </summary>
    public void UpdateEnable(int leftCapacity)
    {
        m_Disabled.SetActive(leftCapacity < mSpace);
    }

    void OnPress(bool pressed)
    {
        if (mOwner == null)
            return;
        if (pressed)
        {
            mOwner.OnTrain(mId);
            mOwner.OnBeginAddTrain(this);
        }
        else
        {
            mOwner.OnEndAddTrain(mId);
        }
    }
}
