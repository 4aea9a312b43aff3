/// <summary>
/// The player's own settings (sound, language, notifications …), kept on the device by
/// XCSaveDataManager.
/// </summary>
public class ConfigData
{
    public enum Language
    {
        LANGUAGE_ENGLISH,
        LANGUAGE_CHINA,
        LANGUAGE_HONGKONG
    }

    // Language codes by Language value: the table COCLocalization.L.SetLanguage switches to, and
    // the "lang" the server answers news and mail in.
    public static readonly string[] LanguageName = new string[] { "EN", "CN", "HK" };

    public float musicVolume = 0.8f;
    public float seVolume = 0.8f;
    public int timeFlag = 0;
    public int qualityFlag = 1;
    public int snowFlag = 0;
    public int rainFlag = 0;
    public Language language = Language.LANGUAGE_ENGLISH;
    public bool taskAutoShowUpdate = true;
    public bool disableLocalNotificationBuild = false;
    public bool disableLocalNotificationTrain = false;
    public bool autoSelectNextSoldier = true;
    public bool hideItemEnchanceEffect = false;
}
