using UnityEngine;
using EZProtocol;

/// <summary>
/// A button of the hero recovery window that heals with recovery potions: it shows how many the
/// wound takes and how many the player holds.
/// </summary>
public class HeroRecoverButton : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Need;
    public UILabel m_Have;

    public void Init(EFObjectID heroID, HeroState state)
    {
        m_Need.text = EFUtility.ConvertTrainTimeToGem(state.recoverTime).ToString();
        m_Have.text = XCItemDataManager.Instance.GetBloodItemAllCount().ToString();
    }
}
