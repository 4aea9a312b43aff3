using System.Collections.Generic;

/// <summary>
/// The items in a player's bag, by guid.
/// </summary>
public class BagItemData
{
    public List<EmpireForce.Item> items = new List<EmpireForce.Item>();

}
