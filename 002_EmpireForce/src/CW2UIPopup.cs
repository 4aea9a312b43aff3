using UnityEngine;

/// <summary>
/// A small panel of the city war map that pops up and is closed by its own button.
/// </summary>
public class CW2UIPopup : MonoBehaviour
{
    public static void Popup(CW2UIPopup popup)
    {
        popup.gameObject.SetActive(true);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
