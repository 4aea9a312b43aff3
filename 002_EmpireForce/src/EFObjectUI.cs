using UnityEngine;

/// <summary>
/// The base of the widgets that hang over a scene object (health bar, upgrade bar, hero name,
/// fight tips ...). InitObjectUI makes the widget from its prefab (Resources/ObjectUI/&lt;type&gt;);
/// it is shown from the next frame on (mActiveNextFrame) and follows the object at mYOffset
/// above it (UpdateWorldPos).
/// </summary>
public class EFObjectUI : MonoBehaviour
{
    /// <summary>
    /// One widget made from an ObjectUIType prefab.
    /// </summary>
    public class ObjectUI
    {
        public ObjectUIType type;
        public GameObject ui;
    }

    protected ObjectUI mObjectUI;
    protected bool mActiveNextFrame;
    protected float mYOffset;
    protected Vector3 mPos;

    /// <summary>
    /// Whether the widget is on screen.
    /// </summary>
    public bool active
    {
        get { return mObjectUI != null && mObjectUI.ui != null && mObjectUI.ui.activeSelf; }
    }

    protected void InitObjectUI(ObjectUIType type)
    {
        GameObject prefab = Resources.Load("ObjectUI/" + type.ToString(), typeof(GameObject)) as GameObject;
        mObjectUI = new ObjectUI();
        mObjectUI.type = type;
        if (prefab != null)
        {
            mObjectUI.ui = Instantiate(prefab) as GameObject;
            mObjectUI.ui.name = type.ToString();
        }
        else
        {
            mObjectUI.ui = new GameObject(type.ToString());
        }
        // Shown only once it has its place (next Update).
        mObjectUI.ui.SetActive(false);
    }

    protected virtual void Update()
    {
        if (mObjectUI == null || mObjectUI.ui == null)
        {
            return;
        }

        if (mActiveNextFrame)
        {
            mActiveNextFrame = false;
            mObjectUI.ui.SetActive(true);
        }

        UpdateWorldPos();
        mObjectUI.ui.transform.position = mPos;
    }

    /// <summary>
    /// Where the widget stands: mYOffset above the object.
    /// </summary>
    protected virtual void UpdateWorldPos()
    {
        mPos = transform.position;
        mPos.y += mYOffset;
    }

    /// <summary>
    /// Removes the widget.
    /// </summary>
    public virtual void Clear()
    {
        if (mObjectUI != null && mObjectUI.ui != null)
        {
            Destroy(mObjectUI.ui);
        }
        mObjectUI = null;
        mActiveNextFrame = false;
    }

    protected virtual void OnDestroy()
    {
        Clear();
    }
}
