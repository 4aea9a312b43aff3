using UnityEngine;

/// <summary>
/// The animation of a storage or producing building: StorageNumObject shows how full it is
/// (frame StorageLevel, 0 to StorageLevelCount - 1), and the destroyed model replaces the normal
/// one when it falls.
/// </summary>
public class StorageAnim : MonoBehaviour
{
    public MonoBehaviour StorageNumObject;
    public GameObject NormalObject;
    public GameObject DestroyObject;
    public int StorageLevelCount = 4;

    protected int StorageLevel;

    /// <summary>
    /// Shows how full the building is (0 to 1).
    /// </summary>
    public void SetStorage(float percent)
    {
        StorageLevel = Mathf.Clamp(Mathf.FloorToInt(percent * StorageLevelCount), 0, StorageLevelCount - 1);
        tk2dAnimatedSprite sprite = StorageNumObject as tk2dAnimatedSprite;
        if (sprite != null)
        {
            sprite.SetFrame(StorageLevel);
        }
    }

    public virtual void SetIdle()
    {
        ShowDestroyed(false);
        if (StorageNumObject != null)
        {
            StorageNumObject.gameObject.SetActive(true);
        }
    }

    public virtual void SetDestory()
    {
        ShowDestroyed(true);
        if (StorageNumObject != null)
        {
            StorageNumObject.gameObject.SetActive(false);
        }
    }

    public virtual void SetInUpdate()
    {
        ShowDestroyed(false);
        if (StorageNumObject != null)
        {
            StorageNumObject.gameObject.SetActive(false);
        }
    }

    protected void ShowDestroyed(bool destroyed)
    {
        if (NormalObject != null)
        {
            NormalObject.SetActive(!destroyed);
        }
        if (DestroyObject != null)
        {
            DestroyObject.SetActive(destroyed);
        }
    }
}
