using System;

/// <summary>
/// An item a welfare event rewards: its code, level and number.
/// </summary>
[Serializable]
public class WelfareRewardItem
{
    public string item_code;
    public int level;
    public int item_num;
}
