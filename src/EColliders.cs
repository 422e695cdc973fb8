/// <summary>
/// Collider choice of NONE, BOX_C or MESH_C, numbered 0 to 2 in order.
/// </summary>
public enum EColliders
{
	NONE,
	BOX_C,
	MESH_C
}
