using System;

/// <summary>
/// One arena formation and the stat factors it gives its heroes.
/// </summary>
[Serializable]
public class PVPForm
{
	public PVPFormID formID;
	public FormBinifit[] benefits;
}
