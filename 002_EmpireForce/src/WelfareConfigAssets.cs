/*
 * Loads the welfare event table on the first read of Instance and finds an event's settings by id,
 * giving null when the table is missing or lacks that id.
 */
using UnityEngine;
using EZProtocol;

/// <summary>
/// The welfare events this client knows (Resources/Data/WelfareConfig.json).
/// </summary>
public class WelfareConfigAssets : ScriptableObject
{
    static WelfareConfigAssets sInstance;
    public static WelfareConfigAssets Instance
    {
        get
        {
            // A null load result is not cached, so each later read tries loading again.
            if (sInstance == null)
                sInstance = GameDataLoader.Load<WelfareConfigAssets>("WelfareConfig");
            return sInstance;
        }
    }

    public WelfareConfigData[] welfares;

    public WelfareConfigData GetConfig(EFObjectID id)
    {
        if (welfares == null)
            return null;
        for (int i = 0; i < welfares.Length; i++)
        {
            // The first match wins; a later entry with the same welfareID is never returned.
            if (welfares[i].welfareID == id)
                return welfares[i];
        }
        return null;
    }
}
