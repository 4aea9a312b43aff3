using UnityEngine;

/// <summary>
/// A head picture in the picture chooser: locked pictures can be unlocked, unlocked ones chosen.
/// </summary>
public class InputPicCard : MonoBehaviour
{
    public LogoDataPreDefineData mData;

    // Wired in the prefab.
    public GameObject m_Lock;

    /// <summary>
    /// The server has unlocked the picture.
    /// </summary>
    public void Unlock()
    {
        m_Lock.SetActive(false);
    }
}
