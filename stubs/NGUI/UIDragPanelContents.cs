// Stands in for NGUI's UIDragPanelContents: put on an item of a draggable panel, it forwards drags to it.
using UnityEngine;

public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;
}
