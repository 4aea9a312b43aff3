using System;
using EZProtocol;

/// <summary>
/// How the client presents one welfare event: its texts (localization keys), the gems joining
/// costs and the gems each score point claimed brings.
/// </summary>
[Serializable]
public class WelfareConfigData
{
    public EFObjectID welfareID;
    public string title;
    public string desc;
    public int joinGem;
    public int gemPerScore;
}
