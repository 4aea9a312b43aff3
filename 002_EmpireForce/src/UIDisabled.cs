using UnityEngine;

/// <summary>
/// Marks a widget (a reward background, say) as one the card shows greyed out when it is not
/// available; the card holds it for that.
/// </summary>
public class UIDisabled : MonoBehaviour
{
}
