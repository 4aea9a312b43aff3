using UnityEngine;

/// <summary>
/// A faction's button in the city war's faction choice: once the player confirms, he joins that
/// faction for the war.
/// </summary>
public class CW2ForceButton : MonoBehaviour
{
    public EFObjectID m_ForceID;

    void OnClick()
    {
        EFGlobal.instance.dialogUI.InitComplex(OnJoinAnswer, string.Format(COCLocalization.L.CW_JoinForceTips, EFUtility.GetForceName(m_ForceID)));
    }

    void OnJoinAnswer(bool ret)
    {
        if (ret)
            BattleChooseUI.instance.m_CityWar2Root.SelectForce(m_ForceID);
    }
}
