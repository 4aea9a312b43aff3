using UnityEngine;

/// <summary>
/// The game's message box: a message, a title and one button (simple) or two (complex, yes and
/// no); the answer goes to the handler given.
/// </summary>
public class DialogUI : MonoBehaviour
{
    public delegate void deResult(bool ret);
    // Whether the text typed is accepted (the box closes then).
    public delegate bool deSubmit(string text);

    // Wired in the scene.
    public GameObject m_Root;
    public UILabel m_Title;
    public UILabel m_Message;
    public UILabel m_OkText;
    public UILabel m_CancelText;
    public GameObject m_BtnCancel;
    public GameObject m_InputRoot;
    public UILabel m_Input;

    private deResult mResult;
    private deSubmit mSubmit;

    /// <summary>
    /// A message with one button, from wherever the global screens are.
    /// </summary>
    public static void InitSimpleA(deResult handler, string message)
    {
        EFGlobal.instance.dialogUI.InitSimple(handler, message);
    }

    public void InitSimple(string message)
    {
        InitSimple(null, message);
    }

    public void InitSimple(deResult handler, string message)
    {
        Show(handler, null, message, COCLocalization.L.DC_OK, null, false);
    }

    public void InitComplex(deResult handler, string message, string title = null, string okText = null, string cancelText = null)
    {
        Show(handler, null, message, okText, cancelText, true);
        if (title != null)
            m_Title.text = title;
    }

    /// <summary>
    /// A box asking for a line of text; submit gets what was typed.
    /// </summary>
    public void InitInput(deSubmit submit, string message, string title = null)
    {
        Show(null, submit, message, null, null, true);
        if (title != null)
            m_Title.text = title;
    }

    void Show(deResult handler, deSubmit submit, string message, string okText, string cancelText, bool twoButtons)
    {
        mResult = handler;
        mSubmit = submit;
        m_Title.text = string.Empty;
        m_Message.text = message;
        m_OkText.text = okText != null ? okText : COCLocalization.L.DC_OK;
        m_CancelText.text = cancelText != null ? cancelText : COCLocalization.L.DC_CANCEL;
        m_BtnCancel.SetActive(twoButtons);
        m_InputRoot.SetActive(submit != null);
        if (submit != null)
            m_Input.text = string.Empty;
        gameObject.SetActive(true);
        if (m_Root != null)
            m_Root.SetActive(true);
    }

    void OnOkClick()
    {
        Answer(true);
    }

    void OnCancelClick()
    {
        Answer(false);
    }

    void Answer(bool ret)
    {
        deResult result = mResult;
        deSubmit submit = mSubmit;
        mResult = null;
        mSubmit = null;
        if (m_Root != null)
            m_Root.SetActive(false);
        gameObject.SetActive(false);
        if (submit != null && ret && !submit(m_Input.text))
        {
            // Refused: the box stays for another try.
            mSubmit = submit;
            gameObject.SetActive(true);
            if (m_Root != null)
                m_Root.SetActive(true);
            return;
        }
        if (result != null)
            result(ret);
    }
}
