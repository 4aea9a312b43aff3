using UnityEngine;

/// <summary>
/// The loot one building offers in a battle (robCount of a resource). Damage hands the attacker
/// the same share of it as of the building's hit points; the last hit hands out the rest. The loot
/// counts into the battle's plundered totals and the attacker's resources, and leaves the defender's.
/// </summary>
public class RobComponent : MonoBehaviour
{
    protected int mRobCount;
    protected int mRobbed;
    protected Resource mResource;

    public int robCount
    {
        get { return mRobCount; }
    }

    protected void InitRob(Resource resource, int count)
    {
        mResource = resource;
        mRobCount = count < 0 ? 0 : count;
        mRobbed = 0;
    }

    /// <summary>
    /// The building lost this share (0 to 1) of its hit points.
    /// </summary>
    public virtual void Rob(float lostPercent)
    {
        EFObject building = GetComponent<EFObject>();
        bool destroyed = building != null && building.curHP <= 0;
        mRobbed += Take(mResource, mRobCount, mRobbed, lostPercent, destroyed);
    }

    /// <summary>
    /// Hands out the share of count for lostPercent (the rest when destroyed); returns it.
    /// </summary>
    protected int Take(Resource resource, int count, int alreadyRobbed, float lostPercent, bool destroyed)
    {
        int amount = destroyed ? count - alreadyRobbed : Mathf.FloorToInt(count * lostPercent);
        if (amount > count - alreadyRobbed)
        {
            amount = count - alreadyRobbed;
        }
        if (amount <= 0)
        {
            return 0;
        }

        XCBattleSceneManager scene = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        if (scene != null)
        {
            // The defender loses what is taken (written back to the server after the battle),
            // and the battle screen shows the loot still there.
            PlayerData opponent = XCPlayerManager.instance.Opponent;
            bool hud = EFGameManager.instance.battleType != EFGameManager.BattleType.CityBattle;
            switch (resource)
            {
                case Resource.RESOURCE_Gold:
                    scene.goldPlundered += amount;
                    opponent.AddGold(-amount);
                    if (hud)
                        XCGameManager.instance.battleUI.UpdateEnemyGold(scene.canRobGoldCount - scene.goldPlundered);
                    break;
                case Resource.RESOURCE_Food:
                    scene.foodPlundered += amount;
                    opponent.AddFood(-amount);
                    if (hud)
                        XCGameManager.instance.battleUI.UpdateEnemyFood(scene.canRobFoodCount - scene.foodPlundered);
                    break;
                default:
                    scene.gemPlundered += amount;
                    break;
            }
            EFCamera.instance.buildSceneManager.ChangeResource(resource, amount, true);
        }
        return amount;
    }
}
