using System.Collections.Generic;
using UnityEngine;
using EZProtocol;

/// <summary>
/// Where troops may not be dropped in a battle: every building's cells and one cell around them
/// (building grid). Dropping there flashes the forbidden area.
/// </summary>
public class XCBuildingAreaManager : MonoBehaviour
{
    public static XCBuildingAreaManager instance;

    // Wired in the scene: the overlay that shows the forbidden area.
    public GameObject m_AreaGraph;
    public float m_ShowTime = 1.5f;

    private bool[,] mOccupied = new bool[MapPos.MACRO_SIZE, MapPos.MACRO_SIZE];
    private float mHideAt = -1f;

    void Awake()
    {
        instance = this;
        if (m_AreaGraph != null)
            m_AreaGraph.SetActive(false);
    }

    void Update()
    {
        if (mHideAt >= 0f && Time.time >= mHideAt)
        {
            mHideAt = -1f;
            if (m_AreaGraph != null)
                m_AreaGraph.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the buildings of the battle that has just been built.
    /// </summary>
    public void UpdateGraphBattle()
    {
        mOccupied = Footprint(EFCamera.instance.activeSceneManager, 1);
    }

    public bool IsOccupancy(MapPos pos)
    {
        if (pos.x < 0 || pos.y < 0 || pos.x >= MapPos.MACRO_SIZE || pos.y >= MapPos.MACRO_SIZE)
            return false;
        return mOccupied[pos.x, pos.y];
    }

    /// <summary>
    /// Shows the forbidden area for a moment.
    /// </summary>
    public void AnimGraphBattle()
    {
        if (m_AreaGraph == null)
            return;
        m_AreaGraph.SetActive(true);
        mHideAt = Time.time + m_ShowTime;
    }

    public void Clear()
    {
        mOccupied = new bool[MapPos.MACRO_SIZE, MapPos.MACRO_SIZE];
        mHideAt = -1f;
        if (m_AreaGraph != null)
            m_AreaGraph.SetActive(false);
    }

    /// <summary>
    /// Building-grid cells covered by the scene's buildings, each grown by border cells.
    /// </summary>
    public static bool[,] Footprint(XCSceneManager scene, int border)
    {
        bool[,] grid = new bool[MapPos.MACRO_SIZE, MapPos.MACRO_SIZE];
        if (scene == null)
            return grid;
        BuildingPredefinedData pre = EFUtility.GetBuildingPredefinedData();
        List<ObjectData> list = XCDataManager.ObjectDataOf(scene);
        for (int i = 0; i < list.Count; i++)
        {
            ObjectData data = list[i];
            int width = 1;
            BuildingBasePredefinedData b = pre != null ? pre.GetData((EFObjectID)data.objectID) : null;
            if (b != null && b.width > 0)
                width = b.width;
            MapPos at = EFUtility.OneDimenToTwoDimen(data.leftTopPos, ObjectType.OT_Building);
            for (int x = at.x - border; x < at.x + width + border; x++)
            {
                for (int y = at.y - border; y < at.y + width + border; y++)
                {
                    if (x >= 0 && y >= 0 && x < MapPos.MACRO_SIZE && y < MapPos.MACRO_SIZE)
                        grid[x, y] = true;
                }
            }
        }
        return grid;
    }
}
