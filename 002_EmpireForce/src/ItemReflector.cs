using System.Collections;

/// <summary>
/// An item in the form the server stores and sends it: {item_guid, item_code, stack, level,
/// position} (read back by XCItemDataManager.deserializeItems).
/// </summary>
public static class ItemReflector
{
    public static Hashtable getJsonDataFromObject(EmpireForce.Item item)
    {
        // A worn item the bag did not hold stands as null in the hero's list, and goes as null.
        if (item == null)
            return null;
        Hashtable h = new Hashtable();
        h["item_guid"] = item.item_guid;
        h["item_code"] = item.item_code;
        h["stack"] = item.stack;
        h["level"] = item.level;
        h["position"] = item.position;
        EmpireForce.Equipment equipment = item as EmpireForce.Equipment;
        if (equipment != null && equipment.rif != 0)
            h["rif"] = equipment.rif;
        return h;
    }
}
