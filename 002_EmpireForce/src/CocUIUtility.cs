using UnityEngine;

/// <summary>
/// Creating windows and list cards from their prefabs.
/// </summary>
public static class CocUIUtility
{
    /// <summary>
    /// A window from its prefab in Resources (UI/name), placed under parent, or under the pop-up
    /// root of the UI when no parent is given.
    /// </summary>
    public static T CreateUI<T>(string name, Transform parent = null) where T : Component
    {
        T prefab = Resources.Load("UI/" + name, typeof(T)) as T;
        if (prefab == null)
        {
            Debug.LogError("CocUIUtility: no UI prefab " + name);
            return null;
        }
        if (parent == null && TutWidgetReference.sInstance != null)
            parent = TutWidgetReference.sInstance.m_RootPop;
        return CreateInstance(prefab, parent);
    }

    /// <summary>
    /// A copy of prefab as a child of parent, at the prefab's local place and size.
    /// </summary>
    public static T CreateInstance<T>(T prefab, Transform parent) where T : Component
    {
        GameObject go = (GameObject)Object.Instantiate(prefab.gameObject);
        Transform t = go.transform;
        if (parent != null)
        {
            t.parent = parent;
            go.layer = parent.gameObject.layer;
        }
        t.localPosition = prefab.transform.localPosition;
        t.localRotation = prefab.transform.localRotation;
        t.localScale = prefab.transform.localScale;
        go.SetActive(true);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Lets a card created in a scroll list drag the list: every drag handler under it moves panel.
    /// </summary>
    public static void SetDraggablePanel(Component card, UIDraggablePanel panel)
    {
        UIDragPanelContents[] contents = card.GetComponentsInChildren<UIDragPanelContents>(true);
        for (int i = 0; i < contents.Length; i++)
            contents[i].draggablePanel = panel;
    }
}
