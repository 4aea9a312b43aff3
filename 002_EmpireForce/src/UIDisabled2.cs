using UnityEngine;

/// <summary>
/// Greys out a card and everything on it when disabled and brings its colours back when
/// enabled. The card still receives clicks either way, so it can tell why it is disabled.
/// </summary>
public class UIDisabled2 : MonoBehaviour
{
    public void Enable()
    {
        SetGray(false);
    }

    public void Disable()
    {
        SetGray(true);
    }

    private void SetGray(bool disabled)
    {
        // Inactive children too, so a part shown later already has the right look.
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
        {
            widgets[i].grayScale = disabled ? 1f : 0f;
        }
    }
}
