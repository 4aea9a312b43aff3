using UnityEngine;

/// <summary>
/// One resource bar of the empire challenge battle screen (what the challenge can win).
/// </summary>
public class EmpireChallengeResourceBar : MonoBehaviour
{
    // Wired in the prefab.
    public UISprite m_Icon;
    public UILabel m_Count;
}
