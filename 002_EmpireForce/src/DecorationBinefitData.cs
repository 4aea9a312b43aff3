using System;

/// <summary>
/// A benefit a decoration gives: its kind and strength.
/// </summary>
[Serializable]
public class DecorationBinefitData
{
	public DecorationBinefitType type;
	public CWorseFloat value;
}
