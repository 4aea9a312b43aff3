using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A building that houses troops (militaryList: kind, level, count), up to housingSpace of
/// housing (the predefined capacity at its level). Reset shows the troops it holds standing
/// around it.
/// </summary>
public class MilitaryCamp : EFBuilding
{
    public List<ArmyData> militaryList = new List<ArmyData>();

    protected List<EFObject> mShownArmy = new List<EFObject>();

    public int housingSpace
    {
        get
        {
            BuildingUpgradePredefinedData up = GetUpgradeData();
            return up != null ? (int)up.capacity : 0;
        }
    }

    /// <summary>
    /// The housing the troops inside take.
    /// </summary>
    public int curHoursed
    {
        get
        {
            int total = 0;
            AvatarPredefinedData avatarData = EFUtility.GetAvatarPredefinedData();
            foreach (ArmyData army in militaryList)
            {
                AvatarBasePredefinedData pre = avatarData.GetData((EFObjectID)army.avatar_id);
                total += army.num * (pre != null ? pre.housingSpace : 1);
            }
            return total;
        }
    }

    /// <summary>
    /// Makes the troops of militaryList stand around the camp (one unit per troop), replacing
    /// those shown before.
    /// </summary>
    public void Reset()
    {
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        foreach (EFObject shown in mShownArmy)
        {
            if (shown != null)
            {
                shown.Clear();
                Destroy(shown.gameObject);
            }
        }
        mShownArmy.Clear();
        if (scene == null)
        {
            return;
        }

        int index = 0;
        int side = mWidth * MapPos.MICRO_PER_MACRO;
        MapPos origin = new MapPos(mMapPos.x * MapPos.MICRO_PER_MACRO, mMapPos.y * MapPos.MICRO_PER_MACRO);
        foreach (ArmyData army in militaryList)
        {
            for (int i = 0; i < army.num; i++)
            {
                MapPos cell = new MapPos(origin.x + index % side, origin.y + (index / side) % side);
                AvatarData data = new AvatarData();
                data.objectID = army.avatar_id;
                data.level = army.level;
                data.friend = true;
                data.leftTopPos = EFUtility.TwoDimenToOneDimen(cell, ObjectType.OT_Avatar);
                mShownArmy.Add(scene.OnCreate(data));
                index++;
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        mShownArmy.Clear();
    }
}
