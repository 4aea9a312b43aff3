using UnityEngine;
using EZProtocol;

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
    /// A copy of prefab as a child of parent, at the local place and size given.
    /// </summary>
    public static T CreateInstance<T>(T prefab, Transform parent, Vector3 localPosition, Vector3 localScale) where T : Component
    {
        T instance = CreateInstance(prefab, parent);
        instance.transform.localPosition = localPosition;
        instance.transform.localScale = localScale;
        return instance;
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

    /// <summary>
    /// The icon sprite of a resource ("Gold", "Food", "Diamond").
    /// </summary>
    public static string ConvertResourceType2Constant(Resource resource)
    {
        switch (resource)
        {
            case Resource.RESOURCE_Gold:
                return "Gold";
            case Resource.RESOURCE_Food:
                return "Food";
            default:
                return "Diamond";
        }
    }

    public static string ConvertDamageType(DamageType type)
    {
        return type == DamageType.DAMAGE_Area ? COCLocalization.L.DT_AREA : COCLocalization.L.DT_SINGLE;
    }

    public static string ConvertTargetType(Targets targets)
    {
        switch (targets)
        {
            case Targets.TGT_Air:
                return COCLocalization.L.TT_AIR;
            case Targets.TGT_GroundAndAir:
                return COCLocalization.L.TT_BOTH;
            default:
                return COCLocalization.L.TT_GROUND;
        }
    }

    public static string ConvertFavoriteTarget(FavoriteTarget target)
    {
        switch (target)
        {
            case FavoriteTarget.FT_Resource:
                return COCLocalization.L.FT_RESOURCE;
            case FavoriteTarget.FT_Defense:
                return COCLocalization.L.FT_DEFENSE;
            case FavoriteTarget.FT_Wall:
                return COCLocalization.L.FT_WALL;
            default:
                return COCLocalization.L.FT_ANY;
        }
    }

    /// <summary>
    /// The shown name of a troop, spell, hero or building.
    /// </summary>
    public static string ConvertToObjectName(EFObjectID id)
    {
        if (EFUtility.IsAvatar(id))
            return ConvertSoldierName(EFUtility.GetAvatarPredefinedData().GetData(id).name);
        if (EFUtility.IsHero(id))
            return COCLocalization.L.GetString(id.ToString().Replace("HID_", "HM_"));
        if ((int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count)
            return COCLocalization.L.GetString(EFUtility.GetTemplePreData().GetData(id).iconName);
        BuildingBasePredefinedData b = EFUtility.GetBuildingPredefinedData().GetData(id);
        return b != null ? COCLocalization.L.GetString(b.name) : id.ToString();
    }

    /// <summary>
    /// The shown name of a troop from its data name (a text key).
    /// </summary>
    public static string ConvertSoldierName(string name)
    {
        return COCLocalization.L.GetString(name);
    }

    /// <summary>
    /// A building's picture for a card: its icon prefab (UI/Building_id) put under parent.
    /// </summary>
    public static GameObject CreateBuildingUI(EFObjectID id, Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        GameObject prefab = Resources.Load("UI/Building_" + id.ToString(), typeof(GameObject)) as GameObject;
        if (prefab == null)
            return null;
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        go.transform.localScale = localScale;
        go.SetActive(true);
        return go;
    }
}
