using System;

/// <summary>
/// An int kept masked in memory, so that memory scanners do not find the plain value. The default
/// value reads 0.
/// </summary>
public struct WorseInt
{
	private int mMasked;
	private int mKey;

	public WorseInt(int value)
	{
		mKey = WorseKey.Next();
		mMasked = value ^ mKey;
	}

	public static implicit operator int(WorseInt v)
	{
		return v.mMasked ^ v.mKey;
	}

	public static implicit operator WorseInt(int v)
	{
		return new WorseInt(v);
	}

	public static WorseInt operator ++(WorseInt v)
	{
		return new WorseInt((int)v + 1);
	}

	public static WorseInt operator --(WorseInt v)
	{
		return new WorseInt((int)v - 1);
	}

	public override string ToString()
	{
		return ((int)this).ToString();
	}
}
