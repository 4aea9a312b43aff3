/// <summary>
/// What a union.unionOp request does.
/// </summary>
public enum UnionActType
{
    Add,
    Kick,
    Quit,
    Get
}
