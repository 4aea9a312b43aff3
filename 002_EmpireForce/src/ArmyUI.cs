using UnityEngine;

/// <summary>
/// The army window (camps, troops, spells).
/// </summary>
public class ArmyUI : CocUIBase
{
    public static ArmyUI instance;

    void Awake()
    {
        instance = this;
    }

    public void OnCloseClick()
    {
        Close();
    }
}
