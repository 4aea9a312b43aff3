using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player heads' table.
/// </summary>
public class LogoData : ScriptableObject
{
	static LogoData sInstance;
	public static LogoData Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<LogoData>("Logo");
			return sInstance;
		}
	}

	public LogoDataPreDefineData[] logos;

	Dictionary<EFObjectID, LogoDataPreDefineData> mDict;

	/// <summary>
	/// Unknown ids give the default head (AVT_Normal01), so a head of a newer client still shows.
	/// </summary>
	public LogoDataPreDefineData GetLogoData(EFObjectID logoID)
	{
		if (mDict == null)
		{
			mDict = new Dictionary<EFObjectID, LogoDataPreDefineData>();
			if (logos != null)
			{
				foreach (LogoDataPreDefineData logo in logos)
					mDict[logo.logoID] = logo;
			}
		}
		LogoDataPreDefineData data;
		if (mDict.TryGetValue(logoID, out data))
			return data;
		if (mDict.TryGetValue(EFObjectID.AVT_Normal01, out data))
			return data;
		return null;
	}

	public void SetLogoDataIcon(UISprite sprite, EFObjectID logoID)
	{
		if (sprite == null)
			return;
		LogoDataPreDefineData data = GetLogoData(logoID);
		if (data != null)
			sprite.spriteName = data.spriteIcon;
	}
}
