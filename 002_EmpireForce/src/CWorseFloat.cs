using System;

/// <summary>
/// The serializable form of WorseFloat, for predefined data: a float kept masked in memory. The
/// default value reads 0.
/// </summary>
[Serializable]
public struct CWorseFloat
{
	private int mMasked;
	private int mKey;

	public CWorseFloat(float value)
	{
		mKey = WorseKey.Next();
		mMasked = BitConverter.SingleToInt32Bits(value) ^ mKey;
	}

	public static implicit operator float(CWorseFloat v)
	{
		return BitConverter.Int32BitsToSingle(v.mMasked ^ v.mKey);
	}

	public static implicit operator CWorseFloat(float v)
	{
		return new CWorseFloat(v);
	}

	public override string ToString()
	{
		return ((float)this).ToString();
	}
}
