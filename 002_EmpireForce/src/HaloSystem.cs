using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The glow around a hero that shows its best equipment: the halo child named after the highest
/// item level worn ("Halo1", "Halo2" ...) is shown, the others hidden; no halo without items.
/// </summary>
public class HaloSystem : MonoBehaviour
{
    public Transform haloRoot;

    protected int mHaloLevel;

    public void InitHalo(List<EmpireForce.Item> equipments)
    {
        mHaloLevel = 0;
        if (equipments != null)
        {
            foreach (EmpireForce.Item item in equipments)
            {
                if (item != null && item.level > mHaloLevel)
                {
                    mHaloLevel = item.level;
                }
            }
        }

        Transform root = haloRoot != null ? haloRoot : transform;
        foreach (Transform child in root)
        {
            if (child.name.StartsWith("Halo"))
            {
                child.gameObject.SetActive(child.name == "Halo" + mHaloLevel);
            }
        }
    }
}
