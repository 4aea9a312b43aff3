/// <summary>
/// The game's label: an NGUI label used for names, levels and fight tips above units, which can
/// also be given a text key.
/// </summary>
public class UILabelEx : UILabel
{
    private string mLocalizationId;

    /// <summary>
    /// The text key shown: the label shows its text in the language set.
    /// </summary>
    public string localizationId
    {
        get { return mLocalizationId; }
        set
        {
            mLocalizationId = value;
            text = COCLocalization.L.GetString(value);
        }
    }
}
