using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Designer list of older game versions whose battle logs can still be replayed
/// (Resources/Data/ReplayVersionControl.json).
/// </summary>
public class ReplayVersionControl : ScriptableObject
{
    public List<string> versions = new List<string>();
}
