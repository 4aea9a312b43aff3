using System;

/// <summary>
/// One attribute an item raises: val plus upgradeVal per item level.
/// </summary>
[Serializable]
public class ItemEnhanceConfig
{
	public EConfig.Attrs	att;
	public float			val;
	public float			upgradeVal;
}
