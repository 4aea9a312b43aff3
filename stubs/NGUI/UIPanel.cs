// Stands in for NGUI's UIPanel: the owner of the widgets beneath it, with its clipping settings. Refresh
// rebuilds at once what changed beneath it; nothing is drawn, so rebuilding clears the widgets' marks.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    // Centre x, y and size x, y of the clipped area, in the panel's pixels.
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public void Refresh()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
            widgets[i].m_Changed = false;
    }
}
