// Stands in for NGUI's UICamera: a camera whose UI receives events. NGUI keeps every UI camera in one list,
// the deepest first, and asks them in that order; SortCamera re-sorts after a depth change.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> mList = new List<UICamera>();

    Camera mCam;

    Camera cachedCamera
    {
        get
        {
            if (mCam == null)
                mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    void Awake()
    {
        mList.Add(this);
        SortCamera();
    }

    void OnDestroy()
    {
        mList.Remove(this);
    }

    public void SortCamera()
    {
        mList.RemoveAll(delegate(UICamera c) { return c == null; });
        mList.Sort(delegate(UICamera a, UICamera b)
        {
            float da = a.cachedCamera != null ? a.cachedCamera.depth : 0f;
            float db = b.cachedCamera != null ? b.cachedCamera.depth : 0f;
            return db.CompareTo(da);
        });
    }
}
