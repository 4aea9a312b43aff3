using System;

/// <summary>
/// A formation's factor on one stat: 1.2 means 20% more.
/// </summary>
[Serializable]
public class FormBinifit
{
	public EConfig.Attrs att;
	public CWorseFloat value;
}
