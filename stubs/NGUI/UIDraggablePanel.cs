// Stands in for NGUI's UIDraggablePanel: a scrollable panel. Its place when laid out is the top of its
// content; nothing is dragged here, so what moves it is code, and both calls put it back in bounds.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    Vector3 mStartPosition;

    void Awake()
    {
        mStartPosition = transform.localPosition;
    }

    // Scrolls back to the start of the content.
    public void ResetPosition()
    {
        transform.localPosition = mStartPosition;
    }

    // Moves the panel back inside its content's bounds; true if it had to move. Without widget extents
    // (no art here) the content is taken to fit the view, so the only place in bounds is the start.
    public bool RestrictWithinBounds(bool instant)
    {
        if (transform.localPosition == mStartPosition)
            return false;
        transform.localPosition = mStartPosition;
        return true;
    }
}
