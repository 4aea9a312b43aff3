using UnityEngine;

/// <summary>
/// The options' gift code box: the code typed is sent to the server, which says whether it gave
/// anything.
/// </summary>
public class GiftCodeUI : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Input;
    public UILabel m_Result;

    void OnSubmitClick()
    {
        string code = m_Input.text.Trim();
        if (code.Length == 0)
        {
            m_Result.text = COCLocalization.L.OM_InvaildGiftCode;
            return;
        }
        ProcessingMask.Show();
        EFGameManager.instance.GetGiftCode(code);
    }

    /// <summary>
    /// The server's answer to the code: 0 given, -1 unknown, anything else already used.
    /// </summary>
    public void CheckReturn(int code)
    {
        ProcessingMask.Hide();
        if (code == 0)
            m_Result.text = COCLocalization.L.OM_SuccessGiftCode;
        else if (code == -1)
            m_Result.text = COCLocalization.L.OM_InvaildGiftCode;
        else
            m_Result.text = COCLocalization.L.OM_UsedGiftCode;
    }
}
