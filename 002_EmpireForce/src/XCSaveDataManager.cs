/*
 * Keeps the game settings in PlayerPrefs, one key per ConfigData field. The instance getter builds
 * the single instance and loads the stored values before handing it out. LoadConfigData starts
 * from a fresh ConfigData, so any key never saved keeps that field's default. SaveConfigData
 * writes every field back under the same keys, storing booleans as 1 or 0. Loading also applies
 * the stored language to the localized texts.
 */
using UnityEngine;

/// <summary>
/// Keeps ConfigData in PlayerPrefs: read once when first used, written by SaveConfigData.
/// </summary>
public class XCSaveDataManager
{
    /// <summary>
    /// Load and save build every key as this prefix plus the field name, so changing it leaves
    /// saved settings unread and back at their defaults.
    /// </summary>
    private const string KeyPrefix = "Config.";

    private static XCSaveDataManager _instance;
    public static XCSaveDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new XCSaveDataManager();
                // Loading happens before the first caller gets the instance, so no caller sees
                // unloaded defaults in place of stored values.
                _instance.LoadConfigData();
            }
            return _instance;
        }
    }

    public ConfigData configData = new ConfigData();

    void LoadConfigData()
    {
        // Each GetX below falls back to this object's own value when its key is missing.
        ConfigData d = new ConfigData();
        d.musicVolume = PlayerPrefs.GetFloat(KeyPrefix + "musicVolume", d.musicVolume);
        d.seVolume = PlayerPrefs.GetFloat(KeyPrefix + "seVolume", d.seVolume);
        d.timeFlag = PlayerPrefs.GetInt(KeyPrefix + "timeFlag", d.timeFlag);
        d.qualityFlag = PlayerPrefs.GetInt(KeyPrefix + "qualityFlag", d.qualityFlag);
        d.snowFlag = PlayerPrefs.GetInt(KeyPrefix + "snowFlag", d.snowFlag);
        d.rainFlag = PlayerPrefs.GetInt(KeyPrefix + "rainFlag", d.rainFlag);
        int language = PlayerPrefs.GetInt(KeyPrefix + "language", (int)d.language);
        // An out-of-range stored value is ignored. If LanguageName has 5 entries, a stored 7 keeps
        // the default, so the index used for SetLanguage stays valid.
        if (language >= 0 && language < ConfigData.LanguageName.Length)
            d.language = (ConfigData.Language)language;
        // Any nonzero stored int reads as true; a default of true gives a fallback of 1.
        d.taskAutoShowUpdate = PlayerPrefs.GetInt(KeyPrefix + "taskAutoShowUpdate", d.taskAutoShowUpdate ? 1 : 0) != 0;
        d.disableLocalNotificationBuild = PlayerPrefs.GetInt(KeyPrefix + "disableLocalNotificationBuild", d.disableLocalNotificationBuild ? 1 : 0) != 0;
        d.disableLocalNotificationTrain = PlayerPrefs.GetInt(KeyPrefix + "disableLocalNotificationTrain", d.disableLocalNotificationTrain ? 1 : 0) != 0;
        d.autoSelectNextSoldier = PlayerPrefs.GetInt(KeyPrefix + "autoSelectNextSoldier", d.autoSelectNextSoldier ? 1 : 0) != 0;
        d.hideItemEnchanceEffect = PlayerPrefs.GetInt(KeyPrefix + "hideItemEnchanceEffect", d.hideItemEnchanceEffect ? 1 : 0) != 0;
        configData = d;
        // The saved language is the one the texts are shown in from the start.
        COCLocalization.L.SetLanguage(ConfigData.LanguageName[(int)d.language]);
    }

    public void SaveConfigData()
    {
        ConfigData d = configData;
        PlayerPrefs.SetFloat(KeyPrefix + "musicVolume", d.musicVolume);
        PlayerPrefs.SetFloat(KeyPrefix + "seVolume", d.seVolume);
        PlayerPrefs.SetInt(KeyPrefix + "timeFlag", d.timeFlag);
        PlayerPrefs.SetInt(KeyPrefix + "qualityFlag", d.qualityFlag);
        PlayerPrefs.SetInt(KeyPrefix + "snowFlag", d.snowFlag);
        PlayerPrefs.SetInt(KeyPrefix + "rainFlag", d.rainFlag);
        PlayerPrefs.SetInt(KeyPrefix + "language", (int)d.language);
        PlayerPrefs.SetInt(KeyPrefix + "taskAutoShowUpdate", d.taskAutoShowUpdate ? 1 : 0);
        PlayerPrefs.SetInt(KeyPrefix + "disableLocalNotificationBuild", d.disableLocalNotificationBuild ? 1 : 0);
        PlayerPrefs.SetInt(KeyPrefix + "disableLocalNotificationTrain", d.disableLocalNotificationTrain ? 1 : 0);
        PlayerPrefs.SetInt(KeyPrefix + "autoSelectNextSoldier", d.autoSelectNextSoldier ? 1 : 0);
        PlayerPrefs.SetInt(KeyPrefix + "hideItemEnchanceEffect", d.hideItemEnchanceEffect ? 1 : 0);
        // Flushes the values to storage now rather than waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
