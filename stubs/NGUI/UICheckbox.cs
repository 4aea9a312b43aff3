// Stands in for NGUI's UICheckbox: a click toggles isChecked; each change, once the checkbox has started,
// is sent to eventReceiver as functionName(bool). A value set before Start is taken silently and sent
// once when the checkbox starts, as NGUI does.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    // Where the change goes (the checkbox's own object if none), as wired in the Inspector.
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;

    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { Set(value); }
    }

    void Awake()
    {
        mChecked = startsChecked;
    }

    void Start()
    {
        if (eventReceiver == null)
            eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    // The click NGUI sends to the checkbox's collider.
    void OnClick()
    {
        if (enabled)
            isChecked = !isChecked;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state)
            return;
        mChecked = state;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}
