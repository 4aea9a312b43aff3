// Stands in for NGUI's UIDrawCall: the mesh a panel draws its widgets with; here only its clipping modes.
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping
    {
        None = 0,
        SoftClip = 3
    }
}
