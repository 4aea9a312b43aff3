/// <summary>
/// Which grid a position is on: buildings use the coarse building grid, avatars the fine grid
/// (ObjectData.MICRO_PER_MACRO avatar cells per building cell on each axis).
/// </summary>
public enum ObjectType
{
    OT_Building,
    OT_Avatar
}
