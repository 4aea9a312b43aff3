using UnityEngine;

/// <summary>
/// Offers to pay with gems for resources the player lacks. Confirming hands the exchange to the
/// active scene (its gemExchangeResDelegate), which spends the gems and adds the resource.
/// </summary>
public class GemPromptBox : CocUIBase
{
    // Resources one gem buys.
    public const int ResourcePerGem = 100;

    // Wired in the scene.
    public UILabel m_Message;
    public UILabel m_GemCount;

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
        mResource = resource;
        mResourceNum = lack;
        mGemNum = ResourceToGem(lack);
        m_Message.text = COCLocalization.L.WM_BUYMISS + " " + lack;
        m_GemCount.text = mGemNum.ToString();
        Open(true);
    }

    void OnClickConfirm()
    {
        Close();
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        if (scene != null && scene.gemExchangeResDelegate != null)
            scene.gemExchangeResDelegate(mResource, mGemNum, mResourceNum);
    }

    public void OnClickClose()
    {
        Close();
    }
}
