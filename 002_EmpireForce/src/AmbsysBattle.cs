using System.Collections.Generic;

/// <summary>
/// The ambush of a battle: the troops waiting hidden in the defender's guild castle. Init takes
/// them from the castle again (the scene's ambsysBattle property calls it on each read).
/// </summary>
public class AmbsysBattle
{
    protected XCBattleSceneManager mScene;
    protected List<ArmyData> mAmbushArmy = new List<ArmyData>();

    public AmbsysBattle(XCBattleSceneManager scene)
    {
        mScene = scene;
    }

    public void Init()
    {
        mAmbushArmy.Clear();
        EmpireCastle castle = mScene.empireCastle;
        if (castle == null)
        {
            return;
        }
        foreach (ArmyData army in castle.militaryList)
        {
            mAmbushArmy.Add(army);
        }
    }
}
