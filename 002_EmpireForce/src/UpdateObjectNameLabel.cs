using UnityEngine;

/// <summary>
/// The label naming the selected object: its name (a text key) and, for buildings, its level.
/// </summary>
public class UpdateObjectNameLabel : MonoBehaviour
{
    private string mName = string.Empty;
    private int mLevel = -1;

    /// <summary>
    /// The text key of the object's name.
    /// </summary>
    public new string name
    {
        get { return mName; }
        set
        {
            mName = value;
            Refresh();
        }
    }

    /// <summary>
    /// The level shown after the name; 0 (not built yet) and -1 (objects without one) show the
    /// bare name.
    /// </summary>
    public int level
    {
        get { return mLevel; }
        set
        {
            mLevel = value;
            Refresh();
        }
    }

    void Refresh()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null)
            return;
        // The same form as the HUD writes it (CommomUI), in the language now shown.
        string text = COCLocalization.L.GetString(mName);
        if (mLevel > 0)
            text += " (" + COCLocalization.L.IBI_LEVEL + " " + mLevel + ")";
        label.text = text;
    }
}
