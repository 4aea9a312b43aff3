using UnityEngine;

/// <summary>
/// Plays the battle's short-lived effects: a weapon's special hit and the flash of a recalled
/// troop. Each effect is a copy of its prefab that removes itself after its time.
/// </summary>
public class XCEffectManager : MonoBehaviour
{
    public static XCEffectManager instance;

    // Wired in the scene.
    public GameObject m_RecallEffect;
    public float m_EffectLifeTime = 2f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The hit effect of the equipped weapon (its item sprite names the effect); plain weapons
    /// have none.
    /// </summary>
    public void WeaponHitSPEffect(Vector3 position, string weaponItemSprite)
    {
        if (string.IsNullOrEmpty(weaponItemSprite))
            return;
        GameObject prefab = Resources.Load("Effect/Hit_" + weaponItemSprite, typeof(GameObject)) as GameObject;
        Spawn(prefab, position, null);
    }

    public void EffectRecall(Vector3 position, Transform parent)
    {
        Spawn(m_RecallEffect, position, parent);
    }

    void Spawn(GameObject prefab, Vector3 position, Transform parent)
    {
        if (prefab == null)
            return;
        GameObject effect = (GameObject)Instantiate(prefab, position, Quaternion.identity);
        if (parent != null)
            effect.transform.parent = parent;
        effect.SetActive(true);
        Destroy(effect, m_EffectLifeTime);
    }
}
