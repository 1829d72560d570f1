/// <summary>
/// Kind of bathroom collider, set by GameBathroomColliderData, where Body is the default.
/// </summary>
public enum BathroomColliderType
{
	Body,
	LeafType
}
