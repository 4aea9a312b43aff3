using UnityEngine;

/// <summary>
/// Small helpers for the UI's object trees.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Removes every child of parent at once, so a grid refilled and repositioned in the same
    /// frame lays out only the new children.
    /// </summary>
    public static void ClearChildren(Transform parent)
    {
        if (parent == null)
            return;
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(parent.GetChild(i).gameObject);
        }
    }
}
