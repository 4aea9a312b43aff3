using UnityEngine;
using EZProtocol;

/// <summary>
/// A button of the hero recovery window that heals with recovery potions: it shows how many the
/// wound takes (a potion for each gem the rest of the recovery would cost, as HeroIcon counts
/// them) and how many the player holds; a press spends them.
/// </summary>
public class HeroRecoverButton : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Need;
    public UILabel m_Have;

    private EFObjectID mHeroID;

    public void Init(EFObjectID heroID, HeroState state)
    {
        mHeroID = heroID;
        m_Need.text = EFUtility.ConvertTrainTimeToGem(state.recoverTime).ToString();
        m_Have.text = XCItemDataManager.Instance.GetBloodItemAllCount().ToString();
    }

    /// <summary>
    /// Spends the potions the wound takes, or the whole first stack of potions when it holds
    /// fewer; the server takes them from the bag.
    /// </summary>
    void OnClick()
    {
        HeroData hero;
        if (!XCPlayerManager.instance.Player.heroDict.TryGetValue(mHeroID, out hero))
            return;
        EmpireForce.Item potion = null;
        foreach (EmpireForce.Item item in XCItemDataManager.Instance.SelfData.items)
        {
            if (potion == null && item.ItCf != null && item.ItCf.isBlood && item.stack > 0)
                potion = item;
        }
        int need = EFUtility.ConvertTrainTimeToGem(HeroUI.GetHeroState(hero).recoverTime);
        if (potion == null || need <= 0)
            return;
        new EmpireForce.EvtRecoverHero(mHeroID, potion.item_guid, Mathf.Min(need, potion.stack), OnRecovered);
    }

    void OnRecovered(bool ok)
    {
        // The window shows the hero as the potions left it.
        if (ok && HeroUI.instance != null)
        {
            HeroUI.instance.recoverUI.gameObject.SetActive(false);
            HeroUI.instance.Refresh();
        }
    }
}
