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
    /// The level shown after the name; -1 for objects without one.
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
        string text = COCLocalization.L.GetString(mName);
        if (mLevel >= 0)
            text += " " + string.Format(COCLocalization.L.IET_PRE_LV, mLevel);
        label.text = text;
    }
}
