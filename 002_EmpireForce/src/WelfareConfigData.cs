using System;
using EZProtocol;

/// <summary>
/// How the client presents one welfare event: its texts (localization keys) and the gems joining
/// costs.
/// </summary>
[Serializable]
public class WelfareConfigData
{
    public EFObjectID welfareID;
    public string title;
    public string desc;
    public int joinGem;
}
