using System.Collections.Generic;
using EZProtocol;

/// <summary>
/// A bundle of rewards to show at once: resources (id and count side by side) and items.
/// </summary>
public class PopupItemsData
{
    public List<EFObjectID> GiftId = new List<EFObjectID>();
    public List<int> GiftCount = new List<int>();
    public List<EmpireForce.Item> Items = new List<EmpireForce.Item>();
}
