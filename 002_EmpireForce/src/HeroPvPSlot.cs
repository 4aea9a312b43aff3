using UnityEngine;

/// <summary>
/// A hero's card in the PvP formation window's list, dragged onto a formation place
/// (HeroPvPArrange).
/// </summary>
public class HeroPvPSlot : MonoBehaviour
{
    public HeroData mHero;
}
