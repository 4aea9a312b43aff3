using UnityEngine;

/// <summary>
/// A deploy tapped in a battle, waiting for the next fixed step: what to deploy, the avatar cell
/// and the ground point tapped (spells are cast there).
/// </summary>
public class CreateArmy
{
    public EFObjectID id;
    public MapPos pos;
    public Vector3 hitPos;

    public CreateArmy(EFObjectID id, MapPos pos, Vector3 hitPos)
    {
        this.id = id;
        this.pos = pos;
        this.hitPos = hitPos;
    }
}
