using UnityEngine;

/// <summary>
/// A button of the building speed-up window: pays the gems that finish the building's upgrade at
/// once.
/// </summary>
public class BuildSpeedButton : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Cost;

    private EFBuilding mBuilding;
    private int mGem;

    public void Init(EFBuilding building)
    {
        mBuilding = building;
        BuildingData data = building.data as BuildingData;
        int left = data != null ? (int)(data.upgradeEndTime - EFGlobal.ServerTimeStamp) : 0;
        mGem = EFUtility.ConvertTimeToGem(left);
        m_Cost.text = mGem.ToString();
    }

    void OnClick()
    {
        // Nothing left to speed up once the upgrade is done (paid, or its time ran out).
        BuildingData data = mBuilding != null ? mBuilding.data as BuildingData : null;
        if (data == null || data.upgradeEndTime <= EFGlobal.ServerTimeStamp)
            return;
        MePlayerData player = XCPlayerManager.instance.Player;
        if (player.GetGem() < mGem)
        {
            EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_NOTENOUGHDIOMAND);
            return;
        }
        player.AddGem(-mGem, 0);
        mBuilding.CompleteUpgrade();
        mBuilding = null;
    }
}
