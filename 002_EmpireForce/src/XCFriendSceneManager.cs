using System.Collections.Generic;

/// <summary>
/// A visit to a friend's city (MODE_Friend): the friend's buildings, and in its camps the troops
/// the friend has (WWWSerivces adds them once the city is made).
/// </summary>
public class XCFriendSceneManager : XCLowLimitSceneManager
{
    public override void OnCreate(List<ObjectData> initData)
    {
        base.OnCreate(initData);
        foreach (MilitaryCamp camp in mMilitaryCampList)
        {
            camp.militaryList.Clear();
        }
    }
}
