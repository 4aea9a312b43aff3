using System.Collections.Generic;

/// <summary>
/// The guild castle (BID_SmallCastle). In the city it houses the troops guild members sent
/// (militaryList). Dropped by an attacker in a battle it comes in as a unit (AvatarData) and sends
/// those troops out, one per fixed step (SendArmy), until none is left.
/// </summary>
public class EmpireCastle : MilitaryCamp
{
    protected List<ArmyData> mToSend;

    public override ObjectType objectType
    {
        get { return mData is AvatarData ? ObjectType.OT_Avatar : ObjectType.OT_Building; }
    }

    public override void Init(ObjectData data)
    {
        base.Init(data);
        if (data is AvatarData)
        {
            // The attacker's castle brings the troops of the player's own castle.
            mToSend = new List<ArmyData>();
            EmpireCastle home = EFCamera.instance.buildSceneManager.empireCastle;
            if (home != null)
            {
                foreach (ArmyData army in home.militaryList)
                {
                    ArmyData copy = new ArmyData();
                    copy.avatar_id = army.avatar_id;
                    copy.level = army.level;
                    copy.num = army.num;
                    mToSend.Add(copy);
                }
            }
        }
    }

    /// <summary>
    /// Sends the next troop out at the castle; false once every troop is out.
    /// </summary>
    public bool SendArmy()
    {
        if (mToSend == null || mToSend.Count == 0)
        {
            return false;
        }

        ArmyData army = mToSend[0];
        AvatarData data = new AvatarData();
        data.objectID = army.avatar_id;
        data.level = army.level;
        data.friend = mFriend;
        data.leftTopPos = EFUtility.TwoDimenToOneDimen(EFUtility.WorldPosToMapPos(transform.position, ObjectType.OT_Avatar), ObjectType.OT_Avatar);

        army.num--;
        if (army.num <= 0)
        {
            mToSend.RemoveAt(0);
        }

        XCHighLimitSceneManger scene = EFCamera.instance.activeSceneManager as XCHighLimitSceneManger;
        if (scene != null)
        {
            scene.OnCreate(data);
            scene.UpdateAI();
        }
        return true;
    }
}
