/// <summary>
/// The game's label: an NGUI label used for names, levels and fight tips above units.
/// </summary>
public class UILabelEx : UILabel
{
}
