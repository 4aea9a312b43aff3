using UnityEngine;

/// <summary>
/// An equipment slot of the hero screen that items are dropped on; it knows which body part it
/// dresses, and the hero screen plays that part's animation after a drop.
/// </summary>
public class UICell : MonoBehaviour
{
    public EConfig.Parts mParts;
}
