using UnityEngine;
using EZProtocol;

/// <summary>
/// A card of the troops brought to a battle (or listed in a battle log): the unit's icon, level
/// and how many are left. Clicking it picks the unit to drop.
/// </summary>
public class SoldierCard_Camp : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Count;
    public UILabel m_Level;
    public GameObject m_Empty;

    private BattleUI mOwner;
    private EFObjectID mId;
    private int mCount;

    public EFObjectID Id
    {
        get { return mId; }
    }

    public void Init(BattleUI owner, EFObjectID id, int count, int level, string spriteName)
    {
        mOwner = owner;
        mId = id;
        m_Icon.spriteName = spriteName;
        m_Level.text = level > 0 ? level.ToString() : string.Empty;
        m_Level.gameObject.SetActive(level > 0);
        SetCount(count);
    }

    /// <summary>
    /// The number left changed; a card that runs out tells the battle screen.
    /// </summary>
    public void UpdateCount(int count)
    {
        bool wasLeft = mCount > 0;
        SetCount(count);
        if (wasLeft && count <= 0 && mOwner != null)
            mOwner.OnSoldierCardEmpty(this);
    }

    void SetCount(int count)
    {
        mCount = count;
        m_Count.text = "x" + count;
        m_Empty.SetActive(count <= 0);
    }

    /// <summary>
    /// Puts the card and everything under it on a layer (the camera that draws it).
    /// </summary>
    public void SetLayer(int layer)
    {
        Transform[] all = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; i++)
            all[i].gameObject.layer = layer;
    }

    public void SetDraggablePanel(UIDraggablePanel panel)
    {
        CocUIUtility.SetDraggablePanel(this, panel);
    }

    void OnClick()
    {
        if (mOwner != null && mCount > 0)
            mOwner.OnSoldierCardSelected(this);
    }
}
