// Stands in for NGUI's UIGrid: lays its children out in cells, in rows (or columns) of maxPerLine, the first
// at the grid's origin, rows going down. Before the grid has started, Reposition waits for its first frame.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    // Layout, as set in the Inspector.
    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;

    // Order the children by name instead of by sibling order.
    public bool sorted;
    // Set to reposition on the next frame.
    public bool repositionNow;

    bool mStarted;

    void Start()
    {
        mStarted = true;
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        if (!mStarted)
        {
            repositionNow = true;
            return;
        }
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (hideInactive && !t.gameObject.activeSelf)
                continue;
            list.Add(t);
        }
        if (sorted)
            list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });

        int lineLength = maxPerLine > 0 ? Mathf.Min(maxPerLine, list.Count) : list.Count;
        for (int i = 0; i < list.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            int inLine = lineLength;
            if (maxPerLine > 0 && y == (list.Count - 1) / maxPerLine)
                inLine = list.Count - y * maxPerLine;
            float along = CellOffset(x, inLine);
            float depth = list[i].localPosition.z;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * along, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * along, depth);
        }
    }

    // Position of cell x along a line holding inLine cells, in cells; the plain grid starts at the origin.
    protected virtual float CellOffset(int x, int inLine)
    {
        return x;
    }
}
