// Stands in for NGUI's UIScrollBar: here a value holder for the bar's size, a 0..1 share of the track.
using UnityEngine;

public class UIScrollBar : MonoBehaviour
{
    [SerializeField] float mSize = 1f;

    public float barSize
    {
        get { return mSize; }
        set { mSize = Mathf.Clamp01(value); }
    }
}
