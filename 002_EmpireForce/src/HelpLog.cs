/*
 * Opens one shared help window, built from the HelpLogRoot prefab on the first call and reused
 * afterwards. Its title and text are set for the help type asked.
 */
using UnityEngine;

/// <summary>
/// The help window: the rules of a part of the game.
/// </summary>
public class HelpLog : CocUIBase
{
    public enum HelpType
    {
        War
    }

    public UILabelEx m_LblTitle;
    public UILabelEx m_LblText;

    static HelpLog sInstance;

    public static void Init(HelpType type, bool withAnim)
    {
        if (sInstance == null)
            sInstance = CocUIUtility.CreateUI<HelpLog>("HelpLogRoot", null);
        // A type without a case keeps the texts the window showed last.
        switch (type)
        {
            case HelpType.War:
                sInstance.m_LblTitle.text = COCLocalization.L.CW_WORLDNAME;
                sInstance.m_LblText.text = COCLocalization.L.CW_SelectForceTips;
                break;
        }
        sInstance.Open(withAnim);
    }

    void OnCloseClick()
    {
        Close();
    }
}
