using System;

/// <summary>
/// A float kept masked in memory (its bits xor a key). The default value reads 0.
/// </summary>
public struct WorseFloat
{
	private int mMasked;
	private int mKey;

	public WorseFloat(float value)
	{
		mKey = WorseKey.Next();
		mMasked = BitConverter.SingleToInt32Bits(value) ^ mKey;
	}

	public static implicit operator float(WorseFloat v)
	{
		return BitConverter.Int32BitsToSingle(v.mMasked ^ v.mKey);
	}

	public static implicit operator WorseFloat(float v)
	{
		return new WorseFloat(v);
	}

	public override string ToString()
	{
		return ((float)this).ToString();
	}
}
