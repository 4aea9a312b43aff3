using UnityEngine;

/// <summary>
/// Asks the player for a name. The name typed goes to the check given to Display; the window stays
/// until the game hides it, and mDoneHandler runs when it does.
/// </summary>
public class InputNameUI : MonoBehaviour
{
    public static InputNameUI instance;

    public delegate bool CheckName(string input);
    public delegate void Done();

    public Done mDoneHandler;

    // Wired in the scene.
    public GameObject m_Root;
    public UILabel m_Input;
    public GameObject m_BtnClose;

    private CheckName mCheck;

    void Awake()
    {
        instance = this;
        if (m_Root != null)
            m_Root.SetActive(false);
    }

    /// <summary>
    /// Opens the window; mustName hides the close button, so a player without a name has to give
    /// one.
    /// </summary>
    public void Display(bool mustName, CheckName check)
    {
        mCheck = check;
        m_Input.text = string.Empty;
        m_BtnClose.SetActive(!mustName);
        gameObject.SetActive(true);
        if (m_Root != null)
            m_Root.SetActive(true);
    }

    public void Hide()
    {
        mCheck = null;
        if (m_Root != null)
            m_Root.SetActive(false);
        Done done = mDoneHandler;
        mDoneHandler = null;
        if (done != null)
            done();
    }

    void OnOkClick()
    {
        if (mCheck != null)
            mCheck(m_Input.text);
    }

    void OnCloseClick()
    {
        Hide();
    }
}
