using System;

/// <summary>
/// The serializable form of WorseInt, for predefined data: an int kept masked in memory. The
/// default value reads 0.
/// </summary>
[Serializable]
public struct CWorseInt
{
	private int mMasked;
	private int mKey;

	public CWorseInt(int value)
	{
		mKey = WorseKey.Next();
		mMasked = value ^ mKey;
	}

	public static implicit operator int(CWorseInt v)
	{
		return v.mMasked ^ v.mKey;
	}

	public static implicit operator CWorseInt(int v)
	{
		return new CWorseInt(v);
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
