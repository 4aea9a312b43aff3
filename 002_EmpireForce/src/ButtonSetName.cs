/*
 * Opens the name-entry dialog when clicked, but only while mEnable is set, and routes the
 * submitted text to the game manager's input-name handler.
 */
using UnityEngine;

public class ButtonSetName : MonoBehaviour 
{
    internal bool mEnable;

    private void OnClick()
    {
        if (mEnable)
        {
            EFGlobal.instance.dialogUI.InitInput(
                                                    new DialogUI.deSubmit(
                                                    EFGameManager.instance.OnClickInputNameOK),
                                                    COCLocalization.L.DC_INPUTNAME,
                                                    string.Empty);
        }
    }
}
