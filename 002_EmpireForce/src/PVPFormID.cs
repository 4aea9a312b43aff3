/// <summary>
/// The arena formations; each name, with FID_ turned into IBT_, is its text key.
/// </summary>
public enum PVPFormID
{
	FID_Square,
	FID_Circle,
	FID_Crane,
	FID_Fish,
	FID_Fly,
	FID_Vector,
}
