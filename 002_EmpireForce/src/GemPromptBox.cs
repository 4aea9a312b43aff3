using UnityEngine;
using EZProtocol;

/// <summary>
/// Offers to pay with gems for resources the player lacks. Confirming hands the exchange to the
/// active scene (its gemExchangeResDelegate), which spends the gems and adds the resource.
/// </summary>
public class GemPromptBox : CocUIBase
{
    /// <summary>
    /// A purchase paid with gems, run once the player confirms.
    /// </summary>
    public interface IConfirmUseDiamond
    {
        int payDiamondCount { get; }
        void Confirm();
    }

    // Resources one gem buys.
    public const int ResourcePerGem = 100;

    // Wired in the scene.
    public UILabel m_Message;
    public UILabel m_GemCount;

    private IConfirmUseDiamond mConfirm;
    private EFObjectID mRecoverHero = EFObjectID.ID_None;
    private Resource mResource;
    private int mResourceNum;
    private int mGemNum;

    /// <summary>
    /// Gems that buy count of a resource: one per ResourcePerGem started, at least one.
    /// </summary>
    public static int ResourceToGem(int count)
    {
        if (count <= 0)
            return 0;
        return Mathf.Max(1, (count + ResourcePerGem - 1) / ResourcePerGem);
    }

    /// <summary>
    /// Asks whether to buy the lacking amount of resource with gems.
    /// </summary>
    public void ExchangeResource(Resource resource, int lack)
    {
        mConfirm = null;
        mRecoverHero = EFObjectID.ID_None;
        mResource = resource;
        mResourceNum = lack;
        mGemNum = ResourceToGem(lack);
        m_Message.text = COCLocalization.L.WM_BUYMISS + " " + lack;
        m_GemCount.text = mGemNum.ToString();
        Open(true);
    }

    /// <summary>
    /// Asks whether to pay the purchase's gems (message says what for).
    /// </summary>
    public void ConfirmUseDiamond(IConfirmUseDiamond confirm, string message)
    {
        mRecoverHero = EFObjectID.ID_None;
        mConfirm = confirm;
        m_Message.text = message;
        m_GemCount.text = confirm.payDiamondCount.ToString();
        Open(true);
    }

    /// <summary>
    /// Asks whether to heal a wounded hero at once for gems (itemCount: the potions it would take
    /// instead, shown beside).
    /// </summary>
    public void RecoverHeroHP(EFObjectID heroID, int gems, int itemCount)
    {
        mConfirm = null;
        mRecoverHero = heroID;
        mGemNum = gems;
        m_Message.text = COCLocalization.L.GetString(heroID.ToString().Replace("HID_", "HM_")) + " x" + itemCount;
        m_GemCount.text = gems.ToString();
        Open(true);
    }

    /// <summary>
    /// The hero gets back the hit points of its level and stars, and its recovery ends.
    /// </summary>
    void RecoverHero()
    {
        EFObjectID id = mRecoverHero;
        mRecoverHero = EFObjectID.ID_None;
        MePlayerData player = XCPlayerManager.instance.Player;
        HeroData hero;
        if (!player.heroDict.TryGetValue(id, out hero))
            return;
        if (player.GetGem() < mGemNum)
        {
            EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_NOTENOUGHDIOMAND);
            return;
        }
        HeroBasePredefinedData pre = EFUtility.GetHeroPreData().GetData(id);
        HeroUpgradePredefinedData up = pre.GetUpgradeData((int)hero.level - 1, hero.starValue);
        player.AddGem(-mGemNum, 0);
        hero.hp = (int)up.hitPoints + ((int)hero.level - 1) * (int)up.upHitPoints;
        hero.recoverStartTime = 0;
        hero.IsDirty = true;
        // The heroes window, if open, shows the hero healed.
        if (HeroUI.instance != null && HeroUI.instance.gameObject.activeInHierarchy)
            HeroUI.instance.Refresh();
    }

    void OnClickConfirm()
    {
        Close();
        if (mRecoverHero != EFObjectID.ID_None)
        {
            RecoverHero();
            return;
        }
        if (mConfirm != null)
        {
            IConfirmUseDiamond confirm = mConfirm;
            mConfirm = null;
            confirm.Confirm();
            return;
        }
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        if (scene != null && scene.gemExchangeResDelegate != null)
            scene.gemExchangeResDelegate(mResource, mGemNum, mResourceNum);
    }

    public void OnClickClose()
    {
        mConfirm = null;
        mRecoverHero = EFObjectID.ID_None;
        Close();
    }
}
